using System;
using System.Collections;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Callback object for a native plugin: the plugin is given this object's name and sends the
	/// result to OnNativeCallback as a JSON string, which is decoded and passed to the callback.
	/// </summary>
	public class NativeDelegate : MonoBehaviour
	{
		private static int s_count = 0;

		private Action<Hashtable> m_callback;

		public static NativeDelegate CreateNativeDelegate(Action<Hashtable> callback)
		{
			// Each delegate gets its own object, so the name is unique per call.
			s_count++;
			GameObject go = new GameObject("NativeDelegate" + s_count);
			NativeDelegate nativeDelegate = go.AddComponent<NativeDelegate>();
			nativeDelegate.m_callback = callback;
			return nativeDelegate;
		}

		/// <summary>
		/// Called by the plugin once; the object is removed after the callback.
		/// </summary>
		public void OnNativeCallback(string json)
		{
			Hashtable args = JSON.JsonDecode(json) as Hashtable;
			if (m_callback != null)
			{
				m_callback(args);
			}
			Destroy(gameObject);
		}
	}
}
