/*
 * Destroys its own game object half a second after Start, using a coroutine that waits 0.5
 * seconds.
 */
using UnityEngine;
using System.Collections;
using Core.Utils;
using Core.Plugins.Meta;

public class VFXKiller : BaseBehaviour
{
	protected override void Start()
	{
		base.Start();
		this.StartCoroutine(KillMe());
	}

	IEnumerator KillMe()
	{
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
}
