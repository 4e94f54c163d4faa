/*
 * Tests the ghost upload that SaveGhostData starts. The run is written to the data folder, posted
 * to the ghost server about three seconds later, and the local file is removed after the upload,
 * whether the server answers or not. The tests use the file's disappearance as the signal that the
 * upload has finished.
 */
using System.IO;
using System.Net;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A saved ghost run is uploaded to the server, which then offers it for its track.</summary>
    public class GhostUploadTests : OnlineMenuTest
    {
        string LocalFile { get { return Path.Combine(DataFolder, "ghost-ana.xml"); } }

        static GhostData Ghost()
        {
            var ghost = new GhostData { PlayerName = "Ana", track = Track.Track3, kart = Kart.Kart_2 };
            ghost.Positions.Add(new Vector3(4, 0, 5));
            return ghost;
        }

        [Fact]
        public void SavedGhostIsPostedThreeSecondsLaterOfferedForItsTrackAndDeletedLocally()
        {
            // Two other Track3 ghosts already on the server, so the later lookup for that track
            // returns more than just the uploaded file.
            AddGhost("ghost-bo", "Bo", Track.Track3, Kart.Kart_3);
            AddGhost("ghost-cy", "Cy", Track.Track3, Kart.Kart_1);
            StartGame();

            Assert.True(_PGS.SaveGhostData("ghost-ana", Ghost(), ".xml"));
            string saved = File.ReadAllText(LocalFile);
            // Just short of three seconds the server still has no copy, which shows that the post
            // is delayed and not sent at once.
            Run(2.9f);
            Assert.False(File.Exists(Path.Combine(Server.Folder, "ghost-ana.xml")));

            RunUntil(() => !File.Exists(LocalFile));

            // The server stores exactly the text that was written locally, with no change.
            Assert.Equal(saved, File.ReadAllText(Path.Combine(Server.Folder, "ghost-ana.xml")));
            Assert.True(Logged("{\"status\":\"success\",\"name\":\"ghost-ana.xml\"}"));
            // This request also goes through the proxy to the local server, so it reads what the
            // upload stored.
            string lookup = new WebClient().DownloadString("http://ghosts.example/gk2s3/client.php?method=GetUserByTrackName&trackName=Track3&fbID=1001");
            Assert.Contains("\"status\":\"success\"", lookup);
            Assert.Contains("ghost-ana.xml", lookup);
        }

        [Fact]
        public void UploadThatFailsIsLoggedAndTheLocalFileIsStillDeleted()
        {
            StartGame();
            // With the server stopped the post fails, which tests the path where the upload goes
            // wrong.
            Server.Stop();

            _PGS.SaveGhostData("ghost-ana", Ghost(), ".xml");
            RunUntil(() => !File.Exists(LocalFile));

            Assert.False(File.Exists(LocalFile));
            Assert.True(Logged("Error during upload"));
            // The upload flag is cleared even after a failure, so a later upload is not blocked.
            Assert.False(_PGS.IsUploadingFile);
        }
    }
}
