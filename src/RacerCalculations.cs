using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using IxlaVel.Gaming;
using IxlaVel.Gaming.Engine;
using Prime31;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Random = UnityEngine.Random;

/// <summary>
/// One instance sits on each kart root. The kart needs a CarControllerN, a CarUserControl, a
/// Rigidbody, at least four WheelColliders and every child object Initialize looks up by name.
/// </summary>
public class RacerCalculations : MonoBehaviour
{
	/// <summary>
	/// Laps counted so far. It stays 0 until the first start-line crossing makes it 1, so during
	/// the race it is the lap being driven. A backward crossing lowers it by one, and this kart's
	/// race ends once it exceeds PlayerCalculations.MaximumLaps.
	/// </summary>
	public int CurrentLap;

	/// <summary>
	/// Waypoint index the AI steers toward. It is kept two ahead of the last waypoint trigger
	/// entered and wraps to 2 near the end of the list, and AISpeedManagement compares it with the
	/// player's value. It starts at 2 so steering has a target before any trigger is hit.
	/// </summary>
	public int currentWaypoint = 2;

	/// <summary>
	/// Index of the last waypoint trigger entered, parsed from the trigger's name. ResetKart
	/// respawns the kart on this waypoint, and SendPlayerData turns it into race progress for
	/// ranking.
	/// </summary>
	public int currentWaypointForPosition = 2;

	/// <summary>
	/// Set in Initialize when the tag contains "AI". It selects random skins, pacing, steering and
	/// the checks for other karts, and it keeps the kart out of the HUD and save updates.
	/// </summary>
	public bool IsAI;

	/// <summary>
	/// Total race time. It starts at the go signal and on resume, pauses with the game and stops at
	/// the finish, and Update copies it into tsTotalTime each frame.
	/// </summary>
	private Stopwatch stopWatch = new Stopwatch();

	/// <summary>
	/// Time of the current lap. It restarts at the first start-line crossing and at every timed
	/// lap, and its value is compared with tsBesttLapTime when a lap completes.
	/// </summary>
	private Stopwatch stopWatchBestTime = new Stopwatch();

	private Vector3 target;

	/// <summary>
	/// Seconds a kart off the grass must stay below speed 1 before Update respawns it.
	/// </summary>
	private float ResetTimeThreshold = 3f;

	/// <summary>
	/// Shorter stall allowance used while the ground ray reports grass, so a kart stuck on grass
	/// respawns after 1 s instead of 3 s.
	/// </summary>
	private float resetTimeLowSpeedGrass = 1f;

	/// <summary>
	/// Seconds IsWrongDirection must hold without a break before Update respawns the kart.
	/// </summary>
	private float worngDirectionThreshold = 1.5f;

	/// <summary>
	/// Copy of stopWatch taken every Update and sent as PlayerData.TotalTime.
	/// </summary>
	private TimeSpan tsTotalTime = default(TimeSpan);

	/// <summary>
	/// Copy of stopWatchBestTime taken every Update. The lap check in OnTriggerEnter reads this
	/// copy, so it sees the value from the last Update, not the stopwatch reading at the moment of
	/// the crossing.
	/// </summary>
	private TimeSpan tsCurrentLapTime = default(TimeSpan);

	/// <summary>
	/// Best lap so far, where TimeSpan.Zero means none yet; the comparisons in OnTriggerEnter treat
	/// zero as a special case. For a non-AI kart outside multiplayer and ghost races, Initialize
	/// loads it from the saved race record.
	/// </summary>
	private TimeSpan tsBesttLapTime = TimeSpan.Zero;

	/// <summary>
	/// When true, NavigateTowardsWaypoint takes its target from
	/// PlayerCalculations.waypointsAlternate instead of PlayerCalculations.waypoints, using the
	/// same index.
	/// </summary>
	public bool IsAlternatePath;

	/// <summary>
	/// Length of the gap between waypoints 0 and 1, measured once in Initialize.
	/// </summary>
	private float DistanceBetweenTwoWaypoints;

	private PlayerCalculations playerCalculations;

	/// <summary>
	/// Set by a waypoint trigger whose steering target is lower than the previous one. While it is
	/// set, Update runs the wrong-way respawn timer and does not start the stall timer.
	/// </summary>
	private bool IsWrongDirection;

	private int wrongDirWayPnt = 5;

	private int PathSelect = 1;

	private GameObject Player;

	private CarControllerN car;

	/// <summary>
	/// Progress flags for the three checkpoints, which must be passed in order. Index 2 also gates
	/// lap counting on the start line, and it starts true so the first forward crossing counts as
	/// lap 1.
	/// </summary>
	private bool[] CheckPoints = new bool[3];

	/// <summary>
	/// Integer names of the waypoints at one, two and three quarters of the waypoint list, filled
	/// in Initialize.
	/// </summary>
	private int[] CheckPointWaypoints = new int[3];

	/// <summary>
	/// Scene HUD labels found by name in Initialize. Every racer holds the same objects, so any
	/// kart that writes to them changes what the player sees.
	/// </summary>
	private exSpriteFont CurrentLaptext;

	private exSpriteFont CurrentLaptextTotal;

	private exSpriteFont PositionText;

	private exSpriteFont PositionTextTotal;

	/// <summary>
	/// Final-lap banner text and its two borders, animated by AnimateFinalLap. Initialize makes the
	/// text transparent.
	/// </summary>
	private TextMesh FinalLapText;

	private GameObject FinalLapBorder1;

	private GameObject FinalLapBorder2;

	/// <summary>
	/// Object name captured at the go signal and sent as PlayerData.RegisteredName.
	/// </summary>
	private string registeredName;

	/// <summary>
	/// Animation clips taken from CarUserControl. Only their names are used, for crossfades on the
	/// rider's Animation component.
	/// </summary>
	private Animations anims;

	/// <summary>
	/// Previous rank of the player kart. It starts at 6 so that any first rank from 1 to 5 counts
	/// as an improvement in SetPosition.
	/// </summary>
	private int oldRacePos = 6;

	private GameObject UTurnIndicator;

	/// <summary>
	/// Every child collider and renderer, gathered at the end of Initialize. During the respawn
	/// grace period Update moves the colliders between layers and blinks the renderers.
	/// </summary>
	private Collider[] bodyColliders;

	private Renderer[] kartTex;

	/// <summary>
	/// Child wheel colliders. The airborne check in Update reads indices 0 to 3.
	/// </summary>
	private WheelCollider[] wheels;

	public float OriginalTorque;

	/// <summary>
	/// Top speed read from the car after the AI's SetSpeed call in Initialize. It is the base that
	/// AISpeedManagement adds to or halves.
	/// </summary>
	public float OriginalSpeed;

	/// <summary>
	/// Speed the AI steering applies every frame, at 95% in tagged turns. It starts equal to
	/// OriginalSpeed and is recomputed every 0.1 s by AISpeedManagement.
	/// </summary>
	private float PacedSpeed;

	/// <summary>
	/// Set as the last step of Initialize. Update, the AI routines, SetPosition, SendPlayerData and
	/// both collision handlers do nothing until it is true.
	/// </summary>
	private bool IsInitialized;

	/// <summary>
	/// Set in Initialize for the exact tag "MPlayer". Such karts skip the HUD updates.
	/// </summary>
	public bool IsMultiPlayerAI;

	/// <summary>
	/// Motion-blur renderers, one per wheel, reparented onto the wheel models in Initialize. Update
	/// sets their alpha from the speed ratio.
	/// </summary>
	private Renderer BlurBL;

	private Renderer BlurBR;

	private Renderer BlurFL;

	private Renderer BlurFR;

	/// <summary>
	/// True while the wrong-way timer runs. Update sets it from IsWrongDirection each frame.
	/// </summary>
	private bool isResetKart;

	/// <summary>
	/// Seconds counted toward worngDirectionThreshold.
	/// </summary>
	private float resetTimer;

	/// <summary>
	/// Seconds counted toward the stall thresholds.
	/// </summary>
	private float resetTimerFromLowSpeed;

	/// <summary>
	/// Last result of Update's downward ground ray.
	/// </summary>
	private RaycastHit hit;

	/// <summary>
	/// True while the kart is stalled below speed 1 and not going the wrong way.
	/// </summary>
	private bool IsResetKartFromLowSpeed;

