/*
 * Sets up and runs one kart race scene. Awake reads the current race type and track, fixes lap and
 * racer counts, collects the two waypoint paths, spawns the player's kart and any AI or ghost
 * karts at start slots with a map dot each, and subscribes to UI notifications. Racer scripts feed
 * PlayerPositionCalculation with PlayerData; it ranks them into the static bikePositions list,
 * tells each kart its place and, in a knockout race, removes the last racer when the Update
 * countdown runs out. Once IsRaceFinished is set, Update starts RaceCompletion once, which awards
 * trophies, progression and score, shows the finish screens and saves. Many fields are static and
 * outlive the scene, so Awake resets most of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using IxlaVel.Gaming.Engine.IO;
using System;
using IxlaVel.Gaming.Engine;
using UnityStandardAssets.Vehicles.Car;
using System.Runtime.CompilerServices;

/// <summary>
/// The scene must hold objects named MapCamera, BestPath_1, BestPath_2, KnockOutText,
/// KnockOutTimerText, Pivot, PlayerDot, AIDot, SpeedText, MainGameUI, MapObject and PauseMenu. They
/// are looked up by name and used without null checks.
/// </summary>
public class PlayerCalculations : MonoBehaviour {
	/// <summary>
	/// Public static, so it can be set from outside. Update starts RaceCompletion on the first
	/// frame it is true, and PlayerPositionCalculation stops ranking once it is set.
	/// </summary>
	public static bool IsRaceFinished = false;
	/// <summary>
	/// The knockout countdown in Update only ticks while this is true, and ShowKnockoutText only
	/// shows the timer then. Awake clears it, and nothing in this class sets it to true.
	/// </summary>
	public static bool IsReadyGo = false;
	/// <summary>
	/// Five flags that Awake clears at every race start; this class does not read them.
	/// </summary>
	public static bool[] isOverTaked = new bool[5];
	public GameObject MenuUIObj, PauseMenuObj, ControlsMenuObj;
	public Transform SelectedControl, Control1, Control2, Control3, Control4;
	GameObject CamMap;
	public static List<Transform> waypoints, waypointsAlternate;
	GameObject waypointContainer, waypointContainerAlternate;
	Transform [] potentialWaypoints, potentialWaypointsAlternate;
	/// <summary>
	/// MaximumLaps and PlayerCount come from the race type in Awake, and PlayerCount drops by one
	/// at each knockout elimination. RacePos is read in RaceCompletion as a 1-based place and
	/// indexes bikePositions, so by then it must lie between 1 and the number of ranked racers.
	/// </summary>
	public static int MaximumLaps, PlayerCount, RacePos, Score = 0, CashEarned = 0;
	GetKnockOutSeconds getKnockOut;
	/// <summary>
	/// Time left before the last-placed racer is knocked out. Update counts it down, and it is
	/// reset to KGS.KnockOutSeconds after each elimination.
	/// </summary>
	System.TimeSpan KnockOutTime = new System.TimeSpan();
	/// <summary>
	/// IsRaceOver keeps RaceCompletion from starting twice. IsFirstCamera records which of the two
	/// pivot distances SwitchCamera last applied.
	/// </summary>
	bool IsRaceOver, IsFirstCamera = true;
	Transform PivotCam;
	public static GameObject SpeedObj;
	public static TextMesh SpeedText;
	exSpriteFont KnockOutText;
	TextMesh KnockOutTimerText;
	public static bool IsBestTimeAchieved = false;
	public static Kart TempKart ;
	/// <summary>
	/// Distinct random names picked from AINames by populateNames; GetAIName hands them out
	/// starting from the end.
	/// </summary>
	public static List<string> SelectedNames;
	public static RacerCalculations playerRacerCalculation;
	/// <summary>
	/// Pool of AI names. populateNames draws PlayerCount distinct entries from it, so PlayerCount
	/// must not exceed its length, or the redraw loop can never finish.
	/// </summary>
	public static string[] AINames = new string[]{ "Robert", "Michael", "Felipini", "Zach", "Umberto", "Chris", "Mark", "Shane", "Shawn", "Pete", "Carl", "Kurt", "Bruce", "Tim" };
	public static bool IsPaused;
	public static GameObject MultiPlayerOpponent;
	public static GhostData CurrentGhostData;
	/// <summary>
	/// Minutes of real time spent in the scene, set in RaceCompletion and added to the per-league
	/// play time.
	/// </summary>
	float playTime;
	float startTime;
	/// <summary>
	/// Seconds spent on grass, reset in Awake. RaceCompletion subtracts the whole seconds of this
	/// value from the ranked total time before adding it to Score.
	/// </summary>
	[HideInInspector]
    public static float OnGrassTime=0;

	/// <summary>
	/// Cursor into SelectedNames for GetAIName. populateNames leaves it at Count, so the first call
	/// returns the last name.
	/// </summary>
	int lastFetchedIndex=0;
	bool IsActivatedReadyGo =false;
	string MultiplayerOpponentName;
	/// <summary>
	/// Public flag set when the user is the racer knocked out; Start clears it.
	/// </summary>
	public static bool isDelayForKnockoutMessage=false;
	/// <summary>
	/// Raised by Update when the knockout countdown reaches zero. The next BikeActualPosition call
	/// performs the elimination and lowers the flag again.
	/// </summary>
	private bool IsDestroyKnockedOutPlayer;


	void Awake()
	{
		IsBestTimeAchieved = false;
		EtceteraAndroid.hideProgressDialog();
		// Real time is used so that time spent paused with timeScale at 0 still counts toward
		// playTime.
		startTime = Time.realtimeSinceStartup;
		// A fresh ghost record for this run, stamped with the current track and kart.
		CurrentGhostData = new GhostData ();
		CurrentGhostData.track = PGS.PlayerProgress.CurrentTrack;
		CurrentGhostData.kart  = PGS.PlayerProgress.CurrentKart;
		Debug.Log ("CurrentGhostData kart :: "+CurrentGhostData.kart);
		EtceteraAndroid.hideProgressDialog ();
		CamMap = GameObject.Find ("MapCamera");
		waypoints = new List<Transform>();
		waypointContainer = GameObject.Find("BestPath_1");
		waypointsAlternate = new List<Transform>();
		waypointContainerAlternate = GameObject.Find("BestPath_2");
		// The containers must be found first, because GetWaypoints reads their children.
		GetWaypoints ();

		// Sets the lap limit and racer count per race type. In a knockout race only the first
		// countdown gets three extra seconds: a configured 30 s gives 33 s, while later rounds
		// reset to the plain value.
		switch (PGS.PlayerProgress.CurrentRace) {
		case RaceType.LapRace:
				MaximumLaps = 2;
				PlayerCount = 6;
				break;
		case RaceType.Knockout:
				getKnockOut = new GetKnockOutSeconds();
				KnockOutTime = KGS.KnockOutSeconds;
				KnockOutTime = KnockOutTime.Add(new System.TimeSpan(0,0,3));
				MaximumLaps = 10;
				PlayerCount = 4;
				break;
		case RaceType.Sprint:
				MaximumLaps = 1;
				PlayerCount = 2;
				break;
		case RaceType.MultiPlayer:
				MaximumLaps = 2;
				PlayerCount = 2;
				break;
		case RaceType.GhostRace:
				MaximumLaps = 1;
				PlayerCount = 4;
				break;
		default:
				MaximumLaps = 10;
				PlayerCount = 1;
				break;
		}
		// Must follow the switch, because it draws PlayerCount names.
		populateNames ();
		IsPaused = false;

		OnGrassTime=0;
		bikePositions = new List<PlayerData>();

		KnockOutText = GameObject.Find("KnockOutText").GetComponent<exSpriteFont>();
		KnockOutTimerText = GameObject.Find("KnockOutTimerText").GetComponent<TextMesh>();
		PivotCam = GameObject.Find("Pivot").transform;

		// Each subscribed name matches a method of this class further down.
		NotificationCentre.Me.AddObserver (this, "SwitchCamera");
		NotificationCentre.Me.AddObserver (this, "PauseGame");
		NotificationCentre.Me.AddObserver (this, "ResumeGame");
		NotificationCentre.Me.AddObserver (this, "BackButtonControls");
		NotificationCentre.Me.AddObserver (this, "RestartGame");
		NotificationCentre.Me.AddObserver (this, "GoToMainMenu");
		NotificationCentre.Me.AddObserver (this, "HideKnockoutText");
		NotificationCentre.Me.AddObserver (this, "ShowKnockoutText");
		NotificationCentre.Me.AddObserver (this, "SwitchControls");
		NotificationCentre.Me.AddObserver (this, "SelectControls");
		NotificationCentre.Me.AddObserver (this, "BackToMenu");

		Score = 0;
		CashEarned = 0;
		// These flags are static and would otherwise carry over from a previous race.
		for(int i=0;i<isOverTaked.Length;i++)
		{
			isOverTaked[i] = false;
		}

		List<Vector3> startCoords = new List<Vector3>();
		Vector3 PlayerStartPosition, PlayerStartRotation;
		// Start slots for this track. Knockout and ghost races index slot 4, so the list needs at
		// least five entries.
		var positionAndRotation = TrackStartPositions.GetStartPositionAndRotation(PGS.PlayerProgress.CurrentTrack);
		PlayerStartPosition = positionAndRotation.PlayerPosition;
		PlayerStartRotation = positionAndRotation.PlayerRotation;
		startCoords = positionAndRotation.StartPositions;

		if (PGS.IsVideoKart) {
			TempKart = (Kart)PGS.VideoKartNumber;
		} else {
			TempKart = PGS.PlayerProgress.CurrentKart ;
		}
		// temp is the player's kart prefab. AI karts use the same prefab when its name contains
		// Kart_5. Otherwise Tracks 1–3 use Kart_1, Tracks 4–6 use Kart_2, Tracks 7–9 use Kart_3
		// and Tracks 10–12 use Kart_4; any other track falls back to the player's prefab.
		GameObject temp = Resources.Load ("Prefabs/Karts/" + TempKart) as GameObject;
		GameObject prefab;
		
		if (temp.name.Contains ("Kart_5")) {
			prefab = temp;
		} else {
			switch (PGS.PlayerProgress.CurrentTrack) {
			case Track.Track1:
			case Track.Track2:
			case Track.Track3:
				prefab = Resources.Load ("Prefabs/Karts/Kart_1") as GameObject;
				break;
			case Track.Track4:
			case Track.Track5:
			case Track.Track6:
				prefab = Resources.Load ("Prefabs/Karts/Kart_2") as GameObject;
				break;
			case Track.Track7:
			case Track.Track8:
			case Track.Track9:
				prefab = Resources.Load ("Prefabs/Karts/Kart_3") as GameObject;
				break;
			case Track.Track10:
			case Track.Track11:
			case Track.Track12:
				prefab = Resources.Load ("Prefabs/Karts/Kart_4") as GameObject;
				break;
			default:
				prefab = temp;
				break;
			}
		}

		// Only ghost and multiplayer races load the three recorded ghosts, each paired with the
		// name at the same index.
		if (PGS.PlayerProgress.CurrentRace == RaceType.GhostRace ||
		    PGS.PlayerProgress.CurrentRace == RaceType.MultiPlayer) {

			for(int i=0;i<3;i++)
				PGS.LoadGhostData (PGS.GhostFileNames[i],
				                                       PGS.RandomNamesSetted[i]);
		} 

		// The three ghost XML files are deleted for every race type, whether or not they were
		// loaded. System.IO.File.Delete does not throw when a file is already absent.
		for(int i=0;i<3;i++)
			System.IO.File.Delete(IxlaVel.Gaming.Engine.IO.File.DataPath() + PGS.GhostFileNames[i]+".xml");



		GameObject player;
		
		// Each branch first removes the Player-tagged object already in the scene. The new kart
		// gets its tag from the prefab, which must be Player, because Start and RaceCompletion
		// look it up by that tag.
		switch (PGS.PlayerProgress.CurrentRace) {
		case RaceType.LapRace:
		case RaceType.Knockout:
			Destroy (GameObject.FindWithTag ("Player"));

			player = Instantiate (temp) as GameObject;
			player.name = PGS.CurrentProfile.FirstName;
			// The knockout player takes slot 4, and its three AIs take slots 0, 1 and 3.
			if(PGS.PlayerProgress.CurrentRace == RaceType.Knockout) {
				player.transform.position = startCoords[4];
			}
			else {
				player.transform.position = PlayerStartPosition;
			}
			// On Track3 a snowfall effect is parented to the player at a fixed local offset, so it
			// moves with the kart.
			if(PGS.PlayerProgress.CurrentTrack == Track.Track3)
			{
				GameObject snowEffect = Instantiate(Resources.Load("Prefabs/SnowFallPrefab") as GameObject) as GameObject;
				snowEffect.transform.parent = player.transform;
				snowEffect.transform.localPosition = new Vector3(0,39,78);
			}
			player.transform.eulerAngles = PlayerStartRotation;
			player.GetComponent<RacerCalculations>().Initialize();
			

			// The scene's PlayerDot acts as a template: a copy is pointed at the kart and the
			// template is destroyed, leaving only live dots.
			GameObject mapDotP = GameObject.Find("PlayerDot");
			GameObject mapDot;
			mapDot = Instantiate (mapDotP);
			mapDot.GetComponent<MapScript>().Target = player.transform;
			mapDot.GetComponent<MapScript>().IsMappingStart = true;
			Destroy(mapDotP);


			// A lap race spawns five AIs (six racers with the player, matching PlayerCount 6); a
			// knockout race spawns three (four racers).
			int CountTarget =5;
			
			if(PGS.PlayerProgress.CurrentRace == RaceType.Knockout) {
				CountTarget = 3;
			}
			
			for (int i=0; i<CountTarget; i++)
			{
				GameObject AI = Instantiate(prefab) as GameObject;
				AI.name = GetAIName();
				// Tags run AI1, AI2 and so on.
				AI.tag = "AI" + (i+1).ToString();
				// Knockout skips slot 2: i = 0, 1, 2 maps to slots 0, 1, 3.
				if(PGS.PlayerProgress.CurrentRace == RaceType.Knockout) {
					if(i<2) {
						AI.transform.position = startCoords[i];
					}
					else {
						AI.transform.position = startCoords[i+1];
					}
				}
				else {
					AI.transform.position = startCoords[i];
				}
				AI.GetComponent<RacerCalculations>().IsAI = true;
				AI.transform.eulerAngles = PlayerStartRotation;
				// Chooses which AIs follow BestPath_2. On most tracks AIs 3 and 4 take it; on
				// Track2 and Track4 AIs 0–2 take it. It is set before Initialize.
				if(PGS.PlayerProgress.CurrentTrack != Track.Track4 && PGS.PlayerProgress.CurrentTrack != Track.Track2 )
				{
					if(i>2)
						AI.GetComponent<RacerCalculations>().IsAlternatePath = true;
				}
				else
				{
					if(i<=2)
						AI.GetComponent<RacerCalculations>().IsAlternatePath = true;
				}
				AI.GetComponent<RacerCalculations>().Initialize();
				
				// The AIDot template is found again on each pass and destroyed only after the last
				// copy, so every iteration can still find it.
				GameObject mapDotAIP = GameObject.Find("AIDot");
				GameObject mapDotAI;
				mapDotAI = Instantiate (mapDotAIP);
				mapDotAI.GetComponent<MapScript>().Target = AI.transform;
				mapDotAI.GetComponent<MapScript>().IsMappingStart = true;
				
				if(i == CountTarget -1)
				{
					Destroy(mapDotAIP);	
				}
			}
			break;
		// The sprint has one AI at slot 3 on the alternate path. Its name is picked directly from
		// AINames, not through GetAIName.
		case RaceType.Sprint:
			Destroy (GameObject.FindWithTag ("Player"));
			player = Instantiate (temp) as GameObject;
			player.name = PGS.CurrentProfile.FirstName;
			player.transform.position = startCoords[0];
			
			if(PGS.PlayerProgress.CurrentTrack == Track.Track3)
			{
				GameObject snowEffect = Instantiate(Resources.Load("Prefabs/SnowFallPrefab") as GameObject) as GameObject;
				snowEffect.transform.parent = player.transform;
				snowEffect.transform.localPosition = new Vector3(0,39,78);
			}
			
			
			player.transform.eulerAngles = PlayerStartRotation;
			player.GetComponent<RacerCalculations>().Initialize();
			
			GameObject mapDotSP = GameObject.Find("PlayerDot");
			GameObject mapDotS;
			mapDotS = Instantiate (mapDotSP);
			mapDotS.GetComponent<MapScript>().Target = player.transform;
			mapDotS.GetComponent<MapScript>().IsMappingStart = true;
			Destroy(mapDotSP);
			
			GameObject AS = Instantiate(prefab) as GameObject;
			AS.name = AINames[UnityEngine.Random.Range(0,AINames.Length)];
			AS.tag = "AI1";
			AS.transform.position = startCoords[3];
			AS.GetComponent<RacerCalculations>().IsAI = true;
			AS.transform.eulerAngles = PlayerStartRotation;
			AS.GetComponent<RacerCalculations>().IsAlternatePath = true;
			AS.GetComponent<RacerCalculations>().Initialize();
			
			GameObject mapDotAIAP = GameObject.Find("AIDot");
			GameObject mapDotAIA;
			mapDotAIA = Instantiate (mapDotAIAP);
			mapDotAIA.GetComponent<MapScript>().Target = AS.transform;
			mapDotAIA.GetComponent<MapScript>().IsMappingStart = true;
			
			Destroy(mapDotAIAP);
			
			
			break;
		// The ghost race places three ghosts from PGS.InUseGhostData at slots 0, 1 and 3, with the
		// player at slot 4.
		case RaceType.GhostRace:
			Destroy (GameObject.FindWithTag ("Player"));
				player = Instantiate (temp) as GameObject;
				player.name = PGS.CurrentProfile.FirstName;
				player.transform.position = startCoords[4];
				player.transform.eulerAngles = PlayerStartRotation;
				player.GetComponent<RacerCalculations>().Initialize();
				GameObject mapDotGP = GameObject.Find("PlayerDot");
				GameObject mapDotG;
				mapDotG = Instantiate (mapDotGP);
				mapDotG.GetComponent<MapScript>().Target = player.transform;
				mapDotG.GetComponent<MapScript>().IsMappingStart = true;
				Destroy(mapDotGP);
				
		int tempCount = 3;
			for (int i=0; i<tempCount; i++)
			{
				// With fewer than three ghost records this shows an alert, saves, routes to
				// MainMenu through WaitScene and leaves Awake early, so the rest of Awake, such as
				// the SpeedText lookup, is skipped.
				if(PGS.InUseGhostData.Count<3)
				{
					EtceteraAndroid.showAlert("ServerError!","Please try again" ,"Ok");
					KGS.NextScene = "MainMenu";		
					PGS.SavePlayerPreferences();
					Application.LoadLevel ("WaitScene");
					return;
				}
				// Each ghost loads the kart prefab it was recorded with, is tagged Ghost, and gets
				// its GhostIndex after Initialize.
				GameObject AI = Instantiate(Resources.Load("Prefabs/Karts/" + PGS.InUseGhostData[i].kart.ToString()) as GameObject) as GameObject;
				AI.name = PGS.InUseGhostData[i].PlayerName;
				AI.tag = "Ghost";
				if(i<2) {
					AI.transform.position = startCoords[i];
				}
				else {
					AI.transform.position = startCoords[3];
				}
				AI.transform.eulerAngles = PlayerStartRotation;
				AI.GetComponent<RacerCalculations>().Initialize();
				AI.GetComponent<RacerCalculations>().GhostIndex = i;

				GameObject mapDotAIP = GameObject.Find("AIDot");
				GameObject mapDotAI;
				mapDotAI = Instantiate (mapDotAIP);
				mapDotAI.GetComponent<MapScript>().Target = AI.transform;
				mapDotAI.GetComponent<MapScript>().IsMappingStart = true;
				
				if(i == tempCount -1)
				{
					Destroy(mapDotAIP);	
				}
			}
			break;
		// MultiPlayer, which has no case of its own, ends up here. It spawns only the player, with
		// no AI. The start position is overwritten with fixed coordinates before the rotation is
		// applied.
		default:
			Destroy (GameObject.FindWithTag ("Player"));
			player = Instantiate (temp) as GameObject;
			player.name = PGS.CurrentProfile.FirstName;
			player.transform.position = PlayerStartPosition;
			if(PGS.PlayerProgress.CurrentTrack == Track.Track3)
			{
				GameObject snowEffect = Instantiate(Resources.Load("Prefabs/SnowFallPrefab") as GameObject) as GameObject;
				snowEffect.transform.parent = player.transform;
				snowEffect.transform.localPosition = new Vector3(0,39,78);
			}
			player.transform.position = new Vector3(19.65f,3.55f,2.61f);
			player.transform.eulerAngles = PlayerStartRotation;
			player.GetComponent<RacerCalculations>().Initialize();
			
			mapDotP = GameObject.Find("PlayerDot");
			mapDot = Instantiate (mapDotP);
			mapDot.GetComponent<MapScript>().Target = player.transform;
			mapDot.GetComponent<MapScript>().IsMappingStart = true;
			Destroy(mapDotP);
			break;
		}
		
		SpeedText = GameObject.Find("SpeedText").GetComponent<TextMesh>();
		
		
		// Finish flags and texts are reset last, after spawning.
		IsRaceFinished = false;
		IsReadyGo = false;
		KnockOutTimerText.text = string.Empty;
		KnockOutText.text = string.Empty;

	}

	/// <summary>
	/// Runs after every Awake in the scene, so the spawned Player-tagged kart exists by the time
	/// its RacerCalculations is cached here.
	/// </summary>
	void Start()
	{

		HideKnockoutText ();
		isDelayForKnockoutMessage = false;
		NotificationCentre.Me.PostNotification (this, "StartCameraAnimation");
		playerRacerCalculation = GameObject.FindGameObjectWithTag ("Player").GetComponent<RacerCalculations>();
	}

	/// <summary>
	/// Draws PlayerCount distinct names by redrawing on repeats. Used indices are kept as "-a-b-"
	/// text, and the dashes stop false matches: after picks 3 and 11 the text is "-3-11-", which
	/// does not contain "-1-".
	/// </summary>
	void populateNames()
	{
		SelectedNames = new List<string> ();
		int AICount = PlayerCount;
		string tempIndexHolder = "-";
		while (AICount > 0) {
			
			int temp = UnityEngine.Random.Range(0, AINames.Length);
			while(tempIndexHolder.Contains("-"+temp+"-")){
				temp= UnityEngine.Random.Range(0, AINames.Length);
			}
			tempIndexHolder+=temp+"-";
			SelectedNames.Add(AINames[temp]);
			AICount --; 


		}
		lastFetchedIndex = SelectedNames.Count-1;
		while(lastFetchedIndex>-1)
		{
			--lastFetchedIndex;
		}
		// Ends at Count so GetAIName's pre-decrement returns the last name first.
		lastFetchedIndex = SelectedNames.Count;
	}

	/// <summary>
	/// Decrements, then indexes. With six names, the five lap-race AIs receive indices 5, 4, 3, 2
	/// and 1.
	/// </summary>
	public string GetAIName()
	{
		if (lastFetchedIndex < 0) {
			return string.Empty;		
		} 
		else {
			lastFetchedIndex--;
			return SelectedNames[lastFetchedIndex];
		}
	}

	void Update()
	{
		// IsRaceOver latches, so RaceCompletion starts only once even though IsRaceFinished stays
		// true.
		if (IsRaceFinished && !IsRaceOver) {
			IsRaceOver = true;
			StartCoroutine(RaceCompletion());
		}
		if (PGS.PlayerProgress.CurrentRace == RaceType.Knockout) {
			if(!IsRaceFinished)
			{
				if (IsReadyGo)
				{
					if(KnockOutTime.TotalSeconds > 0)
					{
						// Subtracts the frame time in whole milliseconds, truncated: a 16.7 ms
						// frame removes 16 ms.
						KnockOutTime -= new System.TimeSpan(0,0,0,0,(int)(Time.deltaTime* 1000));	
					}
					else {
						
						// The elimination itself happens in the next BikeActualPosition call. Here
						// the timer is hidden and reloaded without the first-round extra seconds.
						if(!IsDestroyKnockedOutPlayer){
							IsDestroyKnockedOutPlayer = true;}
						
						KnockOutTimerText.GetComponent<Renderer>().enabled = false;
						KnockOutTime = KGS.KnockOutSeconds;
					}
				}
				// Shows whole seconds truncated, so 12.8 s left displays as 12.
				KnockOutTimerText.text = IsRaceOver ? string.Empty : ((int)KnockOutTime.TotalSeconds).ToString();
			}
		}
	} 	
	
	/// <summary>
	/// Shows the knockout message for three seconds, then clears it. For the user it also blanks
	/// the timer; the timer renderer is re-enabled in both cases.
	/// </summary>
	IEnumerator PlayerKnockedOutDisplay(string playerName, bool isUser)
	{

		if (isUser) {
			KnockOutText.text = "You have been knocked out";
			KnockOutTimerText.text = string.Empty;
		} else {
			KnockOutText.text = playerName+" has been knocked out";
		}
		KnockOutTimerText.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(3);
		KnockOutText.text = string.Empty;
	}

	/// <summary>
	/// Toggles the camera pivot's local z between 8 and 4.71, keeping x and y.
	/// </summary>
	void SwitchCamera()
	{
		if (IsFirstCamera) {
			PivotCam.localPosition = new Vector3 (PivotCam.localPosition.x, PivotCam.localPosition.y, 8);	
			IsFirstCamera = false;
		} else {
			PivotCam.localPosition = new Vector3 (PivotCam.localPosition.x, PivotCam.localPosition.y, 4.71f);	
			IsFirstCamera = true;
		}
	}
	
	/// <summary>
	/// Pauses when the app is backgrounded, but only while the race is still running.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		if (isPause && !IsRaceFinished) {
			StartCoroutine(PauseGame());
		}
	}

	/// <summary>
	/// The 0.1 s wait runs on scaled time, so it has to come before timeScale is set to 0; a scaled
	/// wait placed after that would never finish. The menu tween ignores time scale, so it still
	/// plays while paused.
	/// </summary>
	IEnumerator PauseGame()
	{
		IsPaused = true;
		GamePlayMusicScript.PlaySFX(1);
		CamMap.SetActive(false);
		PauseMenuObj.SetActive(true);
		ControlsMenuObj.SetActive(false);
		NotificationCentre.Me.PostNotification(this, "GameWasPaused");
		MenuUIObj.SetActive(false);
		iTween.MoveTo(GameObject.Find("PauseMenu"), iTween.Hash("x", 0,"ignoretimescale",true, "time", .7f));
		GamePlayMusicScript.StopMusic ();
		yield return new WaitForSeconds(.1f);
		Time.timeScale = 0;
	}

	/// <summary>
	/// Undoes PauseGame: restores timeScale, restarts music, shows the race UI and slides the pause
	/// menu back to x 20.
	/// </summary>
	void ResumeGame()
	{
		IsPaused = false;
		NotificationCentre.Me.PostNotification(this, "GameWasResumed");
		Time.timeScale = 1;
		GamePlayMusicScript.StartMusic ();
		GamePlayMusicScript.PlaySFX (1);
		MenuUIObj.SetActive(true);
		iTween.MoveTo(GameObject.Find("PauseMenu"), iTween.Hash("x", 20,"ignoretimescale",true, "time", .7f));
		CamMap.SetActive(true);
	}

	void SwitchControls()
	{
		GamePlayMusicScript.PlaySFX (0);
		MenuUIObj.SetActive (false);
		PauseMenuObj.SetActive (false);
		ControlsMenuObj.SetActive (true);
		SetControlsUI ();
	}

	void BackButtonControls()
	{
		GamePlayMusicScript.PlaySFX (0);
		PauseMenuObj.SetActive (true);
		ControlsMenuObj.SetActive (false);
	}

	/// <summary>
	/// Data "1" to "4" selects a control pad. Any other value keeps the current choice but still
	/// refreshes the highlight and saves.
	/// </summary>
	void SelectControls(ButtonEventArgs args)
	{
		GamePlayMusicScript.PlaySFX (1);
		switch (args.Data) {
		case "1": PGS.PlayerProgress.SelectedControls = ControlPad.Tilt_AutoAccel_Brake;	break;
		case "2": PGS.PlayerProgress.SelectedControls = ControlPad.Tilt_Accel_Brake; break;
		case "3": PGS.PlayerProgress.SelectedControls = ControlPad.Tilt_Accel_BrakeFlipped; break;
		case "4": PGS.PlayerProgress.SelectedControls = ControlPad.Steer_AutoAccel_Brake; break;
		}
		SetControlsUI ();
	}

	/// <summary>
	/// Moves the highlight to the chosen control's x plus a fixed offset, keeping its y and z, then
	/// posts SetControl and saves preferences.
	/// </summary>
	void SetControlsUI()
	{
		switch (PGS.PlayerProgress.SelectedControls) {
		case ControlPad.Tilt_AutoAccel_Brake : 	SelectedControl.position = new Vector3(Control1.position.x + 0.017f, SelectedControl.position.y, SelectedControl.position.z);	break;
		case ControlPad.Tilt_Accel_Brake: 		SelectedControl.position = new Vector3(Control2.position.x + 0.017f, SelectedControl.position.y, SelectedControl.position.z);	break;
		case ControlPad.Tilt_Accel_BrakeFlipped: SelectedControl.position = new Vector3(Control3.position.x + 0.017f, SelectedControl.position.y, SelectedControl.position.z);	break;
		case ControlPad.Steer_AutoAccel_Brake :	SelectedControl.position = new Vector3(Control4.position.x + 0.017f, SelectedControl.position.y, SelectedControl.position.z);	break;
		}
		NotificationCentre.Me.PostNotification (this, "SetControl");
		PGS.SavePlayerPreferences ();
	}

	/// <summary>
	/// timeScale is global and persists across scene loads, so it is reset to 1 before reloading
	/// the current scene through WaitScene.
	/// </summary>
	void RestartGame()
	{
		GamePlayMusicScript.PlaySFX (1);
		Time.timeScale = 1;
		KGS.NextScene = Application.loadedLevelName;
		Application.LoadLevel("WaitScene");
	}

	void GoToMainMenu()
	{
		Time.timeScale = 1;
		GamePlayMusicScript.PlaySFX (1);
		KGS.NextScene = "MainMenu";
		Application.LoadLevel ("WaitScene");
	}

	void BackToMenu()
	{
		GoToMainMenu ();
	}

	void HideKnockoutText()
	{
		KnockOutTimerText.GetComponent<Renderer>().enabled = false;
	}

	void ShowKnockoutText()
	{
		if(PGS.PlayerProgress.CurrentRace == RaceType.Knockout && IsReadyGo)
			KnockOutTimerText.GetComponent<Renderer>().enabled = true;
		else
			KnockOutTimerText.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// MinimumWinPos is 3 for a lap race and 1 for every other type. League progress is only
	/// touched outside ghost and multiplayer races, when the place is good enough and the race is
	/// the league's current unlocked one.
	/// </summary>
	IEnumerator RaceCompletion()
	{
		HideKnockoutText ();
		int MinimumWinPos = 3;
		switch (PGS.PlayerProgress.CurrentRace) {
		case RaceType.LapRace : MinimumWinPos = 3; break;
		case RaceType.Sprint  : MinimumWinPos = 1; break;
		case RaceType.Knockout: MinimumWinPos = 1; break;
		default : MinimumWinPos = 1;break;
		}

		yield return new WaitForSeconds(1);

		GameObject.Find("MainGameUI").SetActive(false);
		GameObject.Find("MapObject").SetActive(false);
		if (PGS.PlayerProgress.CurrentRace != RaceType.MultiPlayer &&
		    PGS.PlayerProgress.CurrentRace != RaceType.GhostRace) {
			if (RacePos <= MinimumWinPos &&
			    KGS.CurrentRacePointer == PGS.PlayerProgress.raceManager.TrackAndRaceInfo [KGS.SelectedLeague].CurrentRaceIndex &&
			    KGS.CurrentRacePointer < PGS.PlayerProgress.raceManager.TrackAndRaceInfo [KGS.SelectedLeague].raceProperty.Count) {
				// Before the league's last race this only advances the race index. On the last
				// race it marks the league finished, selects the next league (the fourth stays at
				// 3), unlocks the next kart and switches to it only if it was still locked.
				if (KGS.CurrentRacePointer < PGS.PlayerProgress.raceManager.TrackAndRaceInfo [KGS.SelectedLeague].raceProperty.Count - 1)
					PGS.PlayerProgress.raceManager.TrackAndRaceInfo [KGS.SelectedLeague].CurrentRaceIndex += 1;
				else {
					switch (KGS.SelectedLeague) {
					case 0:
						PGS.PlayerProgress.IsLeague1Finished = true;
						PGS.PlayerProgress.SelectedLeague = 1;
						if (!PGS.PlayerProgress.IsKartUnlocked [1]) {
							PGS.PlayerProgress.CurrentKart = Kart.Kart_2;
						}
						PGS.PlayerProgress.IsKartUnlocked [1] = true;
						break;
					case 1:
						PGS.PlayerProgress.IsLeague2Finished = true;
						PGS.PlayerProgress.SelectedLeague = 2;
						if (!PGS.PlayerProgress.IsKartUnlocked [2]) {
							PGS.PlayerProgress.CurrentKart = Kart.Kart_3;
						}
						PGS.PlayerProgress.IsKartUnlocked [2] = true;
						break;
					case 2:
						PGS.PlayerProgress.IsLeague3Finished = true;
						PGS.PlayerProgress.SelectedLeague = 3;
						if (!PGS.PlayerProgress.IsKartUnlocked [3]) {
							PGS.PlayerProgress.CurrentKart = Kart.Kart_4;
						}
						PGS.PlayerProgress.IsKartUnlocked [3] = true;
						break;
					case 3:
						PGS.PlayerProgress.IsLeague4Finished = true;
						PGS.PlayerProgress.SelectedLeague = 3;
						if (!PGS.PlayerProgress.IsKartUnlocked [4]) {
							PGS.PlayerProgress.CurrentKart = Kart.Kart_5; 
						}
						PGS.PlayerProgress.IsKartUnlocked [4] = true;
						break;
					}
				}
				// Background track 3 plays after a qualifying finish and track 2 otherwise.
				GamePlayMusicScript.BGSourceStatic.Stop ();
				GamePlayMusicScript.PlayBG (3);
			} else {
				GamePlayMusicScript.BGSourceStatic.Stop ();
				GamePlayMusicScript.PlayBG (2);
			}
		}
		// Trophies are written only for places 1 to 3, and never over a better one won before;
		// lower places earn score alone.
		switch (RacePos) {
		case 1:
			Score += 500;
			PGS.PlayerProgress.raceManager.TrackAndRaceInfo [KGS.SelectedLeague].raceProperty [KGS.CurrentRacePointer].trophy = Trophy.Gold;
			break;
		case 2:
			Score += 250;
			if (PGS.PlayerProgress.raceManager.TrackAndRaceInfo [KGS.SelectedLeague].raceProperty [KGS.CurrentRacePointer].trophy < Trophy.Silver)
				PGS.PlayerProgress.raceManager.TrackAndRaceInfo [KGS.SelectedLeague].raceProperty [KGS.CurrentRacePointer].trophy = Trophy.Silver;
			break;
		case 3:
			Score += 150;
			if (PGS.PlayerProgress.raceManager.TrackAndRaceInfo [KGS.SelectedLeague].raceProperty [KGS.CurrentRacePointer].trophy < Trophy.Bronze)
				PGS.PlayerProgress.raceManager.TrackAndRaceInfo [KGS.SelectedLeague].raceProperty [KGS.CurrentRacePointer].trophy = Trophy.Bronze;
			break;
		case 4:
			Score += 100;
			break;
		case 5:
			Score += 75;
			break;
		case 6:
			Score += 50;
			break;
		}
		// Adds the ranked total time minus whole grass seconds: a total of 95.4 s with 7.9 s on
		// grass gives 95.4 − 7 = 88.4, so 88 is added.
		Score += (int)((bikePositions [RacePos - 1].TotalTime - new TimeSpan (0, 0, (int)OnGrassTime)).TotalSeconds);
		
		NotificationCentre.Me.PostNotification (this, "SetGameOverScreen");
		
		// If the player's kart is almost stopped, it is reset.
		if (GameObject.FindWithTag ("Player").GetComponent<CarControllerN>().CurrentSpeed < 1) {
			GameObject.FindWithTag ("Player").GetComponent<RacerCalculations>().ResetKart();
		}
		yield return new WaitForSeconds (0.5f);

		NotificationCentre.Me.PostNotification (this, "SetRaceFinishScreenAndActivate");
		// A qualifying finish keeps the finish screen up for 6 seconds, any other result for 4.
		if (RacePos <= MinimumWinPos) {
			yield return new WaitForSeconds (6);
		} else {
			yield return new WaitForSeconds (4);
		}
		NotificationCentre.Me.PostNotification (this, "ResetRaceFinishScreenAndDeactivate");
		yield return new WaitForSeconds (0.6f);

		if (PGS.PlayerProgress.CurrentRace != RaceType.MultiPlayer &&
		    PGS.PlayerProgress.CurrentRace != RaceType.GhostRace) {
			if (RacePos <= MinimumWinPos) {
				// At race pointer 5 the kart-unlock screen receives the next league as a 1-based
				// number; otherwise the track-unlock screen receives the next race number.
				if (KGS.CurrentRacePointer == 5) {
					ButtonEventArgs args = new ButtonEventArgs ();
					args.Data = (KGS.SelectedLeague + 1).ToString ();
					NotificationCentre.Me.PostNotification (new IxlaVel.Gaming.Engine.Notification (this, "BringKartUnlock", args));
				} else {
					ButtonEventArgs args = new ButtonEventArgs ();
					args.Data = (KGS.CurrentRacePointer + 1).ToString ();
					NotificationCentre.Me.PostNotification (new IxlaVel.Gaming.Engine.Notification (this, "BringTrackUnlock", args));
				}
			} else {
				iTween.MoveTo (GameObject.Find ("GameOverScreen"), iTween.Hash ("x", 0, "time", .7f));
			}
		} else {
			iTween.MoveTo (GameObject.Find ("GameOverScreen"), iTween.Hash ("x", 0, "time", .7f));
		}
		// Real minutes since Awake, paused time included. They are added to the selected league's
		// total, logged as a bucket from KGS.GetPlayTimeZone, and Score is submitted to the
		// leaderboard chosen by this race's track.
		playTime = (Time.realtimeSinceStartup - startTime) / 60;
		PGS.FuseAPIData.Clear ();
		switch(KGS.SelectedLeague)
		{
		case 0:PGS.League1PlayTime+= playTime;break;
		case 1:PGS.League2PlayTime+= playTime;break;
		case 2:PGS.League3PlayTime+= playTime;break;
		case 3:PGS.League4PlayTime+= playTime;break;
		}
		PGS.FuseAPIData.Add(PGS.PlayerProgress.CurrentRace.ToString(),KGS.GetPlayTimeZone(playTime));
		FlurryAnalytics.logEvent ("Race Play Time",PGS.FuseAPIData);
		PGS.fuseboxTable.Clear ();
		
		PlayGameServices.submitScore(PGS.androidGameCenterBestScoreIDS[(int)PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].track], Score);
		PGS.SavePlayerPreferences();
	}
	
	/// <summary>
	/// GetComponentsInChildren includes the container itself, hence Length - 1. Children are found
	/// by two-digit name, so i = 7 looks up "07" and "07 1", and i = 12 looks up "12". A name that
	/// is missing adds null to the list.
	/// </summary>
	void GetWaypoints()
	{
		
		if (PGS.PlayerProgress.CurrentRace != RaceType.MultiPlayer) {
			potentialWaypoints = waypointContainer.GetComponentsInChildren<Transform> ();
			potentialWaypointsAlternate = waypointContainerAlternate.GetComponentsInChildren<Transform> ();
		} else {
			potentialWaypoints = waypointContainer.GetComponentsInChildren<Transform> ();
			potentialWaypointsAlternate = waypointContainer.GetComponentsInChildren<Transform> ();
		}
		int i = 0;
		int count = potentialWaypoints.Length-1;
		for(i=0;i<count;i++)
		{
			string tempNum = i < 10 ? "0" + i : string.Empty + i;
			waypoints.Add(waypointContainer.transform.FindChild(tempNum));
			waypointsAlternate.Add(waypointContainerAlternate.transform.FindChild(tempNum+" 1"));
		}
		// In multiplayer both lists come from the main path, and the alternate list then becomes
		// the same list instance as waypoints.
		if (PGS.PlayerProgress.CurrentRace == RaceType.MultiPlayer) {
			waypointsAlternate = waypoints;
		} 
	}

	/// <summary>
	/// Latest snapshot per racer, keyed by PlayerData.Key, so each racer appears once however often
	/// it reports.
	/// </summary>
	Dictionary<string, PlayerData> TempDictionary= new Dictionary<string, PlayerData>();
	public List<PlayerData> Temp;

	/// <summary>
	/// Replaces the caller's entry, rebuilds the list, sorts it by PlayerData's own ordering and
	/// reverses it so the highest-ordered racer comes first, then assigns places.
	/// </summary>
	public void PlayerPositionCalculation(PlayerData data)
	{
		if (IsRaceFinished)
			return;
		if (TempDictionary.ContainsKey (data.Key))
			TempDictionary[data.Key] = data ;
		else 
			TempDictionary.Add (data.Key, data);

		Temp = new List<PlayerData> ();
		foreach (KeyValuePair<string, PlayerData> d in TempDictionary) {
			Temp.Add (d.Value);
		}
		Temp.Sort ();
		Temp.Reverse ();
		BikeActualPosition ();
	}

	/// <summary>
	/// The current ranking: index 0 is the leader.
	/// </summary>
	public static List<PlayerData> bikePositions = new List<PlayerData>();
	 
	public void BikeActualPosition(){
		bikePositions = Temp;
		// Places are 1-based.
		for (int i = 0; i < bikePositions.Count; i++) {
			bikePositions[i].position = i + 1;
		}
		
		// PlayerCount - 1 is taken as the last place. With four racers, index 3 is checked: an AI
		// there is announced, destroyed and the timer reset, leaving PlayerCount at 3, while the
		// user there ends the race. With two racers left, any elimination ends the race.
		if (IsDestroyKnockedOutPlayer) {
			if (PlayerCount > 2) {
				if(bikePositions[PlayerCount - 1].PlayerTag != "Player") {
					Debug.Log (bikePositions[PlayerCount -1].Key+"   "+RacePos);
					StartCoroutine(PlayerKnockedOutDisplay(bikePositions[PlayerCount -1].PlayerName, false));
					Destroy(bikePositions[PlayerCount -1].Obj);
					KnockOutTime = KGS.KnockOutSeconds;
					PlayerCount --;
				}
				else {
					StartCoroutine(PlayerKnockedOutDisplay(string.Empty, true));
					isDelayForKnockoutMessage = true;
					IsRaceFinished = true;
				}
			}
			else {
				if(bikePositions[PlayerCount - 1].PlayerTag != "Player") {
					Destroy(bikePositions[PlayerCount -1].Obj);
					PlayerCount --;
					IsRaceFinished = true;
				} else {
					IsRaceFinished = true;
				}
			}
			IsDestroyKnockedOutPlayer = false;
		}

		// Destroyed racers stay in the list. A destroyed Unity object tests false, so the Obj
		// check skips them.
		for (int i = 0; i < bikePositions.Count; i++) {
			if(bikePositions[i].Obj)
			bikePositions[i].Obj.GetComponent<RacerCalculations>().SetPosition(bikePositions[i].position);
		}
	}
}
