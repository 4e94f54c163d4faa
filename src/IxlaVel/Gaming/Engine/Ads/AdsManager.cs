// Stand-in for the ad service: no ad network is on these machines or named in the code, so this
// plain AdsManager shows no ads. It logs each ad it would show and, for the rewarded FreeLevel
// video, reports the video as watched once it is over (AdCompletedEvent), or as failed when there
// is no network (AdFailedEvent).
using System;
using System.Collections;
using UnityEngine;

namespace IxlaVel.Gaming.Engine.Ads
{
    public enum AdsPlaceArea
    {
        MainMenu,
        FreeLevel
    }

    public class MainMenuAdSettings
    {
        /// <summary>The next main menu ad is the once-a-day first-time ad.</summary>
        public bool IsShowFirstTimeAd;
    }

    public class AdsManager : Singleton<AdsManager>
    {
        public static event Action AllAdsInitialized;

        public const string NetworkName = "StandInAds";
        public float VideoSeconds = 1f;
        public MainMenuAdSettings MainMenuAd = new MainMenuAdSettings();

        void Start()
        {
            if (AllAdsInitialized != null)
            {
                AllAdsInitialized();
            }
        }

        public void ShowAds(AdsPlaceArea place)
        {
            if (place == AdsPlaceArea.MainMenu && MainMenuAd.IsShowFirstTimeAd)
            {
                MainMenuAd.IsShowFirstTimeAd = false;
                Debug.Log("AdsManager.ShowAds: MainMenu first-time ad");
                return;
            }
            Debug.Log("AdsManager.ShowAds: " + place);
            if (place == AdsPlaceArea.FreeLevel)
            {
                StartCoroutine(PlayVideo());
            }
        }

        IEnumerator PlayVideo()
        {
            if (!GameEngine.IsInternetConnection())
            {
                NotificationCentre.Me.PostNotification(new Notification(this, "AdFailedEvent", NetworkName));
                yield break;
            }
            yield return new WaitForSeconds(VideoSeconds);
            NotificationCentre.Me.PostNotification(new Notification(this, "AdCompletedEvent", NetworkName));
        }

        public void DestroyBannerAd()
        {
            Debug.Log("AdsManager.DestroyBannerAd");
        }
    }
}
