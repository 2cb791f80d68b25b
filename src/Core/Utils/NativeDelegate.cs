using System;
using System.Collections;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Callback object for a native plugin: the plugin is given this object's name. No plugin
	/// answers here, so the callback is not kept.
	/// </summary>
	public class NativeDelegate : MonoBehaviour
	{
		private static int s_count = 0;

		public static NativeDelegate CreateNativeDelegate(Action<Hashtable> callback)
		{
			// Each delegate gets its own object, so the name is unique per call.
			s_count++;
			GameObject go = new GameObject("NativeDelegate" + s_count);
			NativeDelegate nativeDelegate = go.AddComponent<NativeDelegate>();
			return nativeDelegate;
		}
	}
}
