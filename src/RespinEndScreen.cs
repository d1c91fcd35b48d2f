/*
 * Counts a respin win up, then lets either button close the screen. Start launches the tiger loop
 * and a 5.4 s timer. runScreenAnimation, called from outside, waits 1 s, moves the amount text,
 * counts winAmountProperty up over 4 s and arms both buttons to skip. After the first tap
 * completes the count, or once the timer ends, both buttons switch to closing the screen and
 * calling onWinClose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelriRia;

[RequireComponent(typeof(MelriRia.Screen))]
public class RespinEndScreen : MonoBehaviour
{
    private const string WIN_AMOUNT_PROPERTY = "winAmountProperty";

    public tk2dUIItem m_CloseButton;
    public tk2dUIItem m_CollectButton;
    public TMPro.TextMeshPro winAmountText;
    public Transform transformToMoveWinAmountTo;
    public AudioClip winClip;
    public GameObject tigerAnimationObject;

    private GoTweenChain chain;
    private bool wasAnimationSkipped = false;
    private long winAmountToTweenTo = 0;
    private MelriRia.Screen screen;

    public System.Action onWinClose;

    void Start()
    {
        StartCoroutine(runTigerAnimation(4));
        screen = GetComponent<MelriRia.Screen>();
        StartCoroutine(delayExitFromScreen());
        winAmountToTweenTo = 0;
    }

    private void onCloseButtonClick()
    {
        // Removing itself first keeps a second tap from closing twice.
        m_CloseButton.OnClick -= onCloseButtonClick;
        m_CollectButton.OnClick -= onCloseButtonClick;

        screen.Close(delegate ()
        {
            if (onWinClose != null)
            {
                onWinClose();
            }
        });
    }

    private IEnumerator delayExitFromScreen()
    {
        // 5.4 s equals runWinAmountAnimation's 1 s wait, 0.4 s move and 4 s count. The skip flag
        // stops the close handlers being added a second time after a skip has already added them.
        yield return new WaitForSeconds(5.4f);
        if (!wasAnimationSkipped)
        {
            fixOnClickEventsForScreenClose();
        }
    }

    public void runScreenAnimation(long winAmount)
    {
        StartCoroutine(runWinAmountAnimation(winAmount));
    }

    public long winAmountProperty
    {
        get
        {
            return winAmountToTweenTo;
        }
        set
        {
            winAmountToTweenTo = value;
            string formatedString = Tools.getNumericFormatString(winAmountToTweenTo);
            winAmountText.text = formatedString;
        }
    }

    private IEnumerator runWinAmountAnimation(long winAmount)
    {
        SoundManager.sharedManager().stopSpinSound(1);

        yield return new WaitForSeconds(1f);

        SoundManager.sharedManager().playEffect(winClip);

        chain = new GoTweenChain();

        GoTween moveDownTween = winAmountText.transform.positionTo(0.4f, transformToMoveWinAmountTo.position, false);

        GoTweenConfig config = new GoTweenConfig();
        // Tweens winAmountProperty by name from its current value (0 after Start) to winAmount, so
        // each step rewrites the formatted text.
        LongTweenProperty tweenProp = new LongTweenProperty(WIN_AMOUNT_PROPERTY, winAmount, false);
        config.addTweenProperty(tweenProp);
        GoTween tweenWinAmountUp = new GoTween(this, 4f, config, (AbstractGoTween tweenRef) =>
        {
        });

        chain.append(moveDownTween);
        chain.append(tweenWinAmountUp);
        chain.play();

        m_CloseButton.OnClick += onFirstCloseClickSkip;
        m_CollectButton.OnClick += onFirstCloseClickSkip;
    }

    private void onFirstCloseClickSkip()
    {
        // Completing the chain jumps it to its end, so the full amount shows at the target
        // position.
        chain.complete();
        wasAnimationSkipped = true;
        fixOnClickEventsForScreenClose();
    }

    private void fixOnClickEventsForScreenClose()
    {
        m_CloseButton.OnClick -= onFirstCloseClickSkip;
        m_CollectButton.OnClick -= onFirstCloseClickSkip;

        m_CloseButton.OnClick += onCloseButtonClick;
        m_CollectButton.OnClick += onCloseButtonClick;
    }
    
    private IEnumerator runTigerAnimation(int iterations)
    {
        yield return new WaitForSeconds(0.5f);

        tk2dSpriteAnimator animator = tigerAnimationObject.GetComponent<tk2dSpriteAnimator>();

        // Replays the tiger animation once per second, after a 0.5 s delay.
        for (int i = 0; i < iterations; ++i)
        {
            animator.Play();
            yield return new WaitForSeconds(1f);
        }        
    }

}
