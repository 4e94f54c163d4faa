/*
 * Sets up the game's shared static state when the first scene starts, keeps the player's login
 * profile and progress on disk, and decides where the player goes next. Awake registers this
 * component for the "StartDownloadFileThread" and "UploadFile" notifications, creates one shared
 * WebClient, and copies Inspector values and texture arrays into statics. Start then sets the
 * encryption flag, key and data path, and loads the profile before the progress, because the
 * progress file name comes from CurrentProfile. Ghost race data is saved as plain XML and then
 * uploaded by a coroutine, which deletes the local file afterwards; downloads run on a separate
 * thread through the shared client.
 */
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Util;
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using UnityEngine;
using System.ComponentModel;
using System.IO;

namespace IxlaVel.Gaming.Engine
{
    public abstract class _PGS : MonoBehaviour
    {
        /// <summary>
        /// Copied into the static IsLoginFormAllowed in Awake, so changing it later at runtime has
        /// no effect.
        /// </summary>
        public bool IsLoginSystem = true;
        /// <summary>
        /// Copied into the static IsEncrypt in Start, before any load runs. A file written with one
        /// setting is not read correctly with the other.
        /// </summary>
        public bool IsEncryptDataFile = true;
        public TextAsset RandomNamesFile;
        /// <summary>
        /// Becomes the static SecurityKey in Start. Profile and progress files must be read with
        /// the same key they were written with.
        /// </summary>
        public string EncryptionKey = "YOUR_ENCRYPTION_KEY";
        public static Texture2D PlayerProfileTex;
        public string NextScene = string.Empty;
        public string VideoName;
        public Camera Cam;
        public string CursorChar = "_";
        public const float CURSOR_SPEED = 0.8f;
        public int ClickSoundClipNo = -1;
        public int TouchSoundClipNo = -1;

        /// <summary>
        /// Awake assigns each of these statics the matching Inspector array, so static code can
        /// reach the textures through the same array objects.
        /// </summary>
        [HideInInspector]
        public static Texture[] Kart1TexturesStatic;
        [HideInInspector]
        public static Texture[] Kart2TexturesStatic;
        [HideInInspector]
        public static Texture[] Kart3TexturesStatic;
        [HideInInspector]
        public static Texture[] Kart4TexturesStatic;
        [HideInInspector]
        public static Texture[] Kart5TexturesStatic;
        [HideInInspector]
        public static Texture[] PlayerTexturesStatic;
        /// <summary>
        /// Five slots per kart, matching the five kart choices used elsewhere in this class.
        /// </summary>
        public Texture[] Kart1Textures = new Texture[5];
        public Texture[] Kart2Textures = new Texture[5];
        public Texture[] Kart3Textures = new Texture[5];
        public Texture[] Kart4Textures = new Texture[5];
        public Texture[] Kart5Textures = new Texture[5];
        public Texture[] PlayerTextures = new Texture[5];

        /// <summary>
        /// Format string whose three placeholders are filled, in order, with platform, game ID and
        /// device token in RegisterMyDeviceTokenToServer.
        /// </summary>
        private string PushNotificationWebserviceUrl = "http://push.example/push/client.php?key=YOUR_SERVICE_KEY&method=DeviceInfo&Platform={0}&GameID={1}&DeviceTokenID={2}";
        private string BaseUploadUrl = "http://files.example/gk2s3/";

        public static Hashtable fuseboxTable;
        /// <summary>
        /// Awake creates an empty profile, and LoadLoginInformation replaces it when a stored
        /// profile deserializes.
        /// </summary>
        public static Profile CurrentProfile;
        public static PlayerPreferance PlayerProgress;
        /// <summary>
        /// LoadGhostData appends to this list, but replaces it with a new empty list when a ghost
        /// file is missing or does not deserialize.
        /// </summary>
        public static List<GhostData> InUseGhostData;

