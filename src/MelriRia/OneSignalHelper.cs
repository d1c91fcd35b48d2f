using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class OneSignalHelper : MonoBehaviour
    {
        string device_id = "";
        string notification_state = "";

        void Start()
        {
            string google_project_number = null;

            #if UNITY_ANDROID
            google_project_number = GameConfig.data.ONE_SIGNAL_GOOGLE_PROJECT_NUMBER;
            #endif

            OneSignal.Init(GameConfig.data.ONE_SIGNAL_APP_ID, google_project_number, HandleNotification);

            OneSignal.SendTag("device_id", device_id);
            OneSignal.SendTag("notification_state", notification_state);
        }

        public void setDeviceID(string device_id)
        {
            this.device_id = device_id;
        }

        public void setNotificationState(string notification_state)
        {
            this.notification_state = notification_state;
            OneSignal.SendTag("notification_state", notification_state);
        }

        void Update()
        {
        }

        private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
        {
        }
    }
}
