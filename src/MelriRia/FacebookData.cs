/*
 * Keeps the Facebook id and connect flag in memory and writes each change straight through
 * PlayerPreferencesWriter under an "FB_"-prefixed key, saving after every set. The constructor
 * starts from the not-connected defaults, and Load hands the object to FacebookManager to fill in.
 */
namespace MelriRia
{
    /// <summary>
    /// used to manage and save the facebook required data.
    /// </summary>
    public class FacebookData
    {
        public static readonly string NOT_CONNECTED_STRING = "not_connected";
        public static readonly string FACEBOOK_DATA_PREFIX = "FB";

        public const string FACEBOOK_ID_ENTRY_TAG = "fbid";
        public const string FACEBOOK_DID_CONNECT_ENTRY_TAG = "did_connect";
		
        private string _fbid;
        private bool _didConnectToFB;
        /// <summary>
        /// When true, didConnectToFB reads as true whatever the stored flag is. This field itself
        /// is never written out.
        /// </summary>
        public bool shouldShowDidConnect;

        public FacebookData()
        {
            _fbid = NOT_CONNECTED_STRING;
            _didConnectToFB = false;
        }
        
        public string fbid
        {
            get { return _fbid; }
            set
            {
                _fbid = value;
                PlayerPreferencesWriter.SetString(getFieldKey(FACEBOOK_ID_ENTRY_TAG), _fbid);
                PlayerPreferencesWriter.Save();
            }
        }

        public bool didConnectToFB
        {
            get { return shouldShowDidConnect ? true : _didConnectToFB; }
            set
            {
                _didConnectToFB = value;
                // Written as 1 or 0 because the writer is given an int, not a bool.
                PlayerPreferencesWriter.SetInt(getFieldKey(FACEBOOK_DID_CONNECT_ENTRY_TAG), _didConnectToFB ? 1 : 0);
                PlayerPreferencesWriter.Save();
            }
        }

        /// <summary>
        /// load data from preferences.
        /// </summary>
        public void Load()
        {
            FacebookManager.instance.loadFacebookData(this);
        }

        
        /// <summary>
        /// Builds keys such as "FB_fbid" and "FB_did_connect" from the prefix and a tag.
        /// </summary>
        private string getFieldKey(string fieldName)
        {
            return string.Format("{0}_{1}", FACEBOOK_DATA_PREFIX, fieldName);
        }
    }
}
