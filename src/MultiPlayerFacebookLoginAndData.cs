/*
 * Logs the player in through Facebook and fills the shared profile. FacebookLogin checks the
 * network, resets the friend collections, logs out and asks for an email read-permission login.
 * The session-opened callback requests the user's fields, and UserInfohandler copies them into
 * _PGS.CurrentProfile and KGS, starts the picture download and calls EnterTheGame. EnterTheGame
 * logs the registration type, saves, and either returns to MainMenu through WaitScene or posts
 * StartMultiPlayerRace when already there. Guest entry reaches the same path through
 * RegisterLater.
 */
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using IxlaVel.Gaming.Engine.Ads;


/// <summary>
/// Facebook functionality and get the friends list of the logged in user
/// </summary>
public class MultiPlayerFacebookLoginAndData : MonoBehaviour
{
	/// <summary>
	/// These hold the identity from the last graph answer and are mirrored into the profile and
	/// KGS.
	/// </summary>
	public static string UserId;
	public static string UserName;
	public static string UserPicUrl;
	byte[] Imagebytes;
	/// <summary>
	/// The two friend maps are keyed by friend id. All five collections are replaced with new ones
	/// before each login, session and friends request, because Dictionary.Add throws on a key that
	/// is already present.
	/// </summary>
	public static ArrayList Friendsdata = new ArrayList();
	public static Dictionary<string, string> FriendsIdAndName = new Dictionary<string, string>();
	public static Dictionary<string, string> FriendsIdAndPic = new Dictionary<string, string>();
	public static List<string> FriendsIdsArray = new List<string>();
	public static List<string> IdsOfPlayers = new List<string>();
    /// <summary>
    /// When true, a failed login enters the game with the stored profile instead of showing an
    /// alert. Awake resets it to false.
    /// </summary>
    public static bool IsAlreadyLoggedIn = false;
	
	static bool isFacebook = false;
	/// <summary>
	/// Set to Facebook by FacebookLogin. This value selects UserInfohandler's branch that fills the
	/// full profile and enters the game.
	/// </summary>
	static string regType = string.Empty;
	static string message = string.Empty;
	public static bool isReauthorized = false;
	
