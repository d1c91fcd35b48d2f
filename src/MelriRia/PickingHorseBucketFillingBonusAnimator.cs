/*
 * Animates a bucket-filling selection bonus. init activates every item but disables its component,
 * and items are enabled only after PlayGameStartAnimation sees the instructions clicked and
 * shrinks them away. animateAction treats the result value as a bucket index, swaps the item's
 * sprite to that bucket's look mid-flip, shoots it into the bucket and pulses the bucket.
 * playGameOverAnimation takes the last result's bucket as the winner, makes it bounce in a loop
 * and counts the score up to the bonus total before calling back. buckets, spriteNames and
 * soundsPerItem are parallel lists indexed by bucket number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
public class PickingHorseBucketFillingBonusAnimator : MonoBehaviour, IItemSelectionAnimationComponent
{
    public List<ItemSelectionBucket> buckets;
    // contains the name of the buckets sprite
    public List<string> spriteNames;
    public List<AudioClip> soundsPerItem = new List<AudioClip>();

    public GameObject instructions;
    public GameObject scoreTextObject;
    private ITextComponent scoreText;
    int n_displayedScore = 0;
    public int displayedScoreProp
    {
        get { return n_displayedScore; }
        set
        {
            n_displayedScore = value;
            // Tween target for playGameOverAnimation. scoreText is set only in init, so an
            // assignment before init throws.
            scoreText.text = Tools.getNumericFormatString(value);
        }
    }

    public float INSTRUCTIONS_SCALE_DURATION;
    public float ITEM_SCALE_TWEEN_DURATION;
    public float ITEM_SHOOTING_DURATION;
    public float MAX_SCALE_FOR_WIN_UI;
    public float SCORE_RAISING_DURATION;
    public float DELAY_BEFORE_WIN_ANIMATION;
    public float DELAY_AFTER_WIN_ANIMATION;

    public AudioClip shootingSound;
    public AudioClip itemClickSound;
    public AudioClip bonusEndSound;

    public void init()
    {
        scoreText = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));

        List<ItemSelectionBonusItem> items = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();

        foreach (ItemSelectionBonusItem item in items)
        {
            item.gameObject.SetActive(true);

            item.enabled = false;
        }
    }

    public void PlayGameStartAnimation(Action onComplete)
    {
        instructions.SetActive(true);

        tk2dUIItem instructionsItem = instructions.GetComponentsInChildren<tk2dUIItem>()[0];
        // A new handler is added each time this method runs and none is removed. onComplete
        // therefore comes from a click, not from the call itself.
        instructionsItem.OnClick += () =>
        {
            // Scaling x and y to zero shrinks the instructions out of view before they are
            // deactivated.
            GoTween instructionsEndAnim = instructions.transform.scaleTo(INSTRUCTIONS_SCALE_DURATION, new Vector3(0, 0, 1));

            instructionsEndAnim.setOnCompleteHandler(tween =>
            {
                instructions.SetActive(false);
                List<ItemSelectionBonusItem> items = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();

                foreach (ItemSelectionBonusItem item in items)
                {
                    item.enabled = true;
                }

                if (onComplete != null)
                {
                    onComplete();
                }
            });

            Go.addTween(instructionsEndAnim);
        };
    }

    public void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete)
    {
        item.button.enabled = false;

        // The result value is a bucket index into buckets and spriteNames, so a value outside
        // either list throws.
        int bucketNumber = (int)result.EntryValue;
        Debug.Log("bucketNumber: "+bucketNumber);
        Vector3 target = buckets[bucketNumber].gameObject.transform.position;
        Vector3 itemPosition = item.gameObject.transform.position;

        SoundManager.sharedManager().playEffect(itemClickSound);

        GoTweenChain itemAnimationChain = new GoTweenChain();

        GoTween itemScaleDown = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(0.0f, 0.0f, 1.0f));

        itemScaleDown.setOnCompleteHandler(tween =>
        {
            // The sprite is swapped while the item is at zero scale, so the scale-up reveals it
            // already in its bucket's look.
            item.sprite.SetSprite(spriteNames[bucketNumber]);
        });
        itemScaleDown.easeType = GoEaseType.CubicOut;

        itemAnimationChain.append(itemScaleDown);

        GoTween itemScaleUp = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(1.0f, 1.0f, 1.0f));
        itemScaleUp.easeType = GoEaseType.CubicIn;
        itemAnimationChain.append(itemScaleUp);

        GoTweenFlow moveAndShootFlow = new GoTweenFlow();

        // onComplete fires when the shot begins, not when the whole chain ends, so the caller can
        // continue while the item is still flying.
        moveAndShootFlow.setOnBeginHandler(tween =>
        {
            SoundManager.sharedManager().playEffect(shootingSound);

            if (onComplete != null)
                onComplete();
        });

        // The target is the bucket's position shifted by -0.5 on z, so the item does not sit at
        // the bucket's exact depth.
        GoTween shootingMove = item.gameObject.transform.positionTo(ITEM_SHOOTING_DURATION, buckets[bucketNumber].gameObject.transform.position + new Vector3(0.0f, 0.0f, -0.5f));
        shootingMove.easeType = GoEaseType.CubicOut;
        moveAndShootFlow.insert(0.0f, shootingMove);

        GoTween shootingScale = item.gameObject.transform.scaleTo(ITEM_SHOOTING_DURATION, 0.5f);
        shootingScale.easeType = GoEaseType.CubicOut;
        moveAndShootFlow.insert(0.0f, shootingScale);

        moveAndShootFlow.setOnCompleteHandler(tween =>
        {
            item.gameObject.SetActive(false);
            buckets[bucketNumber].addItemToBucket();
            // Per-bucket sounds are optional, and buckets beyond the end of a shorter list play no
            // landing sound.
            if (soundsPerItem.Count > bucketNumber)
            {
                SoundManager.sharedManager().playEffect(soundsPerItem[bucketNumber]);
            }
        });

        Vector3 bucketTarget = target + (((target - itemPosition)) / 10);
        // After the item lands, the bucket squashes to 0.4 scale and then returns to 1, taking 0.3
        // s for each step. Both steps are appended after the shot in the same chain.
        GoTween bucketGoal = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 0.4f);
        bucketGoal.easeType = GoEaseType.CubicOut;

        GoTween bucketResume = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 1.0f);
        bucketResume.easeType = GoEaseType.CubicIn;

        itemAnimationChain.append(moveAndShootFlow);

        itemAnimationChain.setOnCompleteHandler(tween =>
        {
        });
        // bucket goal.
        itemAnimationChain.append(bucketGoal);
        // bucket continiue.
        itemAnimationChain.append(bucketResume);

        itemAnimationChain.play();
    }

    public void playGameOverAnimation(Action onComplete)
    {
        GameObject container = scoreTextObject.transform.parent.gameObject;
        // The container starts at zero scale so that the win flow grows it from nothing to
        // MAX_SCALE_FOR_WIN_UI.
        container.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
        container.SetActive(true);

        MelriRia.Bonuses.ItemSelectionBonus bonus = GetComponent<MelriRia.Bonuses.ItemSelectionBonus>();
        // The winning bucket is the EntryValue of the last entry in the bonus's result list.
        int winningBucket = (int)bonus.resultsAsList[bonus.resultsAsList.Count - 1].EntryValue;
        // An iteration count of -1 makes the chain loop indefinitely. It is filled and started in
        // the win flow's begin handler and destroyed in the final complete handler.
        GoTweenChain scaleForever = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

        int bonusResultScore = GetComponent<MelriRia.Bonuses.ItemSelectionBonus>().resultScore;

        GoTweenFlow winAnimationFlow = new GoTweenFlow();
        winAnimationFlow.setOnBeginHandler((tween) =>
            {
                SoundManager.sharedManager().playEffect(bonusEndSound);
                //makes the bucket that won "jump"
                scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1.25f));
            scaleForever.append(buckets[winningBucket].transform.scaleTo(0.8f, 0.75f));
            scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1.0f));

                scaleForever.play();
            });
        
        winAnimationFlow.insert(0.0f, container.transform.scaleTo(0.7f, MAX_SCALE_FOR_WIN_UI));

        GoTweenConfig scoreAnimationConfig = new GoTweenConfig();
        scoreAnimationConfig.setEaseType(GoEaseType.ExpoIn);
        
        // Counts displayedScoreProp from its current value to resultScore with ExpoIn easing, so
        // most of the rise comes near the end.
        IntTweenProperty intTween = new IntTweenProperty("displayedScoreProp", bonusResultScore, false);
        
        scoreAnimationConfig.addTweenProperty(intTween);

        GoTween scoreAnimation = new GoTween(this, SCORE_RAISING_DURATION, scoreAnimationConfig, (tween) => {});
        
        
        winAnimationFlow.insert(0.0f, scoreAnimation);

        GoTweenChain tweenChain = new GoTweenChain();

        // The chain runs a delay, then the score count and container scale in parallel, then
        // another delay, then the callback.
        tweenChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
        tweenChain.append(winAnimationFlow);
        tweenChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);

        tweenChain.setOnCompleteHandler((tween) =>
            {
                tweenChain.destroy();
                scaleForever.destroy();
                if (onComplete != null) {
                    onComplete();
                }
                
            });

        tweenChain.play();
    }
}
}
