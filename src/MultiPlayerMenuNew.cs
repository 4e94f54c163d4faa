/*
 * Runs the multiplayer menu where a kart, league and track are picked, then finds three ghost
 * opponents and starts a ghost race. Notification names registered in Awake trigger the handlers.
 * The handlers share selectedKart, selectedTrack and the static KGS.SelectedLeague and
 * KGS.CurrentRacePointer, and SetScene redraws every indicator from that state.
 * StartMultiPlayerRace gates the start on unlocks, a Facebook session and a connection, then
 * CheckForOnlineRacers fetches three ghost file names. Update downloads them one at a time and
 * hands each earlier file to _PGS; SetMultiPlayerFields fills the opponent slots, and
 * StartGhostRace runs after the third file.
 */
using IxlaVel.Gaming.Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiPlayerMenuNew : MonoBehaviour
{
	/// <summary>
	/// When true, StartMultiPlayerRace skips every league, track and kart unlock check; the
	/// Facebook and connection checks still apply.
	/// </summary>
	public bool IsAllUnlocked;

	public Renderer SelectedKartRend;

	public Renderer SelectedTrackRend;

	public Renderer ArrowLeftTrack;

	public Renderer ArrowRightTrack;

	public Renderer ArrowLeftKart;

	public Renderer ArrowRightKart;

	public Renderer ArrowLeague;

	public Renderer TrackPointer1;

	public Renderer TrackPointer2;

	public Renderer TrackPointer3;

	public TextMesh KartText;

	public TextMesh TrackText;

	public GameObject LockedObjectTrack;

	public GameObject LockedObjectKart;

	/// <summary>
	/// Indexed by selectedKart (0 to 4) for the menu's own kart preview.
	/// </summary>
	public List<Texture2D> KartTextures;

	/// <summary>
	/// Indexed by the number that leads each opponent's data string in SetMultiPlayerFields.
	/// </summary>
	public List<Texture2D> MultiPlayerKartTextures;

	/// <summary>
	/// Indexed by a track value cast to int in SetScene.
	/// </summary>
	public List<Texture2D> TrackTextures;

	/// <summary>
	/// Kart index kept between 0 and 4 by the kart arrow handlers.
	/// </summary>
	private int selectedKart;

	/// <summary>
	/// Set only in Start and LeagueMultiPlayerSelect; SetScene derives the league from it in groups
	/// of three tracks.
	/// </summary>
	private int selectedTrack;

	public GameObject TopPanel;

	public GameObject BottomPanel;

	public GameObject MultiPlayerWindow;

	private TextMesh MultiPlayerText1;

	private TextMesh MultiPlayerText2;

	private TextMesh MultiPlayerText3;

	private TextMesh TextInfo;

	/// <summary>
	/// Three opponent slots; SetMultiPlayerFields fills index 0, 1 and 2 in download order.
	/// </summary>
	public List<Renderer> MultiPlayerKarts;

	public List<Renderer> MultiPlayerKartsHover;

	/// <summary>
	/// Two path renderers whose "_Progress" shader value is raised to 1 before slots 1 and 2
	/// appear.
	/// </summary>
	public List<Renderer> MultiPlayerPaths;

	private float WaitTimer = 30f;

	/// <summary>
	/// Put on every opponent slot when a search starts, so earlier opponents are not shown.
	/// </summary>
	public Texture2D Blanktex;

	/// <summary>
	/// True from a successful lookup until the third file is handed off or the menu is reset.
	/// </summary>
	public static bool IsDownLoadGhostFiles;

	/// <summary>
	/// Gate for the download sequence in Update; set only after a successful name lookup.
	/// </summary>
	public bool IsDownLoadGhostData;

	/// <summary>
	/// Number of ghost files requested so far, 0 to 3; SetMultiPlayerFields uses it minus one as
	/// the slot index.
	/// </summary>
	public static int DownLoadFileIndex;

	/// <summary>
	/// Start of the lookup request; CheckForOnlineRacers appends the track's text, BaseUrl2 and the
	/// profile's user ID.
	/// </summary>
	private string BaseUrl1 = "http://ghosts.example/gk2s3/client.php?method=GetUserByTrackName&Key=YOUR_API_KEY&trackName=";

	private string BaseUrl2 = "&fbID=";

	private bool IsWaitingForMultiPlayerGameStart;

	private bool IsRoomFound;

	/// <summary>
	/// While true, the button handlers return at once, with no sound and no change.
	/// </summary>
	public static bool IsNotificationActive;

	private void Awake()
	{
		// Static state outlives the scene, so it is cleared each time the menu loads.
		MultiPlayerMenuNew.IsNotificationActive = false;
		this.MultiPlayerText1 = GameObject.Find("MultiPlayer1Text").GetComponent<TextMesh>();
		this.MultiPlayerText2 = GameObject.Find("MultiPlayer2Text").GetComponent<TextMesh>();
		this.MultiPlayerText3 = GameObject.Find("MultiPlayer3Text").GetComponent<TextMesh>();
		this.TextInfo = GameObject.Find("TextInfo").GetComponent<TextMesh>();
		this.TrackText.text = string.Empty;
		// Each of these twelve names matches a method of this class; button presses and download
		// results reach the handlers through them.
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "StartMultiPlayerRace");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RightMultiPlayerTrack");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "LeftMultiPlayerTrack");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "LeftMultiPlayerKart");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RightMultiPlayerKart");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BackButtonMultiPlayer");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BringMultiPlayerMenuItemsToScreen");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BringMultiPlayerMenuItemsOutOfScreen");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "LeagueMultiPlayerSelect");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "SetMultiPlayerFields");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ResetMultiPlayerMenu");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "SetMPSceneValues");
		// Parks the opponent window at x 20 and the top panel at y 3, the same spots the slide-out
		// tweens use, so the first slide-in starts from off screen.
		this.MultiPlayerWindow.transform.position = new Vector3(20f, this.MultiPlayerWindow.transform.position.y, this.MultiPlayerWindow.transform.position.z);
		this.TopPanel.transform.position = new Vector3(this.TopPanel.transform.position.x, 3f, this.TopPanel.transform.position.z);
	}

	private void Start()
	{
		// Places the whole menu at x 20, the x it is tweened to when leaving.
		base.transform.position = new Vector3(20f, 0f, 0f);
		// Restores the last used kart and the track of the current race in the player's saved
		// league, and points the track selector at that race.
		this.selectedKart = (int)_PGS.PlayerProgress.CurrentKart;
		this.selectedTrack = (int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[_PGS.PlayerProgress.SelectedLeague].raceProperty[_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[_PGS.PlayerProgress.SelectedLeague].CurrentRaceIndex].track;
		KGS.CurrentRacePointer = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[_PGS.PlayerProgress.SelectedLeague].CurrentRaceIndex;
		this.SetScene();
	}

	private void SetMPSceneValues()
	{
		// Race pointers above 2 are clamped because the selector has three positions (0 to 2); the
		// scene is then redrawn.
		if (KGS.CurrentRacePointer > 2)
		{
			KGS.CurrentRacePointer = 2;
		}
		this.SetScene();
	}

	private IEnumerator BringMultiPlayerMenuItemsToScreen()
	{
		// Waits 0.3 s, then slides both panels to local y 0 over 0.7 s; the out-of-screen method
		// sends them back to 3 and -3.
		yield return new WaitForSeconds(0.3f);
		iTween.MoveTo(this.TopPanel, iTween.Hash(new object[]
		{
			"y",
			0f,
			"islocal",
			true,
			"time",
			0.7f
		}));
		iTween.MoveTo(this.BottomPanel, iTween.Hash(new object[]
		{
			"y",
			0f,
			"islocal",
			true,
			"time",
			0.7f
		}));
		yield break;
	}

	private void BringMultiPlayerMenuItemsOutOfScreen()
	{
		iTween.MoveTo(this.TopPanel, iTween.Hash(new object[]
		{
			"y",
			3f,
			"islocal",
			true,
			"time",
			0.7f
		}));
		iTween.MoveTo(this.BottomPanel, iTween.Hash(new object[]
		{
			"y",
			-3f,
			"islocal",
			true,
			"time",
			0.7f
		}));
	}

	private IEnumerator BackButtonMultiPlayer()
	{
		// Order matters here: the panels slide out and the menu slides to x 20 over 0.7 s. The
		// main menu opens 0.1 s in, and ads show at 0.7 s, when the slide ends.
		if (MultiPlayerMenuNew.IsNotificationActive)
		{
			yield break;
		}
		MainMenu.PlaySFX(0);
		this.BringMultiPlayerMenuItemsOutOfScreen();
		iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
		{
			"x",
			20f,
			"time",
			0.7f
		}));
		yield return new WaitForSeconds(0.1f);
		MainMenu.MainMenuStaticObject.SetActive(true);
		Camera.main.GetComponent<MainMenu>().OpenMenu();
		yield return new WaitForSeconds(0.6f);
		MainMenu.DisplayMainMenuAds();
		yield break;
	}

	private IEnumerator StartMultiPlayerRace()
	{
		// Clears the opponent names, info text and slot textures before any check, so the window
		// is empty even when a check fails.
		_PGS.RandomNamesSetted = new List<string>();
		this.MultiPlayerText1.text = (this.MultiPlayerText2.text = (this.MultiPlayerText3.text = string.Empty));
		this.TextInfo.text = "Searching for players...";
		for (int i = 0; i < this.MultiPlayerKarts.Count; i++)
		{
			this.MultiPlayerKarts[i].material.mainTexture = this.Blanktex;
		}
		// Each failed check ends the coroutine without a message. League 0 has no finished-league
		// check, and leagues 1 to 3 need the previous league finished. The chosen race must not be
		// past the league's current race, and the kart must be unlocked.
		if (!this.IsAllUnlocked)
		{
			switch (KGS.SelectedLeague)
			{
			case 1:
				if (!_PGS.PlayerProgress.IsLeague1Finished)
				{
					yield break;
				}
				break;
			case 2:
				if (!_PGS.PlayerProgress.IsLeague2Finished)
				{
					yield break;
				}
				break;
			case 3:
				if (!_PGS.PlayerProgress.IsLeague3Finished)
				{
					yield break;
				}
				break;
			}
			if (KGS.CurrentRacePointer > _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex)
			{
				yield break;
			}
			if (!_PGS.PlayerProgress.IsKartUnlocked[this.selectedKart])
			{
				yield break;
			}
		}
		// A missing user ID or an invalid Facebook session shows a connect prompt instead of
		// searching.
		if (string.IsNullOrEmpty(_PGS.CurrentProfile.UserID) || !Prime31.FacebookAndroid.isSessionValid())
		{
			Prime31.EtceteraAndroid.showAlert("Connect with facebook!", "You need to connect to facebook play Multiplayer Game", "Close", "ConnectNow");
			yield break;
		}
		if (GameEngine.IsInternetConnection())
		{
			// The menu is parked at x 20 while the opponent window slides in to x 0; every failure
			// path in CheckForOnlineRacers moves the menu back to 0 and the window out to 20.
			base.transform.position = new Vector3(20f, 0f, 0f);
			iTween.MoveTo(this.MultiPlayerWindow, iTween.Hash(new object[]
			{
				"x",
				0f,
				"time",
				0.7f
			}));
			base.StartCoroutine(this.CheckForOnlineRacers());
			yield break;
		}
		Prime31.EtceteraAndroid.showAlert("Fast internet connection needed!", "Please connect to a high speed wifi or a 3g network to play the realtime Multiplayer action", "Ok");
		yield break;
	}

	private IEnumerator CheckForOnlineRacers()
	{
		// Waits 1 s, then asks the server for opponents on the selected league's chosen track for
		// this user.
		yield return new WaitForSeconds(1f);
		WWW www = new WWW(this.BaseUrl1 + _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].track.ToString() + this.BaseUrl2 + _PGS.CurrentProfile.UserID);
		yield return www;
		// Any of these takes the same path: a transport error, a reply lacking "success", or a
		// reply lacking name1, name2 or name3. That path shows an alert, hides the progress
		// dialog, moves the menu back to x 0 and slides the window out to x 20.
		if (www.error != null)
		{
			Prime31.EtceteraAndroid.showAlert("Network error", "There is a network issue. Please check your internet connection or try again", "Ok");
			Prime31.EtceteraAndroid.hideProgressDialog();
			base.transform.position = new Vector3(0f, 0f, 0f);
			iTween.MoveTo(this.MultiPlayerWindow, iTween.Hash(new object[]
			{
				"x",
				20f,
				"time",
				0.7f
			}));
			yield break;
		}
		if (www.text.Contains("success"))
		{
			// Flattens a flat JSON-like reply by stripping braces, quotes and ".xml", then splits
			// on commas and colons. For example {"k":"success","name1":"a.xml"} becomes
			// k:success,name1:a, giving k -> success and name1 -> a.
			string temp = www.text.Replace("{", string.Empty);
			temp = temp.Replace("}", string.Empty);
			temp = temp.Replace("\"", string.Empty);
			temp = temp.Replace(".xml", string.Empty);
			string[] pairs = temp.Split(new char[]
			{
				','
			});
			Dictionary<string, string> dict = new Dictionary<string, string>();
			// Only the first two colon parts are kept. A pair without a colon makes the [1] index
			// throw, and a repeated key makes Dictionary.Add throw; either ends the coroutine.
			foreach (string item in pairs)
			{
				dict.Add(item.Split(new char[]
				{
					':'
				})[0], item.Split(new char[]
				{
					':'
				})[1]);
			}
			// The three names fill _PGS.GhostFileNames slots 0 to 2 in order, and Update's
			// download order maps each one to the matching opponent slot.
			if (dict.ContainsKey("name1") && dict.ContainsKey("name2") && dict.ContainsKey("name3"))
			{
				_PGS.GhostFileNames[0] = dict["name1"];
				_PGS.GhostFileNames[1] = dict["name2"];
				_PGS.GhostFileNames[2] = dict["name3"];
			}
			else
			{
				Prime31.EtceteraAndroid.showAlert("Network error", "There is a network issue. Please check your internet connection or try again", "Ok");
				Prime31.EtceteraAndroid.hideProgressDialog();
				base.transform.position = new Vector3(0f, 0f, 0f);
				iTween.MoveTo(this.MultiPlayerWindow, iTween.Hash(new object[]
				{
					"x",
					20f,
					"time",
					0.7f
				}));
				yield break;
			}
		}
		else
		{
			Prime31.EtceteraAndroid.showAlert("Network error", "There is a network issue. Please check your internet connection or try again", "Ok");
			Prime31.EtceteraAndroid.hideProgressDialog();
			base.transform.position = new Vector3(0f, 0f, 0f);
			iTween.MoveTo(this.MultiPlayerWindow, iTween.Hash(new object[]
			{
				"x",
				20f,
				"time",
				0.7f
			}));
			yield break;
		}
		// Commits the chosen track and kart as a ghost race, names the scene to load and resets
		// the download counters; setting IsDownLoadGhostData last hands control to Update.
		_PGS.PlayerProgress.CurrentTrack = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].track;
		_PGS.PlayerProgress.CurrentKart = (Kart)this.selectedKart;
		_PGS.PlayerProgress.CurrentRace = RaceType.GhostRace;
		KGS.NextScene = KGS.GetTrackName(_PGS.PlayerProgress.CurrentTrack);
		MultiPlayerMenuNew.IsDownLoadGhostFiles = true;
		_PGS.InUseGhostData = new List<GhostData>();
		MultiPlayerMenuNew.DownLoadFileIndex = 0;
		_PGS.IsDownLoadingFile = false;
		this.IsDownLoadGhostData = true;
		yield break;
	}

	private void Update()
	{
		// Runs the download sequence one step per free frame. At index 0 it requests file 0; at 1
		// it reads file 0, then requests file 1; at 2 it reads file 1, then requests file 2; at 3
		// it reads file 2 and starts the race. Each step waits until _PGS.IsDownLoadingFile is
		// false again.
		if (this.IsDownLoadGhostData && !_PGS.IsDownLoadingFile && MultiPlayerMenuNew.DownLoadFileIndex < 3)
		{
			ButtonEventArgs args = new ButtonEventArgs();
			args.Data = _PGS.GhostFileNames[MultiPlayerMenuNew.DownLoadFileIndex];
			// Marked busy before posting, so the next frame does not start a second request.
			_PGS.IsDownLoadingFile = true;
			// Reading before the increment keeps DownLoadFileIndex - 1 equal to the index of the
			// file being read, which is the slot SetMultiPlayerFields fills.
			if (MultiPlayerMenuNew.DownLoadFileIndex > 0)
			{
				_PGS.ReadGhostFileAndSendToMultiPlayerMenu(_PGS.GhostFileNames[MultiPlayerMenuNew.DownLoadFileIndex - 1]);
			}
			SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notification(this, "StartDownloadFileThread", args));
			MultiPlayerMenuNew.DownLoadFileIndex++;
		}
		else if (this.IsDownLoadGhostData && !_PGS.IsDownLoadingFile && MultiPlayerMenuNew.DownLoadFileIndex == 3)
		{
			_PGS.ReadGhostFileAndSendToMultiPlayerMenu(_PGS.GhostFileNames[MultiPlayerMenuNew.DownLoadFileIndex - 1]);
			// Clearing both flags stops Update from reaching this branch again on the next frame.
			this.IsDownLoadGhostData = false;
			MultiPlayerMenuNew.IsDownLoadGhostFiles = false;
			base.StartCoroutine(this.StartGhostRace());
		}
	}

	private IEnumerator StartGhostRace()
	{
		// Logs the multiplayer event with the level name, waits 3 s, then hides the progress
		// dialog and loads "WaitScene".
		_PGS.FuseAPIData.Clear();
		_PGS.FuseAPIData.Add("MultiPlayer Count", KGS.MultiPlayerLevelName);
		Prime31.FlurryAnalytics.logEvent("MultiPlayer", _PGS.FuseAPIData, false);
		yield return new WaitForSeconds(3f);
		Prime31.EtceteraAndroid.hideProgressDialog();
		Application.LoadLevel("WaitScene");
		yield break;
	}

	private void ResetMultiPlayerMenu()
	{
		// Stops the download sequence in Update and returns the menu to x 0 while the opponent
		// window slides out; DownLoadFileIndex is left as it is and is reset by the next
		// successful lookup.
		this.IsDownLoadGhostData = false;
		MultiPlayerMenuNew.IsDownLoadGhostFiles = false;
		base.transform.position = new Vector3(0f, 0f, 0f);
		iTween.MoveTo(this.MultiPlayerWindow, iTween.Hash(new object[]
		{
			"x",
			20f,
			"time",
			0.7f
		}));
	}

	private IEnumerator SetMultiPlayerFields(IxlaVel.Gaming.Engine.ButtonEventArgs args)
	{
		// Data has the form "number_name": the number picks a kart texture, and the text between
		// the first and second underscores is the name. For example "2_Rider" shows texture 2 and
		// "Rider". A first part that is not a number makes int.Parse throw.
		string[] str = args.Data.Split(new char[]
		{
			'_'
		});
		int texture = int.Parse(str[0]);
		string Playername = str[1];
		// The slot is DownLoadFileIndex - 1 at the time of the call; values outside 0 to 2 change
		// nothing.
		switch (MultiPlayerMenuNew.DownLoadFileIndex - 1)
		{
		case 0:
			this.MultiPlayerText1.text = Playername;
			// The kart fades from alpha 0 to 1 and its hover from 0.5 to 1, both over 0.3 s.
			this.MultiPlayerKarts[0].material.color = new Color(1f, 1f, 1f, 0f);
			this.MultiPlayerKarts[0].material.mainTexture = this.MultiPlayerKartTextures[texture];
			iTween.ColorTo(this.MultiPlayerKarts[0].gameObject, new Color(1f, 1f, 1f, 1f), 0.3f);
			this.MultiPlayerKartsHover[0].material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 0.5f);
			iTween.ColorTo(this.MultiPlayerKartsHover[0].gameObject, new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f), 0.3f);
			this.TextInfo.text = "1 Player connected. Waiting for another player to connect...";
			break;
		case 1:
		{
			float PathTimer = 0f;
			// Raises the path's _Progress by twice the frame time each step, so it reaches 1 in
			// about 0.5 s; if the material already holds 1 or more, the slot shows at once.
			while (this.MultiPlayerPaths[0].material.GetFloat("_Progress") < 1f)
			{
				PathTimer += Time.deltaTime * 2f;
				this.MultiPlayerPaths[0].material.SetFloat("_Progress", PathTimer);
				yield return new WaitForSeconds(Time.deltaTime);
			}
			this.TextInfo.text = "2 Players connected. Waiting for another player to connect...";
			this.MultiPlayerText2.text = Playername;
			this.MultiPlayerKarts[1].material.color = new Color(1f, 1f, 1f, 0f);
			this.MultiPlayerKarts[1].material.mainTexture = this.MultiPlayerKartTextures[texture];
			iTween.ColorTo(this.MultiPlayerKarts[1].gameObject, new Color(1f, 1f, 1f, 1f), 0.3f);
			this.MultiPlayerKartsHover[1].material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 0.5f);
			iTween.ColorTo(this.MultiPlayerKartsHover[1].gameObject, new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f), 0.3f);
			break;
		}
		case 2:
		{
			float PathTimer2 = 0f;
			while (this.MultiPlayerPaths[1].material.GetFloat("_Progress") < 1f)
			{
				PathTimer2 += Time.deltaTime * 2f;
				this.MultiPlayerPaths[1].material.SetFloat("_Progress", PathTimer2);
				yield return new WaitForSeconds(Time.deltaTime);
			}
			this.TextInfo.text = "Preparing race... Get ready for the action!";
			this.MultiPlayerText3.text = Playername;
			this.MultiPlayerKarts[2].material.color = new Color(1f, 1f, 1f, 0f);
			this.MultiPlayerKarts[2].material.mainTexture = this.MultiPlayerKartTextures[texture];
			iTween.ColorTo(this.MultiPlayerKarts[2].gameObject, new Color(1f, 1f, 1f, 1f), 0.3f);
			this.MultiPlayerKartsHover[2].material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 0.5f);
			iTween.ColorTo(this.MultiPlayerKartsHover[2].gameObject, new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f), 0.3f);
			break;
		}
		}
		yield return new WaitForSeconds(0f);
		yield break;
	}

	private void LeagueMultiPlayerSelect(IxlaVel.Gaming.Engine.ButtonEventArgs args)
	{
		if (MultiPlayerMenuNew.IsNotificationActive)
		{
			return;
		}
		MainMenu.PlaySFX(1);
		// Maps button text "1" to "4" to league 0 to 3 and jumps to that league's current race;
		// any other text keeps the league and only redraws.
		switch (args.Data)
		{
		case "1":
			KGS.SelectedLeague = 0;
			this.selectedTrack = (int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex].track;
			KGS.CurrentRacePointer = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex;
			break;
		case "2":
			KGS.SelectedLeague = 1;
			this.selectedTrack = (int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex].track;
			KGS.CurrentRacePointer = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex;
			break;
		case "3":
			KGS.SelectedLeague = 2;
			this.selectedTrack = (int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex].track;
			KGS.CurrentRacePointer = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex;
			break;
		case "4":
			KGS.SelectedLeague = 3;
			this.selectedTrack = (int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex].track;
			KGS.CurrentRacePointer = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex;
			break;
		}
		this.SetScene();
		// SetScene runs again inside SetMPSceneValues, after the race pointer is clamped to 2.
		this.SetMPSceneValues();
	}

	private void SetScene()
	{
		// Redraws the whole menu from selectedKart, selectedTrack and KGS.CurrentRacePointer. It
		// also rewrites KGS.SelectedLeague, unlocks karts and saves preferences, and each
		// selection handler ends with it.
		this.SelectedKartRend.material.mainTexture = this.KartTextures[this.selectedKart];
		// Kart 0 greys the left arrow and kart 4 the right; only in between are both set red, so
		// at an end the other arrow keeps its colour.
		if (this.selectedKart == 0)
		{
			this.ArrowLeftKart.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else if (this.selectedKart == 4)
		{
			this.ArrowRightKart.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else
		{
			this.ArrowRightKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			this.ArrowLeftKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		// The league follows the track in groups of three: tracks 0–2 give league 0, 3–5 league 1,
		// 6–8 league 2 and 9–11 league 3. The matching label turns white and the arrow moves under
		// it; other track values leave the league unchanged.
		switch (this.selectedTrack)
		{
		case 0:
		case 1:
		case 2:
			this.ArrowLeague.transform.position = new Vector3(GameObject.Find("League1TextButtonM").transform.position.x, this.ArrowLeague.transform.position.y, this.ArrowLeague.transform.position.z);
			GameObject.Find("League1TextButtonM").GetComponent<TextMesh>().color = Color.white;
			GameObject.Find("League2TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			GameObject.Find("League3TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			GameObject.Find("League4TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			KGS.SelectedLeague = 0;
			break;
		case 3:
		case 4:
		case 5:
			this.ArrowLeague.transform.position = new Vector3(GameObject.Find("League2TextButtonM").transform.position.x, this.ArrowLeague.transform.position.y, this.ArrowLeague.transform.position.z);
			GameObject.Find("League1TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			GameObject.Find("League2TextButtonM").GetComponent<TextMesh>().color = Color.white;
			GameObject.Find("League3TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			GameObject.Find("League4TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			KGS.SelectedLeague = 1;
			break;
		case 6:
		case 7:
		case 8:
			this.ArrowLeague.transform.position = new Vector3(GameObject.Find("League3TextButtonM").transform.position.x, this.ArrowLeague.transform.position.y, this.ArrowLeague.transform.position.z);
			GameObject.Find("League1TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			GameObject.Find("League2TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			GameObject.Find("League3TextButtonM").GetComponent<TextMesh>().color = Color.white;
			GameObject.Find("League4TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			KGS.SelectedLeague = 2;
			break;
		case 9:
		case 10:
		case 11:
			KGS.SelectedLeague = 3;
			this.ArrowLeague.transform.position = new Vector3(GameObject.Find("League4TextButtonM").transform.position.x, this.ArrowLeague.transform.position.y, this.ArrowLeague.transform.position.z);
			GameObject.Find("League1TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			GameObject.Find("League2TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			GameObject.Find("League3TextButtonM").GetComponent<TextMesh>().color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			GameObject.Find("League4TextButtonM").GetComponent<TextMesh>().color = Color.white;
			break;
		}
		// Pointer 0 greys the left track arrow and 2 greys the right one, and the track pointer
		// for that race is drawn red.
		switch (KGS.CurrentRacePointer)
		{
		case 0:
			this.ArrowLeftTrack.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			this.ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			this.TrackPointer1.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			this.TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
			this.TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
			break;
		case 1:
			this.ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			this.ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			this.TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
			this.TrackPointer2.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			this.TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
			break;
		case 2:
			this.ArrowRightTrack.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
			this.ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			this.TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
			this.TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
			this.TrackPointer3.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
			break;
		}
		// League 0 is never league-locked; leagues 1 to 3 stay locked until the previous league is
		// finished. Within an open league, a race past its CurrentRaceIndex is dimmed and shown
		// locked, e.g. pointer 2 with index 1.
		switch (KGS.SelectedLeague)
		{
		case 0:
			this.TrackText.text = string.Empty;
			if (KGS.CurrentRacePointer <= _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[0].CurrentRaceIndex)
			{
				this.SelectedTrackRend.material.color = new Color(1f, 1f, 1f, 1f);
				this.LockedObjectTrack.SetActive(false);
			}
			else
			{
				this.SelectedTrackRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				this.LockedObjectTrack.SetActive(true);
			}
			break;
		case 1:
			if (!_PGS.PlayerProgress.IsLeague1Finished)
			{
				this.SelectedTrackRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				this.TrackText.text = "League locked!\nComplete previous league to unlock";
				this.LockedObjectTrack.SetActive(true);
			}
			else
			{
				this.TrackText.text = string.Empty;
				if (KGS.CurrentRacePointer <= _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[1].CurrentRaceIndex)
				{
					this.SelectedTrackRend.material.color = new Color(1f, 1f, 1f, 1f);
					this.LockedObjectTrack.SetActive(false);
				}
				else
				{
					this.SelectedTrackRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
					this.LockedObjectTrack.SetActive(true);
				}
			}
			break;
		case 2:
			if (!_PGS.PlayerProgress.IsLeague2Finished)
			{
				this.LockedObjectTrack.SetActive(true);
				this.SelectedTrackRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				this.TrackText.text = "League locked!\nComplete previous league to unlock";
			}
			else
			{
				this.TrackText.text = string.Empty;
				if (KGS.CurrentRacePointer <= _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[2].CurrentRaceIndex)
				{
					this.SelectedTrackRend.material.color = new Color(1f, 1f, 1f, 1f);
					this.LockedObjectTrack.SetActive(false);
				}
				else
				{
					this.SelectedTrackRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
					this.LockedObjectTrack.SetActive(true);
				}
			}
			break;
		case 3:
			if (!_PGS.PlayerProgress.IsLeague3Finished)
			{
				this.LockedObjectTrack.SetActive(true);
				this.SelectedTrackRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				this.TrackText.text = "League locked!\nComplete previous league to unlock";
			}
			else
			{
				this.TrackText.text = string.Empty;
				if (KGS.CurrentRacePointer <= _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[3].CurrentRaceIndex)
				{
					this.SelectedTrackRend.material.color = new Color(1f, 1f, 1f, 1f);
					this.LockedObjectTrack.SetActive(false);
				}
				else
				{
					this.SelectedTrackRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
					this.LockedObjectTrack.SetActive(true);
				}
			}
			break;
		}
		// Finishing league n unlocks kart n; this writes to player progress, which the save at the
		// end stores.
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
		// Kart 0 is always shown unlocked; the others show their name or a locked message.
		switch (this.selectedKart)
		{
		case 0:
			this.KartText.text = KGS.GetKartName(Kart.Kart_1);
			this.LockedObjectKart.SetActive(false);
			this.SelectedKartRend.material.color = new Color(1f, 1f, 1f, 1f);
			break;
		case 1:
			if (_PGS.PlayerProgress.IsKartUnlocked[1])
			{
				this.SelectedKartRend.material.color = new Color(1f, 1f, 1f, 1f);
				this.KartText.text = KGS.GetKartName(Kart.Kart_2);
				this.LockedObjectKart.SetActive(false);
			}
			else
			{
				this.SelectedKartRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				this.KartText.text = "Kart locked!\nComplete league 1 to unlock";
				this.LockedObjectKart.SetActive(true);
			}
			break;
		case 2:
			if (_PGS.PlayerProgress.IsKartUnlocked[2])
			{
				this.KartText.text = KGS.GetKartName(Kart.Kart_3);
				this.SelectedKartRend.material.color = new Color(1f, 1f, 1f, 1f);
				this.LockedObjectKart.SetActive(false);
			}
			else
			{
				this.SelectedKartRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				this.KartText.text = "Kart locked!\nComplete league 2 to unlock";
				this.LockedObjectKart.SetActive(true);
			}
			break;
		case 3:
			if (_PGS.PlayerProgress.IsKartUnlocked[3])
			{
				this.SelectedKartRend.material.color = new Color(1f, 1f, 1f, 1f);
				this.KartText.text = KGS.GetKartName(Kart.Kart_4);
				this.LockedObjectKart.SetActive(false);
			}
			else
			{
				this.SelectedKartRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				this.KartText.text = "Kart locked!\nComplete league 3 to unlock";
				this.LockedObjectKart.SetActive(true);
			}
			break;
		case 4:
			if (_PGS.PlayerProgress.IsKartUnlocked[4])
			{
				this.SelectedKartRend.material.color = new Color(1f, 1f, 1f, 1f);
				this.KartText.text = KGS.GetKartName(Kart.Kart_5);
				this.LockedObjectKart.SetActive(false);
			}
			else
			{
				this.SelectedKartRend.material.color = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
				this.KartText.text = "Kart locked!\nComplete league 4 to unlock";
				this.LockedObjectKart.SetActive(true);
			}
			break;
		}
		// Both the level name used by analytics and the track picture come from the selected
		// league's race at the pointer.
		KGS.MultiPlayerLevelName = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].track.ToString();
		this.SelectedTrackRend.material.mainTexture = this.TrackTextures[(int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].track];
		_PGS.SavePlayerPreferences();
	}

	private void RightMultiPlayerTrack()
	{
		// Moves the race pointer right, stopping at 2, and greys the right arrow on reaching it.
		if (MultiPlayerMenuNew.IsNotificationActive)
		{
			return;
		}
		MainMenu.PlaySFX(1);
		if (KGS.CurrentRacePointer < 2)
		{
			KGS.CurrentRacePointer++;
		}
		if (KGS.CurrentRacePointer == 2)
		{
			this.ArrowRightTrack.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else
		{
			this.ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		this.SetScene();
	}

	private void LeftMultiPlayerTrack()
	{
		// Moves the race pointer left, stopping at 0, and greys the left arrow on reaching it.
		if (MultiPlayerMenuNew.IsNotificationActive)
		{
			return;
		}
		MainMenu.PlaySFX(1);
		if (KGS.CurrentRacePointer > 0)
		{
			KGS.CurrentRacePointer--;
		}
		if (KGS.CurrentRacePointer == 0)
		{
			this.ArrowLeftTrack.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else
		{
			this.ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		this.SetScene();
	}

	private void RightMultiPlayerKart()
	{
		// Steps the kart right, up to 4; any step reddens the left arrow, and reaching 4 greys the
		// right one, e.g. going from 3 to 4.
		if (MultiPlayerMenuNew.IsNotificationActive)
		{
			return;
		}
		MainMenu.PlaySFX(1);
		if (this.selectedKart < 4)
		{
			this.selectedKart++;
			this.ArrowLeftKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		if (this.selectedKart == 4)
		{
			this.ArrowRightKart.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else
		{
			this.ArrowRightKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		this.SetScene();
	}

	private void LeftMultiPlayerKart()
	{
		// Mirror of the right step: goes down to 0, reddens the right arrow on any step and greys
		// the left arrow at 0.
		if (MultiPlayerMenuNew.IsNotificationActive)
		{
			return;
		}
		MainMenu.PlaySFX(1);
		if (this.selectedKart > 0)
		{
			this.selectedKart--;
			this.ArrowRightKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		if (this.selectedKart == 0)
		{
			this.ArrowLeftKart.material.color = new Color(0.57254905f, 0.5921569f, 0.6039216f, 1f);
		}
		else
		{
			this.ArrowLeftKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
		}
		this.SetScene();
	}
}