	/// <summary>
	/// Guards sessionOpenedEvent so that a repeated session callback does not send a second user
	/// info request. It is cleared when the answer arrives, so a later login asks again.
	/// </summary>
	bool IsResultComing = false;
	// Use this for initialization
	void Awake()
	{
        IsAlreadyLoggedIn = false;
		// The observed names match the handler methods below.
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "FacebookLoginClick");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RegisterLater");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "OpenGarviZo");
		FacebookAndroid.init(true);
	}
	
	void OnEnable()
	{
			// The handlers are bound only while enabled, mirroring OnDisable.
			FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
			FacebookManager.loginFailedEvent += loginFailedEvent;
			FacebookManager.graphRequestCompletedEvent += graphRequestCompletedEvent;
            FacebookManager.graphRequestFailedEvent += facebookCustomRequestFailed;
			FacebookManager.facebookComposerCompletedEvent += facebookComposerCompletedEvent;

	}
	void OnDisable()
	{
			FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
			FacebookManager.loginFailedEvent -= loginFailedEvent;
			FacebookManager.graphRequestCompletedEvent -= graphRequestCompletedEvent;
            FacebookManager.graphRequestFailedEvent -= facebookCustomRequestFailed;
			FacebookManager.facebookComposerCompletedEvent -= facebookComposerCompletedEvent;
	}	
    void FacebookLoginClick()
    {
        FacebookLogin();
    }

    void RegisterLater()
    {
        EnterTheGame("Guest", "Guest");
    }
    
    void OpenGarviZo()
    {
        Application.OpenURL("http://www.garvizo.com");
    }
	
	public static void FacebookLogin()
	{
        // _PGS.IsLogingIn blocks a second login while one is in flight. sessionOpenedEvent and
        // loginFailedEvent clear it.
        if (_PGS.IsLogingIn) return;
        KGS.IsWaiting = true;
        if (GameEngine.IsInternetConnection() == false)
        {
            message = "Oops! There is a problem with your network. Please Check your network and try again";
            EtceteraAndroid.showAlert("Network Failure", message, "OK!");
            return;
        }

		// The registration type is fixed before the request, so the answer is handled as a
		// Facebook profile.
		isFacebook = true;
        regType = "Facebook";
        _PGS.CurrentProfile.IsPhotoDownloaded = false;
        _PGS.SaveLoginInformation();

        Friendsdata = new ArrayList();
        FriendsIdAndPic = new Dictionary<string, string>();
        FriendsIdAndName = new Dictionary<string, string>();
        FriendsIdsArray = new List<string>();
        IdsOfPlayers = new List<string>();

		string[] PermissionsArray = new string[]{"email"};
		// Any current session is ended before requesting login with only the email read
		// permission.
		FacebookAndroid.logout();
        _PGS.IsLogingIn = true;
		Debug.Log("yesssssssss");
		FacebookAndroid.loginWithReadPermissions(PermissionsArray);
	}
	
	private void sessionOpenedEvent()
	{
        // The collections are emptied before the guard check, so even a repeated callback clears
        // them.
        _PGS.IsLogingIn = false;
        Friendsdata = new ArrayList();
        FriendsIdAndPic = new Dictionary<string, string>();
        FriendsIdAndName = new Dictionary<string, string>();
        FriendsIdsArray = new List<string>();
        IdsOfPlayers = new List<string>();
		// A second session callback before the user info answer returns here, so only one request
		// is sent.
		if(IsResultComing) return;
		IsResultComing = true;
		Debug.Log("Loginnnnnnn succcccccccccccccccccccesssssss");
        Friendsdata = new ArrayList();
        FriendsIdAndPic = new Dictionary<string, string>();
        FriendsIdAndName = new Dictionary<string, string>();
        FriendsIdsArray = new List<string>();
		var perms = FacebookAndroid.getAccessToken();		
        _PGS.IsLogingIn = false;
        // The requested fields include a 400 by 400 square picture, and the answer goes to
        // UserInfohandler.
        GetUserInfo(HTTPVerb.GET, "name,id,email,first_name,last_name,picture.width(400).height(400).type(square)");
	}

    public void EnterTheGame(string displayName, string id)
    {
		// Every @ in the id becomes +, so x@y becomes x+y. Only the literal id Guest fills the
		// placeholder guest profile.
		id=id.Replace("@","+");
        if (id == "Guest")
        {
            _PGS.CurrentProfile.FirstName = "Player";
            _PGS.CurrentProfile.LastName = string.Empty;
            _PGS.CurrentProfile.RegType = "Guest";
            _PGS.CurrentProfile.Status = "logout";
        }
        // Logs a Profile analytics event whose Login value is the registration type.
        _PGS.FuseAPIData.Clear();
        _PGS.FuseAPIData.Add("Login", _PGS.CurrentProfile.RegType);
        FlurryAnalytics.logEvent("Profile", _PGS.FuseAPIData);
        _PGS.SaveLoginInformation();
        MyDebug.Log("ProfileSettings::EnterTheGame => Save Login Info");
        MyDebug.Log("ProfileSettings::EnterTheGame => Starts Loading main Game");
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
        // Outside MainMenu, the layer is reset to Base and WaitScene loads with NextScene set to
        // MainMenu. Inside MainMenu, the StartMultiPlayerRace notification is posted instead.
        if (Application.loadedLevelName != "MainMenu")
        {
            GameEngine.CurrentLayer = "Base";
            KGS.NextScene = "MainMenu";
            Application.LoadLevel("WaitScene");
        }
        else
        {

            SingletonAuto<NotificationCentre>.Me.PostNotification(this, "StartMultiPlayerRace");
        }
    }
	
	
	void GetUserInfo(HTTPVerb type, string requireData)
	{
		// This builds a path such as me?fields=name,id,... for the signed-in user.
		var path = "me?fields="+requireData;
        Facebook.instance.graphRequest(path, type, UserInfohandler);
	}

    /// <summary>
    /// A graph error shows an alert and leaves the profile unchanged. In the Facebook branch
    /// first_name, last_name and picture must be present, or the index throws; an email the
    /// account does not give is stored empty.
    /// </summary>
    void UserInfohandler(string error, object result)
    {
        // The guard is cleared before anything else, so any answer, including an error, lets a
        // later session request again.
        IsResultComing = false;
        if (error != null)
        {
            message = "Facebook login failed. Please try again.";
            EtceteraAndroid.showAlert("Login Failed", message, "OK!");
            return;
        }
        else
        {
            Dictionary<string, object> resultDict = result as Dictionary<string, object>;
            // The id and name are read only when both keys exist. The picture block checks only
            // the picture key, so its data and url entries must be present.
            if (resultDict.ContainsKey("id") && resultDict.ContainsKey("name"))
            {
                UserId = resultDict["id"].ToString();
                _PGS.CurrentProfile.UserID = UserId;
                UserName = resultDict["name"].ToString();
                _PGS.CurrentProfile.FirstName = UserName;
                KGS.FacebookId = UserId;
                KGS.FacebookName = UserName;
            }
            if (resultDict.ContainsKey("picture"))
            {
                Dictionary<string, object> Picturedict = resultDict["picture"] as Dictionary<string, object>;
                Dictionary<string, object> dataDict = Picturedict["data"] as Dictionary<string, object>;
                UserPicUrl = dataDict["url"].ToString();
                _PGS.CurrentProfile.PhotoUrl = UserPicUrl;
                Debug.Log(UserPicUrl);
                StartCoroutine(SetUserPic(UserPicUrl));
            }
            if (regType == "Facebook")
            {
                Dictionary<string, object> FaceBookresultDict = result as Dictionary<string, object>;
                Dictionary<string, object> Regendict = new Dictionary<string, object>();
                Utils.logObject(result);
                // The Facebook branch reads its fields from the copy made by
                // GameEngine.ReGenHashTableData, not from the raw answer.
                GameEngine.ReGenHashTableData(FaceBookresultDict, ref Regendict);
                Utils.logObject(Regendict);

                string first_name = Regendict["first_name"].ToString();
                string last_name = Regendict["last_name"].ToString();
                string email = Regendict.ContainsKey("email") ? Regendict["email"].ToString() : string.Empty;
                Dictionary<string, object> Picturedict = Regendict["picture"] as Dictionary<string, object>;
                Dictionary<string, object> dataDict = Picturedict["data"] as Dictionary<string, object>;
                string tempUrl = dataDict["url"].ToString();
                tempUrl = tempUrl.Replace("https://", "http://");

                _PGS.CurrentProfile.EMailID = email;
                _PGS.CurrentProfile.FirstName = first_name;
                _PGS.CurrentProfile.LastName = last_name;
                _PGS.CurrentProfile.IsVerified = "Yes";
                _PGS.CurrentProfile.OS = "iOS";
                _PGS.CurrentProfile.RegType = "Facebook";
                // The unique id list is replaced with an empty one on each Facebook login.
                _PGS.CurrentProfile.UniqueIDs = new List<string>();
                _PGS.CurrentProfile.Status = "LOGIN";
                _PGS.CurrentProfile.PhotoUrl = tempUrl;
                _PGS.SaveLoginInformation();
                Debug.Log("CompletionHandler");

                _PGS.SaveLoginInformation();
                // The email is passed as the id, so EnterTheGame's guest branch is skipped unless
                // the email is exactly Guest.
                EnterTheGame(first_name + " " + last_name, email);
            }
        }
    }
	
	/// <summary>
	/// A null or empty URL does nothing. A download error is logged and leaves the texture
	/// unchanged. On success, LoadImage resizes the 0 by 0 texture to the image, which becomes
	/// _PGS.PlayerProfileTex.
	/// </summary>
	public IEnumerator SetUserPic(string url)
	{
		Debug.Log("URL->"+url);
		if (!string.IsNullOrEmpty(url))
		{
			// start a download of the given URL
			WWW www = new WWW(url);
			// Wait for download to complete
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				MyDebug.Log(www.error);
			}
			else
			{
				var tex = new Texture2D(0, 0);
				byte[] imageData = www.bytes;
				if (imageData != null)
				{
					MyDebug.Log("yes");
                    tex.LoadImage(imageData);
                    _PGS.PlayerProfileTex = tex;
				}
			}
		}
	}
	
	/// <summary>
	/// Empties the friend collections and requests the user's friends with the given fields and the
	/// current access token. The answer is handled by CompletionHandler.
	/// </summary>
	void GetCustomInfo(HTTPVerb type, string requireData)
	{
		Friendsdata = new ArrayList();
        FriendsIdAndPic = new Dictionary<string, string>();
        FriendsIdAndName = new Dictionary<string, string>();
        FriendsIdsArray = new List<string>();
        IdsOfPlayers = new List<string>();


		string path = "me/friends?fields="+requireData;
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("access_token", FacebookAndroid.getAccessToken());
		
		Facebook.instance.graphRequest(path, type, dict, CompletionHandler);
		
	}

	private void CompletionHandler(string error, object result)
	{
        if (error == null)
        {
            Debug.Log("Resssssuuuuuult --------------->  ");
            Utils.logObject(result);
            Dictionary<string, object> resultDict = result as Dictionary<string, object>;
            NewParser newParser = new NewParser();
            // The answer is re-encoded to JSON and parsed again to get Hashtables. A friend with
            // an id and name enters the name map. A friend with a picture enters the picture map
            // and the id list.
            Hashtable ht = newParser.parseJson(Json.encode(resultDict)) as Hashtable;
            Friendsdata = ht["data"] as ArrayList;
            for (int i = 0; i < Friendsdata.Count; i++)
            {
                string IDNow = string.Empty;
                Hashtable HT = (Hashtable)Friendsdata[i];
                if (HT.ContainsKey("id") && HT.ContainsKey("name"))
                {
                    IDNow = HT["id"].ToString();
                    string facebookName = HT["name"].ToString();
                    FriendsIdAndName.Add(IDNow, facebookName);
                }
                if (HT.ContainsKey("picture"))
                {
                    Hashtable Pict = (Hashtable)HT["picture"];
                    Hashtable dataa = (Hashtable)Pict["data"];
                    string url = dataa["url"].ToString();
                    FriendsIdAndPic.Add(IDNow, url);
                    FriendsIdsArray.Add(IDNow);
                }
            }
            Utils.logObject(FriendsIdAndName);
            Utils.logObject(FriendsIdAndPic);
            Utils.logObject(FriendsIdsArray);
            Debug.Log("Device Token ===== > " + _PGS.DeviceToken);
            GetExistingPlayers();
        }
        // The dialog is closed and waiting cleared whether the request failed or not.
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
    }

    void GetExistingPlayers()
    {        
        // Clears the session guard so a later login can request user info again.
        IsResultComing = false;
    }
    
    
    private void loginFailedEvent(P31Error error)
	{        
        _PGS.IsLogingIn = false;
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
        // With IsAlreadyLoggedIn set, the game is entered using the stored first name, last name
        // and email.
        if (IsAlreadyLoggedIn == false)
        {
            EtceteraAndroid.showAlert(_PGS.ApplicationName, "Facebook login failed.", "Ok");
        }
        else
        {
            EnterTheGame(_PGS.CurrentProfile.FirstName + " " + _PGS.CurrentProfile.LastName, _PGS.CurrentProfile.EMailID);
        }
	}

	
	private void dialogCompletedWithUrlEvent(string url)
	{
		Debug.Log(url);
	}
	
	
	private void dialogFailedEvent(P31Error error)
	{
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
  	}
	
	private void facebokDialogCompleted()
	{
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
    }


	/// <summary>
	/// These callbacks only close the progress dialog and clear KGS.IsWaiting, so waiting ends
	/// whether a request succeeds or fails.
	/// </summary>
	private void graphRequestCompletedEvent(object obj)
	{
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
    }
    private void facebookCustomRequestFailed(P31Error error)
    {
            EtceteraAndroid.hideProgressDialog();
            KGS.IsWaiting = false;
    }
	private void facebookComposerCompletedEvent(bool didSucceed)
	{
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
    }
	
	private void reauthorizationSucceededEvent()
	{
		// Records success in the static isReauthorized before closing the dialog.
		isReauthorized = true;
		
		Debug.Log("Called reauthorizationSucceededEvent");
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
    }
	
	private void reauthorizationFailedEvent(P31Error error)
	{
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
    }
	
	
	private void shareDialogFailedEvent(P31Error error)
	{
	}
	
	private void shareDialogSucceededEvent(Dictionary<string, object> dict)
	{
	}


}
