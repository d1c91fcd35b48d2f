/*
 * Cycles through a set of child pages like a carousel, sliding one page out and the next in with
 * GoKit tweens. A coroutine advances one page after each display interval. Swipe events from an
 * ISwipeDetection on the same object move forward or back and restart that coroutine. m_IsAnimated
 * blocks a new slide while one is running, and each page's ISwipeableAnimationObject can hold the
 * carousel on that page through canBeSkipped.
 */
using System.Collections;
using System;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
public class SwipeAnimationComponent : MonoBehaviour
{
    public GameObject[] m_SwipePages;
    public float m_SWIPE_DURATION;
    public float m_PAGE_DISPALY_DURATION;
    /// <summary>
    /// The sign set in the Inspector picks the automatic slide direction in Awake, which then keeps
    /// only the magnitude.
    /// </summary>
    public float m_SWIPE_OFFSET;
    int m_CurrentPage;

    /// <summary>
    /// True from the start of a slide until its completion callback, which blocks overlapping
    /// slides.
    /// </summary>
    bool m_IsAnimated;
    bool m_IsSlideRunning;
    SwipeDirection m_SwipeDirection;
    /// <summary>
    /// The iterator is kept so StartAnimating can resume it instead of building a new one.
    /// </summary>
    IEnumerator m_SlideAnimation;

    private ISwipeableAnimationObject[] m_swipeableAnimationObjects;

    private AbstractGoTween m_CurrentTween;


    public event Action<int> OnSwipe;
    public event Action<int> OnContentChanged;

