/*
 * Schedules and cancels Android local notifications through Area730's AndroidNotifications, and
 * builds a Facebook notification request for the game server. Each cancel method clears all shown
 * notifications before cancelling specific scheduled ids. Regular collect notifications use ids 0
 * to 4, and the coin store collect notification uses id 5.
 */
using System;
using System.Collections.Generic;
using Area730.Notifications;
using UnityEngine;

namespace MelriRia
{
    public class NotificationManager
    {
        static readonly int coinStoreCollectNotificationID = 5;

        public static void ClearRecivedNotifications()
        {
        }

        public static void CancelCoinStoreCollectNotifications()
        {
            AndroidNotifications.clearAll();
            AndroidNotifications.cancelNotification(coinStoreCollectNotificationID);
        }

        /// <summary>
        /// Clears every shown notification, then cancels the scheduled one with the given id.
        /// </summary>
        public static void CancelSpecificNotification(int notificationID)
        {
            AndroidNotifications.clearAll();
            AndroidNotifications.cancelNotification(notificationID);
        }

        public static void CancelRegularCollectNotifications(Player player)
        {
            AndroidNotifications.clearAll();
            AndroidNotifications.cancelNotification(0);
            AndroidNotifications.cancelNotification(1);
            AndroidNotifications.cancelNotification(2);
            AndroidNotifications.cancelNotification(3);
            AndroidNotifications.cancelNotification(4);
        }

        public static void SendNotification(Player player, string title, string message, long delay, int notificationId)
		{
            NotificationBuilder nb = new NotificationBuilder(notificationId, title, message);
            // The ticker text comes from GameConfig's app name, and both icons are referenced by
            // name.
            nb.setTicker(GameConfig.data.APP_NAME);
            nb.setSmallIcon("notification_small");
            nb.setLargeIcon("notification_big");

            // Scales delay by 1000 before passing it on, so a delay of 30 becomes 30000.
            nb.setDelay(delay * 1000);

            AndroidNotifications.scheduleNotification(nb.build());
        }

        private static void SendFBNotification(Player player, string text, long delay, int notificationId)
        {
            var fireDate = DateTime.Now;
            fireDate.AddSeconds(delay);

            // The server schedules from timeInterval, which carries delay as a plain seconds
            // string, and the player is identified by Facebook id with an empty access token.
            // Curly apostrophes in text are replaced with straight ones before sending.
            Dictionary<string,string> parameters = new Dictionary<string, string>()
            {
                { "notificationId", notificationId.ToString() },
                { "fbAccessToken", string.Empty },      // the FB id is enough here
                { "fbId", player.getFacebookID() },
                { "text", text.Replace("’", "'")},
                { "timeInterval", delay.ToString()},    // we want this diffrent than fire date, because notifications are not set up by the server
            };

            ServerRequest serverRequest = Reporter.getStandardServerRequestWithParameters(player,parameters);
            serverRequest.sendRequest("sendfbnotification.php", delegate(ServerResponse www) 
            {
                // no need to handle the response yet
                LogManager.sharedManager.Log("sendfbnotification:"+www.text);

                JSONObject response = new JSONObject(www.text);

                if (response)
                {

                }
            });
        }
	}
}
