/*
 * Checks what happens when the game goes to the background: StartWithScheduler starts the game,
 * finds the PGS object, adds a LocalNotificationsScheduler object and runs a tenth of a second,
 * and GoToBackground sends OnApplicationPause(true) to PGS first and the scheduler second. One
 * test expects the stored play time to grow by the seconds since startup, two analytics lines to
 * be logged and three reminders to be scheduled with their ids saved in the profile. The other
 * expects each pause to swap in three fresh reminders and a later start to cancel them all.
 */
using System.Linq;
using IxlaVel.Gaming.Engine;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The phone sends OnApplicationPause(true) when the game goes to the background.</summary>
    public class BackgroundTests : GameTest
    {
        /// <summary>
        /// Both are set by StartWithScheduler, which each test calls before GoToBackground uses
        /// them.
        /// </summary>
        GameObject pgs, scheduler;

        void StartWithScheduler()
        {
            StartGame();
            pgs = GameObject.Find("PGS");
            scheduler = Make("LocalNotifications", typeof(LocalNotificationsScheduler));
            Run(0.1f);
        }

        void GoToBackground()
        {
            pgs.SendMessage("OnApplicationPause", true);
            scheduler.SendMessage("OnApplicationPause", true);
        }

        /// <summary>The reminder ids the saved profile holds.</summary>
        static int[] SavedReminderIds()
        {
            // Reloading the stored login information makes the ids come from what was saved, not
            // only from the profile held in memory.
            _PGS.LoadLoginInformation();
            return _PGS.CurrentProfile.NotificationIds.ToArray();
        }

        [Fact]
        public void PauseAddsPlayTimeLogsItAndSchedulesThreeRemindersKeptInTheProfile()
        {
            StartWithScheduler();
            Run(2);
            // The stored total starts at 1800 s, half an hour, so the expected sum and logged
            // hours are easy to trace.
            PlayerPrefs.SetFloat("Time", 1800);
            // One value per bucket of KGS.GetPlayTimeZone: 0.5 gives "<0 min", 3 gives "1 - 5
            // min", 12 gives "10 - 20 min" and 45 gives "30+ min", as the league log below
            // expects.
            _PGS.League1PlayTime = 0.5f;
            _PGS.League2PlayTime = 3;
            _PGS.League3PlayTime = 12;
            _PGS.League4PlayTime = 45;

            GoToBackground();

            // After the pause the stored total is 1800 plus Time.realtimeSinceStartup, and the
            // logged average is that total divided by 3600, so 1800 s alone would read 0.5.
            float total = 1800 + Time.realtimeSinceStartup;
            Assert.Equal(total, PlayerPrefs.GetFloat("Time"));
            Assert.True(Logged("Average GamePlay Hours {\"\":\"" + (total / 3600) + "\"}"));
            Assert.True(Logged("League Play Time {\"League1 Play Time\":\"<0 min\",\"League2 Play Time\":\"1 - 5 min\"," +
                "\"League3 Play Time\":\"10 - 20 min\",\"League4 Play Time\":\"30+ min\"}"));
            var reminders = EtceteraAndroid.scheduledNotifications;
            // 86400 s is one day, so the reminders fall one, four and seven days out, in the order
            // the dictionary yields them; the last is the week reminder.
            Assert.Equal(new long[] { 86400, 4 * 86400, 7 * 86400 }, reminders.Values.Select(n => n.secondsFromNow));
            Assert.StartsWith("It’s been a week", reminders.Values.Last().subtitle);
            Assert.Equal(reminders.Keys, SavedReminderIds());
        }

        [Fact]
        public void EachPauseReplacesTheRemindersAndTheNextStartCancelsThem()
        {
            StartWithScheduler();
            GoToBackground();
            int[] first = SavedReminderIds();

            GoToBackground();

            Assert.Equal(3, EtceteraAndroid.scheduledNotifications.Count);
            // No id from the first pause survives the second while the count stays three, so old
            // reminders are replaced rather than added to.
            Assert.Empty(first.Intersect(EtceteraAndroid.scheduledNotifications.Keys));
            Assert.Equal(EtceteraAndroid.scheduledNotifications.Keys, SavedReminderIds());

            // A fresh scene and start must cancel every scheduled reminder and leave the saved
            // profile with no ids.
            NewScene();
            StartWithScheduler();

            Assert.Empty(EtceteraAndroid.scheduledNotifications);
            Assert.Empty(SavedReminderIds());
        }
    }
}
