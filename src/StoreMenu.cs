/*
 * Runs the store screen's Google Play billing flow. A buy or restore request first queries owned
 * inventory, and the inventory callback then either consumes leftover consumables, grants an item
 * already owned, or starts a new purchase. Granting goes through PurchaseSuccess, which sets the
 * shared player progress flags, saves preferences and refreshes the labels that SetPurchaseTexts
 * derives from those same flags. The fields product and isRestore carry the pending request from
 * InApppurchase or RestoreInApp into the asynchronous callbacks. readytopurchase is cleared while
 * a request is in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxlaVel.Gaming.Engine;
using Prime31;

public class StoreMenu : MonoBehaviour
{

    /// <summary>
    /// Awake places this at y 3, and the two Bring methods tween its local y between 0 (shown) and
    /// 3.
    /// </summary>
    public GameObject TopPanel;    

    /// <summary>
    /// True while the pending inventory query came from RestoreInApp; it changes how
    /// queryInventorySucceededEvent treats owned items and which alert PurchaseSuccess shows for
    /// the ad removal.
    /// </summary>
    private bool isRestore;

    /// <summary>
    /// Set false when a query starts; the success, failure, no-internet and nothing-to-restore
    /// paths set it back to true.
    /// </summary>
    public static bool readytopurchase;

    /// <summary>
    /// Order matters: PurchaseProduct's numeric data selects an entry by index, and PurchaseSuccess
    /// maps each index to a specific unlock.
    /// </summary>
    private string[] productIdentifiers;

    /// <summary>
    /// Store ID requested by the latest InApppurchase or RestoreInApp, read later by the inventory
    /// callbacks.
    /// </summary>
    private string product;

    /// <summary>
    /// Comma-terminated list of IDs that are not consumed; lookups append a comma to the ID, so
    /// "gku.removeads" + "," is found while "gku.league2," is not.
    /// </summary>
    public string nonConsumableID;

    void Awake()
    {
        NotificationCentre.Me.AddObserver(this, "BackButtonStore");
        NotificationCentre.Me.AddObserver(this, "BringStoreMenuItemsToScreen");
        NotificationCentre.Me.AddObserver(this, "RestoreInApp");
        NotificationCentre.Me.AddObserver(this, "PurchaseProduct");
        // Keeps the top panel above the view until the store is brought on screen.
        TopPanel.transform.position = new Vector3(TopPanel.transform.position.x, 3.0f, TopPanel.transform.position.z);
    }

    void Start()
    {
        // Parks the whole menu at x 20; BackButtonStore tweens it back there when leaving.
        transform.position = new Vector3(20.0f, 0.0f, 0.0f);

        SetPurchaseTexts();

        GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        productIdentifiers = new string[] { "gku.removeads", "gku.allleagues", "gku.league2", "gku.league3", "gku.league4" };
        readytopurchase = true;

        nonConsumableID = "gku.removeads,";
        isRestore = false;
    }

    void SetPurchaseTexts()
    {
        // Labels follow the flags PurchaseSuccess sets: buying gku.league2 sets IsLeague1Finished,
        // so Purchase1text reads Unlocked; gku.league3 and gku.league4 likewise drive
        // Purchase2text and Purchase3text.
        if (_PGS.PlayerProgress.IsLeague1Finished)
        {
            GameObject.Find("Purchase1text").GetComponent<TextMesh>().text = "Unlocked";
        }

        if (_PGS.PlayerProgress.IsLeague2Finished)
        {
            GameObject.Find("Purchase2text").GetComponent<TextMesh>().text = "Unlocked";
        }

        if (_PGS.PlayerProgress.IsLeague3Finished)
        {
            GameObject.Find("Purchase3text").GetComponent<TextMesh>().text = "Unlocked";
        }

        // The all-leagues label needs all three flags, which buying gku.allleagues sets together.
        if (_PGS.PlayerProgress.IsLeague1Finished && _PGS.PlayerProgress.IsLeague2Finished && _PGS.PlayerProgress.IsLeague3Finished)
        {
            GameObject.Find("Purchase4text").GetComponent<TextMesh>().text = "Unlocked";
        }

        // Ad removal is recorded as IsGameShowAds being false.
        if (_PGS.PlayerProgress.IsGameShowAds == false)
        {
            GameObject.Find("Purchase5text").GetComponent<TextMesh>().characterSize = 0.09f;
            GameObject.Find("Purchase5text").GetComponent<TextMesh>().text = "Purchased";
        }
    }

    void OnEnable()
    {
        // These are static events, so each subscription is paired with a removal in OnDisable and
        // a disabled menu receives no billing callbacks.
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
        GoogleIABManager.purchaseSucceededEvent += PurchaseSuccessfulEvent;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
    }

    void OnDisable()
    {
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSuccessfulEvent;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
    }

    void restorefailed(string error)
    {
        EtceteraAndroid.hideProgressDialog();
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
        EtceteraAndroid.showAlert("Restore Failed!", "Restore purchases failed! Please try again.", "Continue");
    }

    void restorefinished()
    {
        EtceteraAndroid.hideProgressDialog();
        EtceteraAndroid.hideProgressDialog();
        KGS.IsWaiting = false;
    }

    /// <summary>
    /// Clears the shared analytics dictionary before adding the visit key so keys from earlier
    /// events are not sent with this one, then after 0.3 s slides the top panel in over 0.7 s.
    /// </summary>
    IEnumerator BringStoreMenuItemsToScreen()
    {
        _PGS.FuseAPIData.Clear();
        _PGS.FuseAPIData.Add("Visit", "visited");
        FlurryAnalytics.logEvent("Store", _PGS.FuseAPIData, false);
        _PGS.fuseboxTable.Clear();

        yield return new WaitForSeconds(0.3f);

        iTween.MoveTo(TopPanel, iTween.Hash("y", 0.0f, "islocal", true, "time", 0.7f));
    }

    void PurchaseProduct(IxlaVel.Gaming.Engine.ButtonEventArgs args)
    {
        // Data is the store index as text; a value outside 0 to 4 makes the array lookup in
        // InApppurchase throw, and non-numeric text makes int.Parse throw.
        int i = int.Parse(args.Data);
        InApppurchase(i);
    }

    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
        Utils.logObject(purchases);

        EtceteraAndroid.hideProgressDialog();

        // Purchase path: each owned item not in nonConsumableID is consumed; an owned
        // non-consumable equal to product is granted without a new purchase; otherwise the
        // purchase dialog opens. Example: buying gku.removeads while owning gku.league3 consumes
        // gku.league3, then calls purchaseProduct because nothing matched.
        if (isRestore == false)
        {
            bool purchaseAvailable = false;
            if (purchases.Count > 0)
            {
                for (var i = 0; i < purchases.Count; i++)
                {
                    if (nonConsumableID.Contains(purchases[i].productId + ",") == false)
                    {
                        readytopurchase = true;
                        GoogleIAB.consumeProduct(purchases[i].productId);
                    }
                    else if (product == purchases[i].productId)
                    {
                        PurchaseSuccess(product);
                        purchaseAvailable = true;
                    }
                }

                if (!purchaseAvailable)
                {
                    GoogleIAB.purchaseProduct(product);
                }

                Debug.Log("First Time Purchase but already purchased");
            }
            else
            {
                GoogleIAB.purchaseProduct(product);
                Debug.Log("First Time Purchase");
            }
        }
        else if (isRestore == true)
        {
            if (purchases.Count > 0)
            {
                for (var i = 0; i < purchases.Count; i++)
                {
                    if (nonConsumableID.Contains(purchases[i].productId + ",") == false)
                    {
                        readytopurchase = true;
                        GoogleIAB.consumeProduct(purchases[i].productId);
                    }
                    else
                    {
                        PurchaseSuccess(product);
                    }
                }
                Debug.Log("Restore Purchase");
            }
            else
            {
                // With nothing owned, returns to the main menu layer and re-enables purchasing.
                GameEngine.CurrentLayer = "MainMenu";
                EtceteraAndroid.hideProgressDialog();
                EtceteraAndroid.showAlert(_PGS.ApplicationName, "Nothing to restore", "Ok");
                readytopurchase = true;
            }
        }
    }

    void QueryInventoryFailedEvent(string error)
    {

        EtceteraAndroid.hideProgressDialog();
        Debug.Log("queryInventoryFailedEvent: " + error);
        // A failed query still opens the purchase dialog for the pending product instead of
        // stopping.
        GoogleIAB.purchaseProduct(product);
        readytopurchase = true;
    }

    void PurchaseSuccessfulEvent(GooglePurchase purchase)
    {
        PurchaseSuccess(purchase.productId);
    }

    /// <summary>
    /// Compares against productIdentifiers by index, so reordering that array changes which unlock
    /// each ID grants; an ID matching no entry skips every branch but still runs the common tail
    /// below.
    /// </summary>
    void PurchaseSuccess(string purchase)
    {
        if (purchase == productIdentifiers[0])
        {
            Debug.Log("Remove Ads");
            // Only this branch clears isRestore; in both cases ads are switched off.
            if (isRestore)
            {
                isRestore = false;
                _PGS.PlayerProgress.IsGameShowAds = false;
                EtceteraAndroid.showAlert("Restore Successfully", "Remove Ads Restored successfully", "Ok");
            }
            else
            {
                _PGS.PlayerProgress.IsGameShowAds = false;
                EtceteraAndroid.showAlert("Purchase Successfully", "Remove Ads purchased successfully", "Ok");
            }
        }
        else if (purchase == productIdentifiers[1])
        {
            // Sets all four flags at once, turning every league label to Unlocked in
            // SetPurchaseTexts.
            _PGS.PlayerProgress.IsLeague1Finished = true;
            _PGS.PlayerProgress.IsLeague2Finished = true;
            _PGS.PlayerProgress.IsLeague3Finished = true;
            _PGS.PlayerProgress.IsLeague4Finished = true;
            EtceteraAndroid.showAlert("Success", "All leagues have been unlocked.", "Continue");
        }
        else if (purchase == productIdentifiers[2])
        {
            _PGS.PlayerProgress.IsLeague1Finished = true;
            EtceteraAndroid.showAlert("Success", "League 2 has been unlocked.", "Continue");
        }
        else if (purchase == productIdentifiers[3])
        {
            _PGS.PlayerProgress.IsLeague2Finished = true;
            EtceteraAndroid.showAlert("Success", "League 3 has been unlocked.", "Continue");
        }
        else if (purchase == productIdentifiers[4])
        {
            _PGS.PlayerProgress.IsLeague3Finished = true;
            EtceteraAndroid.showAlert("Success", "League 4 has been unlocked.", "Continue");
        }

        // Common tail for every grant: closes the dialog, returns to the main menu layer,
        // refreshes labels from the new flags and saves them before clearing KGS.IsWaiting.
        EtceteraAndroid.hideProgressDialog();
        GameEngine.CurrentLayer = "MainMenu";
        readytopurchase = true;

        SetPurchaseTexts();

        _PGS.SavePlayerPreferences();
        KGS.IsWaiting = false;
    }

    void PurchaseFailedEvent(string error, int response)
    {
        EtceteraAndroid.showAlert(_PGS.ApplicationName, "Purchase Failed. Please try again later", "Ok");
        EtceteraAndroid.hideProgressDialog();
        readytopurchase = true;
        KGS.IsWaiting = false;
    }

    /// <summary>
    /// Requires a connection. The request itself is only an inventory query; the actual purchase is
    /// started in queryInventorySucceededEvent.
    /// </summary>
    public void InApppurchase(int identifier)
    {
        if (!GameEngine.IsInternetConnection())
        {
            readytopurchase = true;
            EtceteraAndroid.showAlert(_PGS.ApplicationName, "Please connect to Internet", "Ok");
        }
        else
        {
            product = productIdentifiers[identifier];
            readytopurchase = false;
            isRestore = false;
            GoogleIAB.queryInventory(productIdentifiers);
            EtceteraAndroid.showProgressDialog("Please Wait", "Loading...");
        }
    }

    /// <summary>
    /// Restore covers only the ad removal: product is fixed to index 0, and when ads are already
    /// off an alert is shown instead of querying.
    /// </summary>
    public void RestoreInApp()
    {
        if (!GameEngine.IsInternetConnection())
        {
            readytopurchase = true;
            EtceteraAndroid.showAlert(_PGS.ApplicationName, "Please connect to Internet", "Ok");
        }
        else if (_PGS.PlayerProgress.IsGameShowAds == false)
        {
            EtceteraAndroid.showAlert("Already Purchased", "You already owned Remove Ad", "Ok");
            readytopurchase = true;
        }
        else
        {
            readytopurchase = false;
            product = productIdentifiers[0];
            isRestore = true;
            GoogleIAB.queryInventory(productIdentifiers);
            EtceteraAndroid.showProgressDialog("Please Wait...", "Loading");
        }
    }

    void BringStoreMenuItemsOutOfScreen()
    {
        iTween.MoveTo(TopPanel, iTween.Hash("y", 3.0f, "islocal", true, "time", 0.7f));
    }

    /// <summary>
    /// Timeline from the tap: the panel and menu start 0.7 s slides, the main menu object is
    /// reactivated at 0.1 s, and ads are displayed at 0.7 s, when both slides have finished.
    /// </summary>
    IEnumerator BackButtonStore()
    {
        MainMenu.PlaySFX(0);
 
        EtceteraAndroid.hideProgressDialog();
        BringStoreMenuItemsOutOfScreen();

        iTween.MoveTo(gameObject, iTween.Hash("x", 20, "time", 0.7f));
        yield return new WaitForSeconds(0.1f);
        MainMenu.MainMenuStaticObject.SetActive(true);

        yield return new WaitForSeconds(0.6f);
        MainMenu.DisplayMainMenuAds();
    }
}
