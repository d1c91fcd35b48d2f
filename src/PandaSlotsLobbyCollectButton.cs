using System;
using UnityEngine;
using TMPro;
using MelriRia;

/// <summary>
/// Drives a timed collect button. Display is called with the current availability. It switches
/// between the ready look, with particles and collect text, and the countdown look, with timer
/// text. previousState makes the sprite swap in onStateChange happen only on certain transitions.
/// Pressing the button plays effects and a gong, shakes the button for 0.75 seconds, and calls
/// OnCollectPress only after the shake tween finishes.
/// </summary>
public class PandaSlotsLobbyCollectButton : MonoBehaviour 
{
    public tk2dUIItem button;
    public TextMeshPro timeText;
    public tk2dSprite buttonGraphic;
    public GameObject collectSprite;
    public Action OnCollectPress;
    public ParticleSystem onCollectSystem;
    public ParticleSystem onCollectReadySystem;
    
    //Mushroom Forest correction for new tier button designs
    public GameObject collectTextObject;
    public GameObject timerObject;
    public AudioClip gongSound;
    public string CollectSprite;
    public string CollectedSprite;
   

    private tk2dSprite collectTk2dSprite;

    /// <summary>
    /// previousState starts uninitialised, so the first Display(true) counts as a transition and
    /// sets the collect sprite.
    /// </summary>
    private static readonly int UNINITIALIZED_STATE = 0;
    private int previousState = UNINITIALIZED_STATE;
    private static readonly int CAN_COLLECT_STATE = 1;
    private static readonly int TIMER_STATE = 2;
    
	void Awake () 
    {
        button.OnDown += onCollect;
        collectTk2dSprite = collectSprite.GetComponent<tk2dSprite>();
	}

    void Start()
    {}
    
    private void onCollect()
    {
        onCollectReadySystem.Stop();
        onCollectSystem.Play();

        var myConfig = new GoTweenConfig();
        // Shakes the button's position by up to 7.5 units on x and y.
        myConfig.addTweenProperty(new ShakeTweenProperty(new Vector3(7.5f, 7.5f, 0), GoShakeType.Position, 1, true));
        GoTween myTween = new GoTween(gameObject.transform, 0.75f, myConfig,
                                tween => OnCollectPress());
        
        SoundManager.sharedManager().playEffect(gongSound);
        Go.addTween(myTween);
    }
    public void Display(bool canCollect, string newTimeString)
    {
        // There are three sprite-swap transitions: ready to not ready, uninitialised to ready, and
        // timer to ready. A first call of Display(false) skips the swap, but the else branch below
        // still sets the collected sprite.
        if ((previousState == CAN_COLLECT_STATE && !canCollect)
         || (previousState == UNINITIALIZED_STATE && canCollect)
         || (previousState == TIMER_STATE && canCollect))
        {
            onStateChange(canCollect);
        }
        
        if(canCollect == true)
        {
            if (false == onCollectReadySystem.isPlaying)
            {
                onCollectReadySystem.Play();
            }
            
            //Mushroom Forest correction for new tier button designs
            timerObject.SetActive(false);
            collectTextObject.SetActive(true);

            previousState = CAN_COLLECT_STATE;

            // The button's own GameObject is activated only on the ready path. The timer path
            // never deactivates it.
            this.gameObject.SetActive(true);
            collectSprite.SetActive(true);
        }
        else
        {
            onCollectReadySystem.Stop();
            previousState = TIMER_STATE;

            timerObject.SetActive(true);
            collectTextObject.SetActive(false);
            timeText.text = newTimeString;
            // The collected sprite is set on every timer update, not only on transitions.
            collectTk2dSprite.SetSprite(CollectedSprite);
        }
    }
    
    private void onStateChange(bool canCollect)
    {
        if (canCollect == true)
        {
            collectTk2dSprite.SetSprite(CollectSprite);
        }
        else
        {
            collectTk2dSprite.SetSprite(CollectedSprite);
        }
    }

    public void setEnabled(bool isEnabled)
    {
        button.enabled = isEnabled;
    }
    
    void Update () 
    {}
}
