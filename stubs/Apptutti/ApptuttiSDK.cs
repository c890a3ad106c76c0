// Stands in for the Apptutti ad SDK: every rewarded ad loads and is watched to the end.
using UnityEngine;

namespace com.apptutti.sdk
{
    public class ApptuttiSDK
    {
        private static ApptuttiSDK instance;

        // tests switch ads off
        public bool adsEnabled = true;

        public static ApptuttiSDK GetInstance()
        {
            if (instance == null)
                instance = new ApptuttiSDK();
            return instance;
        }

        public void Init(IInitListener listener)
        {
            listener.onSuccess(new UserInfo());
        }

        public bool IsAdsEnabled()
        {
            return adsEnabled;
        }

        // the ad loads, is watched and closed
        public void RewardedVideoAd(IAdsListener listener)
        {
            Debug.Log("Rewarded ad shown");
            listener.onLoaded();
            listener.onExit();
        }
    }

    public class UserInfo
    {
    }
}
