/*
 * A Unity menu for choosing a kart and one of five tracks before a multiplayer race. Awake
 * subscribes the component to notification names that match its own method names, and Start works
 * out the highest unlocked track from the league-finished flags and draws the screen. Each arrow
 * handler clamps its index to 0..4, recolours arrows and then calls SetScene. SetScene redraws
 * textures, lock overlays and labels, writes the level name to KGS and saves player preferences.
 * StartMultiPlayerRace checks locks, login and connectivity before writing the choice into player
 * progress and loading the wait scene.
 */
using System.Collections;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using UnityEngine;

public class MultiPlayerMenu : MonoBehaviour
{
	/// <summary>
	/// When true, StartMultiPlayerRace skips its kart and track lock check; SetScene still draws
	/// the lock overlays either way.
	/// </summary>
	public bool IsUnlocked;

	public Renderer SelectedKartRend;

	public Renderer SelectedTrackRend;

	public Renderer ArrowLeftTrack;

	public Renderer ArrowRightTrack;

	public Renderer ArrowLeftKart;

	public Renderer ArrowRightKart;

	public Renderer TrackPointer1;

	public Renderer TrackPointer2;

	public Renderer TrackPointer3;

	public Renderer TrackPointer4;

	public Renderer TrackPointer5;

	public TextMesh KartText;

	public TextMesh TrackText;

	public GameObject LockedObjectTrack;

	public GameObject LockedObjectKart;

	public List<Texture2D> KartTextures;

	public List<Texture2D> TrackTextures;

	/// <summary>
	/// Kart index 0..4; it indexes KartTextures and IsKartUnlocked and is cast to Kart when the
	/// race starts.
	/// </summary>
	private int selectedKart;

	private int selectedTrack;

	public GameObject TopPanel;

	public GameObject BottomPanel;

	/// <summary>
	/// Track index 0..4 currently shown; it indexes TrackTextures and decides which TrackPointer is
	/// red.
	/// </summary>
	private int CurrentRacePointer;

	/// <summary>
	/// Highest track index the player may race, fixed in Start; tracks above it are drawn locked.
	/// </summary>
	private int leaguereached;

	private float WaitTimer = 30f;

	private bool IsWaitingForMultiPlayerGameStart;

	private bool IsRoomFound;

