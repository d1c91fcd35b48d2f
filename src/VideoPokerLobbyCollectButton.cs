/*
 * Shows a lobby collect button in one of two looks: collect text while collecting is possible, or
 * a countdown text with the collected sprite otherwise. Callers pass the current state and time
 * string to Display. onStateChange swaps the coin and sprite only on a change into or out of
 * collecting. Pressing the button down calls OnCollectPress.
 */
using UnityEngine;
using System;
using TMPro;

public class VideoPokerLobbyCollectButton : MonoBehaviour
{
    public tk2dUIItem button;
    public TextMeshPro timeText;
    public tk2dSprite buttonGraphic;
    public GameObject collectSprite;
    public Action OnCollectPress;
    public GameObject collectTextObject;
    public GameObject timerObject;
    public string CollectSprite;
    public string CollectedSprite;
    tk2dSprite collectTk2dSprite;

    static readonly int UNINITIALIZED_STATE = 0;
    static readonly int CAN_COLLECT_STATE = 1;
    static readonly int TIMER_STATE = 2;
    public GameObject m_coin;

    /// <summary>
    /// Starts as UNINITIALIZED, so a first call with canCollect true still shows the coin. A first
    /// call with false skips onStateChange and leaves m_coin as it was.
    /// </summary>
    int previousState = UNINITIALIZED_STATE;

    private void Awake()
    {
        button.OnDown += OnCollect;
        collectTk2dSprite = collectSprite.GetComponent<tk2dSprite>();
    }

    void Start()
    {
    }

    void OnCollect()
    {
        // OnCollectPress must be assigned before the button can be pressed, because it is invoked
        // without a null check.
        OnCollectPress();
    }

    private void OnDestroy()
    {
        button.OnDown -= OnCollect;
    }

    public void Display(bool canCollect, string newTimeString)
    {
        if ((previousState == CAN_COLLECT_STATE && false == canCollect) || (previousState == UNINITIALIZED_STATE 
            && canCollect) || (previousState == TIMER_STATE && canCollect))
        {
            onStateChange(canCollect);
        }

        if (canCollect)
        {
            timerObject.SetActive(false);
            collectTextObject.SetActive(true);
            previousState = CAN_COLLECT_STATE;
            // Only this branch activates this object and collectSprite. The timer branch leaves
            // their active state unchanged.
            this.gameObject.SetActive(true);
            collectSprite.SetActive(true);
        }
        else
        {
            previousState = TIMER_STATE;
            timerObject.SetActive(true);
            collectTextObject.SetActive(false);
            timeText.text = newTimeString;
            collectTk2dSprite.SetSprite(CollectedSprite);
        }
    }

    private void onStateChange(bool canCollect)
    {
        if (canCollect)
        {
            m_coin.SetActive(true);
            collectTk2dSprite.SetSprite(CollectSprite);
        }
        else
        {
            m_coin.SetActive(false);
            collectTk2dSprite.SetSprite(CollectedSprite);
        }
    }

    public void setEnabled(bool isEnabled)
    {
        button.enabled = isEnabled;
    }
}
