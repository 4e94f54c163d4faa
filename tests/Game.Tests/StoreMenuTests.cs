/*
 * Exercises the store menu against billing. Each test opens the main menu scene, adds the store,
 * presses buttons by name, and checks log lines, texts and saved progress. Purchases fail unpaid
 * unless GoogleIAB.makeOwnedForTest has first marked a product as owned. The logged product ids
 * show how PurchaseProduct indexes map: "1" to allleagues, "3" to league3, "0" to removeads.
 */
using IxlaVel.Gaming.Engine;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The store; billing answers unpaid unless a test's own call owns a product.</summary>
    public class StoreMenuTests : MenuScreenTest
    {
        /// <summary>
        /// Run(1) lets the store's startup finish before the caller presses anything.
        /// </summary>
        StoreMenu OpenStore()
        {
            OpenMainMenuScene();
            StoreMenu store = AddStoreMenu();
            Run(1);
            return store;
        }

        /// <summary>
        /// True if any of the four league-finished flags is set. The tests use it to show that a
        /// failed purchase granted nothing.
        /// </summary>
        static bool AnyLeagueUnlocked
        {
            get
            {
                PlayerPreferance p = _PGS.PlayerProgress;
                return p.IsLeague1Finished || p.IsLeague2Finished || p.IsLeague3Finished || p.IsLeague4Finished;
            }
        }

        [Fact]
        public void APurchaseIsTriedAndFailsUnpaidWithNothingUnlocked()
        {
            StoreMenu store = OpenStore();
            Press("MenuButtonsClick", "Store");
            Run(1);

            // Opening the store slides it to x 0 and its top panel to local y 0. Pressing back
            // returns the store to x 20.
            Assert.Equal(0f, store.transform.position.x, 3);
            Assert.Equal(0f, store.TopPanel.transform.localPosition.y, 3);
            Assert.True(Logged("FlurryAnalytics.logEvent: Store {\"Visit\":\"visited\"}"));

            Press("PurchaseProduct", "1");

            Assert.True(Logged("GoogleIAB.purchaseProduct: gku.allleagues"));
            Assert.True(Logged("Purchase Failed. Please try again later"));
            Assert.False(AnyLeagueUnlocked);
            Assert.NotEqual("Unlocked", Text("Purchase4text").text);

            Press("BackButtonStore");
            Run(1);

            Assert.Equal(20f, store.transform.position.x, 3);
            Assert.True(MainMenuObject.activeSelf);
        }

        [Fact]
        public void OfflineThePurchaseAndRestoreAskForTheInternet()
        {
            OpenStore();
            Application.internetReachability = NetworkReachability.NotReachable;

            Press("PurchaseProduct", "2");
            Press("RestoreInApp");

            // Both offline presses log the same message, so the count is 2. The second assert
            // shows that no purchase call reached billing.
            Assert.Equal(2, CountLogged("Please connect to Internet"));
            Assert.False(Logged("GoogleIAB.purchaseProduct"));
        }

        [Fact]
        public void OwnedProductsInTheInventoryAreConsumedOrGranted()
        {
            OpenStore();
            GoogleIAB.makeOwnedForTest("gku.league3");
            GoogleIAB.makeOwnedForTest("gku.removeads");

            Press("PurchaseProduct", "3");

            Assert.True(Logged("GoogleIAB.purchaseProduct: gku.league3"));
            // Even with league3 owned, its purchase is sent to billing and still fails, and no
            // league is unlocked.
            Assert.True(Logged("Purchase Failed"));
            Assert.False(AnyLeagueUnlocked);

            Press("PurchaseProduct", "0");

            // Remove ads, once owned, is granted without a new billing purchase.
            Assert.False(Logged("GoogleIAB.purchaseProduct: gku.removeads"));
            Assert.True(Logged("Remove Ads purchased successfully"));
            Assert.Equal("Purchased", Text("Purchase5text").text);
            // Reloading preferences from disk shows that the grant was saved, not just held in
            // memory.
            _PGS.LoadPlayerPreferences();
            Assert.False(_PGS.PlayerProgress.IsGameShowAds);
        }

        [Fact]
        public void RestoreSaysNothingToRestoreRestoresRemoveAdsThenSaysAlreadyPurchased()
        {
            OpenStore();

            // Three restores in a row show the sequence: nothing to restore, then remove ads
            // restored, then already owned.
            Press("RestoreInApp");

            Assert.True(Logged("Nothing to restore"));
            Assert.True(_PGS.PlayerProgress.IsGameShowAds);

            GoogleIAB.makeOwnedForTest("gku.removeads");
            Press("RestoreInApp");

            Assert.True(Logged("Remove Ads Restored successfully"));
            Assert.False(_PGS.PlayerProgress.IsGameShowAds);

            Press("RestoreInApp");

            Assert.True(Logged("You already owned Remove Ad"));
        }

        [Fact]
        public void TextsShowWhatProgressHasUnlocked()
        {
            OpenMainMenuScene();
            // The flags are set before AddStoreMenu so that the store reads them when it starts.
            // Purchase1text and Purchase2text follow league 1 and league 2.
            _PGS.PlayerProgress.IsLeague1Finished = _PGS.PlayerProgress.IsLeague2Finished = true;
            AddStoreMenu();
            Run(1);

            Assert.Equal("Unlocked", Text("Purchase1text").text);
            Assert.Equal("Unlocked", Text("Purchase2text").text);
            Assert.NotEqual("Unlocked", Text("Purchase3text").text);
            Assert.NotEqual("Unlocked", Text("Purchase4text").text);
        }
    }
}
