// Stand-in for Soomla's Vungle video ads (no ad network here): an ad is always cached and, once asked for, plays to the end on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Vungle
{
    public class SoomlaVungle
    {
        public static Action OnVungleAdStart;
        public static Action OnVungleAdEnd;

        static Action hasAds;
        static VunglePlayer player;

        static SoomlaVungle()
        {
            Host.Resetting += () => { OnVungleAdStart = null; OnVungleAdEnd = null; hasAds = null; player = null; };
        }

        /// <summary>An ad is always cached, so a new handler is told at once.</summary>
        public static event Action OnVungleHasAds
        {
            add { hasAds += value; value(); }
            remove { hasAds -= value; }
        }

        public static bool HasAds()
        {
            return true;
        }

        /// <summary>The ad starts on the next frame, as the native player does, so handlers added right after this call hear it.</summary>
        public static void PlayAd(Dictionary<string, object> options, bool incentivized)
        {
            if (!player)
            {
                player = new GameObject("VungleAd").AddComponent<VunglePlayer>();
                UnityEngine.Object.DontDestroyOnLoad(player.gameObject);
            }
            player.pending++;
        }

        class VunglePlayer : MonoBehaviour
        {
            public int pending;

            void Update()
            {
                for (; pending > 0; pending--)
                {
                    Debug.Log("[ad] video");
                    if (OnVungleAdStart != null) OnVungleAdStart();
                    if (OnVungleAdEnd != null) OnVungleAdEnd();
                }
            }
        }
    }
}
