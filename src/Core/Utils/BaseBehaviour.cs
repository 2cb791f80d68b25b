using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Base of the game's components: declares the engine messages as protected virtuals so
	/// subclasses override them and call the base.
	/// </summary>
	public class BaseBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void Update() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
	}
}
