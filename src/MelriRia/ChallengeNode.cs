/*
 * A clickable tk2d node for a group of challenges on the trail map. Create records the progress
 * value and shows it, and SetChallengeActiveImmediate switches between shown-with-medals and
 * locked. Both paths go through initState, which sets the bubble, text and medal sprites from one
 * state number and stores it in m_State. GetActiveChallengeId later uses m_State as an index.
 * Awake has to run before any of these, because initState uses m_UI and m_ChallengeText. Clicks go
 * to the single handler set by OnClick or SetOnChallengeUserClick.
 */
using UnityEngine;
using System;

namespace MelriRia
{
    [RequireComponent (typeof (tk2dUIItem))]
    public class ChallengeNode : MonoBehaviour, IChallengeNode {
        
    	[Header("Challenge ID this node links to: ")]
        public string[] challengeIds;
        [Header("Challenges required to be completed: ")]
        public string[] requiredChallengeIds;
        [Header("Sprites:")]
        public tk2dSprite m_BubbleSpriteObject;
        public tk2dSprite m_GoldSpriteObject;
        public tk2dSprite m_SilverSpriteObject;
        public tk2dSprite m_BronzeSpriteObject;
        [Header("Texture Collection")]
        public tk2dSpriteCollectionData m_SpriteCollectionData;
        [Space(10)]
        public GameObject m_ChallengeTextObject;
        public string nodeTitle = "?";
        ITextComponent m_ChallengeText;

        Action<IChallengeNode> m_OnClick;
        bool m_ChallengeActive = false;
        int m_Progress;

        tk2dUIItem m_UI;
        int m_State;

    	public bool IsActive { get { return m_ChallengeActive; } }

        private GameObject gameObject { get {return gameObject;} }

        /// <summary>
        /// The explicit interface member gives IChallengeNode callers the component's GameObject
        /// through base.gameObject.
        /// </summary>
        GameObject IChallengeNode.gameObject { get { return base.gameObject; } }

        public Action<IChallengeNode> OnClick { set { m_OnClick = value; } }

        void Awake(){
            // When no text object is assigned, m_ChallengeText is left null.
            m_ChallengeText = m_ChallengeTextObject == null ? null : m_ChallengeTextObject.GetComponent<ITextComponent> ();
            m_UI = GetComponent<tk2dUIItem> ();
            // The subscription is made once here. onClick calls m_OnClick directly, so a handler
            // must be set before the first click.
            m_UI.OnClick += onClick;
        }

    	void Start () {
    	
    	}

        void Update () {
    	
    	}

        private void setChallengeActive () {
            m_ChallengeActive = true;
            m_UI.enabled = true;

            // The stored progress selects the medals; a negative value still shows the node unlocked with none.
            initState (true, Math.Max (m_Progress, 0));
        }
    	
        public string GetNodeTitle () {
    		return nodeTitle;
    	}

        private void setChallengeDisabled () {
            m_ChallengeActive = false;
            m_UI.enabled = false;

            // A state of -1 sends initState into its locked branch.
            initState (false, -1);
        }

        public void Create (string challenge_title, int challenge_progress) {
            // The progress is kept so a later setChallengeActive can show it again. A negative
            // progress shows the node locked.
            m_Progress = challenge_progress;

            initState (true, challenge_progress);
        }

        public void SetChallengeActiveImmediate (bool active) {
            if (active)
                setChallengeActive ();
            else
                setChallengeDisabled ();
        }

        /// <summary>
        /// The sign of state picks the branch. A value of 0 or more forces the node active and
        /// clickable, and a negative value makes it inactive and unclickable. In the shown branch,
        /// higher states move more medal sprites from id 11 to their own ids. State 3 sets gold 9,
        /// silver 10 and bronze 8. State 2 sets silver and bronze. State 1 sets bronze only. State
        /// 0, or any value above 3, leaves all three at 11.
        /// </summary>
        private void initState (bool active, int state) {
            m_State = state;
            if (state >= 0){
                m_ChallengeActive = true;
                m_UI.enabled = true;

                m_GoldSpriteObject.gameObject.SetActive(true);
                m_SilverSpriteObject.gameObject.SetActive(true);
                m_BronzeSpriteObject.gameObject.SetActive(true);
                m_ChallengeTextObject.SetActive(true);
                m_BubbleSpriteObject.SetSprite (7);
                m_ChallengeText.text = nodeTitle;
                switch (state){
                    case 3:
                        m_GoldSpriteObject.SetSprite(9);
                        m_SilverSpriteObject.SetSprite(10);
                        m_BronzeSpriteObject.SetSprite (8);         
                    break;
                    case 2:
                        m_GoldSpriteObject.SetSprite(11);
                        m_SilverSpriteObject.SetSprite(10);
                        m_BronzeSpriteObject.SetSprite (8); 
                    break;
                    case 1:
                        m_GoldSpriteObject.SetSprite(11);
                        m_SilverSpriteObject.SetSprite(11);
                        m_BronzeSpriteObject.SetSprite (8); 
                    break;
                    default:
                        m_GoldSpriteObject.SetSprite(11);
                        m_SilverSpriteObject.SetSprite(11);
                        m_BronzeSpriteObject.SetSprite (11); 
                    break;
                }
            }else{
                m_ChallengeActive = false;
                m_UI.enabled = false;

                // In the locked branch the title text and the three medal objects are hidden, and
                // the bubble changes to sprite 5.
                m_BubbleSpriteObject.SetSprite (5);
                m_ChallengeTextObject.SetActive(false);

                m_GoldSpriteObject.gameObject.SetActive(false);
                m_SilverSpriteObject.gameObject.SetActive(false);
                m_BronzeSpriteObject.gameObject.SetActive(false);
            }
        }

        public void SetChallengeActiveAnimation (bool active, Action onComplete) {
            
        }
        
        public void SetOnChallengeUserClick (Action<IChallengeNode> action) {
            // Replaces any earlier handler instead of adding to it, just as the OnClick setter
            // does.
            m_OnClick = action;
        }

        private void onClick () {
            m_OnClick (this);
        }

        public string[] GetChallengeIds () {
            return challengeIds;
        }

        public string[] GetRequiredChallengeIds () {
            return requiredChallengeIds;
        }

        public string GetActiveChallengeId () {
            // m_State is used as the index. For example, state 2 returns challengeIds[2], so the
            // array needs an entry for each state the node shows.
            return challengeIds [m_State];
        }

        public bool IsChallengeActive () {
            return m_ChallengeActive;
        }

    }
}
