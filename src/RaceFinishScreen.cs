using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using IxlaVel.Gaming.Engine;

/// <summary>
/// <para>Represents the RaceFinished Screen and the popup</para>
/// </summary>
public class RaceFinishScreen : MonoBehaviour
{

/// <summary>
/// Assign it in inspector
/// </summary>
    public List<Texture2D> PositionsIcons;
    /// <summary>
/// Assign it in inspector
/// </summary>
	public List<Texture2D> MedalIcons;
 
/// <summary>
/// Used to hold the ref of the Object
/// </summary>
    GameObject MedalObj;
    /// <summary>
    /// Used to hold the ref of the Object
    /// </summary>
	GameObject PosObj;
    /// <summary>
    /// Used to hold the ref of the Object
    /// </summary>
	GameObject MedalParentObj;
    /// <summary>
    /// Used to hold the ref of the Object
    /// </summary>
	GameObject RaceFinishTexts;

    /// <summary>
    /// Used to hold the ref of the Object
    /// </summary>
	public TextMesh TimeText;

    /// <summary>
    /// Used to hold the ref of the Object
    /// </summary>
	public TextMesh ScoreText;
 
/// <summary>
/// Used to hold the ref of the Object
/// </summary>
	GameObject RaceFinishBg;

    /// <summary>
    /// Used to Create References and Event Registration
    /// </summary>
    void Awake()
    {
        // The observer names must match the method names below, which the notification centre is
        // expected to invoke.
        NotificationCentre.Me.AddObserver(this, "SetRaceFinishScreenAndActivate");
        NotificationCentre.Me.AddObserver(this, "ResetRaceFinishScreenAndDeactivate");



        MedalObj = GameObject.Find("uiTexMedalRaceFinish");
        PosObj = GameObject.Find("uiTexPositionRaceFinish");
        MedalParentObj = GameObject.Find("MedalParent");
        RaceFinishTexts = GameObject.Find("RaceFinishTexts");
        RaceFinishBg = GameObject.Find("RaceFinishBg");

        // Everything starts fully transparent so the ColorTo tweens to alpha 1 can fade it in; a
        // missing named object throws here.
        RaceFinishBg.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
        MedalObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
        PosObj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);


        Renderer[] Children = RaceFinishTexts.transform.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < Children.Length; i++)
        {
            Children[i].material.color = new Color(1f, 1f, 1f, 0f);
        }
        // Hidden until a winning place turns it on.
        MedalParentObj.SetActive(false);
    }

    /// <summary>
    /// Sets the activate of the race finish screen.
    /// </summary>
    IEnumerator SetRaceFinishScreenAndActivate()
    {
        // Medal cutoff: only lap races award places 1 to 3; every other race type awards only
        // first place.
        int MinimumWinPos = 3;
        switch (_PGS.PlayerProgress.CurrentRace)
        {
            case RaceType.LapRace: MinimumWinPos = 3; break;
            case RaceType.Knockout: MinimumWinPos = 1; break;
            case RaceType.Sprint: MinimumWinPos = 1; break;
            default : MinimumWinPos = 1; break;

        }

        // RacePos is 1-based, so it indexes bikePositions and PositionsIcons at RacePos - 1; both
        // must hold at least that many entries. The TimeSpan text is turned into a DateTime just
        // to format minutes, seconds and milliseconds, which fails for races of a day or more.
        TimeText.text = String.Format("{0:mm:ss.fff}", Convert.ToDateTime(PlayerCalculations.bikePositions[PlayerCalculations.RacePos - 1].TotalTime.ToString()));
        ScoreText.text = PlayerCalculations.Score.ToString();
        PosObj.GetComponent<Renderer>().material.mainTexture = PositionsIcons[PlayerCalculations.RacePos - 1];   

        
        //Medal is to be show on winning a race by pos 1,2,3 (red, silver, gold)
        if (PlayerCalculations.RacePos <= MinimumWinPos)
        {
            // MedalIcons is indexed by place, so it needs at least MinimumWinPos entries.
            MedalObj.GetComponent<Renderer>().material.mainTexture = MedalIcons[PlayerCalculations.RacePos - 1];
            MedalParentObj.SetActive(true);

            iTween.ColorTo(RaceFinishBg, new Color(1f, 1f, 1f, 1f), 0.4f);
            iTween.ColorTo(MedalObj, new Color(1f, 1f, 1f, 1f), 0.4f);
            iTween.ColorTo(PosObj, new Color(1f, 1f, 1f, 1f), 0.4f);

            Renderer[] Children = RaceFinishTexts.transform.GetComponentsInChildren<Renderer>();

            for (int i = 0; i < Children.Length; i++)
            {
                iTween.ColorTo(Children[i].gameObject, new Color(1f, 1f, 1f, 1f), 0.4f);
            }

            // Waits for the 0.4 second fade to finish before the medal flies in.
            yield return new WaitForSeconds(0.5f);
            iTween.MoveTo(MedalParentObj, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.linear));
            iTween.ScaleTo(MedalParentObj, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.3f, "easetype", iTween.EaseType.linear));

            // Slightly longer than the 0.3 second move and scale, so the shake starts after the
            // medal lands.
            yield return new WaitForSeconds(0.35f);    
            iTween.ShakePosition(gameObject, new Vector3(0.5f, 0.5f, 0.0f), 0.3f);

        }
        else
        {
            MedalParentObj.SetActive(false);

            iTween.ColorTo(RaceFinishBg, new Color(1f, 1f, 1f, 1f), 0.4f);
            // The medal fades in too although its parent is inactive, so it only shows if the
            // parent is turned on later.
            iTween.ColorTo(MedalObj, new Color(1f, 1f, 1f, 1f), 0.4f);
            iTween.ColorTo(PosObj, new Color(1f, 1f, 1f, 1f), 0.4f);

            Renderer[] Children = RaceFinishTexts.transform.GetComponentsInChildren<Renderer>();

            for (int i = 0; i < Children.Length; i++)
            {
                iTween.ColorTo(Children[i].gameObject, new Color(1f, 1f, 1f, 1f), 0.4f);
            }

        }
        
    }


    /// <summary>
    /// Resets the activate of the race finish screen.
    /// </summary>
    void ResetRaceFinishScreenAndDeactivate()
    {
        // Fades the whole screen and its children to transparent in 0.3 seconds without
        // deactivating any object.
        iTween.ColorTo(gameObject,iTween.Hash("a", 0f, "includechildren", true, "time", 0.3f));
        
    }


    /// <summary>
    /// Unity engine function and not in our control..
    /// </summary>
    void Update()
    {
    }
}
