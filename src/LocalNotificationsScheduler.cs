/*
 * Keeps Android local reminders in step with the profile's stored ids. On start, every stored id
 * is cancelled and removed, all notifications are cleared and the profile is saved. On pause the
 * same clearing runs, then three reminders are scheduled at 1, 4 and 7 days, each storing its id
 * and saving again.
 */
using UnityEngine;
using IxlaVel.Gaming.Engine;
using Prime31;

public class LocalNotificationsScheduler : MonoBehaviour
{
    string[] messages = new string[]{ "The racers are waiting for your arrival it’s time to take your stylish kart for a ride.",
        						       "It’s time to take your kart back into action, world class racers are waiting for your return.",
        						       "It’s been a week, your karts are longing for a ride, get back in the game and take it for a spin."};
    private void Start()
    {
        // `i++, i--` leaves i at 0, so each pass cancels and removes the first id until the list
        // is empty.
        for (int i = 0; i < _PGS.CurrentProfile.NotificationIds.Count; i++, i--)
        {
            EtceteraAndroid.cancelNotification(_PGS.CurrentProfile.NotificationIds[i]);
            _PGS.CurrentProfile.NotificationIds.RemoveAt(i);
        }
        EtceteraAndroid.cancelAllNotifications();
        _PGS.SaveLoginInformation();
    }

    void ScheduleLocalNotification(int messageNumber, int days)
    {
        // The delay is in seconds: days 4 gives 4*24*60*60 = 345600. `messageNumber` must be 0 to
        // 2 to index `messages`.
        var notification = new AndroidNotificationConfiguration((days * 24 * 60 * 60), "Go Karts Ultimate", messages[messageNumber], "Play Now!");
        int id = EtceteraAndroid.scheduleNotification(notification);
        _PGS.CurrentProfile.NotificationIds.Add(id);
        _PGS.SaveLoginInformation();
    }

    void OnApplicationPause(bool IsPause)
    {
        if (IsPause)
        {
            for (int i = 0; i < _PGS.CurrentProfile.NotificationIds.Count; i++, i--)
            {
                EtceteraAndroid.cancelNotification(_PGS.CurrentProfile.NotificationIds[i]);
                _PGS.CurrentProfile.NotificationIds.RemoveAt(i);
            }
            EtceteraAndroid.cancelAllNotifications();
            _PGS.SaveLoginInformation();
            ScheduleLocalNotification(0, 1);
            ScheduleLocalNotification(1, 4);
            ScheduleLocalNotification(2, 7);
        }
    }

}
