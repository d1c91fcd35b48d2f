/*
 * Shows one bullet sprite per page of the sibling SwipeAnimationComponent and fills in the bullet
 * for the page on screen. Awake subscribes to the component's two events. A content change
 * destroys the old bullets, builds a fresh row centred on this object and fills in the first one.
 * Each later swipe empties the filled bullet and fills the one at the new index.
 * m_CurrentActiveIndex is the state that both handlers share.
 */
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia
{
    [RequireComponent(typeof(SwipeAnimationComponent))]
    public class PandaNewsStandBulletion : MonoBehaviour
    {
        private int m_CurrentActiveIndex = 0;
        [SerializeField] private tk2dSprite m_BulletSprite;

        private List<tk2dSprite> m_BulletSprites = new List<tk2dSprite>();
        private SwipeAnimationComponent m_swipeContent;

        private void Awake()
        {
            m_swipeContent = GetComponent<SwipeAnimationComponent>();
            m_swipeContent.OnSwipe += onSwipe;
            m_swipeContent.OnContentChanged += onContentChanged;
        }
        
        /// <summary>
        /// The index is used directly as a list position, so it must lie within the bullets built
        /// by the last content change.
        /// </summary>
        private void onSwipe(int index)
        {
            if (m_BulletSprites.Count > 0)
            {
                m_BulletSprites[m_CurrentActiveIndex].SetSprite("sn_panda_lobby_promo_frame_empty-bullet");
                m_CurrentActiveIndex = index;
                m_BulletSprites[m_CurrentActiveIndex].SetSprite("sn_panda_lobby_promo_frame_full-bullet");
            }
        }

        private void onContentChanged(int count)
        {
            // The first bullet is filled after the rebuild, so the index goes back to page zero.
            m_CurrentActiveIndex = 0;
            for (int i = 0; i < m_BulletSprites.Count; i++)
            {
                Destroy(m_BulletSprites[i].gameObject);
            }
            m_BulletSprites.Clear();

            if (count > 0)
            { 
                // For count 3, deltaX is 65 and the Lerp gives -10.83, 10.83 and 32.5 for i = 0,
                // 1, 2. After the -11 shift these become about -21.8, -0.2 and 21.5, which are
                // roughly 22 units apart and centred on zero.
                int deltaX = 22 * count - 1;
                for (int i = 0; i < count; i++)
                {
                    // The serialized sprite serves as a template, and each copy is switched active
                    // after it is placed.
                    tk2dSprite bulletSprite = Instantiate(m_BulletSprite);
                    
                    bulletSprite.transform.SetParent(transform, false);
                    var translation = Mathf.Lerp(-deltaX*.5f, deltaX*.5f, (i+1) / (float)count) - 11f;

                    bulletSprite.transform.Translate(translation, 0, 0);
                    bulletSprite.gameObject.SetActive(true);

                    m_BulletSprites.Add(bulletSprite);
                }
                m_BulletSprites[m_CurrentActiveIndex].SetSprite("sn_panda_lobby_promo_frame_full-bullet");
            }
        }
    }
}
