/*
 * Animates an item-selection bonus in four steps: init shows the pickable items,
 * PlayGameStartAnimation waits for a click on the instructions before enabling them, animateAction
 * sends rings from a picked item into buckets, and playGameOverAnimation shows the win screen
 * while the score counts up. For each pick, animateAction builds a tween chain: the ring squashes
 * and pops, flies to its bucket while shrinking, and then the bucket counts it and pulses. A
 * result value equal to the bucket count is treated as wild and sends one ring to every bucket.
 * Three flags limit the wild sounds to one play each for the life of the component, because
 * nothing here resets them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace MelriRia
{
public class BeverlyBucketFillingAnimatorScript : MonoBehaviour, MelriRia.IItemSelectionAnimationComponent
{
	/// <summary>
	/// Buckets are indexed by the integer result value, and the index equal to buckets.Count is the
	/// wild case.
	/// </summary>
	public List<ItemSelectionBucket> buckets;
	/// <summary>
	/// Entry i names the sprite for bucket i, so this list must be as long as buckets; it is used
	/// with a "ring-box_" prefix while the ring is closed and without the prefix after it opens.
	/// </summary>
	public List<string> spriteNames;

	public GameObject instructions;
	public GameObject scoreTextObject;
    public GameObject ringInaBox;

	ITextComponent scoreText;
	int n_displayedScore;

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
    public AudioClip soundsPerItem;
    public AudioClip soundWild;
    public AudioClip bonusScoreEndSound;
    /// <summary>
    /// These flags are set but never cleared here, so each wild sound plays at most once per
    /// component instance, even over several wild picks.
    /// </summary>
    private bool isWildSoundPlayed = false;
    private bool isWildShootingSoundPlayed = false;
    private bool isWildPickingSoundPlayed = false;
	
	/// <summary>
	/// The score tween in playGameOverAnimation drives this property by its name, so renaming it
	/// breaks the count-up; the setter needs scoreText, which init assigns.
	/// </summary>
	public int displayedScoreProp
	{
		get { 
			return n_displayedScore; 
		}
		set {
			n_displayedScore = value;
			scoreText.text = Tools.getNumericFormatString(value);
		}
	}

	public void init()
	{
		scoreText = scoreTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;

		// Items are activated but their components are disabled, so they are visible yet inert
		// until the instructions close.
		List<ItemSelectionBonusItem> selectionItems = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
		foreach (ItemSelectionBonusItem item in selectionItems)
		{
			item.gameObject.SetActive(true);
			item.enabled = false;
		}
	}

	public void PlayGameStartAnimation(System.Action onComplete)
	{
		instructions.SetActive(true);

		tk2dUIItem instructionsBtn = instructions.GetComponentsInChildren<tk2dUIItem>()[0];
		instructionsBtn.OnClick += delegate ()
		{
			// A click shrinks the instructions to zero scale; only when that tween completes are
			// they hidden, the items enabled and onComplete called.
			GoTween instructionsTween = instructions.transform.scaleTo(INSTRUCTIONS_SCALE_DURATION, new Vector3(0, 0, 1));
			instructionsTween.setOnCompleteHandler(delegate(AbstractGoTween tween)
			                                       {
				instructions.SetActive(false);
				List<ItemSelectionBonusItem> selectionItems = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
				foreach (ItemSelectionBonusItem item in selectionItems)
				{
					item.enabled = true;
				}
				if (onComplete != null)
					onComplete();
			});
			Go.addTween(instructionsTween);
		};
	}

	public void animateAction(MelriRia.BonusResultEntry result, ItemSelectionBonusItem item, System.Action onComplete)
	{
        //crucial to elevate performance by disabling buttons immediatly
		item.button.enabled = false;
        item.sprite.SetSprite("ring-box_open");
        
		// The result value is truncated to a bucket index, for example 2 selects buckets[2]; with
		// 3 buckets, a value of 3 takes the wild branch.
		int bucketNumber = (int)result.EntryValue;
        Vector3 BucketPosition;
        Vector3 itemPosition = item.gameObject.transform.position;
        if (bucketNumber != buckets.Count)
        {
            BucketPosition = buckets[bucketNumber].gameObject.transform.position;
            animationActionForBucket(result,item,onComplete,bucketNumber,BucketPosition,itemPosition,false);

        }else{
            // In the wild case each bucket gets its own ring and chain, so onComplete is called
            // once per bucket, each time a ring's flight begins.
            for (int i = 0; i < buckets.Count; i++)
            {
                bucketNumber = i;
                 BucketPosition = buckets[bucketNumber].gameObject.transform.position;
                 itemPosition = item.gameObject.transform.position;
            animationActionForBucket(result,item,onComplete,bucketNumber,BucketPosition,itemPosition,true);
            }
		    
        }
	}
    void animationActionForBucket(MelriRia.BonusResultEntry result, ItemSelectionBonusItem item, System.Action onComplete, int bucketNumber, Vector3 BucketPosition, Vector3 itemPosition, bool isWild)
    {
        // The click sound plays for every normal pick, but only on the first wild call; with 3
        // buckets, a wild pick plays it once, not three times.
        if (isWild && !isWildPickingSoundPlayed || !isWild)
        {
            isWildPickingSoundPlayed = true;
            SoundManager.sharedManager().playEffect(itemClickSound);
        }
        //create a new item to scale and move toward bucket
        GameObject ringInstance = Instantiate(ringInaBox, itemPosition, Quaternion.identity) as GameObject;
        ItemSelectionBonusItem ring = ringInstance.GetComponent<ItemSelectionBonusItem>();
        // set parent to the bonus item for better zOrder
        ring.transform.parent = item.transform;
        // set new item sprite
        if (!isWild)
        {
             ring.sprite.SetSprite("ring-box_" + spriteNames[bucketNumber]);

        }else{
             ring.sprite.SetSprite("ring-box_symbol_wild");      
        }
        // create the tween to move and scale
        GoTweenChain tweenChain = new GoTweenChain();
        // Shrinking to half with BackIn and growing back with BackOut gives a squash-and-pop; the
        // sprite switches to the open version at the smallest point.
        GoTween firstScaleInBucket = ring.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(0.5f, 0.5f, 1));
        firstScaleInBucket.setOnCompleteHandler(delegate(AbstractGoTween tween)
        {
            if (!isWild)
            {
                ring.sprite.SetSprite(spriteNames[bucketNumber]);

            }else{
                ring.sprite.SetSprite("ring-box_symbol_wild");
            }
        });
        firstScaleInBucket.easeType = GoEaseType.BackIn;
        tweenChain.append(firstScaleInBucket);

        GoTween secondScaleInBucket = ring.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(1f, 1f, 1));
        secondScaleInBucket.easeType = GoEaseType.BackOut;

        tweenChain.append(secondScaleInBucket);

        GoTweenFlow itemTweenFlow = new GoTweenFlow();
        // onComplete fires when the flight starts, not when the ring lands, so the caller can
        // continue while the ring is still moving.
        itemTweenFlow.setOnBeginHandler(delegate(AbstractGoTween tween)
        {
            if (isWild && !isWildShootingSoundPlayed || !isWild)
            {
                isWildShootingSoundPlayed = true;
                SoundManager.sharedManager().playEffect(shootingSound);
            }
            //enable the button immediatly to optimize performance
            if (onComplete != null)
                onComplete();
        });
		GoTween itemPositionTween = ring.gameObject.transform.positionTo(ITEM_SHOOTING_DURATION,
		                                                                                    buckets[bucketNumber].gameObject.transform.position + new Vector3(0, 0, -0.50f));
		itemPositionTween.easeType = GoEaseType.ExpoIn;
		// The position and scale tweens are both inserted at time 0, so the ring moves and shrinks
		// at the same time over ITEM_SHOOTING_DURATION.
		itemTweenFlow.insert(0, itemPositionTween);

		GoTween itemScaleTween = ring.gameObject.transform.scaleTo(ITEM_SHOOTING_DURATION, 0.5f);
		itemScaleTween.easeType = GoEaseType.ExpoInOut;
		
		itemTweenFlow.insert(0, itemScaleTween);

		// On landing the ring is only deactivated, not destroyed, and the bucket counts one item;
		// the wild sound plays once per instance, while the per-item sound plays on every normal
		// landing.
		itemTweenFlow.setOnCompleteHandler(delegate(AbstractGoTween tween)
		                                   {
			ring.gameObject.SetActive(false);
			buckets[bucketNumber].addItemToBucket();
            if (isWild && !isWildSoundPlayed)
            {
                isWildSoundPlayed = true;
                SoundManager.sharedManager().playEffect(soundWild);
            }
            else if (!isWild)
            {
                SoundManager.sharedManager().playEffect(soundsPerItem);
            }
		});
        Vector3 endPosition = BucketPosition + ((BucketPosition - itemPosition) / 10);


        // After the flight the bucket shrinks to 0.4 and springs back to 1, taking 0.3 s for each
        // step, because both tweens are appended after itemTweenFlow.
        GoTween bucketFirstScaleTween = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 0.4f);
        bucketFirstScaleTween.easeType = GoEaseType.BackIn;

        GoTween bucketSecondScaleTween = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 1f);
        bucketSecondScaleTween.easeType = GoEaseType.BackOut;

        tweenChain.append(itemTweenFlow);

        tweenChain.setOnCompleteHandler(delegate(AbstractGoTween tween)
        {

        });
        tweenChain.append(bucketFirstScaleTween);
        tweenChain.append(bucketSecondScaleTween);

        tweenChain.play();
    }

	public void playGameOverAnimation(System.Action onComplete)
	{
		// The win screen is the parent of the score text; it starts at zero scale and grows to
		// MAX_SCALE_FOR_WIN_UI.
		GameObject winScreen = scoreTextObject.transform.parent.gameObject;
		winScreen.transform.localScale = new Vector3(0, 0, 1);
		winScreen.SetActive(true);

		MelriRia.Bonuses.ItemSelectionBonus bonus = GetComponent<MelriRia.Bonuses.ItemSelectionBonus>();
		// The last result's value names the winning bucket; a value of buckets.Count or more, such
		// as the wild value, skips the bucket pulse.
		int winningBucket = (int)bonus.resultsAsList[bonus.resultsAsList.Count - 1].EntryValue;
		// An iteration count of -1 makes this pulse loop until it is destroyed in the final
		// handler.
		GoTweenChain scaleForever = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

		int scoreAmount = GetComponent<MelriRia.Bonuses.ItemSelectionBonus>().resultScore;
		
		GoTweenFlow winScreenTweenFlow = new GoTweenFlow();
		winScreenTweenFlow.setOnBeginHandler(delegate(AbstractGoTween tween) 
		{
			SoundManager.sharedManager().playEffect(bonusEndSound);
            SoundManager.sharedManager().playEffect(bonusScoreEndSound);
			if (winningBucket < buckets.Count)
			{
				scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1.25f));
				scaleForever.append(buckets[winningBucket].transform.scaleTo(0.8f, 0.75f));
				scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f,   1f));
	            scaleForever.play();
			}
		});
		winScreenTweenFlow.insert(0, winScreen.transform.scaleTo(0.7f, MAX_SCALE_FOR_WIN_UI));
		
		GoTweenConfig winningScoreTweenConfig = new GoTweenConfig();
		winningScoreTweenConfig.setEaseType(GoEaseType.ExpoOut);
		// Tweens displayedScoreProp toward scoreAmount, so its setter rewrites the score text on
		// every tween update.
		IntTweenProperty intTweenProperty = new IntTweenProperty("displayedScoreProp", scoreAmount);
		winningScoreTweenConfig.addTweenProperty(intTweenProperty);
		GoTween winningScoreTween = new GoTween(this, SCORE_RAISING_DURATION, winningScoreTweenConfig, delegate(AbstractGoTween obj) { });
		
		winScreenTweenFlow.insert(0, winningScoreTween);
		
		GoTweenChain tweenChain = new GoTweenChain();
		// The order is: delay, then the win screen scales up while the score counts up, then a
		// second delay, and finally both chains are destroyed and onComplete runs.
		tweenChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
		tweenChain.append(winScreenTweenFlow);
		tweenChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);
		
		tweenChain.setOnCompleteHandler(delegate(AbstractGoTween tween) 
		{
			tweenChain.destroy();
			scaleForever.destroy();
			if (onComplete != null)
				onComplete();
		});
		tweenChain.play();
	}
}
}