        public static string[] InAppIDS = new string[] {"gku.league2", "gku.league3", "gku.league4", "gku.allleagues", "gku.removeads" };
        public static string[] androidGameCenterBestTimeIDS = new string[] { "YOUR_LEADERBOARD_ID_TIME_01", "YOUR_LEADERBOARD_ID_TIME_02", "YOUR_LEADERBOARD_ID_TIME_03", "YOUR_LEADERBOARD_ID_TIME_04", "YOUR_LEADERBOARD_ID_TIME_05", "YOUR_LEADERBOARD_ID_TIME_06", "YOUR_LEADERBOARD_ID_TIME_07", "YOUR_LEADERBOARD_ID_TIME_08", "YOUR_LEADERBOARD_ID_TIME_09", "YOUR_LEADERBOARD_ID_TIME_10", "YOUR_LEADERBOARD_ID_TIME_11", "YOUR_LEADERBOARD_ID_TIME_12" };
        public static string[] androidGameCenterBestScoreIDS = new string[] { "YOUR_LEADERBOARD_ID_SCORE_01", "YOUR_LEADERBOARD_ID_SCORE_02", "YOUR_LEADERBOARD_ID_SCORE_03", "YOUR_LEADERBOARD_ID_SCORE_04", "YOUR_LEADERBOARD_ID_SCORE_05", "YOUR_LEADERBOARD_ID_SCORE_06", "YOUR_LEADERBOARD_ID_SCORE_07", "YOUR_LEADERBOARD_ID_SCORE_08", "YOUR_LEADERBOARD_ID_SCORE_09", "YOUR_LEADERBOARD_ID_SCORE_10", "YOUR_LEADERBOARD_ID_SCORE_11", "YOUR_LEADERBOARD_ID_SCORE_12" };

        public static string BundleIdentifier;
        public static string ApplicationName;
        public static string ApplicationURL;
        public static string ApplicationID;
        public static string fbApplicationImageLink ;
        public static string SupportEMail;
        public static string SecurityKey;
        public static bool IsLoginFormAllowed;
        /// <summary>
        /// One client is shared by every download, and its two event handlers are attached once in
        /// Awake. Under WebClient's rules, a second DownloadFileAsync made while one is still
        /// running throws; DownLoadFile catches and logs that.
        /// </summary>
        private static WebClient webClient;
        /// <summary>
        /// Static because the static DownLoadFile reads it on the worker thread.
        /// StartDownloadFileThread sets it before that thread starts.
        /// </summary>
        private static string FileNameD = string.Empty;

        public static string[] GhostFileNames;

        public static List<string> RandomNames;
        public static string LocalPath;
        private string localFile;
        private string FileName;
        /// <summary>
        /// Realtime mark up to which play time has already been added to the "Time" pref. It is 0
        /// at launch.
        /// </summary>
        private float PlayTimeCountedTo;
        /// <summary>
        /// Receives each name chosen in ReadGhostFileAndSendToMultiPlayerMenu, both random picks
        /// and real ghost names.
        /// </summary>
        public static List<string> RandomNamesSetted;

        /// <summary>
        /// Comma-separated frame list with 13 entries, running 0001 up to 0007 and back down to
        /// 0001.
        /// </summary>
        public static string nativeimagesquence= "logo0001.png,logo0002.png,logo0003.png,logo0004.png,logo0005.png,logo0006.png," +
										"logo0007.png,logo0006.png,logo0005.png,logo0004.png,logo0003.png,logo0002.png,logo0001.png";

        public static string ShareMessage = "Hello there,\nLove Go-karting? Take your favorite kart and go for a spin on our all new tracks.";
        public static string ReviewMessage = string.Empty;
        public static bool IsEncrypt = true;
        public static string PromoFileName = string.Empty;
        public static string SceneToLoad = string.Empty;
        
        public static string Language = string.Empty;
        public static string SysLanguage = string.Empty;
        public static string IPAddress = string.Empty;
        public static string MACAddress = string.Empty;
        public static string Country = string.Empty;
        public static string DeviceToken = string.Empty;
        public static string SceneName = string.Empty;
        public static bool IsLogingIn = false;
        public static bool IsProductListReceived = false;
        
