/*
 * Shows the unlock panel after a race. BringKartUnlock or BringTrackUnlock fill its texts, texture
 * and league badge, slide it to x 0 and record in Prize which kind was shown. NotificationShare
 * reads Prize to build a matching Facebook share text. NotificationContinue slides the panel out
 * and then brings in the GameOverScreen object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using Prime31;
using UnityEngine;

public class UnlockNotification : MonoBehaviour
{

    public GameObject TrackObj;

    public GameObject KartObj;

    public List<Texture2D> KartTextures;

    public List<Texture2D> TrackTextures;

    public TextMesh UnlockText;

    public TextMesh LeagueText;

    /// <summary>
    /// Badges for leagues 1 to 4, indexed 0 to 3; each Bring method activates at most one and hides
    /// the rest.
    /// </summary>
    public List<GameObject> LeagueObjects;

    private String Prize;

    void Awake()
    {
        NotificationCentre.Me.AddObserver(this, "BringKartUnlock");
        NotificationCentre.Me.AddObserver(this, "BringTrackUnlock");
        NotificationCentre.Me.AddObserver(this, "NotificationContinue");
        NotificationCentre.Me.AddObserver(this, "NotificationShare");
    }

    void BringKartUnlock(IxlaVel.Gaming.Engine.ButtonEventArgs args)
    {
        TrackObj.SetActive(false);
        // Data is a league index. Values 0 to 3 show KartTextures[Data], the name of "Kart" +
        // (Data + 1) and "League " + (Data + 1); for example, Data 1 gives Kart2, League 2 and
        // badge 1. Larger values show the champion text with the kart hidden; with Data 4 the
        // label reads League 5 and the loop activates no badge.
        if (int.Parse(args.Data) <= 3)
        {
            KartObj.SetActive(true);
            KartObj.GetComponent<Renderer>().material.mainTexture = KartTextures[int.Parse(args.Data)];
            UnlockText.text = "You have unlocked\n" + KGS.GetKartName("Kart" + (int.Parse(args.Data) + 1)) + " and a new\n League";
            LeagueText.text = "League " + (int.Parse(args.Data) + 1);

            for (int i = 0; i < 4; i++)
            {
                if (i == int.Parse(args.Data))
                {
                    LeagueObjects[i].SetActive(true);
                }
                else
                {
                    LeagueObjects[i].SetActive(false);
                }
            }
        }
        else
        {
            KartObj.SetActive(false);
            UnlockText.text = "You have become the\n World Champion";
            LeagueText.text = "League " + (int.Parse(args.Data) + 1);

            for (int i = 0; i < 4; i++)
            {
                if (i == int.Parse(args.Data))
                {
                    LeagueObjects[i].SetActive(true);
                }
                else
                {
                    LeagueObjects[i].SetActive(false);
                }
            }
        }

        // Read by NotificationShare to choose the share text.
        Prize = "Kart";

        iTween.MoveTo(gameObject, iTween.Hash("x", 0.0f, "time", 0.3f));
    }

    void BringTrackUnlock(IxlaVel.Gaming.Engine.ButtonEventArgs args)
    {
        KartObj.SetActive(false);
        TrackObj.SetActive(true);
        // Describes the next race of the selected league (CurrentRacePointer + 1). The track enum,
        // cast to int, indexes TrackTextures, so that list must follow the Track enum order.
        TrackObj.GetComponent<Renderer>().material.mainTexture = TrackTextures[(int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer + 1].track];
        UnlockText.text = "You have unlocked\n" + KGS.GetRaceName(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer + 1].race) + " on\n" + KGS.GetTrackNameWithoutNumber(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer + 1].track);
        // SelectedLeague is zero-based, so 0 displays League 1.
        LeagueText.text = "League " + (KGS.SelectedLeague + 1);

        for (int i = 0; i < 4; i++)
        {
            if (i == KGS.SelectedLeague)
            {
                LeagueObjects[i].SetActive(true);
            }
            else
            {
                LeagueObjects[i].SetActive(false);
            }
        }

        Prize = "Track";

        iTween.MoveTo(gameObject, iTween.Hash("x", 0.0f, "time", 0.3f));
    }

    IEnumerator NotificationContinue()
    {
        // The 0.3 s wait matches the slide-out time, so the game-over screen starts moving only
        // after this panel has left.
        iTween.MoveTo(gameObject, iTween.Hash("x", 20.0f, "time", 0.3f));
        yield return new WaitForSeconds(0.3f);
        iTween.MoveTo(GameObject.Find("GameOverScreen"), iTween.Hash("x", 0.0f, "time", 0.7f));
    }

    void NotificationShare()
    {
        _PGS.FuseAPIData.Clear();

        // Both branches send the application link and title; only the kart branch adds an image.
        Dictionary<string, object> parameters;
        if (Prize == "Kart")
        {
            parameters = new Dictionary<string, object>();
            parameters.Add("contentURL", _PGS.ApplicationURL);
            parameters.Add("title", _PGS.ApplicationName);
            parameters.Add("imageURL", _PGS.fbApplicationImageLink);
            // The kart the unlock screen names: the one the raced league unlocks.
            parameters.Add("description", "I have unlocked an awesome new Kart - " + KGS.GetKartName("Kart" + (KGS.SelectedLeague + 2)));
            FacebookAndroid.showFacebookShareDialog(parameters);
        }
        else
        {
            parameters = new Dictionary<string, object>();
            parameters.Add("contentURL", _PGS.ApplicationURL);
            parameters.Add("title", _PGS.ApplicationName);
            parameters.Add("description", "I have unlocked " + KGS.GetRaceName(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer + 1].race) + " on " + KGS.GetTrackNameWithoutNumber(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer + 1].track));
            FacebookAndroid.showFacebookShareDialog(parameters);
        }

        _PGS.FuseAPIData.Add("share opened", "notification share");
        FlurryAnalytics.logEvent("ShareData", _PGS.FuseAPIData, false);
    }
}
