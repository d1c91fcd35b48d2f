/*
 * Runs a timed lucky-call reward sequence: an intro animation with a looped sound, an answer step,
 * then a coin collect that can optionally share a link to Facebook first. Create instantiates the
 * prefab and injects the win, Screen and Player before Start runs. Start fills the texts, may
 * fetch the player's Facebook name and picture, wires the buttons and launches mainRoutine.
 * mainRoutine waits on m_PendingUserCollect, which onCollectClick sets either directly or after a
 * successful share. It then reports analytics, shoots coins, plays the collect animation and
 * closes the screen.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections;
using System;
using System.Collections.Generic;
namespace MelriRia
{
    [RequireComponent(typeof (Screen))]
    public class LuckyCallScreen : MonoBehaviour
    {
        public static readonly string EVENT_REPORT = "LUCKY_CALL_WIN";
        public static readonly string PREFAB_NAME = "LuckyCallScreen";

        #region Interface

        /// <summary>
        /// Awake has already run during Instantiate, but Start has not, so the values set here are
        /// in place when Start formats the win text and mainRoutine uses the Screen and Player.
        /// </summary>
        public static Screen Create(long win, string requestTag, Player player)
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab(PREFAB_NAME, requestTag);
            GameObject instance = Instantiate(prefab);

            LuckyCallScreen luckyCall = instance.GetComponent<LuckyCallScreen>();
            Screen screen = instance.GetComponent<Screen>();

            luckyCall.m_WinAmount = win;
            luckyCall.m_Screen = screen;
            luckyCall.m_Player = player;

            return screen;
        }

        #endregion

        #region components

        [SerializeField]
        private Animator m_Animator;

        [SerializeField]
        private GameObject m_UserPictureObject;

        [SerializeField]
        private tk2dUIItem m_AnswerBtn;

        [SerializeField]
        private tk2dUIItem m_CollectBtn;

        [SerializeField]
        private tk2dUIItem m_ShareCheckBoxBtn;

        [SerializeField]
        private tk2dSprite m_ShareCheckBoxToggleSprite;

        [SerializeField]
        private GameObject m_WinTextObject;

        [SerializeField]
        private GameObject m_NameTextObject;

        /// <summary>
        /// Serialized, but Awake overwrites it with the ITextComponent found on m_WinTextObject;
        /// m_NameText works the same way.
        /// </summary>
        [SerializeField]
        private ITextComponent m_WinText;

        [SerializeField]
        private ITextComponent m_NameText;

        #endregion

        [SerializeField]
        private AudioClip m_EventSound;

        [SerializeField]
        private Transform m_CoinShootTarget;

        private AudioSource m_BackgroundSoundSource;

        private long m_WinAmount;

        /// <summary>
        /// Polled every frame by mainRoutine; once it is true, the collect sequence runs.
        /// </summary>
        private bool m_PendingUserCollect;

        /// <summary>
        /// Defaults to true; the checkbox toggles it, and the checkbox sprite is shown only while
        /// it is true.
        /// </summary>
        [SerializeField]
        private bool m_ShouldShareToFacebook = true;

        private Screen m_Screen;
        private Player m_Player;

        /// <summary>
        /// True only after a share returns with neither a cancel nor an error; it is reported as
        /// did_share.
        /// </summary>
        private bool didShare;
        /// <summary>
        /// Hides the animator until mainRoutine starts it, and keeps the collect button disabled
        /// until the routine reaches the collect step.
        /// </summary>
        void Awake()
        {
            m_Animator.gameObject.SetActive(false);
            m_WinText = m_WinTextObject.GetComponent<ITextComponent>();
            m_NameText = m_NameTextObject.GetComponent<ITextComponent>();

            m_CollectBtn.enabled = false;
        }

        // Use this for initialization
        void Start()
        {
            m_WinText.text = Tools.getNumericFormatString(m_WinAmount);
            // A placeholder name, replaced by getFacebookDetails when the Graph request succeeds.
            m_NameText.text = "Panda Player";

            if (FacebookManager.instance.isLoggedIn())
            {
                getFacebookDetails();
            }

            m_CollectBtn.OnClick += onCollectClick;
            m_ShareCheckBoxBtn.OnClick += onShareCheckBoxToggle;
            StartCoroutine(mainRoutine());

            m_ShareCheckBoxToggleSprite.gameObject.SetActive(m_ShouldShareToFacebook);
        }

        /// <summary>
        /// Sends two Graph requests at once, one for the name and one for the picture. Each
        /// callback sets its own flag and calls onComplete only if the other flag is already set.
        /// Start passes no callback, so here only the name text and the picture texture change.
        /// </summary>
        private void getFacebookDetails(Action onComplete = null)
        {
            bool gotName = false;
            bool gotPicture = false;
            FB.API("/me?fields=name", HttpMethod.GET,
                delegate (IGraphResult _result)
                {
                    gotName = true;
                    if (_result.Error == null)
                    {
                        m_NameText.text = _result.ResultDictionary["name"].ToString();
                    }

                    if (gotPicture && onComplete != null)
                    {
                        onComplete();
                    }
                });

            FB.API("/me/picture?type=square&type=normal&redirect=0", HttpMethod.GET,
                delegate (IGraphResult _result)
                {
                    gotPicture = true;

                    if (_result.Error == null)
                    {
                        var requestObject = new System.Object();
                        // Expects the picture response to hold a string-keyed dictionary under
                        // "data" that contains "url".
                        string url = ((IDictionary<string, object>)((IDictionary<string, object>)_result.ResultDictionary["data"]))["url"].ToString();
                        // The loaded texture becomes _MainTex on the picture object's renderer
                        // material; the failure callback only checks for onComplete.
                        CachingManager.instance.LoadImageFromCacheOrWeb(url, requestObject, delegate (Texture2D _tex, System.Object _sender)
                        {
                            m_UserPictureObject.GetComponent<Renderer>().material.SetTexture("_MainTex", _tex);

                            if (gotName && onComplete != null)
                            {
                                onComplete();
                            }
                        }, delegate (System.Object _obj)
                        {
                            if (gotName && onComplete != null)
                            {
                                onComplete();
                            }
                        });
                    }

                });
        }

        void onShareCheckBoxToggle()
        {
            m_ShouldShareToFacebook = !m_ShouldShareToFacebook;
            m_ShareCheckBoxToggleSprite.gameObject.SetActive(m_ShouldShareToFacebook);
        }

        /// <summary>
        /// Builds a share link that carries the win amount as a query parameter, and hands the
        /// share result to callback.
        /// </summary>
        void facebookShareFeed(FacebookDelegate<IShareResult> callback)
        {
            string url = "https://game.example/facebook/og.php?type=luckycall" + "&win=" + m_WinAmount;
            FB.ShareLink(
                new Uri(url),
                callback: callback
             );

        }

        /// <summary>
        /// When sharing is on, the checkbox is switched off first. If a cancelled or failed share
        /// re-enables the button, the next click therefore collects without sharing.
        /// </summary>
        private void onCollectClick()
        {
            if (m_ShouldShareToFacebook)
            {
                onShareCheckBoxToggle();

                if (FacebookManager.instance.isLoggedIn())
                {
                    facebookShareFeed(delegate (IShareResult _result)
                    {
                        if (_result.Cancelled || _result.Error != null)
                        {
                            m_CollectBtn.enabled = true;
                        }
                        else
                        {
                            // Only a share that is neither cancelled nor failed allows the collect
                            // sequence to continue.
                            m_PendingUserCollect = true;
                            didShare = true;
                        }
                    });
                }
                else
                {
                    // Not logged in: log in first, then share. A failed login only re-enables the
                    // button, and sharing is now off.
                    FacebookManager.instance.login(m_Player, delegate
                     {
                         m_CollectBtn.gameObject.SetActive(true);
                         facebookShareFeed(delegate (IShareResult _result)
                         {
                             if (_result.Cancelled || _result.Error != null)
                             {
                                 m_CollectBtn.enabled = true;
                             }
                             else
                             {
                                 m_PendingUserCollect = true;
                                 didShare = true;
                             }
                         });
                     },
                     delegate (global::Facebook.Unity.IResult result)
                     {
                         m_CollectBtn.enabled = true;
                     },
                     true);
                }
            }
            else
            {
                // Sharing is switched off, so the collect sequence can proceed at once.
                m_PendingUserCollect = true;
            }

        }

        #region IEnumerators

        /// <summary>
        /// Waits for the end of the frame so ReadPixels reads the finished render. It then copies
        /// the full screen into a new RGB24 texture with mipmaps and passes it to onEnd.
        /// </summary>
        IEnumerator takeScreenShotRoutine(Action<Texture2D> onEnd)
        {
            yield return new WaitForEndOfFrame();
            Texture2D screenTexture = new Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height, TextureFormat.RGB24, true);
            screenTexture.ReadPixels(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), 0, 0);
            screenTexture.Apply();

            onEnd(screenTexture);
        }

        IEnumerator wait(float seconds, Action then)
        {
            yield return new WaitForSeconds(seconds);
            then();
        }

        /// <summary>
        /// Timing: the intro runs 7.5 s, the answer window up to 5 s, then a 6 s animation. The
        /// collect button is enabled 13.5 to 18.5 s after the routine starts, depending on how soon
        /// the answer comes.
        /// </summary>
        IEnumerator mainRoutine()
        {
            m_Animator.gameObject.SetActive(true);
            SoundManager.sharedManager().stopSpinSound();
            m_BackgroundSoundSource = SoundManager.sharedManager().PlayEffectLooped(m_EventSound);
            yield return new WaitForSeconds(7.5f);
            bool waitUserClick = true;
            m_AnswerBtn.OnClick += delegate
            {
                waitUserClick = false;
            };
            // The timer starts after the answer handler is attached, so whichever comes first, the
            // tap or five seconds, ends the wait.
            StartCoroutine(wait(5f, delegate
            {
                waitUserClick = false;
            }));
            while (waitUserClick)
            {
                yield return null;
            }

            m_AnswerBtn.gameObject.SetActive(false);
            m_Animator.SetTrigger("UserClick");
            yield return new WaitForSeconds(6f);
            m_CollectBtn.enabled = true;
            while (!m_PendingUserCollect)
            {
                yield return null;
            }
            // bool.ToString gives "True" or "False" for did_share.
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(EVENT_REPORT, new Dictionary<string, string>()
                {
                    {"coin_reward", m_WinAmount.ToString()},
                    {"did_share", didShare.ToString()}
                });
            Tools.ShootCoinsAt(m_CollectBtn.transform.position, m_CoinShootTarget.position, 2f, 10, this);
            m_Animator.SetTrigger("UserCollect");
            yield return new WaitForSeconds(2f);
            m_Screen.Close();
        }
        #endregion

        private void onAnswerClick()
        {
            
        }

        /// <summary>
        /// Stops the looped event sound and resumes the spin sound, whether or not the routine
        /// reached m_Screen.Close.
        /// </summary>
        private void OnDestroy()
        {
            SoundManager.sharedManager().StopEffectLooped(m_BackgroundSoundSource);
            SoundManager.sharedManager().playSpinSound();
        }
    }
}
