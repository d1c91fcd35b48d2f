/*
 * A Unity component that shows one charge bar per entry of the premium bet list. The bars sit 75
 * units apart, with the bar for the current bet in focus. On a Tesla side-experience win it flies
 * particles from the marked symbols to an end point and raises the focused bar's stored value
 * (capped at 10), playing a full-charge effect at 10. If the bar holds any charge it turns the
 * flagged symbols wild, then calls the win-end callback. The bet up, down and max handlers slide
 * every bar one slot, move the focus and, after 1.5 s, fade out the bars that are not in focus.
 * Create (which calls Construct) must run first, because every other method indexes barsArray and
 * barToValueArray by the shared currentBar.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
public class TeslaSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
{
    /// <summary>
    /// Visible fill fraction of the focused bar: 0.1 when empty, plus 0.09 per stored point, so 10
    /// points gives exactly 1.0.
    /// </summary>
    private float currentClippingSpriteVal = 0.1f;

    /// <summary>
    /// Go tweens animate this by the name "ClippingProp" in runRaiseBarRoutine; each set clips
    /// clippedSpriteBar to full width and the first value-sized part of its height.
    /// </summary>
    public float ClippingProp
    {
        set
        {
            this.currentClippingSpriteVal = value;
			Rect rect = new Rect(0.0f, 0.0f,  1f, this.currentClippingSpriteVal);
			this.clippedSpriteBar.ClipRect = rect;
        }

        get
        {
            return this.currentClippingSpriteVal;
        }
    }

	// tk2dClippedSprite currently being used as UI bar element
	[SerializeField]
	tk2dClippedSprite clippedSpriteBar;
	[SerializeField]
	GameObject particleToShoot;
	[SerializeField]
	GameObject particleEndPoint;
	[SerializeField]
	ParticleSystem fullChargeParticleSystem;
	[SerializeField]
	GameObject m_LightninigShootPrefab;
	[SerializeField]
	GameObject lightningShootPoint;
	[SerializeField]
	GameObject electricFrame;
	[SerializeField]
	GameObject symbolShineEffect;	
	[SerializeField]
	GameObject barPrefab;
	[SerializeField]
	GameObject barContainer;
	[SerializeField]
	GameObject firstBar;
	[SerializeField]
	SpriteRenderer tooltip;
	[SerializeField]
	tk2dUIItem tooltipButton;
	[SerializeField]
	GameObject onBarParticleSystem;
	[SerializeField]
	AudioClip[] electrical_discharge_sounds;
	[SerializeField]
	AudioClip specialElectricChargeSound;
	[SerializeField]
	AudioClip raiseBarSound;
	
	/// <summary>
	/// Tween that fades the tooltip in or out; destroyed when a click restarts the tooltip routine.
	/// </summary>
	GoTween currentTooltipFadeTween;
	Coroutine tooltipAnimationRoutine;
    /// <summary>
    /// Fade-out of the bars not in focus; completed by the bet handlers so a new swap starts from
    /// its end state.
    /// </summary>
    GoTweenFlow fadeOutAllFlow;
	/// <summary>
	/// Pending runBarVanishInInterval, stopped by the bet handlers so a stale fade cannot fire
	/// after a new swap.
	/// </summary>
	Coroutine barSwappingVanishRoutine;

	MachineSettings _machineSettings = null;

	int numberOfShootingSymbols = 0;
	int currentBar = 0;

	/// <summary>
	/// Stored charge per bet index, parallel to barsArray and betList; runRaiseBarRoutine keeps
	/// each entry at 10 or below.
	/// </summary>
	int[] barToValueArray;
	GameObject[] barsArray;
	List<int> betList;
	/// <summary>
	/// Set by maxBetPressed so the next onBetUpPressed runs swapBars at a quarter of the normal
	/// duration; cleared after each bet-up call.
	/// </summary>
	bool shouldSetCoeff = false;

    /// <summary>
    /// Takes the first TeslaSideExperienceDisplayer under parent and builds its bars; the component
    /// must already be in the hierarchy.
    /// </summary>
    public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings, long initialBet)
    {
        TeslaSideExperienceDisplayer sideXpDisplayer = parent.GetComponentInChildren<TeslaSideExperienceDisplayer>();
        sideXpDisplayer.Construct(machineSettings, initialBet);
        return sideXpDisplayer;
    }

	/// <summary>
	/// Builds one bar per bet and picks the focused index from initialBet. If initialBet matches no
	/// bet, currentBar keeps its prior value, 0 on a fresh component.
	/// </summary>
	void Construct(MachineSettings machineSettings, long initialBet)
	{     		
		tooltipButton.OnClick += onTooltipClick;
		_machineSettings = machineSettings;
		betList = AppSettingsManager.Instance.CompletePremiumBetList;
			
		barToValueArray = new int[betList.Count];
		barsArray = new GameObject[betList.Count];

		for(int i = 0; i < barToValueArray.Length; i++)
		{
			barToValueArray[i] = 0;
			// Compares each int bet with the long initialBet; on duplicate bets the last match
			// wins.
			if(betList[i] == initialBet)
			{
				// Set Current bar (Bridges between context free, analysis and display)
				currentBar = i;
			}
		}
		
		// The scene's firstBar is reused for the focused index and the others are cloned from
		// barPrefab. Example with 5 bets and focus 2: index 0 sits at -150, 1 at -75, 3 at +75 and
		// 4 at +150 relative to firstBar.
		for(int i = 0; i < barsArray.Length; i++)
		{
			if(i == currentBar)
			{
				barsArray[i] = firstBar;
			}
			else if(i - currentBar < 0)
			{
				GameObject leftBar = (GameObject)Instantiate(barPrefab);
				leftBar.transform.SetParent(barContainer.transform, false);
				leftBar.transform.localPosition = firstBar.transform.localPosition;
				// The clone copies firstBar's local position, then the offset is applied along
				// world x.
				leftBar.transform.position -= new Vector3(75.0f * (currentBar - i), 0.0f, 0.0f);
				barsArray[i] = leftBar;
			}
			else
			{
				GameObject rightBar = (GameObject)Instantiate(barPrefab);
				rightBar.transform.SetParent(barContainer.transform, false);
				rightBar.transform.localPosition = firstBar.transform.localPosition;
				rightBar.transform.position += new Vector3(75.0f * (i - currentBar), 0.0f, 0.0f);
				barsArray[i] = rightBar;
			}

			// Only the direct neighbours are shrunk to 0.8; bars further out keep the prefab's
			// scale.
			if(Mathf.Abs(currentBar - i) == 1)
			{			
				barsArray[i].gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
			}	
		}
	}

	/// <summary>
	/// A second click stops the running routine and destroys its tween, so the 3 s display timer
	/// restarts from the fade-in.
	/// </summary>
	void onTooltipClick()
	{
		if(tooltipAnimationRoutine != null)
		{
			StopCoroutine(tooltipAnimationRoutine);
			if(currentTooltipFadeTween != null)
			{
				currentTooltipFadeTween.destroy();
			}
		}
		tooltipAnimationRoutine = StartCoroutine(tooltipRoutine());
	}

	IEnumerator tooltipRoutine()
	{
		// Fades in over 0.25 s, holds for 3 s, then fades out over 0.25 s.
		currentTooltipFadeTween = tooltip.Fade(0.25f, 1);
		Go.addTween(currentTooltipFadeTween);

		yield return new WaitForSeconds(3.0f);

		currentTooltipFadeTween = tooltip.Fade(0.25f, 0);
		Go.addTween(currentTooltipFadeTween);
	}

    /// <summary>
    /// Only side-experience wins whose side type is TESLA_WIN animate; every other win ends at once
    /// with a gain of 0.
    /// </summary>
    public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
    {
		if(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
		{
			ISideExperienceWin sideXpWin = (ISideExperienceWin)win;

			if(sideXpWin.getSideWinType() == SIDE_WIN_TYPE.TESLA_WIN)
			{
				TeslaSideExperienceWin teslaWin = sideXpWin as TeslaSideExperienceWin;

				StartCoroutine(mainAnimationSequence(teslaWin, onWinEnd));   
			}
			else
			{
				runWinEnd(onWinEnd); 
			}
		}
		else
		{
			runWinEnd(onWinEnd); 
		}
    }

	private void runWinEnd(Action<long> onWinEnd)
	{
		if (onWinEnd != null)
		{
			onWinEnd(0L);
		}
	}

	/// <summary>
	/// Example: bar at 7 with 4 shooting symbols gives 11, so the bar is capped at 10 and the
	/// special effect plays before the lightning. A bar already at 10 with no new symbols still
	/// gets the special effect and the lightning. A bar at 0 with no symbols only waits 0.5 s.
	/// </summary>
	IEnumerator mainAnimationSequence(TeslaSideExperienceWin teslaWin, Action<long> onWinEnd)
    {		
		numberOfShootingSymbols = 0;
		bool shouldRunWinEnd = true;

		// INITIAL ANIMATION
		numberOfShootingSymbols = getNumOfShootingSymbols(teslaWin);
		if(numberOfShootingSymbols > 0)
		{
			shouldRunWinEnd = false;
			yield return StartCoroutine(startShootingParticles(teslaWin));
		}

		// DETERMINE HOW TO ADVANCE
        if (numberOfShootingSymbols > 0)
		{
			yield return StartCoroutine(runRaiseBarRoutine());
		}
		
		// SPECIAL ON EFFECT
		if(barToValueArray[currentBar] == 10)
		{			
            yield return StartCoroutine(runSpecialParticleEffect());
		}
		
		// SPIN RESULT
		if(barToValueArray[currentBar] > 0)
		{
			yield return StartCoroutine(runLightningShots(teslaWin.symbolsSideExperienceData));
		} 

		yield return new WaitForSeconds(0.5f); 
		// The gain passed on is always 0.
		onWinEnd(0);
    }

	/// <summary>
	/// Walks every symbol entry, waiting 0.25 s after each one whether or not it turns wild, so the
	/// delay grows with the list length.
	/// </summary>
	IEnumerator runLightningShots(List<TeslaSideExperienceSymbolData> dataList)
	{
		foreach (TeslaSideExperienceSymbolData data in dataList)
        {
            if (data.shouldTurnWild)
			{
				List<string> names = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
				// Swaps the symbol to the wild sprite names with id 10 at the machine's height
				// configuration.
				data.symbol.setSymbol(10, names, _machineSettings.HEIGHT_CONFIGURATION);
			}
            yield return new WaitForSeconds(0.25f);           
        }
	}

	/// <summary>
	/// Plays the full-charge particles and sound for 2.5 s, then stops and clears them so nothing
	/// lingers.
	/// </summary>
	IEnumerator runSpecialParticleEffect()
	{
		fullChargeParticleSystem.Play();
		SoundManager.sharedManager().playEffect(specialElectricChargeSound);
		yield return new WaitForSeconds(2.5f); 
		fullChargeParticleSystem.Stop();
		fullChargeParticleSystem.Clear();
	}

	IEnumerator startShootingParticles(TeslaSideExperienceWin teslaWin)
	{	
		yield return StartCoroutine(shootParticles(teslaWin));
	}

	/// <summary>
	/// Spawns one particle per flagged symbol, one unit nearer the camera on z, and tweens it to
	/// particleEndPoint over 0.5 s.
	/// </summary>
	IEnumerator shootParticles(TeslaSideExperienceWin teslaWin)
	{								
		List<GameObject> particlesToDestroy = new List<GameObject>();

		foreach(TeslaSideExperienceSymbolData data in teslaWin.symbolsSideExperienceData)
		{
			if(data.shouldShootParticles)
			{
				GameObject particle = (GameObject)Instantiate(particleToShoot);				
				particle.transform.position = data.symbol.gameObject.transform.position + new Vector3(0,0, -1);

				Go.addTween(particle.gameObject.transform.positionTo(0.5f, particleEndPoint.transform.position));
				particlesToDestroy.Add(particle);
			}
		}

		// Matches the 0.5 s flight time, so emission stops on arrival.
		yield return new WaitForSeconds(0.5f);

		foreach(GameObject particle in particlesToDestroy)
		{						
			particle.GetComponentInChildren<ParticleSystem>().Stop();
			// Destroy is delayed 0.5 s so the particles already emitted can die out; the 0.2 s
			// wait below makes the whole step last 0.7 s.
			Destroy(particle, 0.5f);
		}
		
		yield return new WaitForSeconds(0.2f);
	}

	/// <summary>
	/// The tween target is computed from the value before this raise. Example: value 3 with 4
	/// symbols tweens to 0.1+0.27+0.36=0.73 over 0.75 s and stores 7. Value 8 with 3 symbols
	/// reaches 11, so it tweens to 1.0 over 0.5 s and stores 10.
	/// </summary>
	IEnumerator runRaiseBarRoutine()
	{
		if(numberOfShootingSymbols + barToValueArray[currentBar] >= 10)
		{
			// Special animation
			GoTweenConfig config = new GoTweenConfig();
			FloatTweenProperty floatProp = new FloatTweenProperty("ClippingProp", 1.0f);
			config.addTweenProperty(floatProp);

			GoTween tween = new GoTween(this, 0.5f, config,
				t => 
				{
			});
			Go.addTween(tween);

			barToValueArray[currentBar] = 10;
		}
		else
		{
			GoTweenConfig config = new GoTweenConfig();
			FloatTweenProperty floatProp = new FloatTweenProperty("ClippingProp", 0.1f + 0.09f * barToValueArray[currentBar] + 0.09f * numberOfShootingSymbols);
			config.addTweenProperty(floatProp);

			GoTween tween = new GoTween(this, 0.75f, config,
				t => 
				{
			});
			Go.addTween(tween);
			barToValueArray[currentBar] += numberOfShootingSymbols;
		}

		SoundManager.sharedManager().playEffect(raiseBarSound);	

		// Runs after barToValueArray is updated, so the on-bar particles move to the new level.
		setUpOnBarParticleSystem();
		yield return new WaitForSeconds(0.75f);
	}

	/// <summary>
	/// Counts entries with shouldShootParticles; the local shadows the field of the same name.
	/// </summary>
	int getNumOfShootingSymbols(TeslaSideExperienceWin teslaWin)
	{
		int numberOfShootingSymbols = 0;

		foreach(TeslaSideExperienceSymbolData data in teslaWin.symbolsSideExperienceData)
		{
			if(data.shouldShootParticles)
			{
				numberOfShootingSymbols++;
			}
		}

		return numberOfShootingSymbols;
	}

	/// <summary>
	/// In the middle, both neighbours animate; at index 0 there is no left bar; at the last index
	/// nothing happens.
	/// </summary>
	public void onBetUpPressed()
	{		
		if(barSwappingVanishRoutine != null)
		{
			StopCoroutine(barSwappingVanishRoutine);
		}
		// Jumps any running fade-out to its end, so the tweens built in swapBars start from
		// settled alphas.
		if(fadeOutAllFlow != null)
		{
			fadeOutAllFlow.complete();
		}

			if(currentBar > 0 && currentBar < barsArray.Length - 1)
			{
				if(shouldSetCoeff)
				{
					StartCoroutine(swapBars(0, true, true, 0.25f));
				}
				else
				{
					StartCoroutine(swapBars(0, true, true));
				}
			}		
			else if(currentBar == 0)
			{			
				if(shouldSetCoeff)
				{
					StartCoroutine(swapBars(0, false, true, 0.25f));
				}
				else
				{
					StartCoroutine(swapBars(0, false, true));
				}
			}

		shouldSetCoeff = false;
	}

	/// <summary>
	/// Direction 0 moves focus to the next bet (bars slide left, currentBar++); direction 1 moves
	/// it to the previous bet (bars slide right, currentBar--). All tweens run in parallel for 0.25
	/// × shortenSequenceCoeff seconds. currentBar changes before the first yield, so rapid repeated
	/// calls each see the updated index. Input stays blocked until the wait at the end.
	/// </summary>
	IEnumerator swapBars(int Direction, bool hasLeftBar, bool hasRightBar, float shortenSequenceCoeff = 1.0f)
	{
		ScreenManager.sharedManager().blockInput();
		GoTweenFlow tweenFlow = new GoTweenFlow();

		List<tk2dSprite> tk2dSpriteList = new List<tk2dSprite>();
		List<tk2dClippedSprite> tk2dClippedSpriteList = new List<tk2dClippedSprite>();
		tk2dSprite[] rightBarTk2dSpriteArr = null;
		tk2dSprite[] leftBarTk2dSpriteArr = null;

		if(hasRightBar)
		{
			rightBarTk2dSpriteArr = barsArray[currentBar + 1].GetComponentsInChildren<tk2dSprite>();

			if(rightBarTk2dSpriteArr != null)
			{
				foreach(tk2dSprite tk2dSprite in rightBarTk2dSpriteArr)
				{
					tk2dSpriteList.Add(tk2dSprite);
				}

				tk2dClippedSpriteList.Add (barsArray[currentBar + 1].GetComponentInChildren<tk2dClippedSprite>());
			}
		}		

		if(hasLeftBar)
		{
			leftBarTk2dSpriteArr = barsArray[currentBar - 1].GetComponentsInChildren<tk2dSprite>();

			if(leftBarTk2dSpriteArr != null)
			{
				foreach(tk2dSprite tk2dSprite in leftBarTk2dSpriteArr)
				{
					tk2dSpriteList.Add(tk2dSprite);
				}

				tk2dClippedSpriteList.Add (barsArray[currentBar - 1].GetComponentInChildren<tk2dClippedSprite>());
			}
		}

		// Neighbours may have been faded to 0; they are set to 0.8 alpha at once so they show
		// before the tweens start.
		foreach(tk2dSprite spriteComp in tk2dSpriteList)
		{
			spriteComp.color = new Color(spriteComp.color.r, 
			                             spriteComp.color.g, 
			                             spriteComp.color.b, 
			                             0.8f);
		}
		foreach(tk2dClippedSprite spriteComp in tk2dClippedSpriteList)
		{
			spriteComp.color = new Color(spriteComp.color.r, 
			                             spriteComp.color.g, 
			                             spriteComp.color.b, 
			                             0.8f);
		}

		if(Direction == 0)
		{
			// CALCULATE BACKWARDS TO BRIDGE TWEEN
			GoTweenFlow prevBarFlow = new GoTweenFlow();

			if(leftBarTk2dSpriteArr != null)
			{
				// The left neighbour leaves the visible range: it shrinks to 0.6 and fades to 0.
				GoTween scaleDownTween = barsArray[currentBar - 1].transform.scaleTo(0.25f * shortenSequenceCoeff, new Vector3(0.6f, 0.6f, 1.0f));
				prevBarFlow.insert(0, scaleDownTween);

				foreach(tk2dSprite sprite in leftBarTk2dSpriteArr)
				{	
					prevBarFlow.insert(0.0f, sprite.Fade(0.25f * shortenSequenceCoeff, 0.0f));
				}
				prevBarFlow.insert(0.0f, leftBarTk2dSpriteArr[0].gameObject.transform.parent.GetComponentInChildren<tk2dClippedSprite>()
				                                             .Fade(0.25f * shortenSequenceCoeff, 0.0f));
			}
			// END

			// CALCULATE FORWARDS TO BRIDGE TWEEN
			GoTweenFlow nextBarFlow = new GoTweenFlow();

			// The right neighbour becomes the focus at full scale and alpha; callers pass
			// hasRightBar true for direction 0, so this array is set.
			GoTween scaleUpNextTween = barsArray[currentBar + 1].transform.scaleTo(0.25f * shortenSequenceCoeff, new Vector3(1f, 1f, 1.0f));
			nextBarFlow.insert(0, scaleUpNextTween);

			foreach(tk2dSprite sprite in rightBarTk2dSpriteArr)
			{
				nextBarFlow.insert(0.0f, sprite.Fade(0.25f * shortenSequenceCoeff, 1.0f));
			}
			nextBarFlow.insert(0.0f, rightBarTk2dSpriteArr[0].gameObject.transform.parent.GetComponentInChildren<tk2dClippedSprite>()
			                                            .Fade(0.25f * shortenSequenceCoeff, 1.0f));
			// END

			// SCALE CURRENT BAR DOWN
			GoTweenFlow currBarFlow = new GoTweenFlow();

			// The old focus becomes the left neighbour at 0.8 scale and alpha.
			GoTween scaleUpCurrTween = barsArray[currentBar].transform.scaleTo(0.25f * shortenSequenceCoeff, new Vector3(0.8f, 0.8f, 1.0f));
			currBarFlow.insert(0, scaleUpCurrTween);

			foreach(tk2dSprite sprite in barsArray[currentBar].GetComponentsInChildren<tk2dSprite>())
			{
				currBarFlow.insert(0.0f, sprite.Fade(0.25f * shortenSequenceCoeff, 0.8f));
			}
			currBarFlow.insert(0.0f, barsArray[currentBar].GetComponentInChildren<tk2dClippedSprite>()
			                   .Fade(0.25f * shortenSequenceCoeff, 0.8f));
			// END

			// EXTENDED BAR TWEEN
			GoTweenFlow backwardExtendedPreviousFlow = new GoTweenFlow();
			tk2dSprite[] backwardNextBarTk2dSpriteArr = null;
			// The bar two steps right, if any, becomes the new right neighbour.
			if(currentBar + 2 < barsArray.Length)
			{
				backwardNextBarTk2dSpriteArr = barsArray[currentBar + 2].GetComponentsInChildren<tk2dSprite>();

				GoTween scaleDownExtendedTween = barsArray[currentBar + 2].transform.scaleTo(0.25f * shortenSequenceCoeff, new Vector3(0.8f, 0.8f, 1.0f));

				backwardExtendedPreviousFlow.insert(0, scaleDownExtendedTween);

				if(backwardNextBarTk2dSpriteArr != null)
				{
					foreach(tk2dSprite sprite in backwardNextBarTk2dSpriteArr)
					{	
						backwardExtendedPreviousFlow.insert(0.0f, sprite.Fade(0.25f * shortenSequenceCoeff, 0.8f));
					}
					backwardExtendedPreviousFlow.insert(0.0f, backwardNextBarTk2dSpriteArr[0].gameObject.transform.parent.GetComponentInChildren<tk2dClippedSprite>()
					                            .Fade(0.25f * shortenSequenceCoeff, 0.8f));
				}
			}
			// END

			foreach(GameObject bar in barsArray)
			{
				// The true flag makes the move relative, one 75-unit slot, matching the spacing
				// set in Construct.
				tweenFlow.insert(0.0f, bar.transform.localPositionTo(0.25f * shortenSequenceCoeff, 
				                                     new Vector3(-75.0f, 0,0), true));
			}

			// Every sub-flow is inserted at time 0, so all parts play together.
			tweenFlow.insert(0.0f, prevBarFlow);
			tweenFlow.insert(0.0f, nextBarFlow);  
			tweenFlow.insert(0.0f, currBarFlow);
			tweenFlow.insert(0.0f, backwardExtendedPreviousFlow);
 

			tweenFlow.play();
			currentBar++;
		}
		if(Direction == 1)
		{
			// CALCULATE FORWARD TO BRIDGE TWEEN
			GoTweenFlow nextBarFlow = new GoTweenFlow();

			// Mirror of direction 0: the right neighbour shrinks to 0.6 and fades out.
			if(rightBarTk2dSpriteArr != null)
			{
				GoTween scaleDownNextTween = barsArray[currentBar + 1].transform.scaleTo(0.25f * shortenSequenceCoeff, new Vector3(0.6f, 0.6f, 1.0f));			
				nextBarFlow.insert(0.0f, scaleDownNextTween);

				foreach(tk2dSprite sprite in rightBarTk2dSpriteArr)
				{
					nextBarFlow.insert(0.0f, sprite.Fade(0.25f * shortenSequenceCoeff, 0.0f));	
				}
				nextBarFlow.insert(0.0f, rightBarTk2dSpriteArr[0].gameObject.transform.parent.GetComponentInChildren<tk2dClippedSprite>()
				                                            .Fade(0.25f * shortenSequenceCoeff, 0.0f));
			}
			// END

			// CALCULATE BACKWARDS TO BRIDGE TWEEN
			GoTweenFlow prevBarFlow = new GoTweenFlow();

			// The left neighbour becomes the focus; onBetDownPressed always passes hasLeftBar true
			// with currentBar above 0.
			GoTween scaleUpPrevTween = barsArray[currentBar - 1].transform.scaleTo(0.25f * shortenSequenceCoeff, new Vector3(1f, 1f, 1.0f));
			prevBarFlow.insert(0, scaleUpPrevTween);

			foreach(tk2dSprite sprite in leftBarTk2dSpriteArr)
			{	
				prevBarFlow.insert(0.0f, sprite.Fade(0.25f * shortenSequenceCoeff, 1.0f));
			}
			prevBarFlow.insert(0.0f, leftBarTk2dSpriteArr[0].gameObject.transform.parent.GetComponentInChildren<tk2dClippedSprite>()
			                                             .Fade(0.25f * shortenSequenceCoeff, 1.0f));
			// END

			// FADE OUT CURRENT BAR
			GoTweenFlow currBarFlow = new GoTweenFlow();

			GoTween scaleUpCurrTween = barsArray[currentBar].transform.scaleTo(0.25f * shortenSequenceCoeff, new Vector3(0.8f, 0.8f, 1.0f));
			currBarFlow.insert(0, scaleUpCurrTween);

			foreach(tk2dSprite sprite in barsArray[currentBar].GetComponentsInChildren<tk2dSprite>())
			{
				currBarFlow.insert(0.0f, sprite.Fade(0.25f * shortenSequenceCoeff, 0.8f));
			}
			currBarFlow.insert(0.0f, barsArray[currentBar].GetComponentInChildren<tk2dClippedSprite>()
			                   .Fade(0.25f * shortenSequenceCoeff, 0.8f));
			// END

			// EXTENDED BAR TWEEN
			GoTweenFlow extendedPreviousFlow = new GoTweenFlow();
			tk2dSprite[] extendedPreviousTk2dSpriteArr = null;
			// The bar two steps left, if any, becomes the new left neighbour.
			if(currentBar - 2 >= 0)
			{
				extendedPreviousTk2dSpriteArr = barsArray[currentBar - 2].GetComponentsInChildren<tk2dSprite>();

				GoTween scaleDownExtendedTween = barsArray[currentBar - 2].transform.scaleTo(0.25f * shortenSequenceCoeff, new Vector3(0.8f, 0.8f, 1.0f));
				extendedPreviousFlow.insert(0, scaleDownExtendedTween);

				if(extendedPreviousTk2dSpriteArr != null)
				{
					foreach(tk2dSprite sprite in extendedPreviousTk2dSpriteArr)
					{	
						extendedPreviousFlow.insert(0.0f, sprite.Fade(0.25f * shortenSequenceCoeff, 0.8f));
					}
					extendedPreviousFlow.insert(0.0f, extendedPreviousTk2dSpriteArr[0].gameObject.transform.parent.GetComponentInChildren<tk2dClippedSprite>()
					                            .Fade(0.25f * shortenSequenceCoeff, 0.8f));
				}
			}
			// END

			foreach(GameObject bar in barsArray)
			{
				tweenFlow.insert(0.0f, bar.transform.localPositionTo(0.25f * shortenSequenceCoeff, 
				                                     new Vector3(75.0f, 0,0), true));
			}

			tweenFlow.insert(0.0f, nextBarFlow);
			tweenFlow.insert(0.0f, prevBarFlow);  
			tweenFlow.insert(0.0f, currBarFlow);
			tweenFlow.insert(0.0f, extendedPreviousFlow);

			tweenFlow.play();
			
			currentBar--;
		}	

		// Points clippedSpriteBar at the new focus so later ClippingProp tweens drive it. Only the
		// field is set, so no clip rect is applied here. Example: stored value 4 gives 0.46.
		clippedSpriteBar = barsArray[currentBar].GetComponentInChildren<tk2dClippedSprite>();
		currentClippingSpriteVal = 0.1f + 0.09f * barToValueArray[currentBar];

		//Clear onBarParticleSystem
		onBarParticleSystem.GetComponentInChildren<ParticleSystem>().Stop();
		onBarParticleSystem.GetComponentInChildren<ParticleSystem>().Clear();

		// Waits out the swap animation before scheduling the fade and re-enabling input.
		yield return new WaitForSeconds(0.25f * shortenSequenceCoeff);
		barSwappingVanishRoutine = StartCoroutine(runBarVanishInInterval(1.5f));
		ScreenManager.sharedManager().enableInput();
	}

	/// <summary>
	/// The flow is created before the wait, so a bet press during the interval completes an empty
	/// flow instead of a stale one.
	/// </summary>
	IEnumerator runBarVanishInInterval(float interval)
	{		
		fadeOutAllFlow = new GoTweenFlow();
		yield return new WaitForSeconds(interval);

		for (int i = 0; i < barsArray.Length; i++)
		{
			if (i != currentBar)
			{
				// Only the first tk2dSprite under each bar is faded, together with its clipped
				// sprite.
				fadeOutAllFlow.insert(0.0f, barsArray[i].GetComponentInChildren<tk2dSprite>().Fade(0.2f, 0.0f));
				fadeOutAllFlow.insert(0.0f, barsArray[i].GetComponentInChildren<tk2dClippedSprite>().Fade(0.2f, 0.0f));
			}
		}

		fadeOutAllFlow.play();

		setUpOnBarParticleSystem();
		onBarParticleSystem.GetComponentInChildren<ParticleSystem>().Play();
	}

	/// <summary>
	/// At the last index only the left bar exists; at index 0 nothing happens. Bet down never uses
	/// the shortened duration.
	/// </summary>
	public void onBetDownPressed()
	{		
		if(barSwappingVanishRoutine != null)
		{
			StopCoroutine(barSwappingVanishRoutine);
		}
		if(fadeOutAllFlow != null)
		{
			fadeOutAllFlow.complete();
		}

		if(currentBar > 0 && currentBar < barsArray.Length - 1)
		{
			StartCoroutine(swapBars(1, true, true));		
		}
		else if(currentBar == barsArray.Length - 1)
		{
			StartCoroutine(swapBars(1, true, false));
		}
	}
	
	public void onMaxBetPressed()
	{
		if(barSwappingVanishRoutine != null)
		{
			StopCoroutine(barSwappingVanishRoutine);
		}
		if(fadeOutAllFlow != null)
		{
			fadeOutAllFlow.complete();
		}
		StartCoroutine(maxBetPressed());
	}

	/// <summary>
	/// Steps up to the last bet. Example: 6 bars with focus 2 gives 3 steps, 0.0625 s apart, which
	/// equals the shortened swap length 0.25 × 0.25.
	/// </summary>
	IEnumerator maxBetPressed()
	{
		int timesToRunUpButton = barsArray.Length - currentBar - 1;

		for(int i = 0; i < timesToRunUpButton; ++i)
		{
			shouldSetCoeff = true;
			onBetUpPressed();
			yield return new WaitForSeconds(0.0625f);
		}		
	}

	/// <summary>
	/// Above 4 points each point adds 22 units instead of 20. Example: 3 gives -173, 5 gives -123
	/// and 10 gives -13. x and z are kept and the move takes 0.25 s.
	/// </summary>
	void setUpOnBarParticleSystem()
	{		
		float newYPos = 0;
		if(barToValueArray[currentBar] >= 5)
		{
			newYPos = -233 + barToValueArray[currentBar] * 22;
		}
		else
		{
			newYPos = -233 + barToValueArray[currentBar] * 20;
		}

		GoTween tween = onBarParticleSystem.transform.localPositionTo(0.25f, new Vector3(onBarParticleSystem.transform.localPosition.x, 
		                                                                                 newYPos, onBarParticleSystem.transform.localPosition.z));
		Go.addTween(tween);
	}

    // setas interface to get state data
    public IStageData getStageDataByContext(MachineStageDataContext context)
    {
        // Returns no stage data for any context.
        return null;
    }

	// not applicable to side experience displayer
    public void SetOnDisplayWinGain(Action<long> onWinGain)
    {

    }

    // methods for side experience lifecycle
    public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
    {
    }
    public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
    {
    }
    public void DisplaySideExperienceOnSpinEnd()
    {
    }

    // not applicable to side experience displayer
    public void DisplayInitialState(ResultSet spinResult)
    {
    }

    /// <summary>
    /// Returns true for every win; DisplaySideExperience does the filtering by win type.
    /// </summary>
    public bool hasSideExperienceToDisplay(IWin win)
    {
        return true;
    }
    /// <summary>
    /// Leaving the machine never prompts about losing this progress.
    /// </summary>
    public bool shouldPromptProgressLossOnExit()
    {
        return false;
    }
    public void OnMachineExit()
    {
    }
    /// <summary>
    /// Auto-property required by the interface; this class never reads it.
    /// </summary>
    public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
    {
        get;
        set;
    }
    /// <summary>
    /// Stored for callers; nothing in this class reads or sets it.
    /// </summary>
    public bool shouldDisableQuickSpin
    {
        get;
        set;
    }
    public bool shouldDisableStopSpin
    {
        get;
        set;
    }

	/// <summary>
	/// Left empty: free-spin updates do not affect the bars.
	/// </summary>
	public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
	{

	}

	/// <summary>
	/// Left empty: auto-spin changes do not affect the bars.
	/// </summary>
	public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
	{
		
	}
}
}
