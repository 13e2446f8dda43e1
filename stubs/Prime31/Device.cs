// Stand-in for the phone behind the ad, billing and sign-in plug-ins: no service is reached. It
// keeps the plug-ins' state for the loaded scene and sends their answers as a device does,
// through the managers' events on a later frame, never inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public sealed class Device : MonoBehaviour
    {
        static Device current;

        readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();
        internal bool bannerShown;
        internal bool interstitialReady;
        internal bool signedIn;

        internal static Device Current
        {
            get
            {
                if (current == null)
                    current = new GameObject("Device").AddComponent<Device>();
                return current;
            }
        }

        internal static void Later(Action answer)
        {
            Current.answers.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
        }

        // The person taps the banner, which leaves the application.
        public static void TapBanner()
        {
            if (!Current.bannerShown)
            {
                Console.WriteLine("[ad] there is no banner to tap");
                return;
            }
            Console.WriteLine("[ad] banner tapped");
            Later(() => AdMobAndroidManager.leavingApplicationEvent?.Invoke());
        }

        void Update()
        {
            foreach (var answer in answers.ToArray())
            {
                if (answer.Key >= Time.frameCount)
                    continue;
                answers.Remove(answer);
                answer.Value();
            }
        }
    }
}
