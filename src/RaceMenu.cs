/*
 * Runs the race selection menu, where the player picks a league, a race within it and a kart
 * before a race loads. Input arrives as notifications registered in Awake. Each input handler
 * changes the shared selection (KGS.SelectedLeague, KGS.CurrentRacePointer, selectedKart,
 * selectedTrack) and then calls SetScene, which redraws arrows, pointers, texts, lock overlays and
 * textures from that state and saves player preferences. StartRace checks the league, race and
 * kart locks against PlayerProgress, stores the choice and loads "WaitScene", or posts a video
 * notification instead. While the static IsNotificationActive flag is true, the input handlers
 * return without acting, and the menu and its panels slide on and off screen with iTween moves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using Prime31;

/// <summary>
/// Race menu.
/// </summary>
public class RaceMenu : MonoBehaviour
{
    /// <summary>
    /// When true, StartRace skips its league, race and kart lock checks. SetScene does not read
    /// this flag, so the lock visuals still show.
    /// </summary>
    public bool IsAllUnlocked = false;
    /// <summary>
    /// Static, so it is shared by every RaceMenu. While it is true, StartRace, BackButtonRace,
    /// LeagueSelect and the four arrow handlers return at once.
    /// </summary>
    public static bool IsNotificationActive = false;
    public Renderer SelectedKartRend;
    public Renderer SelectedTrackRend;
    public Renderer ArrowLeftTrack;
    public Renderer ArrowRightTrack;
    public Renderer ArrowLeftKart;
    public Renderer ArrowRightKart;
    public Renderer ArrowLeague;
    /// <summary>
    /// One marker per race slot: TrackPointer1 stands for KGS.CurrentRacePointer 0 and
    /// TrackPointer6 for 5. SetScene tints the current marker red and the rest white.
    /// </summary>
    public Renderer TrackPointer1;
    public Renderer TrackPointer2;
    public Renderer TrackPointer3;
    public Renderer TrackPointer4;
    public Renderer TrackPointer5;
    public Renderer TrackPointer6;
    public TextMesh KartText;
    public TextMesh TrackText;
    public TextMesh InfoText;
    /// <summary>
    /// SetScene shows this over the track or kart preview when the selection is locked and hides it
    /// when the selection is available.
    /// </summary>
    public GameObject LockedObjectTrack;
    public GameObject LockedObjectKart;

    /// <summary>
    /// Indexed by selectedKart, so it needs at least five entries, for karts 0 to 4.
    /// </summary>
    public List<Texture2D> KartTextures;
    /// <summary>
    /// Indexed by the track id of the race under the pointer, not by the pointer itself, so it
    /// needs an entry for every track id the race table uses.
    /// </summary>
    public List<Texture2D> TrackTextures;

    /// <summary>
    /// RightKart and LeftKart keep this kart index within 0..4. Start seeds it from the saved
    /// CurrentKart.
    /// </summary>
    private int selectedKart;
    /// <summary>
    /// Track id of the current race in the chosen league, set only by Start and LeagueSelect.
    /// SetScene derives KGS.SelectedLeague from it in buckets of three: 0-2 is league 0, 3-5 league
    /// 1, 6-8 league 2 and 9-11 league 3.
    /// </summary>
    private int selectedTrack;
	/// <summary>
	/// The slide methods move this panel between local y 0 (on screen) and y 3. BottomPanel uses y
	/// -3 instead.
	/// </summary>
	public GameObject TopPanel;
	public GameObject BottomPanel;
	static Dictionary<string, int> codeTable;

	//awake is called only once
	void Awake()
	{
        //global variable of notifications is active
        IsNotificationActive = false;
		//add observes for notifications job is to receive the notifications send from everywhere 
        //when notification is send it triggers a functions attached to them
		//notifications are send by the postnotification()
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "StartRace");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RightTrack");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "LeftTrack");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "LeftKart");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RightKart");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "LeagueSelect");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BackButtonRace");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BringRaceMenuItemsToScreen");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BringRaceMenuItemsOutOfScreen");
		// Each registered name matches a method of this class. SetScene is registered as well, so
		// a redraw can be requested by notification as well as by a direct call.
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "SetScene");
		// Parks the top panel at y 3, the same off-screen height BringRaceMenuItemsOutOfScreen
		// uses, so it starts hidden until BringRaceMenuItemsToScreen tweens it to 0. The bottom
		// panel keeps its scene position here.
		TopPanel.transform.position = new Vector3(TopPanel.transform.position.x,3,TopPanel.transform.position.z);
	}

    //1 only one time
    void Start()
    {
        // x 20 is the same spot BackButtonRace tweens the menu back to, so the menu starts off to
        // the side.
        transform.position = new Vector3(20, 0, 0);
        // selectedKart must be set before SetScene runs, because SetScene uses it to index
        // KartTextures.
        selectedKart = (int)_PGS.PlayerProgress.CurrentKart;
        // Reads the saved league's race list at its CurrentRaceIndex, the highest slot SetScene
        // treats as unlocked. Example: with CurrentRaceIndex 2 it takes raceProperty[2].track.
        // This line reads PlayerProgress.SelectedLeague, while the rest of the class reads
        // KGS.SelectedLeague.
        selectedTrack = (int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[_PGS.PlayerProgress.SelectedLeague].raceProperty[_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[_PGS.PlayerProgress.SelectedLeague].CurrentRaceIndex].track;
        // Starting the pointer at the same race index keeps the pointer and selectedTrack
        // consistent before the first SetScene.
        KGS.CurrentRacePointer = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[_PGS.PlayerProgress.SelectedLeague].CurrentRaceIndex;
        SetScene();
    }

	/// <summary>
	/// Coroutine: waits 0.3 s, then tweens both panels to local y 0 over 0.7 s, reversing
	/// BringRaceMenuItemsOutOfScreen.
	/// </summary>
	IEnumerator BringRaceMenuItemsToScreen()
	{
		yield return new WaitForSeconds(.3f);
		iTween.MoveTo(TopPanel,iTween.Hash("y",0f,"islocal",true,"time",.7f));
		iTween.MoveTo(BottomPanel,iTween.Hash("y",0f,"islocal",true,"time",.7f));
	}

	/// <summary>
	/// Mirrors BringRaceMenuItemsToScreen with no delay: the top panel moves up to local y 3 and
	/// the bottom panel down to -3, both over 0.7 s.
	/// </summary>
	void BringRaceMenuItemsOutOfScreen()
	{
		iTween.MoveTo(TopPanel,iTween.Hash("y",3f,"islocal",true,"time",.7f));
		iTween.MoveTo(BottomPanel,iTween.Hash("y",-3f,"islocal",true,"time",.7f));
	}

	/// <summary>
	/// Coroutine that hides this menu and hands control back to the main menu.
	/// </summary>
	IEnumerator BackButtonRace()
    {
        if (IsNotificationActive) yield break;
        MainMenu.PlaySFX(0);
		BringRaceMenuItemsOutOfScreen();
		// Sliding the whole menu to x 20 returns it to the position Start gave it.
		iTween.MoveTo(gameObject,iTween.Hash("x",20f,"time",.7f));
		yield return new WaitForSeconds(.1f);
		// After 0.1 s, the main menu object is activated before OpenMenu is called on the main
		// camera's MainMenu component.
		MainMenu.MainMenuStaticObject.SetActive(true);
		Camera.main.GetComponent<MainMenu>().OpenMenu();
		// Waits 0.6 s more, 0.7 s in total and the same as the slide tweens, before ads are shown.
		yield return new WaitForSeconds(.6f);
		MainMenu.DisplayMainMenuAds();
    }

    /// <summary>
    /// Checks the current selection, saves it, and then either loads the wait scene or posts a
    /// video offer. Each failed check returns silently, with no feedback beyond the click sound
    /// played first.
    /// </summary>
    private void StartRace()
    {
        if (IsNotificationActive) return;
        MainMenu.PlaySFX(1);
        // Cleared on every start attempt, before any check can return.
        _PGS.IsVideoKart = false;
        ButtonEventArgs videoargs;
        if (!IsAllUnlocked)
        {
            // League 0 has no case, so it never needs a finished flag. League n (1..3) needs
            // IsLeague{n}Finished. Example: KGS.SelectedLeague 2 requires IsLeague2Finished.
            switch (KGS.SelectedLeague)
            {
                case 1:
                    if (!_PGS.PlayerProgress.IsLeague1Finished)
                        return;
                    break;

                case 2:
                    if (!_PGS.PlayerProgress.IsLeague2Finished)
                        return;
                    break;

                case 3:
                    if (!_PGS.PlayerProgress.IsLeague3Finished)
                        return;
                    break;
            }

            // Races beyond the league's CurrentRaceIndex are locked. Example: with
            // CurrentRaceIndex 2 and pointer 3, the method returns here.
            if (KGS.CurrentRacePointer > _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex)
                return;

            // SetScene raises these kart flags from the league finished flags, and it runs after
            // every selection change.
            if (!_PGS.PlayerProgress.IsKartUnlocked[selectedKart])
                return;
        }

        // Track, kart and race come from the race table at the pointer, not from selectedTrack.
        // The save below happens before the video check, so the choice is kept even when no scene
        // loads.
        _PGS.PlayerProgress.CurrentTrack = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].track;
        _PGS.PlayerProgress.CurrentKart = (Kart)selectedKart;
        _PGS.PlayerProgress.CurrentRace = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].race;
        KGS.NextScene = KGS.GetTrackName(_PGS.PlayerProgress.CurrentTrack);
        _PGS.SavePlayerPreferences();

        // At race slot 4 (the fifth race), if a later kart exists and is still locked, the start
        // is diverted. The next kart's index goes into the notification data as a string and no
        // scene loads. Example: selectedKart 1 with kart 2 locked posts Data "2".
        if (KGS.CurrentRacePointer == 4 && selectedKart != 4 && !_PGS.PlayerProgress.IsKartUnlocked[selectedKart + 1])
        { 
            videoargs = new ButtonEventArgs{Data = (selectedKart + 1).ToString()};
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "BringVideoNotification", videoargs));
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "SetNotification", videoargs));
            return;
        }
        _PGS.FuseAPIData.Clear();
        // Reads the league being raced, which is zero-based. Example: 0 is logged as "League 1".
        _PGS.FuseAPIData.Add("League Played", "League "+ (KGS.SelectedLeague + 1));
        FlurryAnalytics.logEvent("League Play Count", _PGS.FuseAPIData, false);
        // The track scene name is handed over through KGS.NextScene, set above. This method itself
        // loads only "WaitScene".
        _PGS.fuseboxTable.Clear();
        Application.LoadLevel("WaitScene");
    }

    /// <summary>
    /// Button data "1" to "4" selects league index 0 to 3 and jumps to that league's
    /// CurrentRaceIndex. Any other string changes nothing but still triggers a redraw.
    /// </summary>
    private void LeagueSelect(ButtonEventArgs args)
    {
        if (IsNotificationActive) return;
        MainMenu.PlaySFX(1);
        switch (args.Data)
        {
            case "1":
                KGS.SelectedLeague = 0;
                selectedTrack = (int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex].track;
                KGS.CurrentRacePointer = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex;
                break;

            case "2":
                KGS.SelectedLeague = 1;
                selectedTrack = (int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex].track;
                KGS.CurrentRacePointer = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex;
                break;

            case "3":
                KGS.SelectedLeague = 2;
                selectedTrack = (int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex].track;
                KGS.CurrentRacePointer = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex;
                break;

            case "4":
                KGS.SelectedLeague = 3;
                selectedTrack = (int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex].track;
                KGS.CurrentRacePointer = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].CurrentRaceIndex;
                break;
        }
        // SetScene then recomputes KGS.SelectedLeague from selectedTrack, so the highlighted
        // league follows the track id read here.
        SetScene();
    }

    /// <summary>
    /// Redraws the whole menu from selectedKart, selectedTrack, KGS.SelectedLeague and
    /// KGS.CurrentRacePointer, then saves preferences. The order of steps matters: the league is
    /// fixed from selectedTrack before the race table is indexed with it, and kart flags are raised
    /// before the kart switch reads them.
    /// </summary>
    private void SetScene()
    {
        SelectedKartRend.material.mainTexture = KartTextures[selectedKart];

        // The grey tone marks an arrow that cannot move further and the red tone one that can. At
        // 0 only the left arrow is greyed and at 4 only the right; the other arrow keeps the tint
        // RightKart or LeftKart gave it.
        if (selectedKart == 0)
        {
            ArrowLeftKart.material.color = new Color(.57254905f, .5921569f, .6039216f, 1);
        }
        else if (selectedKart == 4)
        {
            ArrowRightKart.material.color = new Color(.57254905f, .5921569f, .6039216f, 1);
        }
        else
        {
            ArrowRightKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
            ArrowLeftKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
        }

        // Lights the league label for the track's bucket and overwrites KGS.SelectedLeague.
        // Example: selectedTrack 7 falls in 6-8, so League3TextButton turns white and the league
        // becomes 2. A value outside 0..11 leaves the league and labels unchanged. GameObject.Find
        // needs objects named League1TextButton to League4TextButton in the scene.
        switch (selectedTrack)
        {
            case 0:
            case 1:
            case 2:
                ArrowLeague.transform.position = new Vector3(GameObject.Find("League1TextButton").transform.position.x, ArrowLeague.transform.position.y, ArrowLeague.transform.position.z);
                GameObject.Find("League1TextButton").GetComponent<TextMesh>().color = Color.white;
                GameObject.Find("League2TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                GameObject.Find("League3TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                GameObject.Find("League4TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                KGS.SelectedLeague = 0;
                break;

            case 3:
            case 4:
            case 5:
                ArrowLeague.transform.position = new Vector3(GameObject.Find("League2TextButton").transform.position.x, ArrowLeague.transform.position.y, ArrowLeague.transform.position.z);
                GameObject.Find("League1TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                GameObject.Find("League2TextButton").GetComponent<TextMesh>().color = Color.white;
                GameObject.Find("League3TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                GameObject.Find("League4TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                KGS.SelectedLeague = 1;
                break;

            case 6:
            case 7:
            case 8:
                ArrowLeague.transform.position = new Vector3(GameObject.Find("League3TextButton").transform.position.x, ArrowLeague.transform.position.y, ArrowLeague.transform.position.z);
                GameObject.Find("League1TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                GameObject.Find("League2TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                GameObject.Find("League3TextButton").GetComponent<TextMesh>().color = Color.white;
                GameObject.Find("League4TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                KGS.SelectedLeague = 2;
                break;

            case 9:
            case 10:
            case 11:
                KGS.SelectedLeague = 3;
                ArrowLeague.transform.position = new Vector3(GameObject.Find("League4TextButton").transform.position.x, ArrowLeague.transform.position.y, ArrowLeague.transform.position.z);
                GameObject.Find("League1TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                GameObject.Find("League2TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                GameObject.Find("League3TextButton").GetComponent<TextMesh>().color = new Color(.57254905f, .5921569f, .6039216f, 1);
                GameObject.Find("League4TextButton").GetComponent<TextMesh>().color = Color.white;
                break;
        }

        // Sets the track arrows and race markers for slots 0..5. At slot 0 the left arrow is
        // greyed and at slot 5 the right. Case 6 shares slot 5's look, and values above 6 keep the
        // previous colors. Example: pointer 3 tints TrackPointer4.
        switch (KGS.CurrentRacePointer)
        {
            case 0:
                ArrowLeftTrack.material.color = new Color(.57254905f, .5921569f, .6039216f, 1);
                ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer1.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer4.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer5.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer6.material.color = new Color(1f, 1f, 1f, 1f);
                break;

            case 1:
                ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer2.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer4.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer5.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer6.material.color = new Color(1f, 1f, 1f, 1f);
                break;

            case 2:
                ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer3.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer4.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer5.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer6.material.color = new Color(1f, 1f, 1f, 1f);
                break;

            case 3:
                ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer4.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer5.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer6.material.color = new Color(1f, 1f, 1f, 1f);
                break;

            case 4:
                ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer4.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer5.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer6.material.color = new Color(1f, 1f, 1f, 1f);
                break;

            case 5:
            case 6:
                ArrowRightTrack.material.color = new Color(.57254905f, .5921569f, .6039216f, 1);
                ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                TrackPointer1.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer2.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer3.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer4.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer5.material.color = new Color(1f, 1f, 1f, 1f);
                TrackPointer6.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
                break;
        }

        // League 0 is never locked as a whole; leagues 1 to 3 check the previous league's finished
        // flag. Within an open league, a race shows bright when the pointer is at or below
        // CurrentRaceIndex, and dimmed with the lock overlay otherwise. Example: CurrentRaceIndex
        // 2 shows slots 0-2 bright and 3-5 locked.
        switch (KGS.SelectedLeague)
        {
            case 0:
                TrackText.text = KGS.GetRaceName(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[0].raceProperty[KGS.CurrentRacePointer].race);
                if (KGS.CurrentRacePointer <= _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[0].CurrentRaceIndex)
                {
                    SelectedTrackRend.material.color = new Color(1f, 1f, 1f, 1f);
                    LockedObjectTrack.SetActive(false);
                }
                else
                {
                    SelectedTrackRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
                    LockedObjectTrack.SetActive(true);
                }
                break;

            case 1:
                // A locked league replaces the race name with the unlock hint, whatever the
                // pointer.
                if (!_PGS.PlayerProgress.IsLeague1Finished)
                {
                    SelectedTrackRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
                    TrackText.text = "League locked!\nComplete previous league to unlock";
                    LockedObjectTrack.SetActive(true);
                }
                else
                {
                    TrackText.text = KGS.GetRaceName(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[1].raceProperty[KGS.CurrentRacePointer].race);
                    if (KGS.CurrentRacePointer <= _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[1].CurrentRaceIndex)
                    {
                        SelectedTrackRend.material.color = new Color(1f, 1f, 1f, 1f);
                        LockedObjectTrack.SetActive(false);
                    }
                    else
                    {
                        SelectedTrackRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
                        LockedObjectTrack.SetActive(true);
                    }
                }
                break;

            case 2:
                if (!_PGS.PlayerProgress.IsLeague2Finished)
                {
                    LockedObjectTrack.SetActive(true);
                    SelectedTrackRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
                    TrackText.text = "League locked!\nComplete previous league to unlock";

                }
                else
                {
                    TrackText.text = KGS.GetRaceName(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[2].raceProperty[KGS.CurrentRacePointer].race);
                    if (KGS.CurrentRacePointer <= _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[2].CurrentRaceIndex)
                    {
                        SelectedTrackRend.material.color = new Color(1f, 1f, 1f, 1f);
                        LockedObjectTrack.SetActive(false);
                    }
                    else
                    {
                        SelectedTrackRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
                        LockedObjectTrack.SetActive(true);
                    }
                }
                break;

            case 3:
                if (!_PGS.PlayerProgress.IsLeague3Finished)
                {
                    LockedObjectTrack.SetActive(true);
                    SelectedTrackRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
                    TrackText.text = "League locked!\nComplete previous league to unlock";
                }
                else
                {
                    TrackText.text = KGS.GetRaceName(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[3].raceProperty[KGS.CurrentRacePointer].race);
                    if (KGS.CurrentRacePointer <= _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[3].CurrentRaceIndex)
                    {
                        SelectedTrackRend.material.color = new Color(1f, 1f, 1f, 1f);
                        LockedObjectTrack.SetActive(false);
                    }
                    else
                    {
                        SelectedTrackRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
                        LockedObjectTrack.SetActive(true);
                    }
                }
                break;
        }

        // Pointers 0..4 preview the next race. Example: pointer 2 names race 3 and its track.
        // Pointer 5 is the reward race: for leagues 0..2 it names the next league and a kart.
        // Example: league 0 gives "Unlocks League 2 and" plus GetKartName("Kart2"). League 3 shows
        // the championship text.
        if (KGS.CurrentRacePointer <= 5)
            InfoText.text = KGS.CurrentRacePointer < 5
                ? "Unlocks " + KGS.GetRaceName(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer + 1].race) + " on " +
                  KGS.GetTrackNameWithoutNumber(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer + 1].track) + " track"
                : KGS.SelectedLeague != 3 ? "Reward race : Unlocks League " + (KGS.SelectedLeague + 2) + " and " + KGS.GetKartName("Kart" + (KGS.SelectedLeague + 2)) : "Claim the championship!";
        // Kart n unlocks once league n (1..4) is finished. Flags are only ever set to true here,
        // and the save at the end of this method stores them. This runs before the kart switch, so
        // a just-finished league shows its kart as available.
        if (_PGS.PlayerProgress.IsLeague1Finished)
            _PGS.PlayerProgress.IsKartUnlocked[1] = true;
        if (_PGS.PlayerProgress.IsLeague2Finished)
            _PGS.PlayerProgress.IsKartUnlocked[2] = true;
        if (_PGS.PlayerProgress.IsLeague3Finished)
            _PGS.PlayerProgress.IsKartUnlocked[3] = true;
        if (_PGS.PlayerProgress.IsLeague4Finished)
            _PGS.PlayerProgress.IsKartUnlocked[4] = true;


        // Kart 0 is always available. Karts 1..4 follow IsKartUnlocked; a locked kart gets a
        // dimmed preview and a hint naming the league that unlocks it.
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
                    SelectedKartRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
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
                    SelectedKartRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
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
                    SelectedKartRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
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
                    SelectedKartRend.material.color = new Color(.3137255f, .3137255f, .3137255f, 1f);
                    KartText.text = "Kart locked!\nComplete league 4 to unlock";
                    LockedObjectKart.SetActive(true);
                }
                break;
        }

        // Uses KGS.SelectedLeague as just set from selectedTrack, then indexes TrackTextures by
        // the track id of the race at the pointer.
        SelectedTrackRend.material.mainTexture = TrackTextures[(int)_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[KGS.SelectedLeague].raceProperty[KGS.CurrentRacePointer].track];
        // Saving on every redraw makes the kart flags raised above persist.
        _PGS.SavePlayerPreferences();
    }

    /// <summary>
    /// Moves the race pointer right, capped at slot 5, and greys the right arrow on reaching 5.
    /// Example: from 4 the pointer becomes 5 and the arrow greys; at 5 it stays.
    /// </summary>
    private void RightTrack()
    {
        if (IsNotificationActive) return;
        MainMenu.PlaySFX(1);
        if (KGS.CurrentRacePointer < 5)
            KGS.CurrentRacePointer++;

        if (KGS.CurrentRacePointer == 5)
        {
            ArrowRightTrack.material.color = new Color(.57254905f, .5921569f, .6039216f, 1);
        }
        else
        {
            ArrowRightTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
        }

        SetScene();
    }

    /// <summary>
    /// Moves the race pointer left, floored at 0, and greys the left arrow at 0. Locked races can
    /// still be browsed; only StartRace refuses them.
    /// </summary>
    private void LeftTrack()
    {
        if (IsNotificationActive) return;
        MainMenu.PlaySFX(1);
        if (KGS.CurrentRacePointer > 0)
            KGS.CurrentRacePointer--;

        if (KGS.CurrentRacePointer == 0)
        {
            ArrowLeftTrack.material.color = new Color(.57254905f, .5921569f, .6039216f, 1);
        }
        else
        {
            ArrowLeftTrack.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
        }

        SetScene();
    }

    /// <summary>
    /// Steps selectedKart up, to at most 4. Any successful step re-enables the left arrow, and
    /// reaching 4 greys the right one. Locked karts can be viewed here; only StartRace rejects
    /// them.
    /// </summary>
    private void RightKart()
    {
        if (IsNotificationActive) return;
        MainMenu.PlaySFX(1);
        if (selectedKart < 4)
        {
            selectedKart++;
            ArrowLeftKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
        }

        if (selectedKart == 4)
        {
            ArrowRightKart.material.color = new Color(.57254905f, .5921569f, .6039216f, 1);
        }
        else
        {
            ArrowRightKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
        }
        SetScene();
    }

    /// <summary>
    /// Mirror of RightKart: steps down, to at least 0, re-enabling the right arrow and greying the
    /// left one at 0.
    /// </summary>
    private void LeftKart()
    {
        if (IsNotificationActive) return;
        MainMenu.PlaySFX(1);
        if (selectedKart > 0)
        {
            selectedKart--;
            ArrowRightKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
        }

        if (selectedKart == 0)
        {
            ArrowLeftKart.material.color = new Color(.57254905f, .5921569f, .6039216f, 1);
        }
        else
        {
            ArrowLeftKart.material.color = new Color(0.9254902f, 0.22745098f, 0.19607843f, 1f);
        }
        SetScene();
    }
}
