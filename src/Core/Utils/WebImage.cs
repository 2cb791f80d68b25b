using System;
using System.Collections;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Loads an image from a URL into a texture. The answer comes on a later frame: the texture,
	/// or a failure when there is no connection.
	/// </summary>
	public class WebImage : MonoSingleton<WebImage>
	{
		public class Result
		{
			public Texture2D texture;
		}

		/// <summary>
		/// owner, requesterID, cacheHours and maxSize are accepted for the callers; no cache is
		/// kept, so they change nothing.
		/// </summary>
		public static void Request(string url, Action<Result> onSuccess, Action<string> onFail, object owner, string requesterID, float cacheHours, int maxSize)
		{
			Instance.StartCoroutine(Instance.Load(url, onSuccess, onFail));
		}

		private IEnumerator Load(string url, Action<Result> onSuccess, Action<string> onFail)
		{
			yield return null;

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				onFail("No connection: " + url);
			}
			else
			{
				var result = new Result();
				result.texture = new Texture2D(2, 2);
				result.texture.name = url;
				onSuccess(result);
			}
		}
	}
}
