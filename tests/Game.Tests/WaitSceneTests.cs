/*
 * Checks that the WaitScene script loads KGS.NextScene. A race menu StartRace sets the next scene,
 * and a fresh scene holding WaitScene then loads 01_France. While a ghost download is flagged in
 * flight, the script keeps waiting and loads only once the flag clears.
 */
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The WaitScene's script loads KGS.NextScene.</summary>
    public class WaitSceneTests : RaceMenuScene
    {
        [Fact]
        public void TheRaceMenusRaceLoadsThroughWaitScene()
        {
            OpenRaceMenu();
            Press("StartRace");
            NewScene();

            Make("WaitScene", typeof(WaitScene));
            Run(0.1f);

            Assert.Equal("01_France", Application.loadedLevelName);
        }

        [Fact]
        public void AGhostDownloadInFlightIsWaitedFor()
        {
            KGS.NextScene = "01_France";
            MultiPlayerMenuNew.IsDownLoadGhostFiles = true;
            _PGS.IsDownLoadingFile = true;

            Make("WaitScene", typeof(WaitScene));
            Run(1);
            // An empty level name means nothing has loaded after a full second of waiting.
            Assert.Equal(string.Empty, Application.loadedLevelName);

            _PGS.IsDownLoadingFile = false;
            Run(0.1f);
            Assert.Equal("01_France", Application.loadedLevelName);
        }
    }
}
