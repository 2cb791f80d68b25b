/*
 * Passes a URL and message, or a JPEG saved to app storage, to an Android Java sharing class. Each
 * post rebuilds the class handle and creates a new callback object whose name goes with the call.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Core.Utils {
    using System.IO;

    public class AndroidNativeShare  {
        private static AndroidJavaClass s_androidCls = null;

        private static void CreateNativeClass() {
            s_androidCls = new AndroidJavaClass(@"com.kwaleeplugins.nativeshare.Sharing");
        }

        public static void PostUrl(string url, string message) {
            string sBackObjectName = CommonInit();

            s_androidCls.CallStatic("PostURL", sBackObjectName, url, message);
        }

        public static void PostImage(string url, byte[] encJpgImage) {
            // The name has one-second resolution, so two images posted within the same second
            // share a path and the later overwrites the earlier.
            string sFilePath = Path.Combine(Application.persistentDataPath, DateTime.Now.ToString(@"yyyy-MM-dd-HHmmss") + @".jpg");
            File.WriteAllBytes(sFilePath, encJpgImage);

            string sBackObjectName = CommonInit();

            s_androidCls.CallStatic("PostImage", sBackObjectName, url, sFilePath);
        }

        private static string CommonInit() {
            CreateNativeClass();
            string sBackObjectName = NativeDelegate.CreateNativeDelegate(new Action<Hashtable>((Hashtable args) => {
                //can be empty. just create any unique empty function to make unique object to manipulate
            })).name;
            return sBackObjectName;
        }
    }

}