	/// <summary>
	/// One PlayerData object reused by every SendPlayerData call, so the receiver gets the same
	/// instance with refreshed fields each time.
	/// </summary>
	public PlayerData BikeData = new PlayerData();

	private string laptext = string.Empty;

	/// <summary>
	/// Index into the playing ghost's recorded lists. MoveGhostData advances it every 0.11 s and
	/// loops it back to 2.
	/// </summary>
	private int ghostcounter;

	/// <summary>
	/// Which entry of PGS.InUseGhostData this ghost replays. In ghost races it is also appended to
	/// the ghost's ranking key.
	/// </summary>
	public int GhostIndex;

	/// <summary>
	/// Point the ghost is pulled toward in FixedUpdate, computed in UpdateGhostPosition.
	/// </summary>
	private Vector3 newPosition;

	public float FollowTimer;

	/// <summary>
	/// Lead, in waypoint indices, the player may have on the same lap before AISpeedManagement
	/// boosts this AI.
	/// </summary>
	public float AIDistance = 10f;

	/// <summary>
	/// Speed added to OriginalSpeed while the AI is boosted.
	/// </summary>
	public float AIPickUp = 20f;

	private float ttime;

	/// <summary>
	/// Taken from the ground ray. It selects the 1 s stall allowance instead of the 3 s one.
	/// </summary>
	private bool IsOnGrass;

	/// <summary>
	/// Set when an airborne respawn fires and cleared 2 s later by ResetIsResetting. While it is
	/// set, Update skips the airborne check so the same reset does not repeat.
	/// </summary>
	private bool isResetting;

	/// <summary>
	/// Seconds the wheels have spent in one of the ungrounded patterns Update checks. At 1.5 s the
	/// kart respawns.
	/// </summary>
	private float InAirTimer;

	/// <summary>
	/// Back-light tint alpha for AI karts. It ramps up in tagged turns and drops to zero on
	/// straights.
	/// </summary>
	private float alpha;

	private Renderer BackLight;

	/// <summary>
	/// Together with lastPathChange, this forms a cooldown after the forward ray makes the AI swap
	/// paths: further forward hits only add time until 3 s have passed.
	/// </summary>
	private bool isPathChange;

	/// <summary>
	/// Set while the matching side ray finds another kart. While either one is set, the forward ray
	/// may not swap paths.
	/// </summary>
	private bool isLeft;

	private bool isRight;

	private float lastPathChange;

	/// <summary>
	/// Rank last given to SetPosition.
	/// </summary>
	private int RacePosition;

	/// <summary>
	/// True during the 2 s respawn grace period. In that period the body colliders sit on layer 21
	/// and the renderers blink.
	/// </summary>
	private bool IsResetMyKart;

	/// <summary>
	/// Seconds into the grace period.
	/// </summary>
	private float timeReset;

	/// <summary>
	/// Set just before a wrong-way respawn, and cleared by ResetKart when the rigidbody is not
	/// kinematic.
	/// </summary>
	private bool IsFromWrongDirec;

	/// <summary>
	/// Counts how often currentWaypoint wraps back to 2 after lap 1 has started.
	/// </summary>
	private int falseLap;

	private int cp;

	/// <summary>
	/// The currentWaypoint value from the previous waypoint trigger, compared with the new value to
	/// detect backward travel.
	/// </summary>
	private int prevWayPoint;

	/// <summary>
	/// Caches the kart's child objects, HUD labels and components, registers for notifications,
	/// gives AI karts random skins, and sets speeds and checkpoints before setting IsInitialized.
	/// Every FindChild and GameObject.Find call must find its object, because each result is
	/// dereferenced at once. A null result throws a NullReferenceException before IsInitialized is
	/// set.
	/// </summary>
	public void Initialize()
	{
		BackLight = transform.FindChild("BackLightPlane").GetComponent<Renderer>();
		BlurBL = transform.FindChild("BlurBL").GetComponent<Renderer>();
		// Parenting each blur renderer to its wheel model and zeroing its local position centres
		// it on that model, so it moves with the wheel.
		BlurBL.transform.parent = transform.FindChild("Wheel Hub Back Left").GetComponent<Wheel>().wheelModel;
		BlurBL.transform.localPosition = Vector3.zero;
		BlurBR = transform.FindChild("BlurBR").GetComponent<Renderer>();
		BlurBR.transform.parent = transform.FindChild("Wheel Hub Back Right").GetComponent<Wheel>().wheelModel;
		BlurBR.transform.localPosition = Vector3.zero;
		BlurFL = transform.FindChild("BlurFL").GetComponent<Renderer>();
		BlurFL.transform.localPosition = Vector3.zero;
		BlurFL.transform.parent = transform.FindChild("Wheel Hub Front Left").GetComponent<Wheel>().wheelModel;
		BlurFR = transform.FindChild("BlurFR").GetComponent<Renderer>();
		BlurFR.transform.parent = transform.FindChild("Wheel Hub Front Right").GetComponent<Wheel>().wheelModel;
		BlurFR.transform.localPosition = Vector3.zero;
		// The start line counts a lap only when CheckPoints[2] is true. It starts true so the
		// first forward crossing becomes lap 1, and the other two flags must be earned on each
		// lap.
		CheckPoints[0] = false;
		CheckPoints[1] = false;
		CheckPoints[2] = true;
		CheckPointWaypoints = new int[3];
		// The rider's clip set comes from the CarUserControl on the same object, so that component
		// must be present.
		anims = base.gameObject.GetComponent<CarUserControl>().animations;
		PositionText = GameObject.Find("Position").GetComponent<exSpriteFont>();
		PositionTextTotal = GameObject.Find("PositionTotal").GetComponent<exSpriteFont>();
		FinalLapText = GameObject.Find("FinalLapText").GetComponent<TextMesh>();
		FinalLapBorder1 = GameObject.Find("uiTexFinalBorder1");
		FinalLapBorder2 = GameObject.Find("uiTexFinalBorder2");
		// The banner text's material alpha is set to 0, so the final-lap text stays invisible
		// until AnimateFinalLap fades it in.
		FinalLapText.GetComponent<Renderer>().material.color = new Color(FinalLapText.GetComponent<Renderer>().material.color.r, FinalLapText.GetComponent<Renderer>().material.color.g, FinalLapText.GetComponent<Renderer>().material.color.b, 0f);
		CurrentLaptext = GameObject.Find("Lap").GetComponent<exSpriteFont>();
		CurrentLaptextTotal = GameObject.Find("LapTotal").GetComponent<exSpriteFont>();
		UTurnIndicator = GameObject.Find("UTurnIndicator");
		Player = transform.FindChild("Player").gameObject;
		wheels = GetComponentsInChildren<WheelCollider>();
		// Registers for six NotificationCentre messages, each named like a private method of this
		// class.
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ActivateReadyGo");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GameWasPaused");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GameWasResumed");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "UpdateUI");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "UpdateGhostData");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "MoveGhost");
		// The scene's PlayerCalculations instance, which receives this kart's PlayerData in
		// SendPlayerData.
		playerCalculations = GameObject.Find("PlayerCalculationObj").GetComponent<PlayerCalculations>();
		// Contains is a substring test, so any tag with "AI" anywhere in it marks an AI kart. The
		// MPlayer test below is an exact match, and "MPlayer" holds no "AI", so the two flags
		// never both come from the tag.
		if (base.gameObject.tag.Contains("AI"))
		{
			IsAI = true;
		}
		if (base.gameObject.tag == "MPlayer")
		{
			IsMultiPlayerAI = true;
		}

