using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// One component of type T in the scene: Instance finds it, or makes it on a new object.
	/// Init runs once, from the first Awake.
	/// </summary>
	public abstract class MonoSingleton<T> : BaseBehaviour where T : MonoSingleton<T>
	{
		private static T s_instance;
		private bool m_initialised;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<T>();
					if (s_instance == null)
					{
						new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return s_instance;
			}
		}

		public static U GetTypedInstance<U>() where U : T
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<U>();
				if (s_instance == null)
				{
					new GameObject(typeof(U).Name).AddComponent<U>();
				}
			}
			return s_instance as U;
		}

		public void Touch()
		{
		}

		protected virtual void Init() { }

		protected override void Awake()
		{
			base.Awake();
			if (s_instance == null)
			{
				s_instance = (T)this;
			}
			if (s_instance == this && !m_initialised)
			{
				m_initialised = true;
				Init();
			}
		}
	}
}