        public static Dictionary<string, string> FuseAPIData = new Dictionary<string, string>();
        /// <summary>
        /// Only while this is true does alertButtonClicked react to button text.
        /// </summary>
        public static bool IsInReview  = false;
        public static string NetworkMode = string.Empty;

        /// <summary>
        /// These totals are reported on pause through KGS.GetPlayTimeZone; they are not incremented
        /// here.
        /// </summary>
        public static float League1PlayTime = 0;
        public static float League2PlayTime =0;
        public static float League3PlayTime = 0;
        public static float League4PlayTime = 0;

        public static int NumberOfGamesPlayed = 0;
        public static bool IsVideoKart = false;
        public static int VideoKartNumber = 0;


        void Awake()
        {
            // Starts a silent sign-in only when no session exists, so an existing session is left
            // alone.
            if (!PlayGameServices.isSignedIn())
            {
                PlayGameServices.attemptSilentAuthentication();
            }

            FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", true);

            GhostFileNames = new string[3];
            // Observers are registered by method name, which is how notifications posted elsewhere
            // reach StartDownloadFileThread and UploadFile on this instance.
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "StartDownloadFileThread");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "UploadFile");
            webClient = new WebClient();
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);

            fuseboxTable = new Hashtable();
            fuseboxTable.Clear();
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            CurrentProfile = new Profile();
            InUseGhostData = new List<GhostData>();

            // Portrait screens, such as 1080x1920, choose "ProfileUI". Landscape and square
            // screens choose "ProfileUILandscape".
            if (Screen.width < Screen.height)
            {
                SceneName = "ProfileUI";
            }
            else
            {
                SceneName = "ProfileUILandscape";
            }
            PromoFileName = VideoName;
            SceneToLoad = NextScene;
            IsLoginFormAllowed = IsLoginSystem;

            Kart1TexturesStatic = Kart1Textures;
            Kart2TexturesStatic = Kart2Textures;
            Kart3TexturesStatic = Kart3Textures;
            Kart4TexturesStatic = Kart4Textures;
            Kart5TexturesStatic = Kart5Textures;

            PlayerTexturesStatic = PlayerTextures;
            // Requires RandomNamesFile to be assigned in the Inspector; reading its text otherwise
            // fails during Awake.
            ReadRandomNames();


        }

        /// <summary>
        /// Splits on '\n' only. A file ending in a newline adds a final empty name, and CRLF files
        /// keep a trailing '\r' on each name.
        /// </summary>
        private void ReadRandomNames()
        {
            RandomNames = new List<string>();
            string tmp = RandomNamesFile.text;
            string[] tmpArray = tmp.Split('\n');
            foreach (var item in tmpArray)
            {
                RandomNames.Add(item);
            }
        }

        // Use this for initialization
        void Start()
        {

            // A fresh object is set before loading, so if LoadPlayerPreferences throws,
            // PlayerProgress stays non-null.
            PlayerProgress = new PlayerPreferance();
            FuseAPIData.Clear();
            // Seeds the accumulated play-time pref so that OnApplicationPause always has a value
            // to add to.
            if (!PlayerPrefs.HasKey("Time"))
            {
                PlayerPrefs.SetFloat("Time", 0);
            }
            // DownLoadFile uses LocalPath as the directory prefix for downloaded ghost files.
            LocalPath = IxlaVel.Gaming.Engine.IO.File.DataPath();
            IsEncrypt = IsEncryptDataFile;
            SecurityKey = EncryptionKey;
            // The profile must load first, because LoadPlayerPreferences and SavePlayerPreferences
            // use CurrentProfile.ProgressFileName.
            LoadLoginInformation();
            LoadPlayerPreferences();

            // Writes the profile straight away, which creates the file on a first run.
            SaveLoginInformation();
            // On first run the flag is false, so "download" is logged and the flag saved; every
            // later launch logs "launch".
            if (!CurrentProfile.IsDownloaded)
            {
                FuseAPIData.Add("GameLaunch", "download");
                CurrentProfile.IsDownloaded = true;
                SaveLoginInformation();
            }
            else
            {
                FuseAPIData.Add("GameLaunch", "launch");
            }
            FlurryAnalytics.logEvent("Game Launch", FuseAPIData);
            SavePlayerPreferences();           
            GotoGame();
        }

        /// <summary>
        /// On pause, the time played since startup or the last resume is added to the stored
        /// "Time" total. Example: stored 1800 s plus 1800 s this run gives 3600 s, reported as 1
        /// hour.
        /// </summary>
        void OnApplicationPause(bool isPause)
        {
            if (isPause)
            {

                FuseAPIData.Clear();
                // Moving the mark to now keeps the next pause from counting the same span again.
                PlayerPrefs.SetFloat("Time", PlayerPrefs.GetFloat("Time", 0) + Time.realtimeSinceStartup - PlayTimeCountedTo);
                PlayTimeCountedTo = Time.realtimeSinceStartup;
                // The key is the MAC address and the value is total hours as a float. For example,
                // 5400 s becomes "1.5".
                FuseAPIData.Add(MACAddress.ToString(), (PlayerPrefs.GetFloat("Time")/(3600)).ToString());
                FlurryAnalytics.logEvent("Average GamePlay Hours", FuseAPIData);
                FuseAPIData.Clear();

                // FuseAPIData is cleared before each batch because Dictionary.Add throws on a key
                // already present.
                FuseAPIData.Add("League1 Play Time", KGS.GetPlayTimeZone(League1PlayTime));
                FuseAPIData.Add("League2 Play Time", KGS.GetPlayTimeZone(League2PlayTime));
                FuseAPIData.Add("League3 Play Time", KGS.GetPlayTimeZone(League3PlayTime));
                FuseAPIData.Add("League4 Play Time", KGS.GetPlayTimeZone(League4PlayTime));

                FlurryAnalytics.logEvent("League Play Time", FuseAPIData);
                FuseAPIData.Clear();
            }
            else
            {
                // On resume only the mark moves, so time spent in the background is never counted.
                PlayTimeCountedTo = Time.realtimeSinceStartup;
            }
        }

        void OnEnable()
        {
        }

        /// <summary>
        /// Each key and value is cast to string. A non-string entry throws InvalidCastException and
        /// no event is logged.
        /// </summary>
        private void remoteNotificationReceivedAtLaunchEvent(System.Collections.IDictionary dict)
        {
            FuseAPIData.Clear();
            foreach (DictionaryEntry item in dict)
            {
                FuseAPIData.Add((string)item.Key, (string)item.Value);
            }
            FlurryAnalytics.logEvent("AppLaunchFromRemoteNotification", FuseAPIData);
        }

        private void remoteNotificationReceivedEvent(System.Collections.IDictionary dict)
        {
            FuseAPIData.Clear();
            foreach (DictionaryEntry item in dict)
            {
                FuseAPIData.Add((string)item.Key, (string)item.Value);
            }
            FlurryAnalytics.logEvent("RemoteNotificationReceived", FuseAPIData);
        }

        void OnDisable()
        {
        }


        /// <summary>
        /// Stores the token in the static DeviceToken, which the registration coroutine reads when
        /// it builds its URL.
        /// </summary>
        private void remotenotficationRegistrationSucceeded(string devicetoken)
        {
            DeviceToken = devicetoken;

            Debug.Log("Device Token ---> " + devicetoken);
            StartCoroutine(RegisterMyDeviceTokenToServer());
        }

        IEnumerator RegisterMyDeviceTokenToServer()
        {
            // Fills the URL with a fixed platform, a fixed game ID and the stored token.
            WWW wwwRegisterToken = new WWW(string.Format(PushNotificationWebserviceUrl, "ios", "com.garvizo.gokartsultimate", DeviceToken));
            yield return wwwRegisterToken;
            // A null error means the request succeeded; either way the outcome is only logged.
            if (wwwRegisterToken.error != null)
            {
                Debug.Log("DeviceToken submit error ---> " + wwwRegisterToken.error);
            }
            else
            {
                Debug.Log("Device Token submit response --->" + wwwRegisterToken.text);
            }
        }

        private void remotenotficationFailed(string error)
        {
            Debug.Log("RemoteRegistration Failed with error ---> " + error);
        }

        private void ReceivedNetworkMode(string mode)
        {
            NetworkMode = mode;
        }

        /// <summary>
        /// Any of four spellings of OK marks the game as rated and ends the review. Cancel ends it
        /// without marking. Any other text leaves IsInReview set.
        /// </summary>
        private void alertButtonClicked(string text)
        {
            if (IsInReview)
            {
                if (text == "OK!" || text == "Ok!" || text == "OK" || text == "Ok")
                {
                    PlayerProgress.IsAlreadyRated = true;

                    IsInReview = false;
                }
                if (text == "Cancel" || text == "CANCEL")
                {
                    IsInReview = false;
                }
            }
        }
        /// <summary>
        /// Always posts "ReadXMLFromWeb" first. The Facebook path runs only when RegType contains
        /// "facebook" (ignoring case), there is no valid session, and Status is not "logout". If
        /// online, login is retried; if offline, the game is entered with the stored name and
        /// email. Every other case loads the main menu.
        /// </summary>
        private void GotoGame()
        {
            SingletonAuto<NotificationCentre>.Me.PostNotification(this, "ReadXMLFromWeb");
            if(CurrentProfile.RegType.ToLower().Contains("facebook") && !FacebookAndroid.isSessionValid() && CurrentProfile.Status != "logout")
            {
                if(GameEngine.IsInternetConnection())
                {
                    IsLogingIn = false;
                    MultiPlayerFacebookLoginAndData.IsAlreadyLoggedIn = true;
                    MultiPlayerFacebookLoginAndData.FacebookLogin();
                }
                else
                {
                    MultiPlayerFacebookLoginAndData.IsAlreadyLoggedIn = true;
                    // The display name is first and last name joined by one space.
                    gameObject.GetComponent<MultiPlayerFacebookLoginAndData>().EnterTheGame(CurrentProfile.FirstName + " " + CurrentProfile.LastName, CurrentProfile.EMailID);
                }
            }
            else
            {
                LoadMenu();
            }

        }
        private void LoadMenu()
        {
            Application.LoadLevel("MainMenu");
        }
        public static void AskForReview(string message)
        {
        }

        public static void SendFeedback()
        {
        }
        public static void AskForSupport(string feedback)
        {
        }


        #region Data Reader and Writer for Player Preferences

        /// <summary>
        /// Serializes progress to XML and encrypts it when IsEncrypt is set, then writes it under
        /// the profile's progress file name. Any exception is logged, the application is asked to
        /// quit, and false is returned.
        /// </summary>
        public static bool SavePlayerPreferences()
        {
            bool ret = false;
            try
            {
                string tmp = string.Empty;
                tmp = GameEngine.Serialize(typeof(PlayerPreferance), PlayerProgress, SerializationType.XML);
                if (IsEncrypt) { tmp = Encryption.Encrypt(tmp, SecurityKey); }
                ret = GameEngine.SavePlayerData(CurrentProfile.ProgressFileName, tmp);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + '\n' + e.Data);
                ret = false;
                Application.Quit();
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when the file is read and deserializes to a non-null object. A missing
        /// or null result installs a fresh PlayerPreferance. An exception returns false and leaves
        /// PlayerProgress unchanged.
        /// </summary>
        public static bool LoadPlayerPreferences()
        {
            bool ret = false;
            bool availability = false;
            string data = string.Empty;
            try
            {
                availability = GameEngine.LoadPlayerData(CurrentProfile.ProgressFileName, ref data);
                Debug.Log(availability+"load player pref.................");

                // Decrypts only when data was actually read, so a missing file never reaches
                // Decrypt.
                if (IsEncrypt && availability) { data = Encryption.Decrypt(data, SecurityKey); }
                if (availability)
                {
                    PlayerPreferance temp = (PlayerPreferance)GameEngine.Deserialize(typeof(PlayerPreferance), data, SerializationType.XML);
                    if (temp != null)
                    {
                        Debug.Log(data);
                        Debug.Log("load player pref................." + temp);
                        PlayerProgress = temp;
                        Debug.Log(PlayerProgress.CurrentTrack + "  ............ current track " + PlayerProgress.CurrentRace);
                        data = string.Empty;
                        ret = true;
                    }
                    else
                    {
                        PlayerProgress = new PlayerPreferance();
                        Debug.Log("tempplayerpref null...............");
                    }
                }
                else
                {
                    Debug.Log("tempplayerpref null...............1111");
                    PlayerProgress = new PlayerPreferance();
                }
            }
            catch
            {
                ret = false;
            }

            Debug.Log(ret + "ret value.........");
            return ret;
        }

        #endregion

        /// <summary>
        /// Ghost data is written without encryption, unlike progress. The "UploadFile" notification
        /// is posted with the bare file name even when SavePlayerData returns false, and the upload
        /// handler adds ".xml" when reading it back.
        /// </summary>
        public static bool SaveGhostData(string FileName, GhostData data)
        {
            bool ret = false;
            try
            {
                string tmp = string.Empty;
                tmp = GameEngine.Serialize(typeof(GhostData), data, SerializationType.XML);
                ret = GameEngine.SavePlayerData(FileName, tmp);

                ButtonEventArgs args = new ButtonEventArgs();
                args.Data = FileName;
                SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(null, "UploadFile", args));
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + '\n' + e.Data);
                ret = false;
                Application.Quit();
            }
            return ret;
        }

        /// <summary>
        /// Same as the two-argument overload, except the extension and true are passed through to
        /// SavePlayerData.
        /// </summary>
        public static bool SaveGhostData(string FileName, GhostData data,string extension)
        {
            bool ret = false;
            try
            {
                string tmp = string.Empty;
                tmp = GameEngine.Serialize(typeof(GhostData), data, SerializationType.XML);
                ret = GameEngine.SavePlayerData(FileName, tmp,extension, true);

                ButtonEventArgs args = new ButtonEventArgs();
                args.Data = FileName;
                SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(null, "UploadFile", args));
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + '\n' + e.Data);
                ret = false;
                Application.Quit();
            }
            return ret;
        }

        #region is download file
        public static bool IsDownLoadingFile = false;
        public static bool IsUploadingFile = false;
        private Thread DownLoader;
        /// <summary>
        /// The static file name must be set before the thread starts, because DownLoadFile reads
        /// it.
        /// </summary>
        public void StartDownloadFileThread(ButtonEventArgs args)
        {
            FileNameD = args.Data;
            IsDownLoadingFile = true;
            DownLoader = new Thread(DownLoadFile);            
            DownLoader.Start();
        }
        #endregion

        /// <summary>
        /// Builds the remote URL and local path from FileNameD. For example, "abc" is saved as
        /// LocalPath + "abc.xml". DownloadFileAsync returns at once, and completion is reported
        /// through the Completed handler, which clears IsDownLoadingFile.
        /// </summary>
        public static void DownLoadFile()
        {
            try
            {
                string Uri = "http://files.example/gk2s3/STORAGE/" + FileNameD + ".xml";
                Debug.Log(Uri);
                Debug.Log(LocalPath);
                IsDownLoadingFile = true;
                webClient.DownloadFileAsync(new Uri(Uri), LocalPath + FileNameD + ".xml");
            }
            catch (Exception ex)
            {
                Debug.Log(ex.InnerException != null ? ex.InnerException.Message : ex.Message);
            }
        }

        /// <summary>
        /// Waits three seconds and shows a progress dialog, then posts the file's UTF-8 bytes as
        /// the multipart field "file" named FileName + ".xml". Once a response arrives, the local
        /// file is deleted whether or not the upload succeeded.
        /// </summary>
        IEnumerator UploadFileCoroutine(string FileName, string localFile)
        {
            yield return new WaitForSeconds(3);
            EtceteraAndroid.showProgressDialog("Please Wait", "Loading...");
            byte[] temp = Encoding.UTF8.GetBytes(localFile);
            WWWForm form = new WWWForm();

            form.AddBinaryData("file", temp, FileName + ".xml", "text/xml");

            Utils.logObject(form.headers);
            IsUploadingFile = true;
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("User-Agent", "Mozilla/5.0 (Macintosh; Intel Mac OS X 10.10; rv:36.0) Gecko/20100101 Firefox/36.0");
            dict.Add("Accept", "text/html,application/xhtml+xml,application/xml,text/xml;q=0.9,*/*;q=0.8");
            dict.Add("Content-Type", "multipart/form-data;");
            dict.Add("Name", FileName + ".xml");


            WWW upload = new WWW(BaseUploadUrl + "client.php?method=FileUpload&Key=YOUR_SERVICE_KEY", form); 
                   
            yield return upload;

            if (upload.error == null)
            {
                Debug.Log(upload.text);
            }
            else
            {
                Debug.Log("Error during upload: " + upload.error);
            }
            // Deletes the same name that UploadFile read, under the engine data path.
            System.IO.File.Delete(IxlaVel.Gaming.Engine.IO.File.DataPath() + FileName + ".xml");
            EtceteraAndroid.hideProgressDialog();
            IsUploadingFile = false;
        }

        /// <summary>
        /// Each upload takes its own file name and data, so an upload started during another's
        /// 3-second wait leaves the first one's file as it was.
        /// </summary>
        private void UploadFile(ButtonEventArgs args)
        {
            FileName = args.Data;
            localFile = IxlaVel.Gaming.Engine.IO.File.ReadFile(FileName + ".xml");
            StartCoroutine(UploadFileCoroutine(FileName, localFile));
        }

        void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// WebClient raises this after success, failure or cancellation alike, so the flag is
        /// cleared in every case before the worker thread is aborted.
        /// </summary>
        void Completed(object sender, AsyncCompletedEventArgs e)
        {
            IsDownLoadingFile = false;           
            DownLoader.Abort();
        }

        /// <summary>
        /// Reads FileName + ".xml" unencrypted. On success it overwrites the ghost's PlayerName
        /// with the given name and appends it. A missing or null result replaces InUseGhostData
        /// with an empty list, dropping ghosts added earlier. An exception returns false and leaves
        /// the list as it was.
        /// </summary>
        public static bool LoadGhostData(string FileName,string PlayerName)
        {
            bool ret = false;
            bool availability = false;
            string data = string.Empty;
            try
            {
                availability = GameEngine.LoadPlayerData(FileName, ".xml",ref data);
                if (availability)
                {
                    GhostData temp = (GhostData)GameEngine.Deserialize(typeof(GhostData), data, SerializationType.XML);
                    if (temp != null)
                    {
                        temp.PlayerName = PlayerName;
                        InUseGhostData.Add(temp);
                        data = string.Empty;
                        ret = true;
                    }
                    else
                    {
                        InUseGhostData = new List<GhostData>();
                    }
                }
                else
                {
                    InUseGhostData = new List<GhostData>();
                }
            }
            catch(Exception e)
            {
                Debug.Log(e.Message);
                ret = false;
            }
            return ret;
        }

        public static bool ReadGhostFileAndSendToMultiPlayerMenu(string FileName)
        {
            bool ret = false;
            bool availability = false;
            string data = string.Empty;

            try
            {
                availability = GameEngine.LoadPlayerData(FileName, ".xml", ref data);
                if (availability)
                {
                    GhostData temp = (GhostData)GameEngine.Deserialize(typeof(GhostData), data, SerializationType.XML);
                    // A null result returns false without posting anything.
                    if (temp == null) return ret;
                    Debug.Log(temp.PlayerName);
                    // Names containing "guest" (ignoring case) are swapped for a random entry.
                    // Random.Range with int arguments excludes its maximum, so the index stays in
                    // 0..Count-1. An empty RandomNames list makes the index throw, which lands in
                    // the catch block.
                    if (temp.PlayerName.ToLower().Contains("guest"))
                    {
                        string rand = RandomNames[UnityEngine.Random.Range(0, RandomNames.Count)];
                        temp.PlayerName = rand;
                        RandomNamesSetted.Add(rand);
                    }
                    else
                    {
                        RandomNamesSetted.Add(temp.PlayerName);
                    }

                    if (temp != null)
                    {
                        ButtonEventArgs args = new ButtonEventArgs();
                        // The kart becomes a 0-based prefix. For example, Kart_3 with name "Racer"
                        // gives "2_Racer". A kart value outside these five leaves args.Data unset.
                        switch (temp.kart)
                        {
                            case Kart.Kart_1:
                                args.Data = "0_"+temp.PlayerName; 
                                break;
                            case Kart.Kart_2: 
                                args.Data = "1_"+temp.PlayerName;
                                break;
                            case Kart.Kart_3: 
                                args.Data = "2_"+temp.PlayerName;
                                break;
                            case Kart.Kart_4: 
                                args.Data = "3_"+temp.PlayerName;
                                break;
                            case Kart.Kart_5: 
                                args.Data = "4_"+temp.PlayerName;
                                break;
                        }
                        SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(null, "SetMultiPlayerFields", args));
                        data = string.Empty;
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("---> " + e.Message);
                EtceteraAndroid.showAlert("Network error", "There is a network issue. Please check your internet connection or try again","Ok");
                EtceteraAndroid.hideProgressDialog();
                SingletonAuto<NotificationCentre>.Me.PostNotification(null, "ResetMultiPlayerMenu");
                return false;
            }
            return ret;
        }

        #region LoginInfo

        /// <summary>
        /// The profile is always saved under the fixed name "GarviZoDetail". Both this save and
        /// LoadLoginInformation must use the same name and IsEncrypt setting.
        /// </summary>
        public static bool SaveLoginInformation()
        {
            bool ret = false;
            try
            {
                string tmp = string.Empty;
                tmp = GameEngine.Serialize(typeof(Profile), CurrentProfile, SerializationType.XML);
                if (IsEncrypt) { tmp = Encryption.Encrypt(tmp, SecurityKey); }
                ret = GameEngine.SavePlayerData("GarviZoDetail", tmp);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + '\n' + e.Data);
                ret = false;
                // As with progress, a failed save logs the error, asks the application to quit,
                // and returns false.
                Application.Quit();
            }
            return ret;
        }

        /// <summary>
        /// Mirrors the save: it reads the same name, decrypts only when data was read and IsEncrypt
        /// is set, and falls back to a new Profile when the file is missing or deserializes to
        /// null. An exception returns false and keeps the current profile.
        /// </summary>
        public static bool LoadLoginInformation()
        {
            bool ret = false;
            bool availability = false;
            string data = string.Empty;
            try
            {
                availability = GameEngine.LoadPlayerData("GarviZoDetail", ref data);
                if (IsEncrypt && availability) { data = Encryption.Decrypt(data, SecurityKey); }
                if (availability)
                {
                    Profile temp = (Profile)GameEngine.Deserialize(typeof(Profile), data, SerializationType.XML);
                    if (temp != null)
                    {
                        CurrentProfile = temp;
                        data = string.Empty;
                        ret = true;
                    }
                    else
                    {
                        CurrentProfile = new Profile();
                    }
                }
                else
                {
                    CurrentProfile = new Profile();
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        #endregion
    }
}
