/*
 * Runs a slide-in prompt that offers a rewarded video in exchange for racing a particular kart. In
 * Awake, NotificationCentre registers this object under six names that match its methods.
 * SetNotification fills in the text and texture, and BringVideoNotification records the kart and
 * slides the prompt in. ProceedToVideo slides it out and shows an ad with the static IsFromVideo
 * flag set, and the ad outcome handlers act only when that flag is set. A completed ad, or
 * declining through CloseNotification, stores the league's next race in _PGS and saves it, then
 * shows GameOver's matching next-race object or, in MainMenu, loads WaitScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using Prime31;
using IxlaVel.Gaming.Engine.Ads;

public class NotificationVideo : MonoBehaviour {
	/// <summary>
	/// Set only by ProceedToVideo and cleared by Start and by both ad outcomes, so ad events from
	/// other placements do nothing here.
	/// </summary>
	public static bool IsFromVideo = false;
	
	public Renderer KartRend;
	public List<Texture2D> KartTextures;
	
	GameObject TintScreen;
	
	int KartNo;
	void Awake ()
	{
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ProceedToVideo");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "CloseNotification");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BringVideoNotification");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "SetNotification");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "AdCompletedEvent");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "AdFailedEvent");
		// TintScreen is looked up only in MainMenu and stays null elsewhere, so every later use is
		// behind the same scene check. GameObject.Find only finds active objects, which is why the
		// lookup comes before the hide.
		if(Application.loadedLevelName == "MainMenu")
		{
			TintScreen = GameObject.Find("TintScreen");
			TintScreen.SetActive(false);
		}
	}
	// Use this for initialization
	void Start () {
		IsFromVideo = false;
		// Parks the prompt at x 20, the same x that both slide-out tweens move it back to.
		transform.localPosition = new Vector3(20,transform.localPosition.y,transform.localPosition.z);
	}
	
	void BringVideoNotification (ButtonEventArgs args)
	{
		// Data must parse as an integer or int.Parse throws. The value is later stored as
		// _PGS.VideoKartNumber.
		KartNo = int.Parse(args.Data);
		RaceMenu.IsNotificationActive = true;
		iTween.MoveTo(gameObject, iTween.Hash("x",0f, "time"  , 0.7f));
		if(Application.loadedLevelName == "MainMenu")
		{
			TintScreen.SetActive(true);
		}
	}
	void SetNotification (ButtonEventArgs args)
	{
		
		GameObject.Find("KartTextVideo").GetComponent<TextMesh>().text = "Watch a video\nand get a chance\nto race with the\nsuper awesome Kart\n"+ KGS.GetKartName((Kart)int.Parse(args.Data));
		// Textures are indexed from kart number minus one: for example, kart 1 uses element 0.
		KartRend.material.mainTexture = KartTextures[int.Parse(args.Data) - 1];
	}
	IEnumerator  ProceedToVideo ()
	{

		if(Application.loadedLevelName == "MainMenu")
		{
			TintScreen.SetActive(false);
		}
		iTween.MoveTo(gameObject, iTween.Hash("x",20f, "time"  , 0.7f));
		// Waits 0.4 s so most of the 0.7 s slide-out plays before the ad opens.
		yield return new WaitForSeconds(0.4f);
		RaceMenu.IsNotificationActive = false;
		// Set right before ShowAds so that the outcome callbacks can tell this ad came from the
		// prompt.
		IsFromVideo = true;
		Singleton<AdsManager>.Me.ShowAds(AdsPlaceArea.FreeLevel);
		
	}
	
	void AdCompletedEvent (string network)
	{
		// The flag is cleared after either outcome, so one ad leads to at most one race start.
		if(IsFromVideo)
		{
			GoToVideoPlayGame();
		}
		IsFromVideo = false;
	}
	void AdFailedEvent (string network)
	{
		if(IsFromVideo)
		{
			EtceteraAndroid.showAlert("Network error","There is a network issue. Please check your internet connection or try again","Ok");
		}
		IsFromVideo = false;
	}
	
	/// <summary>
	/// Takes the track and race at KGS.CurrentRacePointer in KGS.SelectedLeague and saves
	/// preferences before any scene change. Outside MainMenu it shows only the next-race object for
	/// the race type; other race types leave those three objects unchanged.
	/// </summary>
	void GoToVideoPlayGame ()
	{
		_PGS.IsVideoKart = true;
					_PGS.VideoKartNumber = KartNo;
					_PGS.PlayerProgress.CurrentTrack = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].track;
					_PGS.PlayerProgress.CurrentRace = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].race;
					KGS.NextScene = KGS.GetTrackName(_PGS.PlayerProgress.CurrentTrack);
					_PGS.SavePlayerPreferences();
					if(Application.loadedLevelName != "MainMenu")
					{
						GameOver.NextRaceObjectStatic.SetActive(true);
						
						switch(_PGS.PlayerProgress.CurrentRace)
						{
						case RaceType.LapRace:
							GameOver.NextLapRaceObjectStatic.SetActive(true);
							GameOver.NextKnockOutRaceObjectStatic.SetActive(false);
							GameOver.NextSprintRaceObjectStatic.SetActive(false);
							break;
						case RaceType.Knockout:
							
							GameOver.NextLapRaceObjectStatic.SetActive(false);
							GameOver.NextKnockOutRaceObjectStatic.SetActive(true);
							GameOver.NextSprintRaceObjectStatic.SetActive(false);
							break;
						case RaceType.Sprint:
							GameOver.NextLapRaceObjectStatic.SetActive(false);
							GameOver.NextKnockOutRaceObjectStatic.SetActive(false);
							GameOver.NextSprintRaceObjectStatic.SetActive(true);
							break;
						}
						
						gameObject.SetActive(false);
					}
					else
					{
						Application.LoadLevel("WaitScene");
					}
	}
	
	/// <summary>
	/// Follows the same steps as GoToVideoPlayGame but clears _PGS.IsVideoKart instead of setting a
	/// kart. It also waits before hiding the prompt outside MainMenu, while in MainMenu WaitScene
	/// loads at once.
	/// </summary>
	IEnumerator  CloseNotification ()
	{
		if(Application.loadedLevelName == "MainMenu")
		{
			TintScreen.SetActive(false);
		}
		iTween.MoveTo(gameObject, iTween.Hash("x",20f, "time"  , 0.7f));
		RaceMenu.IsNotificationActive = false;
		_PGS.IsVideoKart = false;
					_PGS.PlayerProgress.CurrentTrack = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].track;
					_PGS.PlayerProgress.CurrentRace = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].race;
					KGS.NextScene = KGS.GetTrackName(_PGS.PlayerProgress.CurrentTrack);
					_PGS.SavePlayerPreferences();
					if(Application.loadedLevelName != "MainMenu")
					{
						GameOver.NextRaceObjectStatic.SetActive(true);
						
						switch(_PGS.PlayerProgress.CurrentRace)
						{
						case RaceType.LapRace:
							GameOver.NextLapRaceObjectStatic.SetActive(true);
							GameOver.NextKnockOutRaceObjectStatic.SetActive(false);
							GameOver.NextSprintRaceObjectStatic.SetActive(false);
							break;
						case RaceType.Knockout:
							
							GameOver.NextLapRaceObjectStatic.SetActive(false);
							GameOver.NextKnockOutRaceObjectStatic.SetActive(true);
							GameOver.NextSprintRaceObjectStatic.SetActive(false);
							break;
						case RaceType.Sprint:
							GameOver.NextLapRaceObjectStatic.SetActive(false);
							GameOver.NextKnockOutRaceObjectStatic.SetActive(false);
							GameOver.NextSprintRaceObjectStatic.SetActive(true);
							break;
						}
						
						// Most of the 0.7 s slide-out plays before the prompt is hidden.
						yield return new WaitForSeconds(0.4f);
						gameObject.SetActive(false);
					}
					else
					{
						Application.LoadLevel("WaitScene");
					}
	}
}