    /// <summary>
    /// Waits one display interval, then slides to the next index modulo the page count; with 3
    /// pages, index 2 wraps to 0. A single page, or a page that can't be skipped, just waits
    /// another interval.
    /// </summary>
    IEnumerator slideAnimation()
    {
        while (true)
        {
            yield return new WaitForSeconds(m_PAGE_DISPALY_DURATION);
            var canBeSkipped = m_swipeableAnimationObjects[m_CurrentPage].canBeSkipped();
            
            if (!m_IsAnimated && m_SwipePages.Length > 1 && canBeSkipped)
            {
                m_IsAnimated = true;
                int nextPage = (m_CurrentPage + 1) % m_SwipePages.Length;
                swipeAnimation(m_SwipeDirection, nextPage, () =>
                {
                    m_SwipePages[m_CurrentPage].SetActive(false);
                    m_CurrentPage = nextPage;
                    m_IsAnimated = false;

                    if (OnSwipe != null)
                    {
                        OnSwipe(m_CurrentPage);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Goes to the previous page, wrapping from 0 to the last. The auto-slide loop is stopped
    /// during the slide and restarted fresh in the completion callback, so a full display interval
    /// follows a manual swipe.
    /// </summary>
    public void OnSwipeLeft()
    {
        var canBeSkipped = m_swipeableAnimationObjects[m_CurrentPage].canBeSkipped();

        if (!m_IsAnimated && m_SwipePages.Length > 1 && canBeSkipped)
        {
            m_IsAnimated = true;
            
            int nextPage = 0;
            if (m_CurrentPage > 0)
            {
                nextPage = m_CurrentPage - 1;
            }
            else
            {
                nextPage = m_SwipePages.Length - 1;
            }
			
            StopCoroutine(m_SlideAnimation);
			
            swipeAnimation(SwipeDirection.Right, nextPage, () =>
            {
                m_SwipePages[m_CurrentPage].SetActive(false);
                m_CurrentPage = nextPage;
                m_IsAnimated = false;

                m_SlideAnimation = slideAnimation();
                StartCoroutine(m_SlideAnimation);


                if (OnSwipe != null)
                {
                    OnSwipe(m_CurrentPage);
                }
            });
        }
    }
    public void OnSwipeRight()
    {
        var canBeSkipped = m_swipeableAnimationObjects[m_CurrentPage].canBeSkipped();

        if (!m_IsAnimated && m_SwipePages.Length > 1 && canBeSkipped)
        {
            m_IsAnimated = true;
            // Goes to the next page, wrapping from the last to 0.
            int nextPage = (m_CurrentPage + 1) % m_SwipePages.Length;
			
            StopCoroutine(m_SlideAnimation);
			
            swipeAnimation(SwipeDirection.Left, nextPage, () =>
            {
                m_SwipePages[m_CurrentPage].SetActive(false);
                m_CurrentPage = nextPage;
                m_IsAnimated = false;

                m_SlideAnimation = slideAnimation();
                StartCoroutine(m_SlideAnimation);
                if (OnSwipe != null)
                {
                    OnSwipe(m_CurrentPage);
                }
            });
        }
    }

    /// <summary>
    /// Places the next page one offset beside the current page, then tweens both by the same offset
    /// at once, so the next page ends where the current one was. With offset 800 and direction Left
    /// (sign -1): the current page is at x=0, the next is placed at 800, then the current moves to
    /// -800 and the next to 0. The old page is hidden by the caller's onComplete.
    /// </summary>
    private void swipeAnimation(SwipeDirection swipeDirection, int nextPage, Action onComplete)
    {
        int sign;
        if (swipeDirection == SwipeDirection.Right)
        {
            sign = 1;
        }
        else
        {
            sign = -1;
        }

        m_SwipePages[nextPage].SetActive(true);
        m_SwipePages[nextPage].transform.localPosition = m_SwipePages[m_CurrentPage].transform.localPosition - new Vector3(sign * m_SWIPE_OFFSET, 0, 0);

        // tween both pages with GoKit
        Vector3 currentPos = new Vector3(m_SwipePages[m_CurrentPage].transform.localPosition.x + sign * m_SWIPE_OFFSET,
                                         m_SwipePages[m_CurrentPage].transform.localPosition.y,
                                         m_SwipePages[m_CurrentPage].transform.localPosition.z);

        Vector3 newPos = new Vector3(m_SwipePages[nextPage].transform.localPosition.x + sign * m_SWIPE_OFFSET,
                                     m_SwipePages[nextPage].transform.localPosition.y,
                                     m_SwipePages[nextPage].transform.localPosition.z);

        var currentTween = m_SwipePages[m_CurrentPage].transform.localPositionTo(m_SWIPE_DURATION, currentPos);
        var newTween = m_SwipePages[nextPage].transform.localPositionTo(m_SWIPE_DURATION, newPos);

        GoTweenFlow flow = new GoTweenFlow();
        flow.insert(0.0f, currentTween);
        flow.insert(0.0f, newTween);

        flow.setOnCompleteHandler((t) =>
        {
            onComplete();
        });

        m_CurrentTween = flow;

        flow.play();


    }

    void Start()
    {
    }

    /// <summary>
    /// Hooks up swipe events and loads the Inspector pages, then turns the offset's sign into
    /// m_SwipeDirection: positive means Left, anything else means Right.
    /// </summary>
    void Awake()
    {
        ISwipeDetection swipeDetection = GetComponent<ISwipeDetection>();
        swipeDetection.OnSwipeLeft += OnSwipeLeft;
        swipeDetection.OnSwipeRight += OnSwipeRight;

        if (m_SwipePages != null && m_SwipePages.Length >= 0)
        {
            setContent(m_SwipePages);
        }

        if (m_SWIPE_OFFSET > 0)
        {
            m_SwipeDirection = SwipeDirection.Left;
        }
        else
        {
            m_SwipeDirection = SwipeDirection.Right;
        }
        m_SWIPE_OFFSET = Mathf.Abs(m_SWIPE_OFFSET);
        m_CurrentPage = 0;
    }

    /// <summary>
    /// Parents each page under this object without keeping world position, caches its
    /// ISwipeableAnimationObject and shows only the first page. m_SlideAnimation is cleared so a
    /// fresh loop starts. Animation starts here only if the object is active; otherwise OnEnable
    /// starts it.
    /// </summary>
    public void setContent(GameObject[] contents)
    {
        StopAnimation();
        m_SlideAnimation = null;
        m_CurrentPage = 0;

        m_SwipePages = contents;
        m_swipeableAnimationObjects = new ISwipeableAnimationObject[contents.Length];

        for (int i = 0; i < m_SwipePages.Length; i++)
        {
            m_SwipePages[i].transform.SetParent(transform, false);
            m_swipeableAnimationObjects[i] = (ISwipeableAnimationObject)m_SwipePages[i].GetComponent(typeof(ISwipeableAnimationObject));
            if (i > 0)
            {
                m_SwipePages[i].SetActive(false);
            }
            else
            {
                m_SwipePages[i].SetActive(true);
            }
        }

        if (gameObject.activeInHierarchy)
        {
            StartAnimating();
        }

        if (OnContentChanged != null)
        {
            OnContentChanged(contents.Length);
        }
    }

    /// <summary>
    /// Destroys the page objects and reports a content count of zero.
    /// </summary>
    public void clearContent()
    {
        foreach (GameObject page in m_SwipePages)
        {
            Destroy(page);
        }

        if (OnContentChanged != null)
        {
            OnContentChanged(0);
        }
    }

    void OnEnable()
    {
        StartAnimating();
    }
    void OnDisable()
    {
        StopAnimation();
    }

    /// <summary>
    /// Sends any running tween to its end and stops every coroutine on this component, including
    /// the slide loop.
    /// </summary>
    private void StopAnimation()
    {
        if (m_CurrentTween != null)
        {
            m_CurrentTween.complete();
        }
        StopAllCoroutines();
        m_IsSlideRunning = false;
    }

    private void StartAnimating()
    {
        // The m_IsSlideRunning check prevents a second slide loop from starting.
        if (m_SwipePages != null && m_SwipePages.Length > 0 && !m_IsSlideRunning)
        {
            if (m_SlideAnimation == null)
            {
                m_SlideAnimation = slideAnimation();
            }

            StartCoroutine(m_SlideAnimation);
            m_IsSlideRunning = true;
        }
    }
}
}
