/*
 * Runs the help screen: it listens for named notifications, switches between manual, credits and
 * about panels, and handles support mail, rating, sharing and an external link. The selected panel
 * (`activePanel`) and the credits auto-scroll flag (`IsCreditPanelMoving`) are set by the `Set*`
 * methods and read every frame by `Update`. `Update` scrolls `ScrollCamera` by vertical drags,
 * within limits that differ per panel. Enter and exit run as coroutines that tween the top and
 * bottom panels and the whole menu; input is ignored while the menu sits at x=20.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using System;
using Prime31;

public class HelpMenu : MonoBehaviour
{
    public GameObject TopPanel, BottomPanel, ManualObj, CreditObj, AboutObj;
    public Transform ArrowPointer;
    public Transform ScrollCamera;
    /// <summary>
    /// 1 = manual, 2 = credits, 3 = about; `Update` only scrolls for 1 and 2, so the about panel
    /// never scrolls.
    /// </summary>
    int activePanel = 1;
    /// <summary>
    /// -9999 is a sentinel meaning no pointer sample has been taken yet in the current drag.
    /// </summary>
    float DownPosY = -9999, PrevY = -9999;
    /// <summary>
    /// Auto-scroll only has an effect while `activePanel` is 2. It is cleared by dragging and set
    /// again on button release.
    /// </summary>
    bool IsCreditPanelMoving;
    RaycastHit hit;
    Ray ray;

    void Awake()
    {
        // Each registered name matches a method of this class with the same name.
        NotificationCentre.Me.AddObserver(this, "BringHelpMenuItemsToScreen");
        NotificationCentre.Me.AddObserver(this, "BackButtonHelp");
        NotificationCentre.Me.AddObserver(this, "SupportGame");
        NotificationCentre.Me.AddObserver(this, "RateGame");
        NotificationCentre.Me.AddObserver(this, "ShareGame");
        NotificationCentre.Me.AddObserver(this, "SelectHelpOption");
        NotificationCentre.Me.AddObserver(this, "GoToGarviZo");
        // `Start` calls `SetManualPanel`, which sets this back to false before any frame runs.
        IsCreditPanelMoving = true;
    }

    void GoToGarviZo()
    {
        MainMenu.PlaySFX(1);
        Application.OpenURL("http://www.kartstudio.example");
    }

    // Use this for initialization
    void Start()
    {
        // At x=20 the check at the top of `Update` disables all input handling. `BackButtonHelp`
        // tweens the menu back to this x.
        this.transform.position = new Vector3(20, 0, 0);
        // ±3 are the same local heights that `BringHelpMenuItemsOutOfScreen` tweens to;
        // `BringHelpMenuItemsToScreen` tweens both panels to 0.
        this.TopPanel.transform.localPosition = new Vector3(0, 3, 0);
        this.BottomPanel.transform.localPosition = new Vector3(0, -3, 0);
        SetManualPanel();
    }

    void SelectHelpOption(ButtonEventArgs args)
    {
        MainMenu.PlaySFX(1);
        // An unmatched `Data` value changes nothing, though the click sound has already played.
        switch (args.Data)
        {
            case "Manual":
                activePanel = 1;
                this.SetManualPanel();
                break;
            case "Credits":
                activePanel = 2;
                this.SetCreditPanel();
                break;
            case "About":
                activePanel = 3;
                this.SetAboutMenu();
                break;
        }
    }

    void SetManualPanel()
    {
        // -0.45 is the top scroll limit used by every clamp in `Update`, so each panel opens
        // scrolled to its start.
        ScrollCamera.position = new Vector3(ScrollCamera.position.x, -0.45f, ScrollCamera.position.z);
        IsCreditPanelMoving = false;
        activePanel = 1;
        // `GameObject.Find` looks up by name, so the scene must contain objects named ManualText,
        // CreditsText and AboutText, or the `GetComponent` calls throw.
        this.ArrowPointer.position = new Vector3(GameObject.Find("ManualText").transform.position.x, this.ArrowPointer.position.y, this.ArrowPointer.position.z);
        GameObject.Find("ManualText").GetComponent<TextMesh>().color = Color.white;
        // Grey (146,151,154 of 255) marks the unselected labels; the selected one is white.
        GameObject.Find("CreditsText").GetComponent<TextMesh>().color = new Color(146.0f / 255.0f, 151.0f / 255.0f, 154.0f / 255.0f, 255.0f / 255.0f);
        GameObject.Find("AboutText").GetComponent<TextMesh>().color = new Color(146.0f / 255.0f, 151.0f / 255.0f, 154.0f / 255.0f, 255.0f / 255.0f);
        this.ManualObj.SetActive(true);
        this.CreditObj.SetActive(false);
        this.AboutObj.SetActive(false);
    }

    void SetCreditPanel()
    {
        ScrollCamera.position = new Vector3(ScrollCamera.position.x, -0.45f, ScrollCamera.position.z);
        // Credits begin scrolling on their own as soon as the panel opens.
        IsCreditPanelMoving = true;
        activePanel = 2;
        this.ArrowPointer.position = new Vector3(GameObject.Find("CreditsText").transform.position.x, this.ArrowPointer.position.y, this.ArrowPointer.position.z);
        GameObject.Find("ManualText").GetComponent<TextMesh>().color = new Color(146.0f / 255.0f, 151.0f / 255.0f, 154.0f / 255.0f, 255.0f / 255.0f);
        GameObject.Find("CreditsText").GetComponent<TextMesh>().color = Color.white;
        GameObject.Find("AboutText").GetComponent<TextMesh>().color = new Color(146.0f / 255.0f, 151.0f / 255.0f, 154.0f / 255.0f, 255.0f / 255.0f);
        this.ManualObj.SetActive(false);
        this.CreditObj.SetActive(true);
        this.AboutObj.SetActive(false);
    }

    void SetAboutMenu()
    {
        ScrollCamera.position = new Vector3(ScrollCamera.position.x, -0.45f, ScrollCamera.position.z);
        IsCreditPanelMoving = false;
        activePanel = 3;
        this.ArrowPointer.position = new Vector3(GameObject.Find("AboutText").transform.position.x, this.ArrowPointer.position.y, this.ArrowPointer.position.z);
        GameObject.Find("ManualText").GetComponent<TextMesh>().color = new Color(146.0f / 255.0f, 151.0f / 255.0f, 154.0f / 255.0f, 255.0f / 255.0f);
        GameObject.Find("CreditsText").GetComponent<TextMesh>().color = new Color(146.0f / 255.0f, 151.0f / 255.0f, 154.0f / 255.0f, 255.0f / 255.0f);
        GameObject.Find("AboutText").GetComponent<TextMesh>().color = Color.white;
        this.ManualObj.SetActive(false);
        this.CreditObj.SetActive(false);
        this.AboutObj.SetActive(true);
    }

    void SupportGame()
    {
        MainMenu.PlaySFX(1);
        string deviceInfo = string.Empty;
        // Builds a device summary with `<br>` line markup; it is appended to the mail body below.
        deviceInfo = "Game Version:- 1.0<br> Model:- " + SystemInfo.deviceModel + "" +
            "<br> Type:- " + SystemInfo.deviceType + "</br>" +
            "<br> iOS Version:- " + SystemInfo.operatingSystem + "" +
                "</br>" +
        "System Memory:- " + SystemInfo.systemMemorySize + "" + "</br>" +
            "Graphics Device:- " + SystemInfo.graphicsDeviceName + "</br>" +
            "Graphics Memory:- " + SystemInfo.graphicsMemorySize + "</br>" +
        "InternetConnectionType:- " + _PGS.NetworkMode + "";

        EtceteraAndroid.showEmailComposer("support@kartstudio.example", "Go Karts Ultimate [Android] - Support Request",
            "Hello Support,<br>My query/problem is:</br><br><br><br> My Device Info:- </br>" + deviceInfo, true);
    }

    void RateGame()
    {
        MainMenu.PlaySFX(1);
        EtceteraAndroid.askForReviewNow("Go Karts Ultimate", "Join the league - Rate this game", false);
    }

    void ShareGame()
    {
        MainMenu.PlaySFX(1);
        var dict = new Dictionary<string, object>();
        dict.Add("contentURL", _PGS.ApplicationURL);
        dict.Add("title", _PGS.ApplicationName);
        dict.Add("imageURL", _PGS.fbApplicationImageLink);
        dict.Add("description", "Are you a racing freak. Play this awesome Kart Racing game.");
        FacebookAndroid.showFacebookShareDialog(dict);
        // The shared analytics dictionary is cleared first, so the logged event carries only this
        // one key.
        _PGS.FuseAPIData.Clear();
        _PGS.FuseAPIData.Add("Social Share", "From Help");
        FlurryAnalytics.logEvent("Social", _PGS.FuseAPIData, false);
        _PGS.fuseboxTable.Clear();
    }

    /// <summary>
    /// Always reopens on the manual panel. After 0.3 s both panels tween to local y=0 over 0.7 s.
    /// </summary>
    IEnumerator BringHelpMenuItemsToScreen()
    {
        this.SetManualPanel();
        this.ScrollCamera.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        iTween.MoveTo(this.TopPanel, iTween.Hash("y", 0f, "islocal", true, "time", 0.7f));
        iTween.MoveTo(this.BottomPanel, iTween.Hash("y", 0f, "islocal", true, "time", 0.7f));
    }

    void BringHelpMenuItemsOutOfScreen()
    {
        iTween.MoveTo(this.TopPanel, iTween.Hash("y", 3f, "islocal", true, "time", 0.7f));
        iTween.MoveTo(this.BottomPanel, iTween.Hash("y", -3f, "islocal", true, "time", 0.7f));
    }

    /// <summary>
    /// Panels and menu tween out over 0.7 s. At 0.1 s the main menu is shown and the scroll camera
    /// hidden; after a further 0.6 s, when the tweens end, main menu ads are shown.
    /// </summary>
    IEnumerator BackButtonHelp()
    {
        MainMenu.PlaySFX(0);
        this.BringHelpMenuItemsOutOfScreen();
        iTween.MoveTo(this.gameObject, iTween.Hash("x", 20f, "time", 0.7f));
        yield return new WaitForSeconds(0.1f);
        MainMenu.MainMenuStaticObject.SetActive(true);
        this.ScrollCamera.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.6f);
        MainMenu.DisplayMainMenuAds();
    }

    void Update()
    {
        // Skips all input while the menu is moved away from its on-screen x of 0.
        if (this.transform.position.x > 0.5f)
            return;

		if (Input.GetMouseButtonDown(0))
        {
            DownPosY = Input.mousePosition.y;
        }

		// Resetting `PrevY` on release stops the next touch from jumping by the distance since the
		// last drag; credits auto-scroll resumes.
		if (Input.GetMouseButtonUp(0))
        {
            PrevY = -9999;
            DownPosY = -9999;
            IsCreditPanelMoving = true;
        }

        if (IsCreditPanelMoving && activePanel == 2)
        {
            // Moves down 2 units per second. Below -26.8 it wraps to the top, so one loop from
            // -0.45 takes about (26.8-0.45)/2 ≈ 13 s. This runs past the -24 drag limit.
            ScrollCamera.position -= new Vector3(0, (Time.deltaTime * 2.0f), 0);
            if (ScrollCamera.position.y < -26.8f)
            {
                ScrollCamera.position = new Vector3(ScrollCamera.position.x, -0.45f, ScrollCamera.position.z);
            }
        }
		if (Input.GetMouseButton(0))
        {
            // The first held frame only records `PrevY`; movement starts on the second.
            if (PrevY != -9999)
            {
				// The drag is scaled so that the full screen height equals 10 units. With a screen
				// height of 1000, a 100 px move down gives diff 100, amount 1.0 and camera y +1,
				// which is then clamped to at most -0.45.
				float diff = this.PrevY - Input.mousePosition.y;
                float amount = (diff / Screen.height) * 10;
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The drag only applies while a ray from the main camera through the pointer hits
                // a collider named ScrollCollider.
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.name == "ScrollCollider")
                    {
                        // Manual scrolls within [-15.5, -0.45].
                        if (activePanel == 1)
                        {
                            ScrollCamera.position += new Vector3(0, amount, 0);
                            if (ScrollCamera.position.y > -0.45f)
                            {
                                ScrollCamera.position = new Vector3(ScrollCamera.position.x, -0.45f, ScrollCamera.position.z);
                            }
                            else if (ScrollCamera.position.y < -15.5f)
                            {
                                ScrollCamera.position = new Vector3(ScrollCamera.position.x, -15.5f, ScrollCamera.position.z);
                            }
                        }
                        else if (activePanel == 2)
                        {
                            // Dragging the credits stops the auto-scroll until release; credits
                            // scroll within [-24, -0.45].
                            IsCreditPanelMoving = false;
                            ScrollCamera.position += new Vector3(0, amount, 0);
                            if (ScrollCamera.position.y > -0.45f)
                            {
                                ScrollCamera.position = new Vector3(ScrollCamera.position.x, -0.45f, ScrollCamera.position.z);
                            }
                            else if (ScrollCamera.position.y < -24f)
                            {
                                ScrollCamera.position = new Vector3(ScrollCamera.position.x, -24f, ScrollCamera.position.z);
                            }
                        }
                    }
                }
            }
			// Updated every held frame even when the ray misses, so movement made off the collider
			// is dropped rather than applied later.
			PrevY = Input.mousePosition.y;
        }
    }
}
