// Stand-in for the ad service: an interstitial is one line "ad: interstitial" on the console, counted
// in shown; nothing shows before Initialize.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static int shown;
        static bool initialized;

        public static void Initialize(string gameId)
        {
            initialized = true;
        }

        public static void Show()
        {
            if (initialized)
            {
                Console.WriteLine("ad: interstitial");
                shown++;
            }
        }
    }
}
