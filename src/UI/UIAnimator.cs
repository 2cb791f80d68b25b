using System;
using System.Collections;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Plays a UI animation by name. There are no clips, so an animation ends at once: its
	/// completion callback runs on the next frame.
	/// </summary>
	public class UIAnimator : MonoBehaviour
	{
		private string m_currentAnim;

		public void PlayAnimation(string anim, Action onComplete = null)
		{
			m_currentAnim = anim;
			if (onComplete != null)
			{
				StartCoroutine(CompleteNextFrame(onComplete));
			}
		}

		public string GetCurrentAnim()
		{
			return m_currentAnim;
		}

		private IEnumerator CompleteNextFrame(Action onComplete)
		{
			yield return null;
			onComplete();
		}
	}
}