	private void Awake()
	{
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "StartMultiPlayerRace");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RightMultiPlayerTrack");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "LeftMultiPlayerTrack");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "LeftMultiPlayerKart");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RightMultiPlayerKart");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BackButtonMultiPlayer");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BringMultiPlayerMenuItemsToScreen");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BringMultiPlayerMenuItemsOutOfScreen");
		// Parks the top panel at y 3, the same off-screen height
		// BringMultiPlayerMenuItemsOutOfScreen uses, so it can later slide in to 0.
		TopPanel.transform.position = new Vector3(TopPanel.transform.position.x, 3f, TopPanel.transform.position.z);
	}

	private void Start()
	{
		// Starts off to the right at x 20, the same spot BackButtonMultiPlayer slides the menu
		// back to.
		base.transform.position = new Vector3(20f, 0f, 0f);
		selectedKart = (int)_PGS.PlayerProgress.CurrentKart;
		// The branches count finished leagues as a prefix: with leagues 1 and 2 done the pointer
		// is 2, so tracks 0..2 are open. A combination that is not a prefix, such as only league 2
		// finished, matches no branch and leaves the pointer at its default 0.
		if (_PGS.PlayerProgress.IsLeague1Finished && _PGS.PlayerProgress.IsLeague2Finished && _PGS.PlayerProgress.IsLeague3Finished && _PGS.PlayerProgress.IsLeague4Finished)
		{
			selectedTrack = 4;
			CurrentRacePointer = selectedTrack;
		}
		else if (_PGS.PlayerProgress.IsLeague1Finished && _PGS.PlayerProgress.IsLeague2Finished && _PGS.PlayerProgress.IsLeague3Finished && !_PGS.PlayerProgress.IsLeague4Finished)
		{
			selectedTrack = 3;
			CurrentRacePointer = selectedTrack;
		}
		else if (_PGS.PlayerProgress.IsLeague1Finished && _PGS.PlayerProgress.IsLeague2Finished && !_PGS.PlayerProgress.IsLeague3Finished && !_PGS.PlayerProgress.IsLeague4Finished)
		{
			selectedTrack = 2;
			CurrentRacePointer = selectedTrack;
		}
		else if (_PGS.PlayerProgress.IsLeague1Finished && !_PGS.PlayerProgress.IsLeague2Finished && !_PGS.PlayerProgress.IsLeague3Finished && !_PGS.PlayerProgress.IsLeague4Finished)
		{
			selectedTrack = 1;
			CurrentRacePointer = selectedTrack;
		}
		else if (!_PGS.PlayerProgress.IsLeague1Finished && !_PGS.PlayerProgress.IsLeague2Finished && !_PGS.PlayerProgress.IsLeague3Finished && !_PGS.PlayerProgress.IsLeague4Finished)
		{
			selectedTrack = 0;
			CurrentRacePointer = selectedTrack;
		}
		// Snapshot of the unlocked limit; the track arrows move CurrentRacePointer but never
		// change this value.
		leaguereached = CurrentRacePointer;
		SetScene();
	}

	private IEnumerator BringMultiPlayerMenuItemsToScreen()
	{
		// Short delay, then both panels slide to local y 0 over 0.7 seconds.
		yield return new WaitForSeconds(0.3f);
		iTween.MoveTo(TopPanel, iTween.Hash("y", 0f, "islocal", true, "time", 0.7f));
		iTween.MoveTo(BottomPanel, iTween.Hash("y", 0f, "islocal", true, "time", 0.7f));
	}

	private void BringMultiPlayerMenuItemsOutOfScreen()
	{
		// Top goes up to 3 and bottom down to -3, mirroring the on-screen position 0.
		iTween.MoveTo(TopPanel, iTween.Hash("y", 3f, "islocal", true, "time", 0.7f));
		iTween.MoveTo(BottomPanel, iTween.Hash("y", -3f, "islocal", true, "time", 0.7f));
	}

	private IEnumerator BackButtonMultiPlayer()
	{
		MainMenu.PlaySFX(0);
		BringMultiPlayerMenuItemsOutOfScreen();
		// Panels and the whole menu slide out over 0.7 seconds; the main menu is re-enabled after
		// 0.1 seconds and ads are shown after 0.7 seconds in total, when the slide ends.
		iTween.MoveTo(base.gameObject, iTween.Hash("x", 20f, "time", 0.7f));
		yield return new WaitForSeconds(0.1f);
		MainMenu.MainMenuStaticObject.SetActive(true);
		yield return new WaitForSeconds(0.6f);
		MainMenu.DisplayMainMenuAds();
	}

	private IEnumerator StartMultiPlayerRace()
	{
		// Unless IsUnlocked is set, the race is refused when the kart is locked or the track index
		// is above leaguereached; for example, pointer 3 with leaguereached 1 is refused even with
		// an unlocked kart.
		if (!IsUnlocked && (!_PGS.PlayerProgress.IsKartUnlocked[selectedKart] || CurrentRacePointer > leaguereached))
		{
			Prime31.EtceteraAndroid.showAlert("Kart locked!", "Select a different kart", "Close");
			yield break;
		}
		// A null or empty UserID means no linked account, so the race does not start.
		if (string.IsNullOrEmpty(_PGS.CurrentProfile.UserID))
		{
			Prime31.EtceteraAndroid.showAlert("Connect with facebook!", "You need to connect to facebook play Multiplayer Game", "Close", "ConnectNow");
			yield break;
		}
		if (!GameEngine.IsInternetConnection())
		{
			Prime31.EtceteraAndroid.showAlert("Fast internet connection needed!", "Please connect to a high speed wifi or a 3g network to play the realtime Multiplayer action", "Ok");
			yield break;
		}
		// CurrentTrack is set to Track1 and NextScene to its name; the chosen track reaches other
		// code only through KGS.MultiPlayerLevelName, which SetScene writes on each redraw.
		_PGS.PlayerProgress.CurrentRace = RaceType.GhostRace;
		_PGS.PlayerProgress.CurrentTrack = Track.Track1;
		_PGS.PlayerProgress.CurrentKart = (Kart)selectedKart;
		KGS.NextScene = KGS.GetTrackName(Track.Track1);
		// A static field on another class, set before the scene load so the value is still there
		// in WaitScene.
		MultiPlayerMenuNew.IsDownLoadGhostFiles = true;
		Application.LoadLevel("WaitScene");
	}

	private void SetScene()
	{
		// KartTextures and TrackTextures need at least five entries each, since both indexes run
		// 0..4.
		SelectedKartRend.material.mainTexture = KartTextures[selectedKart];
		// At index 0 only the left arrow is greyed, and at 4 only the right; the other arrow keeps
		// whatever colour the arrow handlers last gave it.
		if (selectedKart == 0)
		{
			ArrowLeftKart.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else if (selectedKart == 4)
		{
			ArrowRightKart.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else
		{
			ArrowRightKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			ArrowLeftKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		// Exactly one of the five track markers is red, the one at CurrentRacePointer; the left
		// arrow is grey only at index 0, the right one only at index 4.
		switch (CurrentRacePointer)
		{
		case 0:
			ArrowLeftTrack.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			TrackPointer1.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer4.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer5.material.color = new Color(1f, 1f, 1f, 1f);
			break;
		case 1:
			ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer2.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer4.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer5.material.color = new Color(1f, 1f, 1f, 1f);
			break;
		case 2:
			ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer3.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			TrackPointer4.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer5.material.color = new Color(1f, 1f, 1f, 1f);
			break;
		case 3:
			ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer4.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			TrackPointer5.material.color = new Color(1f, 1f, 1f, 1f);
			break;
		case 4:
			ArrowRightTrack.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer4.material.color = new Color(1f, 1f, 1f, 1f);
			TrackPointer5.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			break;
		}
		// Track k needs league k finished, so the locked label names the pointer value itself:
		// pointer 3 reads Complete League 3, while an open pointer 2 reads Momentum 3.
		if (CurrentRacePointer <= leaguereached)
		{
			SelectedTrackRend.material.color = new Color(1f, 1f, 1f, 1f);
			LockedObjectTrack.SetActive(false);
			TrackText.text = "Momentum " + (CurrentRacePointer + 1);
		}
		else
		{
			SelectedTrackRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
			LockedObjectTrack.SetActive(true);
			TrackText.text = "Track locked!\nComplete League " + CurrentRacePointer + " to unlock";
		}
		// Level names are one-based: pointer 0 gives Level1 and pointer 4 gives Level5.
		KGS.MultiPlayerLevelName = "Level" + (CurrentRacePointer + 1);
		// Finishing league n unlocks kart n in the stored progress, and these writes are included
		// in the save at the end of this method; kart 0 needs no flag.
		if (_PGS.PlayerProgress.IsLeague1Finished)
		{
			_PGS.PlayerProgress.IsKartUnlocked[1] = true;
		}
		if (_PGS.PlayerProgress.IsLeague2Finished)
		{
			_PGS.PlayerProgress.IsKartUnlocked[2] = true;
		}
		if (_PGS.PlayerProgress.IsLeague3Finished)
		{
			_PGS.PlayerProgress.IsKartUnlocked[3] = true;
		}
		if (_PGS.PlayerProgress.IsLeague4Finished)
		{
			_PGS.PlayerProgress.IsKartUnlocked[4] = true;
		}
		// Kart 0 is always shown open; karts 1..4 show either their name or a greyed locked
		// message naming the league that unlocks them.
		switch (selectedKart)
		{
		case 0:
			KartText.text = KGS.GetKartName(Kart.Kart_1);
			LockedObjectKart.SetActive(false);
			SelectedKartRend.material.color = new Color(1f, 1f, 1f, 1f);
			break;
		case 1:
			if (_PGS.PlayerProgress.IsKartUnlocked[1])
			{
				SelectedKartRend.material.color = new Color(1f, 1f, 1f, 1f);
				KartText.text = KGS.GetKartName(Kart.Kart_2);
				LockedObjectKart.SetActive(false);
			}
			else
			{
				SelectedKartRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				KartText.text = "Kart locked!\nComplete league 1 to unlock";
				LockedObjectKart.SetActive(true);
			}
			break;
		case 2:
			if (_PGS.PlayerProgress.IsKartUnlocked[2])
			{
				KartText.text = KGS.GetKartName(Kart.Kart_3);
				SelectedKartRend.material.color = new Color(1f, 1f, 1f, 1f);
				LockedObjectKart.SetActive(false);
			}
			else
			{
				SelectedKartRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				KartText.text = "Kart locked!\nComplete league 2 to unlock";
				LockedObjectKart.SetActive(true);
			}
			break;
		case 3:
			if (_PGS.PlayerProgress.IsKartUnlocked[3])
			{
				SelectedKartRend.material.color = new Color(1f, 1f, 1f, 1f);
				KartText.text = KGS.GetKartName(Kart.Kart_4);
				LockedObjectKart.SetActive(false);
			}
			else
			{
				SelectedKartRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				KartText.text = "Kart locked!\nComplete league 3 to unlock";
				LockedObjectKart.SetActive(true);
			}
			break;
		case 4:
			if (_PGS.PlayerProgress.IsKartUnlocked[4])
			{
				SelectedKartRend.material.color = new Color(1f, 1f, 1f, 1f);
				KartText.text = KGS.GetKartName(Kart.Kart_5);
				LockedObjectKart.SetActive(false);
			}
			else
			{
				SelectedKartRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				KartText.text = "Kart locked!\nComplete league 4 to unlock";
				LockedObjectKart.SetActive(true);
			}
			break;
		}
		SelectedTrackRend.material.mainTexture = TrackTextures[CurrentRacePointer];
		// Runs on every redraw, so each arrow press also triggers a save.
		_PGS.SavePlayerPreferences();
	}

	private void RightMultiPlayerTrack()
	{
		MainMenu.PlaySFX(1);
		// Stops at 4; a press at the end still plays the sound and redraws.
		if (CurrentRacePointer < 4)
		{
			CurrentRacePointer++;
		}
		if (CurrentRacePointer == 4)
		{
			ArrowRightTrack.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else
		{
			ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		SetScene();
	}

	private void LeftMultiPlayerTrack()
	{
		MainMenu.PlaySFX(1);
		// Stops at 0; a press at the start still plays the sound and redraws.
		if (CurrentRacePointer > 0)
		{
			CurrentRacePointer--;
		}
		if (CurrentRacePointer == 0)
		{
			ArrowLeftTrack.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else
		{
			ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		SetScene();
	}

	private void RightMultiPlayerKart()
	{
		MainMenu.PlaySFX(1);
		// After a step right there is always a kart to the left, so the left arrow turns red; at 4
		// nothing moves and the right arrow goes grey.
		if (selectedKart < 4)
		{
			selectedKart++;
			ArrowLeftKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		if (selectedKart == 4)
		{
			ArrowRightKart.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else
		{
			ArrowRightKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		SetScene();
	}

	private void LeftMultiPlayerKart()
	{
		MainMenu.PlaySFX(1);
		// Mirror of RightMultiPlayerKart: a step left re-enables the right arrow, and index 0
		// greys the left one.
		if (selectedKart > 0)
		{
			selectedKart--;
			ArrowRightKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		if (selectedKart == 0)
		{
			ArrowLeftKart.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else
		{
			ArrowLeftKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		SetScene();
	}
}