		// AI karts get a random body skin and a rider skin that matches its colour. The body
		// texture is drawn with Random.Range(0, 5), whose integer upper bound is exclusive, giving
		// entries 0 to 4. The rider and helmet texture is picked by the first colour word found in
		// the chosen texture's name.
		if (IsAI)
		{
            {
                Texture texture;
                Texture mainTexture;

                // Kart_5 uses the ArialAtom model on every track. Otherwise the track picks the
                // model: tracks 1 to 3 use Kart_1, 4 to 6 Kart_2, 7 to 9 Kart_3 and 10 to 12
                // Kart_4. A track outside these cases leaves the AI's textures as they were.
                if (PlayerCalculations.TempKart != Kart.Kart_5)
                {
                    switch (PGS.PlayerProgress.CurrentTrack)
                    {
                        // Renderer.material gives this renderer its own material instance, so
                        // setting mainTexture changes only this kart even when other karts were
                        // built from the same material.
                        case Track.Track1:
                            texture = PGS.Kart1TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            // The colour tests run in the order Blue, Cyan, Green, Orange, Red and
                            // map to PlayerTexturesStatic entries 0 to 4, so a body texture whose
                            // name contains "Green" gives the rider entry 2. A name with none of
                            // these words leaves the rider and helmet unchanged.
                            if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                // The helmet renderer is reached by its full bone path in the
                                // rider rig, so renaming any bone on that path breaks this lookup.
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                // The rider body and the helmet get the same texture.
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;

                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;

                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;

                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;

                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            // tempMat1 is the back-left wheel's material. It is fetched here and
                            // given the texture last.
                            Material tempMat1 = transform.FindChild("Kart_1_BLWheel").GetComponent<Renderer>().material;

                            // texture still holds the rider texture from the colour branch, so it
                            // is set back to the body texture before the steering and all four
                            // wheels take the body skin.
                            texture = mainTexture;
                            transform.FindChild("Kart_1_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_1_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_1_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_1_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        // Track2 repeats the Track1 steps on the Kart_1 model.
                        case Track.Track2:
                            texture = PGS.Kart1TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                           
                            // tempMat1 was declared in the Track1 section. All sections of a C#
                            // switch share one scope, so later sections assign it instead of
                            // declaring it again.
                            tempMat1 = transform.FindChild("Kart_1_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_1_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_1_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_1_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_1_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        // Track3 also dresses the Kart_1 model from Kart1TexturesStatic.
                        case Track.Track3:
                            texture = PGS.Kart1TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            tempMat1 = transform.FindChild("Kart_1_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_1_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_1_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_1_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_1_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        // Tracks 4 to 6 switch to the Kart_2 model and Kart2TexturesStatic. Only
                        // the child-name prefix changes; the steps are the same.
                        case Track.Track4:
                            texture = PGS.Kart2TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            tempMat1 = transform.FindChild("Kart_2_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_2_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_2_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_2_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_2_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        case Track.Track5:
                            texture = PGS.Kart2TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            tempMat1 = transform.FindChild("Kart_2_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_2_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_2_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_2_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_2_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        case Track.Track6:
                            texture = PGS.Kart2TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_2_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            tempMat1 = transform.FindChild("Kart_2_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_2_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_2_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_2_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_2_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        // Tracks 7 to 9 use the Kart_3 model and Kart3TexturesStatic.
                        case Track.Track7:
                            texture = PGS.Kart3TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            tempMat1 = transform.FindChild("Kart_3_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_3_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_3_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_3_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_3_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        case Track.Track8:
                            texture = PGS.Kart3TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            tempMat1 = transform.FindChild("Kart_3_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_3_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_3_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_3_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_3_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        case Track.Track9:
                            texture = PGS.Kart3TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_3_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            tempMat1 = transform.FindChild("Kart_3_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_3_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_3_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_3_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_3_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        // Tracks 10 to 12 use the Kart_4 model and Kart4TexturesStatic.
                        case Track.Track10:

                            texture = PGS.Kart4TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            tempMat1 = transform.FindChild("Kart_4_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_4_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_4_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_4_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_4_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        case Track.Track11:
                            texture = PGS.Kart4TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            tempMat1 = transform.FindChild("Kart_4_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_4_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_4_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_4_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_4_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;

                        case Track.Track12:
                            texture = PGS.Kart4TexturesStatic[UnityEngine.Random.Range(0, 5)];
                            transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture = texture;
                            mainTexture = texture;

                            if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[0];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[1];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[2];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[3];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }
                            else if (transform.FindChild("Kart_4_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                            {
                                Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                                texture = PGS.PlayerTexturesStatic[4];
                                transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                                tempMat.mainTexture = texture;
                            }

                            tempMat1 = transform.FindChild("Kart_4_BLWheel").GetComponent<Renderer>().material;

                            texture = mainTexture;
                            transform.FindChild("Kart_4_Stearing").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_4_FRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_4_FLWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            transform.FindChild("Kart_4_BRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                            tempMat1.mainTexture = texture;

                            break;
                    }
                }               
                else
                {
                    // The ArialAtom model draws from Kart5TexturesStatic and names its parts
                    // differently: the steering child is ArialAtom_Sterring and the wheels are LF,
                    // RR, RF and LR.
                    texture = PGS.Kart5TexturesStatic[Random.Range(0, 5)];
                    transform.FindChild("ArialAtom_Body").GetComponent<Renderer>().material.mainTexture = texture;
                    mainTexture = texture;

                    if (transform.FindChild("ArialAtom_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Blue"))
                    {
                        Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                        texture = PGS.PlayerTexturesStatic[0];
                        transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                        tempMat.mainTexture = texture;
                    }
                    else if (transform.FindChild("ArialAtom_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Cyan"))
                    {
                        Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                        texture = PGS.PlayerTexturesStatic[1];
                        transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                        tempMat.mainTexture = texture;
                    }
                    else if (transform.FindChild("ArialAtom_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Green"))
                    {
                        Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                        texture = PGS.PlayerTexturesStatic[2];
                        transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                        tempMat.mainTexture = texture;
                    }
                    else if (transform.FindChild("ArialAtom_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Orange"))
                    {
                        Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                        texture = PGS.PlayerTexturesStatic[3];
                        transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                        tempMat.mainTexture = texture;
                    }
                    else if (transform.FindChild("ArialAtom_Body").GetComponent<Renderer>().material.mainTexture.name.Contains("Red"))
                    {
                        Material tempMat = transform.FindChild("Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet").GetComponent<Renderer>().material;
                        texture = PGS.PlayerTexturesStatic[4];
                        transform.FindChild("Player/Player").GetComponent<Renderer>().material.mainTexture = texture;
                        tempMat.mainTexture = texture;
                    }

                    // As with tempMat1, the left-front wheel's material is fetched first and
                    // textured last.
                    Material tempMat2 = transform.FindChild("ArialAtom_LFWheel").GetComponent<Renderer>().material;

                    texture = mainTexture;
                    transform.FindChild("ArialAtom_Sterring").GetComponent<Renderer>().material.mainTexture = texture;

                    transform.FindChild("ArialAtom_RRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                    transform.FindChild("ArialAtom_RFWheel").GetComponent<Renderer>().material.mainTexture = texture;

                    transform.FindChild("ArialAtom_LRWheel").GetComponent<Renderer>().material.mainTexture = texture;

                    tempMat2.mainTexture = texture;
                }
            }
        }
		car = base.gameObject.GetComponent<CarControllerN>();
		// Checkpoints sit at integer quarters of the waypoint list. With 42 waypoints, 42 / 4 is
		// 10, giving indices 10, 20 and 30. The stored values are the names of those waypoint
		// objects, not the indices, and int.Parse throws if a name is not an integer.
		CheckPointWaypoints[0] = int.Parse(PlayerCalculations.waypoints[PlayerCalculations.waypoints.Count / 4].name);
		CheckPointWaypoints[1] = int.Parse(PlayerCalculations.waypoints[PlayerCalculations.waypoints.Count / 4 * 2].name);
		CheckPointWaypoints[2] = int.Parse(PlayerCalculations.waypoints[PlayerCalculations.waypoints.Count / 4 * 3].name);
		if (IsAI)
		{
			// AI top speed starts at a random 80 to 95 percent of MaxSpeed. AISpeedManagement then
			// runs every 0.1 s, starting 3 s from now.
			car.SetSpeed(car.MaxSpeed * UnityEngine.Random.Range(0.8f, 0.95f));
			InvokeRepeating("AISpeedManagement", 3f, 0.1f);
		}
		// OriginalSpeed is read after that SetSpeed call and becomes the base for pacing.
		// PacedSpeed starts equal to it.
		OriginalSpeed = car.MaxSpeed;
		PacedSpeed = OriginalSpeed;
		DistanceBetweenTwoWaypoints = (PlayerCalculations.waypoints[1].position - PlayerCalculations.waypoints[0].position).magnitude;
		// The "Collider" child carries the kart's tag. AIIntelligence recognises another kart by a
		// hit collider named "Collider" whose parent name differs from its own.
		transform.FindChild("Collider").tag = base.gameObject.tag;
		if (IsAI)
		{
			// AI riders start in the Still pose, and NavigateTowardsWaypoint switches poses once
			// racing begins.
			Player.GetComponent<Animation>().CrossFade(anims.Still.name, 0.5f);
		}
		else
		{
			// Outside multiplayer and ghost races the saved best lap is loaded. OnTriggerEnter
			// writes it back with TimeSpan.ToString, a format TimeSpan.Parse reads; Parse throws
			// FormatException on other text.
			if (PGS.PlayerProgress.CurrentRace != RaceType.MultiPlayer && PGS.PlayerProgress.CurrentRace != RaceType.GhostRace)
			{
				tsBesttLapTime = TimeSpan.Parse(PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].BestTime);
			}
			// Before the first lap the position label shows the field size over itself, such as
			// "6/" and "6" with six racers.
			PositionText.text = PlayerCalculations.PlayerCount + "/";
			PositionTextTotal.text = PlayerCalculations.PlayerCount.ToString();
			UpdateLapDisplay();
		}
		// These arrays are gathered after the skins are set and hold every child collider and
		// renderer, including the blur and back-light renderers.
		bodyColliders = base.gameObject.GetComponentsInChildren<Collider>();
		kartTex = base.gameObject.GetComponentsInChildren<Renderer>();
		// Set last, so the per-frame code runs only after every lookup above has succeeded.
		IsInitialized = true;
	}

	/// <summary>
	/// Handles the ActivateReadyGo message. The human kart refreshes its lap and position labels.
	/// Every kart records its object name for PlayerData and starts its stopwatches, and a ghost in
	/// a ghost race begins turning toward its recorded heading.
	/// </summary>
	private void ActivateReadyGo()
	{
		if (!IsAI && !IsMultiPlayerAI && !(base.gameObject.tag == "Ghost"))
		{
			UpdateLapDisplay();
			PositionText.text = PlayerCalculations.PlayerCount + "/";
			PositionTextTotal.text = PlayerCalculations.PlayerCount.ToString();
		}
		registeredName = base.gameObject.name;
		// StartStopWatches starts nothing unless PlayerCalculations.IsReadyGo is already true, so
		// that flag must be set before this message is posted or timing does not begin here.
		StartStopWatches();
		if (PGS.PlayerProgress.CurrentRace == RaceType.GhostRace && base.gameObject.tag == "Ghost")
		{
			StartCoroutine(RotateTowardsFirstMultiPlayerPoint());
		}
	}

	/// <summary>
	/// Handles UpdateUI by refreshing the lap and position labels for the human kart. The position
	/// still shows the field size.
	/// </summary>
	private void UpdateUI()
	{
		if (!IsAI && !IsMultiPlayerAI && !(base.gameObject.tag == "Ghost"))
		{
			UpdateLapDisplay();
			PositionText.text = PlayerCalculations.PlayerCount + "/";
			PositionTextTotal.text = PlayerCalculations.PlayerCount.ToString();
		}
	}

	/// <summary>
	/// Pausing stops both stopwatches. Stopwatch.Stop keeps the elapsed time, so resuming continues
	/// from the same value.
	/// </summary>
	private void GameWasPaused()
	{
		// Every racer posts HideKnockoutText here and ShowKnockoutText on resume, so each pause or
		// resume sends one message per kart.
		SingletonAuto<NotificationCentre>.Me.PostNotification(this, "HideKnockoutText");
		stopWatch.Stop();
		stopWatchBestTime.Stop();
	}

	private void GameWasResumed()
	{
		SingletonAuto<NotificationCentre>.Me.PostNotification(this, "ShowKnockoutText");
		StartStopWatches();
	}

	/// <summary>
	/// Both watches start together, and only after the go signal.
	/// </summary>
	private void StartStopWatches()
	{
		if (PlayerCalculations.IsReadyGo)
		{
			stopWatch.Start();
			stopWatchBestTime.Start();
		}
	}

	/// <summary>
	/// Ghost playback advances ghostcounter every 0.11 s. MoveGhost is reached both from the
	/// MoveGhost message and from the ghost's first start-line crossing.
	/// </summary>
	private void MoveGhost()
	{
		if (base.gameObject.tag == "Ghost")
		{
			InvokeRepeating("MoveGhostData", 0f, 0.11f);
		}
	}

	/// <summary>
	/// Steps ghostcounter through the recorded samples. With 100 positions it counts up to 99, then
	/// jumps to 2 and replays from there. The Positions count bounds the index, so Rotations and
	/// Speed must hold at least as many entries.
	/// </summary>
	private void MoveGhostData()
	{
		if (ghostcounter < PGS.InUseGhostData[GhostIndex].Positions.Count - 1)
		{
			ghostcounter++;
		}
		else
		{
			ghostcounter = 2;
		}
	}

	/// <summary>
	/// The ghost aims at the current sample plus its heading times the recorded speed times 0.11 s,
	/// the distance one playback step covers; at speed 20 that is 2.2 units ahead. newPosition
	/// steps toward that point at the recorded speed per second, and FixedUpdate pulls the
	/// transform toward newPosition.
	/// </summary>
	private void UpdateGhostPosition(Vector3 mhGhostPosition, float m_Speed)
	{
		// The target is frozen once the race has finished, and it is computed only from lap 1 on.
		if (!PlayerCalculations.IsRaceFinished)
		{
			if (CurrentLap > 0)
			{
				Vector3 aimPoint = mhGhostPosition + base.transform.forward * m_Speed * 0.11f;
				newPosition = Vector3.MoveTowards(base.transform.position, aimPoint, m_Speed * Time.deltaTime);
				// If the kart is more than 4 units from the aim point, the target jumps straight
				// to it so the ghost catches up instead of trailing further behind.
				if ((base.transform.position - aimPoint).magnitude > 4f)
				{
					newPosition = aimPoint;
				}
			}
		}
	}

	/// <summary>
	/// Before the ghost's first lap, this turns it toward the rotation of its current sample at 10
	/// degrees per second after a 1 s pause. The do-while runs its body at least once and stops
	/// when CurrentLap reaches 1.
	/// </summary>
	private IEnumerator RotateTowardsFirstMultiPlayerPoint()
	{
		yield return new WaitForSeconds(1f);
		do
		{
			base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, PGS.InUseGhostData[GhostIndex].Rotations[ghostcounter], 10f * Time.deltaTime);
			// Waiting Time.deltaTime seconds resumes the loop about once per frame.
			yield return new WaitForSeconds(Time.deltaTime);
		}
		while (CurrentLap < 1);
	}

	private void FixedUpdate()
	{
		// Before lap 1 a ghost drives itself through car.Move with fixed inputs. Playback takes
		// over at its first start-line crossing.
		if (CurrentLap <= 0 && base.gameObject.tag == "Ghost")
		{
			car.Move(0f, 1f, 1f, 0f);
		}
		// In a ghost race after lap 1, each physics step moves the ghost the fraction
		// Time.fixedDeltaTime of the way to newPosition, 2 percent at a 0.02 s step.
		if (PGS.PlayerProgress.CurrentRace == RaceType.GhostRace && PlayerCalculations.IsReadyGo && base.gameObject.tag == "Ghost" && CurrentLap > 0 && !PlayerCalculations.IsRaceFinished)
		{
			base.transform.position = Vector3.Lerp(base.transform.position, newPosition, Time.fixedDeltaTime);
		}
	}

	/// <summary>
	/// Turns the ghost toward its recorded rotation at up to 180 degrees per second once lap 1 has
	/// begun.
	/// </summary>
	private void UpdateGhostRotation(Quaternion m_GhostRotation)
	{
		if (CurrentLap > 0)
		{
			base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, m_GhostRotation, 180f * Time.deltaTime);
		}
	}

	/// <summary>
	/// Handles UpdateGhostData, and is also called on the first lap crossing. Only the kart tagged
	/// "Player" records, sampling every 0.1 s.
	/// </summary>
	private void UpdateGhostData()
	{
		if (base.gameObject.tag == "Player")
		{
			InvokeRepeating("UpdateGhostDataInvoke", 0f, 0.1f);
		}
	}

	private void UpdateGhostDataInvoke()
	{
		// Position, rotation and speed are appended together, so one index in the three lists
		// describes one sample. Playback reads the three lists with a single index.
		PlayerCalculations.CurrentGhostData.Positions.Add(base.transform.position);
		PlayerCalculations.CurrentGhostData.Rotations.Add(base.transform.rotation);
		PlayerCalculations.CurrentGhostData.Speed.Add(base.GetComponent<Rigidbody>().velocity.magnitude);
	}

	/// <summary>
	/// Each frame this re-centres the blur renderers, runs the respawn timers and the ground and
	/// airborne checks, drives ghost playback and the AI, updates the speed label and runs the
	/// respawn grace blink.
	/// </summary>
	private void Update()
	{
		if (!IsInitialized)
		{
			return;
		}
		// Each blur renderer is re-centred on its wheel model every frame.
		BlurBL.transform.localPosition = (BlurFR.transform.localPosition = (BlurFL.transform.localPosition = (BlurBR.transform.localPosition = Vector3.zero)));
		if (car == null)
		{
			car = base.gameObject.GetComponent<CarControllerN>();
		}
		// After the finish both watches are stopped on every frame, for every kart.
		if (PlayerCalculations.IsRaceFinished)
		{
			stopWatch.Stop();
			stopWatchBestTime.Stop();
		}
		if (PlayerCalculations.IsReadyGo)
		{
			// Wrong-way respawn: after isResetKart has been true for 1.5 s in a row, the kart goes
			// back to its last waypoint. These timers read flags set further down, so a flag
			// raised this frame starts counting on the next frame.
			if (isResetKart)
			{
				if (resetTimer < worngDirectionThreshold)
				{
					resetTimer += Time.deltaTime;
				}
				else
				{
					resetTimer = 0f;
					isResetKart = false;
					IsFromWrongDirec = true;
					ResetKart();
				}
			}
			else
			{
				resetTimer = 0f;
			}
			// Stall respawn takes 3 s below speed 1 on normal ground and 1 s on grass, using the
			// IsOnGrass value from the previous ray.
			if (IsResetKartFromLowSpeed)
			{
				if (!IsOnGrass)
				{
					if (resetTimerFromLowSpeed < ResetTimeThreshold)
					{
						resetTimerFromLowSpeed += Time.deltaTime;
					}
					else
					{
						resetTimerFromLowSpeed = 0f;
						IsResetKartFromLowSpeed = false;
						ResetKart();
					}
				}
				else if (resetTimerFromLowSpeed < resetTimeLowSpeedGrass)
				{
					resetTimerFromLowSpeed += Time.deltaTime;
				}
				else
				{
					resetTimerFromLowSpeed = 0f;
					IsResetKartFromLowSpeed = false;
					ResetKart();
				}
			}
			else
			{
				resetTimerFromLowSpeed = 0f;
			}
			// A kart under speed 1 in either direction counts as stalled unless it is going the
			// wrong way, which has its own timer. Moving again clears the stall timer.
			if (Mathf.Abs(car.CurrentSpeed) < 1f && !IsWrongDirection)
			{
				IsResetKartFromLowSpeed = true;
			}
			else
			{
				resetTimerFromLowSpeed = 0f;
				IsResetKartFromLowSpeed = false;
			}
			// The downward ray has no length limit, and IsOnGrass keeps its old value when nothing
			// is hit.
			if (Physics.Raycast(base.transform.position, -Vector3.up, out hit))
			{
				if (hit.collider.tag == "Grass")
				{
					// Every kart on grass adds to the single static OnGrassTime.
					PlayerCalculations.OnGrassTime += Time.deltaTime;
					IsOnGrass = true;
				}
				else
				{
					IsOnGrass = false;
				}
			}
			if (IsWrongDirection)
			{
				isResetKart = true;
			}
			else
			{
				isResetKart = false;
				resetTimer = 0f;
			}
			// A ghost takes both its position and its rotation from the sample at ghostcounter.
			if (base.gameObject.tag == "Ghost")
			{
				UpdateGhostPosition(PGS.InUseGhostData[GhostIndex].Positions[ghostcounter], PGS.InUseGhostData[GhostIndex].Speed[ghostcounter]);
				UpdateGhostRotation(PGS.InUseGhostData[GhostIndex].Rotations[ghostcounter]);
			}
		}
		else
		{
			// Until the go signal every kart's velocity is zeroed each frame, which holds it on
			// the grid.
			base.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		if (IsInitialized)
		{
			Material tempMat = BlurBL.material;
			// Blur alpha is the ratio of current speed to top speed, so half of top speed gives
			// 0.5.
			Color tempColor = new Color(0.5882353f, 0.5882353f, 0.5882353f, car.CurrentSpeed / car.MaxSpeed);
			BlurFR.material.color = (BlurFL.material.color = (BlurBR.material.color = (tempMat.color = tempColor)));
		}
		tsTotalTime = TimeSpan.FromMilliseconds(stopWatch.Elapsed.TotalMilliseconds);
		tsCurrentLapTime = TimeSpan.FromMilliseconds(stopWatchBestTime.Elapsed.TotalMilliseconds);
		// AI karts steer and check for other karts only after the go signal. When that branch does
		// not run, any kart not tagged MPlayer or Ghost writes its speed times two, truncated, to
		// the shared speed label: 37.6 shows as 75.
		if (IsAI && PlayerCalculations.IsReadyGo)
		{
			NavigateTowardsWaypoint();
			AIIntelligence();
		}
		else if (!IsMultiPlayerAI && !(base.gameObject.tag == "Ghost"))
		{
			PlayerCalculations.SpeedText.text = ((int)(car.CurrentSpeed * 2f)).ToString();
		}
		// During the respawn grace period each non-wheel collider moves to layer 21 and every
		// renderer blinks. Floor(t % 0.5 - 0.125) >= 0 holds when t % 0.5 is at least 0.125, so in
		// each half second the kart is hidden for 0.125 s and shown for 0.375 s: at t = 0.6 it is
		// hidden, at 0.8 it is shown.
		if (IsResetMyKart)
		{
			timeReset += Time.deltaTime;
			for (int i = 0; i < bodyColliders.Length; i++)
			{
				if (bodyColliders[i].GetType() != typeof(WheelCollider))
				{
					bodyColliders[i].gameObject.layer = 21;
				}
			}
			for (int j = 0; j < kartTex.Length; j++)
			{
				// The Unity null test skips renderers that have been destroyed.
				if (kartTex[j])
				{
					kartTex[j].enabled = Mathf.Floor(timeReset % 0.5f - 0.125f) >= 0f;
				}
			}
		}
		// After 2 s the colliders go to layer 19, all renderers are shown and the grace state is
		// cleared. timeReset only grows during grace, so this runs once per respawn.
		if (timeReset >= 2f)
		{
			for (int k = 0; k < bodyColliders.Length; k++)
			{
				if (bodyColliders[k].GetType() != typeof(WheelCollider))
				{
					bodyColliders[k].gameObject.layer = 19;
				}
			}
			for (int l = 0; l < kartTex.Length; l++)
			{
				if (kartTex[l])
				{
					kartTex[l].enabled = true;
				}
			}
			IsResetMyKart = false;
			timeReset = 0f;
		}
		// Airborne check: all four wheels off the ground, or any of the pairs 0 and 1, 2 and 3, 0
		// and 2, or 1 and 3, adds to InAirTimer. The diagonal pairs 0 and 3 or 1 and 2 alone reset
		// it. After 1.5 s the kart respawns, and isResetting blocks this check until
		// ResetIsResetting clears it.
		if (PlayerCalculations.IsReadyGo && !isResetting)
		{
			if (!wheels[0].isGrounded && !wheels[1].isGrounded && !wheels[2].isGrounded && !wheels[3].isGrounded)
			{
				InAirTimer += Time.deltaTime;
			}
			else if (!wheels[0].isGrounded && !wheels[1].isGrounded)
			{
				InAirTimer += Time.deltaTime;
			}
			else if (!wheels[2].isGrounded && !wheels[3].isGrounded)
			{
				InAirTimer += Time.deltaTime;
			}
			else if (!wheels[0].isGrounded && !wheels[2].isGrounded)
			{
				InAirTimer += Time.deltaTime;
			}
			else if (!wheels[1].isGrounded && !wheels[3].isGrounded)
			{
				InAirTimer += Time.deltaTime;
			}
			else
			{
				InAirTimer = 0f;
			}
			if (InAirTimer >= 1.5f)
			{
				isResetting = true;
				ResetKart();
			}
		}
	}

	/// <summary>
	/// Steers the AI at its target waypoint and sets its speed, rider pose and back light from that
	/// waypoint's tag. It is called every frame after the go signal.
	/// </summary>
	private void NavigateTowardsWaypoint()
	{
		if (!IsInitialized)
		{
			return;
		}
		float targetX = 0f;
		if (!IsAlternatePath)
		{
			// The target's x gets fresh jitter of up to half a unit each frame. The target keeps
			// the kart's own height, so LookRotation gives a level heading.
			targetX = PlayerCalculations.waypoints[currentWaypoint].position.x + Random.Range(-0.5f, 0.5f);
			target = new Vector3(targetX, base.transform.position.y, PlayerCalculations.waypoints[currentWaypoint].position.z) - base.transform.position;
		}
		else
		{
			// The alternate list is indexed with the same currentWaypoint, so it must hold every
			// index that value can take, up to three less than the main list's count.
			targetX = PlayerCalculations.waypointsAlternate[currentWaypoint].position.x + Random.Range(-0.5f, 0.5f);
			target = new Vector3(targetX, base.transform.position.y, PlayerCalculations.waypointsAlternate[currentWaypoint].position.z) - base.transform.position;
		}
		// Slerp by 3 times deltaTime turns a fraction of the remaining angle each frame, about 5
		// percent at 60 fps, so heading changes are smoothed rather than snapped.
		base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(target), 3f * Time.deltaTime);
		// Turn tags are read from the main waypoint list even when the kart follows the alternate
		// path. In a tagged turn the AI runs at 95% of the speed its pacing set and fades in its
		// back light to about 0.25 alpha.
		if (PlayerCalculations.waypoints[currentWaypoint].tag.Contains("Left"))
		{
			Player.GetComponent<Animation>().CrossFade(anims.left.name, 0.5f);
			base.gameObject.GetComponent<CarControllerN>().SetSpeed(PacedSpeed * 0.95f);
			// At 5 per second the alpha reaches the cap within a few frames. The test runs before
			// the add, so the last step can end a little above 0.25.
			if (alpha < 0.25f)
			{
				alpha += Time.deltaTime * 5f;
			}
			BackLight.material.SetColor("_TintColor", new Color(0.5019608f, 0.5019608f, 0.5019608f, alpha));
		}
		else if (PlayerCalculations.waypoints[currentWaypoint].tag.Contains("Right"))
		{
			Player.GetComponent<Animation>().CrossFade(anims.right.name, 0.5f);
			base.gameObject.GetComponent<CarControllerN>().SetSpeed(PacedSpeed * 0.95f);
			if (alpha < 0.25f)
			{
				alpha += Time.deltaTime * 5f;
			}
			BackLight.material.SetColor("_TintColor", new Color(0.5019608f, 0.5019608f, 0.5019608f, alpha));
		}
		else
		{
			// On untagged waypoints the AI runs at full paced speed with its back light off.
			Player.GetComponent<Animation>().CrossFade(anims.Still.name, 0.5f);
			base.gameObject.GetComponent<CarControllerN>().SetSpeed(PacedSpeed);
			alpha = 0f;
			BackLight.material.SetColor("_TintColor", new Color(0.5019608f, 0.5019608f, 0.5019608f, alpha));
		}
	}

	/// <summary>
	/// Casts four short rays to react to other karts, each recognised by a hit collider named
	/// "Collider" under a differently named parent. A kart straight ahead makes the AI swap path, a
	/// kart beside it picks the path away from that side, and a kart very close ahead makes it
	/// brake.
	/// </summary>
	private void AIIntelligence()
	{
		if (!IsInitialized)
		{
			return;
		}
		RaycastHit hitInfo;
		// The forward ray reaches 3 units from half a unit above the kart's origin.
		if (Physics.Raycast(base.transform.position + new Vector3(0f, 0.5f, 0f), base.transform.forward, out hitInfo, 3f))
		{
			// The 3 s cooldown after a swap only advances on frames when this ray hits something.
			if (isPathChange && lastPathChange < 3f)
			{
				lastPathChange += Time.deltaTime;
			}
			else if (hitInfo.collider.name == "Collider" && hitInfo.collider.transform.parent.name != base.name && !isLeft && !isRight)
			{
				// A kart ahead with none alongside flips the path.
				IsAlternatePath = !IsAlternatePath;
				isPathChange = true;
				lastPathChange = 0f;
			}
			else
			{
				isPathChange = false;
				lastPathChange = 0f;
			}
		}
		// The side rays change isRight and isLeft only when they hit something; a miss leaves the
		// flags as they were.
		if (Physics.Raycast(base.transform.position + new Vector3(0f, 0.5f, 0f), base.transform.right, out hitInfo, 2f))
		{
			if (hitInfo.collider.name == "Collider" && hitInfo.collider.transform.parent.name != base.name)
			{
				isRight = true;
				// On Track2 and Track4 a kart on the right sends the AI to the alternate path, and
				// on other tracks to the main path. The left ray applies the opposite choice.
				if (PGS.PlayerProgress.CurrentTrack != Track.Track4 && PGS.PlayerProgress.CurrentTrack != Track.Track2)
				{
					IsAlternatePath = false;
				}
				else
				{
					IsAlternatePath = true;
				}
			}
			else
			{
				isRight = false;
			}
		}
		if (Physics.Raycast(base.transform.position + new Vector3(0f, 0.5f, 0f), -base.transform.right, out hitInfo, 2f))
		{
			if (hitInfo.collider.name == "Collider" && hitInfo.collider.transform.parent.name != base.name)
			{
				isLeft = true;
				if (PGS.PlayerProgress.CurrentTrack != Track.Track4 && PGS.PlayerProgress.CurrentTrack != Track.Track2)
				{
					IsAlternatePath = true;
				}
				else
				{
					IsAlternatePath = false;
				}
			}
			else
			{
				isLeft = false;
			}
		}
		// The brake ray reaches 1 unit forward from 1 unit up. The brake flag on CarUserControl
		// stays on only while this ray keeps finding another kart.
		if (Physics.Raycast(base.transform.position + new Vector3(0f, 1f, 0f), base.transform.forward, out hitInfo, 1f))
		{
			if (hitInfo.collider.name == "Collider" && hitInfo.collider.transform.parent.name != base.name)
			{
				base.gameObject.GetComponent<CarUserControl>().IsBrake = true;
			}
			else
			{
				base.gameObject.GetComponent<CarUserControl>().IsBrake = false;
			}
		}
		else
		{
			base.gameObject.GetComponent<CarUserControl>().IsBrake = false;
		}
	}

	/// <summary>
	/// Receives this kart's race rank. For the kart tagged "Player" it also updates the static
	/// rank, records an overtake flag when the rank improves and refreshes the position label.
	/// Nothing changes before Initialize or after the race ends.
	/// </summary>
	public void SetPosition(int pos)
	{
		if (IsInitialized && !PlayerCalculations.IsRaceFinished)
		{
			RacePosition = pos;
			if (base.gameObject.tag == "Player")
			{
				PlayerCalculations.RacePos = pos;
				// A better rank marks the matching overtake slot, so going from 4th to 2nd sets
				// isOverTaked[1]. Ranks outside 1 to 5 set nothing, and the flags are never
				// cleared here.
				if (PlayerCalculations.RacePos < oldRacePos)
				{
					switch (PlayerCalculations.RacePos)
					{
					case 1:
						PlayerCalculations.isOverTaked[0] = true;
						break;
					case 2:
						PlayerCalculations.isOverTaked[1] = true;
						break;
					case 3:
						PlayerCalculations.isOverTaked[2] = true;
						break;
					case 4:
						PlayerCalculations.isOverTaked[3] = true;
						break;
					case 5:
						PlayerCalculations.isOverTaked[4] = true;
						break;
					}
				}
				// Before lap 1 the label keeps showing the field size instead of the rank.
				if (CurrentLap >= 1)
				{
					PositionText.text = RacePosition + "/";
					PositionTextTotal.text = PlayerCalculations.PlayerCount.ToString();
				}
				else
				{
					PositionText.text = PlayerCalculations.PlayerCount + "/";
					PositionTextTotal.text = PlayerCalculations.PlayerCount.ToString();
				}
				oldRacePos = PlayerCalculations.RacePos;
			}
		}
	}

	/// <summary>
	/// Fills the shared BikeData with this kart's identity, times and progress and hands it to
	/// PlayerCalculations.PlayerPositionCalculation. It runs only after initialisation and the go
	/// signal.
	/// </summary>
	private void SendPlayerData()
	{
		if (IsInitialized && PlayerCalculations.IsReadyGo)
		{
			BikeData.RegisteredName = registeredName;
			BikeData.CurrentLap = CurrentLap;
			BikeData.IsAI = IsAI;
			// Ranking key: the profile's user ID for every kart not tagged Ghost in multiplayer or
			// ghost races, the object name plus GhostIndex for a ghost in a ghost race (a ghost
			// named Racer with GhostIndex 2 gives "Racer2"), and the object name otherwise.
			if ((PGS.PlayerProgress.CurrentRace == RaceType.MultiPlayer || PGS.PlayerProgress.CurrentRace == RaceType.GhostRace) && base.gameObject.tag != "Ghost")
			{
				BikeData.Key = PGS.CurrentProfile.UserID;
			}
			else if (PGS.PlayerProgress.CurrentRace == RaceType.GhostRace)
			{
				BikeData.Key = base.gameObject.name + GhostIndex;
			}
			else
			{
				BikeData.Key = base.gameObject.name;
			}
			BikeData.PlayerName = base.gameObject.name;
			BikeData.PlayerTag = base.gameObject.tag;
			BikeData.Obj = base.gameObject;
			BikeData.TotalTime = tsTotalTime;
			BikeData.BestLapTime = tsBesttLapTime;
			// Progress adds one whole list per completed lap. With 40 waypoints, waypoint 12 on
			// lap 3 gives 12 + 2 × 40 = 92. Before the first crossing progress is 0.
			if (CurrentLap > 0)
			{
				BikeData.CurrentWaypoint = currentWaypointForPosition + (CurrentLap - 1) * PlayerCalculations.waypoints.Count;
			}
			else
			{
				BikeData.CurrentWaypoint = 0;
			}
			playerCalculations.PlayerPositionCalculation(BikeData);
		}
	}

	/// <summary>
	/// Respawns the kart on the last waypoint trigger it entered and stops it, then gives it a
	/// forward push 0.2 s later. It also starts the 2 s grace blink and the isResetting timer, and
	/// does nothing once the race has finished.
	/// </summary>
	public void ResetKart()
	{
		if (!PlayerCalculations.IsRaceFinished)
		{
			IsResetMyKart = false;
			StartCoroutine(ResetIsResetting());
			// timeReset is not cleared here, so a respawn during an earlier grace period continues
			// that period's timer.
			IsResetMyKart = true;
			InAirTimer = 0f;
			// Only the waypoint's y angle is copied, so the kart comes back upright with pitch and
			// roll cleared.
			transform.eulerAngles = new Vector3(0f, PlayerCalculations.waypoints[currentWaypointForPosition].eulerAngles.y, 0f);
			transform.position = new Vector3(PlayerCalculations.waypoints[currentWaypointForPosition].position.x, PlayerCalculations.waypoints[currentWaypointForPosition].position.y, PlayerCalculations.waypoints[currentWaypointForPosition].position.z);
			// On a kinematic body the velocity change and the push are skipped.
			if (!PlayerCalculations.IsRaceFinished && !GetComponent<Rigidbody>().isKinematic)
			{
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				StartCoroutine(AddForceToBody());
				IsFromWrongDirec = false;
			}
		}
	}

	/// <summary>
	/// After 0.2 s this adds 10 units per second along the kart's forward direction to the velocity
	/// that ResetKart had zeroed.
	/// </summary>
	private IEnumerator AddForceToBody()
	{
		yield return new WaitForSeconds(0.2f);
		GetComponent<Rigidbody>().velocity += transform.forward * 10f;
	}

	/// <summary>
	/// Clears isResetting 2 s after a respawn so the airborne check can run again.
	/// </summary>
	private IEnumerator ResetIsResetting()
	{
		yield return new WaitForSeconds(2f);
		isResetting = false;
	}

	/// <summary>
	/// Slides the two banner borders in over 0.3 s, then flashes the final-lap text four times:
	/// each flash fades in over 0.3 s and out over 0.2 s, and the last one holds for 2 s. The waits
	/// add up to 6.4 s, and at the end the borders are deactivated, not moved back.
	/// </summary>
	private IEnumerator AnimateFinalLap()
	{
		iTween.MoveTo(FinalLapBorder1, iTween.Hash("x", -0.114f, "islocal", true, "time", 0.3f));
		iTween.MoveTo(FinalLapBorder2, iTween.Hash("x", 0.732f, "islocal", true, "time", 0.3f));
		yield return new WaitForSeconds(0.2f);
		iTween.ColorTo(FinalLapText.gameObject, iTween.Hash("a", 1, "time", 0.3f));
		yield return new WaitForSeconds(1f);
		iTween.ColorTo(FinalLapText.gameObject, iTween.Hash("a", 0f, "time", 0.2f));
		yield return new WaitForSeconds(0.3f);
		iTween.ColorTo(FinalLapText.gameObject, iTween.Hash("a", 1, "time", 0.3f));
		yield return new WaitForSeconds(1f);
		iTween.ColorTo(FinalLapText.gameObject, iTween.Hash("a", 0f, "time", 0.2f));
		yield return new WaitForSeconds(0.3f);
		iTween.ColorTo(FinalLapText.gameObject, iTween.Hash("a", 1, "time", 0.3f));
		yield return new WaitForSeconds(1f);
		iTween.ColorTo(FinalLapText.gameObject, iTween.Hash("a", 0f, "time", 0.2f));
		yield return new WaitForSeconds(0.3f);
		iTween.ColorTo(FinalLapText.gameObject, iTween.Hash("a", 1, "time", 0.3f));
		yield return new WaitForSeconds(2f);
		iTween.ColorTo(FinalLapText.gameObject, iTween.Hash("a", 0f, "time", 0.2f));
		yield return new WaitForSeconds(0.3f);
		FinalLapBorder1.SetActive(false);
		FinalLapBorder2.SetActive(false);
	}

	/// <summary>
	/// Handles the start line and the waypoint triggers. Both tests run for each trigger entered.
	/// </summary>
	private void OnTriggerEnter(Collider col)
	{
		if (!IsInitialized)
		{
			return;
		}
		// Lap counting. A crossing with CheckPoints[2] set counts a lap and clears all three
		// flags. Without it, a kart not tagged Ghost is taken to be crossing backwards: the lap
		// goes down by one and CheckPoints[2] is set, so the next forward crossing restores the
		// count. On lap 2, reversing over the line gives lap 1, and driving over it again gives
		// lap 2.
		if (col.GetComponent<Collider>().name == "StartCollider")
		{
			// This is read before the flags are cleared, so a lap is timed only if both the second
			// and third checkpoints were reached.
			bool isFullLap = CheckPoints[1] && CheckPoints[2];
			if (CheckPoints[2])
			{
				CurrentLap++;
				// In multiplayer the non-AI kart shows the final-lap banner on the crossing that
				// starts the last lap, such as lap 3 of 3.
				if (!IsAI && PGS.PlayerProgress.CurrentRace == RaceType.MultiPlayer && CurrentLap == PlayerCalculations.MaximumLaps)
				{
					StartCoroutine(AnimateFinalLap());
				}
				if (CurrentLap == 1)
				{
					// Lap 1 is timed from this crossing, not from the go signal.
					stopWatchBestTime.Reset();
					stopWatchBestTime.Start();
					// The first crossing also starts ghost recording, except in ghost and knockout
					// races. In a ghost race it starts ghost playback instead.
					if (PGS.PlayerProgress.CurrentRace != RaceType.GhostRace && PGS.PlayerProgress.CurrentRace != RaceType.Knockout)
					{
						UpdateGhostData();
					}
					else if (PGS.PlayerProgress.CurrentRace == RaceType.GhostRace)
					{
						MoveGhost();
					}
				}
				CheckPoints[0] = false;
				CheckPoints[1] = false;
				CheckPoints[2] = false;
			}
			else if (base.gameObject.tag != "Ghost")
			{
				CurrentLap--;
				CheckPoints[2] = true;
			}
			// The lap label is not updated past MaximumLaps, so it stays on the final lap after
			// the finish.
			if (!IsAI && !IsMultiPlayerAI && !(base.gameObject.tag == "Ghost") && CurrentLap <= PlayerCalculations.MaximumLaps)
			{
				UpdateLapDisplay();
			}
			// Lap timing is checked only from lap 2, because the first crossing only starts the
			// race, and only for a lap driven through every checkpoint: reversing over the line
			// and driving forward over it again times nothing.
			if (CurrentLap > 1 && isFullLap)
			{
				// A lap faster than a stored non-zero best earns the human kart ten points per
				// second saved, truncated: a best of 62.4 s and a lap of 60.1 s give 23. With no
				// best yet, the lap becomes the best without points. IsBestTimeAchieved is static
				// and is set by any kart that improves its own best.
				if (tsCurrentLapTime < tsBesttLapTime && tsBesttLapTime.TotalMilliseconds > 0.0)
				{
					if (!IsAI && !IsMultiPlayerAI && !(base.gameObject.tag == "Ghost"))
					{
						PlayerCalculations.Score += (int)((tsBesttLapTime - tsCurrentLapTime).TotalSeconds * 10.0);
					}
					tsBesttLapTime = tsCurrentLapTime;
					PlayerCalculations.IsBestTimeAchieved = true;
				}
				else if (tsBesttLapTime.TotalMilliseconds == 0.0)
				{
					tsBesttLapTime = tsCurrentLapTime;
					PlayerCalculations.IsBestTimeAchieved = true;
				}
				// Outside multiplayer the non-AI, non-ghost kart saves the best lap as text on the
				// race record and submits it in milliseconds through Prime31 PlayGameServices to
				// that track's leaderboard ID, so 60.1 s goes as 60100.
				if (!IsAI && PGS.PlayerProgress.CurrentRace != RaceType.MultiPlayer && !(base.gameObject.tag == "Ghost"))
				{
					PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].BestTime = tsBesttLapTime.ToString();

					Prime31.PlayGameServices.submitScore( PGS.androidGameCenterBestTimeIDS[ (int)PGS.PlayerProgress.raceManager.TrackAndRaceInfo[ KGS.SelectedLeague ].raceProperty[ KGS.CurrentRacePointer ].track ], (long)tsBesttLapTime.TotalMilliseconds, string.Empty );
				}
				// The lap stopwatch restarts here at each timed lap, and on lap 1 above, so it
				// always holds the time of the current lap.
				stopWatchBestTime.Reset();
				stopWatchBestTime.Start();
				// Player preferences are saved after every timed lap.
				PGS.SavePlayerPreferences();
			}
			// The finish is the crossing that pushes CurrentLap past MaximumLaps, which with 3
			// laps makes it 4. Both watches stop for any kart, but only the human kart sets the
			// static IsRaceFinished, which ends respawns, ranking updates and timing for every
			// kart.
			if (CurrentLap > PlayerCalculations.MaximumLaps)
			{
				stopWatch.Stop();
				stopWatchBestTime.Stop();
				if (!IsAI && !IsMultiPlayerAI && !(base.gameObject.tag == "Ghost"))
				{
					PlayerCalculations.IsRaceFinished = true;
				}
			}
		}
		// Waypoint triggers are tagged WayPoint, Left or Right and named by their integer index;
		// int.Parse throws on any other name.
		if (col.GetComponent<Collider>().gameObject.tag == "WayPoint" || col.GetComponent<Collider>().gameObject.tag == "Left" || col.GetComponent<Collider>().gameObject.tag == "Right")
		{
			currentWaypointForPosition = int.Parse(col.GetComponent<Collider>().name);
			// The steering target stays two waypoints ahead unless that lands within two of the
			// end. With 40 waypoints, trigger 35 gives 37, but trigger 36 would give 38, which is
			// not below 38, so the target wraps to 2. falseLap counts that wrap once lap 1 has
			// begun.
			if (int.Parse(col.GetComponent<Collider>().name) + 2 < PlayerCalculations.waypoints.Count - 2)
			{
				currentWaypoint = int.Parse(col.GetComponent<Collider>().name) + 2;
			}
			else
			{
				currentWaypoint = 2;
				if (CurrentLap > 0)
				{
					falseLap++;
				}
			}
			// A target lower than the last one marks the kart as going the wrong way. The wrap to
			// 2 also compares lower, so IsWrongDirection stays set until a later trigger gives a
			// higher target, and Update only respawns if that lasts 1.5 s.
			if (prevWayPoint > currentWaypoint)
			{
				if (currentWaypoint < 2)
				{
					currentWaypoint = 2;
				}
				IsWrongDirection = true;
			}
			else
			{
				IsWrongDirection = false;
			}
			prevWayPoint = currentWaypoint;
			// Checkpoints must be reached in order: the second counts only after the first, and
			// the third only after both. A checkpoint passed out of order is ignored until the
			// earlier ones are set.
			if (int.Parse(col.GetComponent<Collider>().name) == CheckPointWaypoints[0])
			{
				CheckPoints[0] = true;
			}
			else if (int.Parse(col.GetComponent<Collider>().name) == CheckPointWaypoints[1] && CheckPoints[0])
			{
				CheckPoints[1] = true;
			}
			else if (int.Parse(col.GetComponent<Collider>().name) == CheckPointWaypoints[2] && CheckPoints[1] && CheckPoints[0])
			{
				CheckPoints[2] = true;
			}
			// Ranking data is sent on every waypoint trigger while the race is running.
			if (PlayerCalculations.IsReadyGo && !PlayerCalculations.IsRaceFinished)
			{
				SendPlayerData();
			}
		}
	}

	/// <summary>
	/// Writes the lap label pair: lap 2 of 3 shows "2/" and "3", and before the first crossing the
	/// lap shows as "1". Knockout races drop the slash and the total, showing just "2".
	/// </summary>
	private void UpdateLapDisplay()
	{
		if (CurrentLap >= 1)
		{
			laptext = CurrentLap.ToString();
		}
		else
		{
			laptext = "1";
		}
		laptext += ((PGS.PlayerProgress.CurrentRace == RaceType.Knockout) ? string.Empty : "/");
		CurrentLaptext.text = laptext;
		CurrentLaptextTotal.text = ((PGS.PlayerProgress.CurrentRace == RaceType.Knockout) ? string.Empty : PlayerCalculations.MaximumLaps.ToString());
	}

	private bool AreInSameDirection(Transform refereneceFacing, Transform targetFacing)
	{
		// True when the two transforms face within 90 degrees of each other; exactly perpendicular
		// counts as not the same direction.
		return Vector3.Angle(refereneceFacing.forward, targetFacing.forward) < 90f;
	}

	private void AISpeedManagement()
	{
		// This is rubber-banding against the player, measured in waypoint indices. More than
		// AIDistance behind on the same lap, or a lap down, gives a boost of AIPickUp. More than 5
		// ahead on the same lap, or a lap up, halves the speed. The steering applies it each frame.
		if (PlayerCalculations.playerRacerCalculation.currentWaypoint - currentWaypoint > AIDistance && PlayerCalculations.playerRacerCalculation.CurrentLap == CurrentLap)
		{
			// With AIDistance 10, the player on waypoint 30 and this AI on 18 in the same lap
			// gives a lead of 12, so the AI runs at OriginalSpeed plus AIPickUp. Both values are
			// steering targets two ahead of each kart's last trigger, so that offset cancels out.
			PacedSpeed = OriginalSpeed + AIPickUp;
		}
		else if (PlayerCalculations.playerRacerCalculation.CurrentLap > CurrentLap)
		{
			PacedSpeed = OriginalSpeed + AIPickUp;
		}
		else if (currentWaypoint - PlayerCalculations.playerRacerCalculation.currentWaypoint > 5 && PlayerCalculations.playerRacerCalculation.CurrentLap == CurrentLap)
		{
			// An AI on 36 with the player on 30 leads by 6, which is over 5, so it drops to half
			// of OriginalSpeed. A lead of 1 to 5 waypoints for the AI, or up to AIDistance for the
			// player, leaves it at OriginalSpeed.
			PacedSpeed = OriginalSpeed / 2f;
		}
		else if (PlayerCalculations.playerRacerCalculation.CurrentLap < CurrentLap)
		{
			PacedSpeed = OriginalSpeed / 2f;
		}
		else
		{
			PacedSpeed = OriginalSpeed;
		}
	}

	private void OnCollisionEnter(Collision col)
	{
		if (!IsInitialized)
		{
			return;
		}
	}

	/// <summary>
	/// After 1 s, releases the brake flag on CarUserControl.
	/// </summary>
	private IEnumerator ResetFollowing()
	{
		yield return new WaitForSeconds(1f);
		base.gameObject.GetComponent<CarUserControl>().IsBrake = false;
	}
}
