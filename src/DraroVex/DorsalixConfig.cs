/*
 * Holds per-platform string settings as public static fields, so other code reads them through the
 * class name with no instance, although the class derives from MonoBehaviour. The fields form an
 * iOS group and an Android group, each with slot IDs and a UmengID, plus one shared channel value.
 * None are readonly, so any code can reassign them at run time.
 */
using UnityEngine;

namespace DraroVex
{
    public class DorsalixConfig:MonoBehaviour
    {
        public static string IOS_SLOTID_BANNER = "YOUR_IOS_BANNER_SLOT_ID";
        public static string IOS_SLOTID_REWARDVIDEO = "YOUR_IOS_REWARDVIDEO_SLOT_ID";
        public static string IOS_SLOTID_INTERSTITIAL = "YOUR_IOS_INTERSTITIAL_SLOT_ID";
        public static string IOS_SLOTID_SPLAH = "YOUR_IOS_SPLASH_SLOT_ID";
        public static string IOS_SLOTID_FEEDAD = "YOUR_IOS_FEEDAD_SLOT_ID";
        public static string IOS_SLOTID_FULL = "";
        public static string IOS_UmengID = "YOUR_IOS_UMENG_APP_KEY";


        public static string ANDROID_SLOTID_BANNER = "YOUR_ANDROID_BANNER_SLOT_ID";
        public static string ANDROID_SLOTID_REWARDVIDEO = "YOUR_ANDROID_REWARDVIDEO_SLOT_ID";
        public static string ANDROID_SLOTID_INTERSTITIAL = "YOUR_ANDROID_INTERSTITIAL_SLOT_ID";
        public static string ANDROID_SLOTID_SPLAH = "YOUR_ANDROID_SPLASH_SLOT_ID";
        public static string ANDROID_SLOTID_FEEDAD = "YOUR_ANDROID_FEEDAD_SLOT_ID";
        public static string ANDROID_UmengID = "YOUR_ANDROID_UMENG_APP_KEY";

        /// <summary>
        /// This is the only setting without an IOS_ or ANDROID_ prefix, so both platforms read this
        /// same value.
        /// </summary>
        public static string UMENG_CHANNEL_ID = "yyh";
    }
}
