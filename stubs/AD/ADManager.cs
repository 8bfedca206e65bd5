// Stand-in for the EvlaLio ad SDK: no ad is shown; every request is reported on the console and
// answered at once as a rewarded ad watched to the end.
using System;
using UnityEngine;

namespace EvlaLio.Plugins.AD
{
    public enum ADType
    {
        Reward,
        Interstitial,
        Banner
    }

    public class ADRequest
    {
        public ADType adType;
        public int channel;
    }

    public class ADManagerTemplate
    {
        public static ADManagerTemplate Instance { get; } = new ADManagerTemplate();

        public void PlayAD(ADRequest request, Action callback)
        {
            Debug.Log("[ad] reward ad watched (stand-in)");
            callback?.Invoke();
        }
    }
}
