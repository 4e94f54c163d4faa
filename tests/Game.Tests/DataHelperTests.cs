/*
 * Checks the static helpers and plain data types the menus and races read: KGS names and play-time
 * buckets, TrackStartPositions, the PlayerData sort order, the Placenment ad-slot list and
 * NewParser.parseJson. Each test compares fixed inputs against fixed expected values, with the
 * parser test also covering text it must reject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IxlaVel.Gaming.Engine.Config;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The data helpers the menus and the race rest on.</summary>
    public class DataHelperTests : GameTest
    {
        [Fact]
        public void KgsNamesKartsTracksAndRaces()
        {
            Assert.Equal("Bolt", KGS.GetKartName(Kart.Kart_3));
            // The two spellings of kart five map to different names, so the underscore matters to
            // GetKartName.
            Assert.Equal("Voltter", KGS.GetKartName("Kart5"));
            Assert.Equal("Blizter", KGS.GetKartName("Kart_5"));
            Assert.Equal("12_Iceland", KGS.GetTrackName(Track.Track12));
            // A multiplayer track such as MP4 gets the shared "13_Multiplayer" name, and without
            // the number just "Multiplayer".
            Assert.Equal("13_Multiplayer", KGS.GetTrackName(Track.MP4));
            Assert.Equal("Express Avenue", KGS.GetTrackNameWithoutNumber(Track.Track3));
            Assert.Equal("Multiplayer", KGS.GetTrackNameWithoutNumber(Track.MP1));
            Assert.Equal("Knockout Race", KGS.GetRaceName(RaceType.Knockout));
            // A ghost race has no display name and gives an empty string, not null.
            Assert.Equal(string.Empty, KGS.GetRaceName(RaceType.GhostRace));
        }

        [Fact]
        public void PlayTimeBucketsPutEachEdgeInTheLowerBucket()
        {
            // Each boundary lands in the lower bucket: 5 gives "1 - 5 min" but 5.01 gives "5 - 10
            // min", and anything up to 1 gives "<0 min".
            var expected = new Dictionary<float, string>
            {
                { 0.99f, "<0 min" }, { 1f, "<0 min" }, { 1.01f, "1 - 5 min" }, { 5f, "1 - 5 min" },
                { 5.01f, "5 - 10 min" }, { 10f, "5 - 10 min" }, { 20f, "10 - 20 min" }, { 30f, "20 - 30 min" },
                { 30.01f, "30+ min" },
            };
            foreach (var edge in expected)
            {
                // The key is appended to both sides so a failing assert shows which edge broke.
                Assert.Equal(edge.Value + " at " + edge.Key, KGS.GetPlayTimeZone(edge.Key) + " at " + edge.Key);
            }
        }

        [Fact]
        public void LeagueTracksPlaceFiveRivalsAndMultiplayerTracksOneGhost()
        {
            foreach (Track track in Enum.GetValues(typeof(Track)))
            {
                // Relies on the enum order: every Track value before MP1 is a league track with
                // five rivals.
                int rivals = track < Track.MP1 ? 5 : 1;
                Assert.Equal(rivals, TrackStartPositions.GetStartPositionAndRotation(track).StartPositions.Count);
            }
            PositionsAndRotations first = TrackStartPositions.GetStartPositionAndRotation(Track.Track1);
            Assert.Equal(new Vector3(23.73f, 3.4f, -2), first.PlayerPosition);
            Assert.Equal(new Vector3(0, 90, 0), first.PlayerRotation);
            Assert.Equal(new Vector3(0, -90, 0), TrackStartPositions.GetStartPositionAndRotation(Track.Track4).PlayerRotation);
        }

        [Fact]
        public void RacersSortByWaypointAloneAndANullRacerSortsFirst()
        {
            var racers = new List<PlayerData>
            {
                new PlayerData { PlayerName = "a", CurrentWaypoint = 9, CurrentLap = 1 },
                new PlayerData { PlayerName = "b", CurrentWaypoint = 2, CurrentLap = 3 },
                new PlayerData { PlayerName = "c", CurrentWaypoint = 5, TotalTime = TimeSpan.FromMinutes(9) },
            };

            // Sorting goes by CurrentWaypoint only: b (2), c (5), a (9), although b is on lap 3
            // and c has a total time.
            racers.Sort();

            Assert.Equal("bca", string.Concat(racers.Select(r => r.PlayerName)));
            // Any racer compares greater than null, so a null entry sorts first.
            Assert.Equal(1, racers[0].CompareTo(null));
        }

        [Fact]
        public void UniqueAdSlotsDropEmptiesAndKeepTheLastCopy()
        {
            var slots = new Placenment { General = "a", PauseMenu = "p", GameOver = "b", GameWin = "b", LevelSelection = "a", HelpMenu = "a", StoreMenu = "c", Profile = null };

            // Null slots are dropped and duplicates keep their last position in field order: p
            // second, b last at GameWin, a last at HelpMenu, c at StoreMenu, giving p, b, a, c.
            Assert.Equal(new[] { "p", "b", "a", "c" }, slots.ToUniqueStringArray());
        }

        [Fact]
        public void ParserReadsNestedArraysObjectsAndValuesAndRejectsOtherText()
        {
            NewParser parser = Make("Parser", typeof(NewParser)).GetComponent<NewParser>();
            // Every scalar comes back as a string ("1", "true"), and a parenthesised list such as
            // (4,5) is read as an array.
            string json = "{\"karts\":[{\"id\":1},{\"id\":\"2\"}],\"laps\":[1,[2,3]],\"p\":(4,5),\"best\":{\"name\":\"Ana B\",\"won\":true}}";

            // Brackets left open make parseJson throw an ArgumentException or a subclass of it.
            Assert.ThrowsAny<ArgumentException>(() => parser.parseJson("{\"a\":[[[1]}"));
            var result = (Hashtable)parser.parseJson(json);

            var karts = (ArrayList)result["karts"];
            Assert.Equal("1", ((Hashtable)karts[0])["id"]);
            Assert.Equal("2", ((Hashtable)karts[1])["id"]);
            var laps = (ArrayList)result["laps"];
            Assert.Equal("1", laps[0]);
            Assert.Equal(new object[] { "2", "3" }, ((ArrayList)laps[1]).ToArray());
            Assert.Equal(new object[] { "4", "5" }, ((ArrayList)result["p"]).ToArray());
            var best = (Hashtable)result["best"];
            Assert.Equal("Ana B", best["name"]);
            Assert.Equal("true", best["won"]);
            // Text that is not an object or array yields null rather than an exception.
            Assert.Null(parser.parseJson("karts: 1"));

            Assert.Equal(new object[] { "1", "a" }, ((ArrayList)parser.parseJson("[1,\"a\"]")).ToArray());
            // An empty string value stays "", an empty nested array does not shift the next
            // element, and the last value before the closing brace is still read.
            var flat = (Hashtable)parser.parseJson("{\"n\":\"\",\"laps\":[[],2],\"last\":7}");
            Assert.Equal("", flat["n"]);
            Assert.Equal("2", ((ArrayList)flat["laps"])[1]);
            Assert.Equal("7", flat["last"]);
        }
    }
}
