using UnityEngine;
using System.Runtime.InteropServices;

namespace QuaroRio.Platform{
    public class Vibration
    {
    #if UNITY_IPHONE
        [DllImport ("__Internal")]
        private static extern void Vibration_Vibrate(int style);
        [DllImport ("__Internal")]
        private static extern bool Vibration_Support();
        #endif
        
        public static void Vibrate(QuaroRio.Vibration.Style style)
        {
        #if UNITY_IPHONE
            Vibration_Vibrate((int)style);
        #else
            var jo = new AndroidJavaObject("com.quarorio.vibration.Vibration");
            jo.CallStatic("Vibrate", (int)style);
        #endif
        }
        
        public static bool Support()
        {
        #if UNITY_IPHONE
            return Vibration_Support();
        #else
            var jo = new AndroidJavaObject("com.quarorio.vibration.Vibration");
            return jo.CallStatic<bool>("Support");
        #endif
        }
    }
}
