/*
 * Runs a settings screen with audio, controls and data tabs that slides onto and off the screen.
 * Awake registers the component with NotificationCentre under seven notification names that match
 * its handler methods. Those handlers write the player's choices into _PGS.PlayerProgress and save
 * them straight away. Resets take two steps: ResetSettings or ResetData shows an Android
 * confirmation, and alertClicked, subscribed only while the component is enabled, matches the
 * tapped button's label and performs the reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using Prime31;

public class SettingsMenu : MonoBehaviour {
	
	public GameObject 	TopPanel;
	public Transform 	ArrowPointer;
	
	public GameObject AudioPanel;
	public GameObject ControlsPanel;
	public GameObject DataPanel;
	
	
	//Control Selection
	public Transform SelectedControl;
	public Transform Control1;
	public Transform Control2;
	public Transform Control3;
	public Transform Control4;
	//
	
	static Dictionary<string, int> trackNames = new Dictionary<string, int>() {
		{"CarpetCrawler",0},{"DesertDash",1},{"JungleOlympics",2},
		{"Toy'nRace",3},
	};
	static Dictionary<string, int> raceProperty = new Dictionary<string, int>()
        {
            {"EasyRace", 	1},{"NormalRace", 2},{"HardRace", 	3},
			{"InsanRace", 	4},{"ddAdventure", 5}, {"Afterburner", 6},
        };
	
	static Dictionary<string, int> carNames = new Dictionary<string, int>()
        {
            {"Cale", 0},{"Nahimi", 1},{"Sista", 2},
            {"Kazan",3}, {"Dux", 4},{"Dommie", 5},{"Tengai",6},{"Gloof", 7},
        };
	
	void Awake(){
		NotificationCentre.Me.AddObserver(this, "BackButtonSettings");
		NotificationCentre.Me.AddObserver(this, "BringSettingsMenuItemsToScreen");
		NotificationCentre.Me.AddObserver(this, "SelectOption");
		NotificationCentre.Me.AddObserver(this, "UpdateValuesFromKnob");
		NotificationCentre.Me.AddObserver(this, "SelectControls");
		NotificationCentre.Me.AddObserver(this, "ResetSettings");
		NotificationCentre.Me.AddObserver(this, "ResetData");
		
        // The top panel starts at y = 3, the same height BringSettingsMenuItemsOutOfScreen sends
        // it back to, and BringSettingsMenuItemsToScreen later slides it down to 0.
        TopPanel.transform.position = new Vector3(TopPanel.transform.position.x, 3, TopPanel.transform.position.z);
	
	}
	
	void OnEnable(){
		// Subscribing here and unsubscribing in OnDisable means alert taps reach this handler only
		// while the menu object is enabled.
		EtceteraAndroidManager.alertButtonClickedEvent += alertClicked;
	}
	
	
	
	
	void OnDisable()
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= alertClicked;
	}
	
	/// <summary>
	/// The action is the label of the tapped alert button, so these cases must match the confirm
	/// labels passed to showAlert exactly; "Cancel" falls to the default case and does nothing.
	/// </summary>
	private void alertClicked( string action )
	{
		switch(action)
		{
			case "Reset Settings":
				_PGS.PlayerProgress.ResetSettings();
				_PGS.SavePlayerPreferences();
                EtceteraAndroid.showAlert( "Reset Successfull!", "All your settings has been reset to default values.", "Done" );
				break;
			case "Reset Scores":
				
				// Replaces the score list of every race with a new empty list: 4 tracks times 6
				// races gives 24 lists.
				for(int TID=0;TID<4;TID++){
					for(int RID=0;RID<6;RID++){
						_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[TID].raceProperty[RID].Scores = new List<int>();
					}
				}
				
				_PGS.SavePlayerPreferences();
				// After saving, ResetMyScores is posted so any observers holding score displays
				// can refresh.
				NotificationCentre.Me.PostNotification(this,"ResetMyScores");
                EtceteraAndroid.showAlert( "Reset Successfull!", "All your scores has been cleared.", "Done" );
				break;
			
			default :
			break;
		}
	}
	
	void Start () {
        // The menu is parked at x = 20, the same x that BackButtonSettings tweens it back to.
        transform.position = new Vector3(20f, 0f, 0f);
		SetAudioUI();
		
	}
	void ResetSettings(){
        // The fourth argument is the confirm button label, which alertClicked compares against.
        EtceteraAndroid.showAlert( "Default Settings?!", "Do you want to reset your settings to default value?.", "Cancel", "Reset Settings" );
	}
	void ResetData(){
		EtceteraAndroid.showAlert( "Reset Scores?", "Do you want to clear all your in game scores?", "Cancel", "Reset Scores" );
	}
	/// <summary>
	/// args.Data names the tab; any other value plays the click sound and changes nothing.
	/// </summary>
	void SelectOption(ButtonEventArgs args){
		MainMenu.PlaySFX(1);
		switch(args.Data){
			case  "Audio" : 
				SetAudioUI();
			break;
			case "Controls":
				SetControlsUI();
			break;
			case "Data":
				SetDataUI();
			break;
		}
	}
	void SetAudioUI(){
		ArrowPointer.position = new Vector3(GameObject.Find("AudioText").transform.position.x, ArrowPointer.position.y, ArrowPointer.position.z);
		GameObject.Find("AudioText").GetComponent<TextMesh>().color = Color.white;
        // Headings that are not selected are drawn grey (146, 151, 154 out of 255), and the
        // selected heading is white.
        GameObject.Find("ControlsText").GetComponent<TextMesh>().color = new Color(146f / 255f, 151f / 255f, 154f / 255f);
        GameObject.Find("DataText").GetComponent<TextMesh>().color = new Color(146f / 255f, 151f / 255f, 154f / 255f);
		AudioPanel.SetActive(true);
		ControlsPanel.SetActive(false);
		DataPanel.SetActive(false);
	}
	
	/// <summary>
	/// Values "1" to "4" pick one of four control schemes. Any other value keeps the current scheme
	/// but still redraws the tab and saves.
	/// </summary>
	void SelectControls(ButtonEventArgs args){
		MainMenu.PlaySFX(1);
		switch(args.Data){
		case "1":
			_PGS.PlayerProgress.SelectedControls = ControlPad.Tilt_AutoAccel_Brake;
			break;
		case "2":
			_PGS.PlayerProgress.SelectedControls = ControlPad.Tilt_Accel_Brake;
			break;
		case "3":
			_PGS.PlayerProgress.SelectedControls = ControlPad.Tilt_Accel_BrakeFlipped;
			break;
		case "4":
			_PGS.PlayerProgress.SelectedControls = ControlPad.Steer_AutoAccel_Brake;
			break;
		}
		SetControlsUI();
	}
	void SetControlsUI(){
        
		AudioPanel.SetActive(false);
		ControlsPanel.SetActive(true);
		DataPanel.SetActive(false);
		ArrowPointer.position = new Vector3(GameObject.Find("ControlsText").transform.position.x, ArrowPointer.position.y, ArrowPointer.position.z);
        GameObject.Find("AudioText").GetComponent<TextMesh>().color = new Color(146f / 255f, 151f / 255f, 154f / 255f); ;
        GameObject.Find("ControlsText").GetComponent<TextMesh>().color = Color.white;
        GameObject.Find("DataText").GetComponent<TextMesh>().color = new Color(146f / 255f, 151f / 255f, 154f / 255f); ;
		// The selection frame is set 0.017 units right of the chosen control's x and keeps its own
		// y and z. For example, Control2 at x = 1.0 puts the frame at x = 1.017.
		switch(_PGS.PlayerProgress.SelectedControls){
		case ControlPad.Tilt_AutoAccel_Brake:
			SelectedControl.position = new Vector3 (Control1.position.x+0.017f, SelectedControl.position.y, SelectedControl.position.z);
			break;
		case ControlPad.Tilt_Accel_Brake:
			SelectedControl.position = new Vector3 (Control2.position.x+0.017f, SelectedControl.position.y, SelectedControl.position.z);
			break;
		case ControlPad.Tilt_Accel_BrakeFlipped:
			SelectedControl.position = new Vector3 (Control3.position.x+0.017f, SelectedControl.position.y, SelectedControl.position.z);
			break;
		case ControlPad.Steer_AutoAccel_Brake:
			SelectedControl.position = new Vector3 (Control4.position.x+0.017f, SelectedControl.position.y, SelectedControl.position.z);
			break;
		}
		// Because the save happens here, simply opening the controls tab from SelectOption also
		// writes the preferences.
		_PGS.SavePlayerPreferences();
	}
	void SetDataUI(){
		AudioPanel.SetActive(false);
		ControlsPanel.SetActive(false);
		DataPanel.SetActive(true);
		ArrowPointer.position = new Vector3(GameObject.Find("DataText").transform.position.x, ArrowPointer.position.y, ArrowPointer.position.z);
        GameObject.Find("AudioText").GetComponent<TextMesh>().color = new Color(146f / 255f, 151f / 255f, 154f / 255f); ;
        GameObject.Find("ControlsText").GetComponent<TextMesh>().color = new Color(146f / 255f, 151f / 255f, 154f / 255f); ;
        GameObject.Find("DataText").GetComponent<TextMesh>().color = Color.white;
	}
	
	
	IEnumerator BringSettingsMenuItemsToScreen()
	{
		// Waits 0.3 s, then slides the top panel down over 0.7 s.
		yield return new WaitForSeconds(0.3f);
        iTween.MoveTo(TopPanel, iTween.Hash("y", 0f, "islocal", true, "time", 0.7f));
	}
	
	void UpdateValuesFromKnob(Hashtable h){
		// The hashtable carries "EventID" as an int that is cast to KnobEventIDs, and "Value" as a
		// bool for toggles or a float for volumes. Volume events also carry "Pos", stored so the
		// knob position can be restored. A value of a different type makes the cast throw.
		switch(((KnobEventIDs)((int)h["EventID"]))){
			case KnobEventIDs.ToggleMusic:
				_PGS.PlayerProgress.IsMusic = (bool)h["Value"];
				break;
			case KnobEventIDs.VolumeMusic :
				_PGS.PlayerProgress.MusicVolume = (float)h["Value"];
				_PGS.PlayerProgress.musichpos = (Vector3)h["Pos"];
				break;
			case KnobEventIDs.ToggleSound:
				_PGS.PlayerProgress.IsSFX = (bool)h["Value"];
				break;
			case KnobEventIDs.VolumeSound:
				_PGS.PlayerProgress.SFXVolume = (float)h["Value"];
				_PGS.PlayerProgress.soundhpos = (Vector3)h["Pos"];
				break;
		}
		// The music volume is applied to the main camera's AudioSource after every knob event,
		// sound events included; the music toggle does not change this volume.
		Camera.main.GetComponent<AudioSource>().volume = _PGS.PlayerProgress.MusicVolume;
		_PGS.SavePlayerPreferences();
	}
	
	void BringSettingsMenuItemsOutOfScreen()
	{
        iTween.MoveTo(TopPanel, iTween.Hash("y", 3f, "islocal", true, "time", 0.7f));
	}
	
	
	IEnumerator BackButtonSettings()
	{
		// Timeline: at 0 s the sound plays and both slide-outs start, each lasting 0.7 s. At 0.1 s
		// the main menu is reactivated, and at 0.7 s, when the tweens end, ads are shown.
		MainMenu.PlaySFX(0);
		BringSettingsMenuItemsOutOfScreen();
		iTween.MoveTo(gameObject, iTween.Hash("x", 20f, "time", 0.7f));
		yield return new WaitForSeconds(0.1f);
		MainMenu.MainMenuStaticObject.SetActive(true);
		yield return new WaitForSeconds(0.6f);
		MainMenu.DisplayMainMenuAds();
	}
}
