/*
 * Animates a bursting-style reel cascade in two stages, built on tween flows. CascadeAllSymbols
 * drops every real reel symbol into place column by column. It also attaches a main explosion
 * effect to each position the bursting result marks. CascadeCollapsingSymbols later waits for
 * those main explosions to finish warming up. cascadeAfterExplosion then sets off a secondary
 * explosion on each marked symbol, slides surviving symbols down on temporary copies and drops new
 * symbols in from above. Both stages multiply start delays and tween durations by delayFactor, and
 * the two sound helpers keep their own timestamps to throttle playback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using MelriRia;
public class BurstingAnimatorComponent : ICascadingAnimatorComponent
{	
	/// <summary>
	/// Tag passed to ResourceManager for every prefab and sound load made by this class.
	/// </summary>
	private string resourceRequestTag;
	/// <summary>
	/// Both explosion prefabs are loaded on first use and reused by later calls.
	/// </summary>
	private GameObject MainExplosionPrefab;
	private GameObject SeconderyExplosionPrefab;
	/// <summary>
	/// Multiplies both start delays and tween durations, so larger values slow the whole cascade.
	/// It stays 0 until setDelayFactor is assigned.
	/// </summary>
	private float delayFactor;
	private const float minBetweenCollapseSounds = 0.1f;
	/// <summary>
	/// Time.time of the last collapse sound that played; playCollapseSound compares against it.
	/// </summary>
	private float lastCollapseSoundTime = 0.0f;
	/// <summary>
	/// Seconds of stagger per column in CascadeAllSymbols, and the single start offset in
	/// cascadeAfterExplosion, before delayFactor scaling.
	/// </summary>
	private const float delayStepPerCol = 0.35f;

	private const float minBetweenHitSounds = 0.1f;
	private float lastHitSoundTime = 0.0f;

	public float setDelayFactor
	{
		set
		{
			this.delayFactor = value;
		}
	}

	public void setResourceRequestTag(string resourceRequestTag)
	{
		this.resourceRequestTag = resourceRequestTag;
	}

	/// <summary>
	/// Hides everything first, then reactivates each real symbol only after lifting it above its
	/// reel and scheduling its drop.
	/// </summary>
	public void CascadeAllSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult spinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
	{
		hideAllSymbols(reelSystem);

		GoTweenFlow tweenFlow = new GoTweenFlow();

		int cascadeCol  = 0;
		ResultSymbolData[][] resultSymbols = spinResult.resultSet.actualSymbols;
		// Null when the result carries no bursting side data; checkIfMainExplosion then reports no
		// explosions.
		BurstingResultData burstingResultData = getBurstingData (spinResult.resultSet);
		for (int col = 0; col < reelSystem.reelsList.Count; col ++)
		{	
			Reel reel = reelSystem.reelsList[col];
			int numb_of_symbols = reel.symbolList.Count;
			for (int i = 0; i < numb_of_symbols; i ++)
			{
				bool mainExplosion = checkIfMainExplosion(burstingResultData, new Vector2(col, i));
				Symbol symbol = reel.symbolList[i];
				symbol.gameObject.SetActive(true);

				List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex, symbol.dimensions.itemIdentifier);				
				// trueLocation counts from the bottom: with 3 symbols, index 0 gets 3 and index 2
				// gets 1. That gives depths of z 0 and z 1.
				int trueLocation = numb_of_symbols - i;
				// Every symbol of the reel starts at the same height, one reel length above
				// positionToAdd; only the drop distance differs.
				symbol.transform.position = reel.positionToAdd + new Vector3(0, reel.yDistanceBetweenSymbols * numb_of_symbols, 1.5f + (-0.5f * trueLocation));
				// Index i falls i + 1 slots. With spacing 100, index 0 ends 100 units below the
				// start and index 2 ends 300 below.
				float cascadeToYPosition = reel.yDistanceBetweenSymbols * (i + 1) * -1;
				// A whole column shares one delay. With delayFactor 1, column 0 starts at 0.175 s
				// and column 2 at 0.875 s.
				float delayStep = (cascadeCol + 0.5f) * delayStepPerCol * delayFactor;
				tweenFlow.insert(delayStep, tweenSymbolDownBy(symbol, cascadeToYPosition, (stoppedSymbol) => {
						playCascadeHit();
						if (onSymbolStopped != null)
							onSymbolStopped(stoppedSymbol);
					}
				));
				
				if (mainExplosion)
				{
					if(!(bool)MainExplosionPrefab)
					{
						MainExplosionPrefab = (GameObject)ResourceManager.sharedManager.LoadPrefab("burstingMainExplosion", resourceRequestTag);
					}
					// Parented to the sprite so the effect travels down with the falling symbol.
					// The -0.01 z offset puts it at a slightly lower z than the sprite.
					GameObject explosion = (GameObject)GameObject.Instantiate(MainExplosionPrefab);
					explosion.transform.position = symbol.sprite.gameObject.transform.position + new Vector3(0,0,-0.01f);
					explosion.transform.parent = symbol.sprite.gameObject.transform;


				}

			}
			cascadeCol ++;
		}


		tweenFlow.setOnCompleteHandler (
			(tween) => {
				if(OnComplete != null)
					OnComplete();
			});
		tweenFlow.play ();
		tweenFlow.autoRemoveOnComplete = true;
	}

	/// <summary>
	/// Waits for every main explosion warm up under the marked symbols to finish before the
	/// collapse begins. If no marked symbol carries a BurstingMainExplosionAnimation, the collapse
	/// starts right away.
	/// </summary>
	public void CascadeCollapsingSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult previouspSpinResult, ISpinResult nextSpinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
	{
		List<Symbol> symbolsToCascade = new List<Symbol>();
		// Collapse positions come from the previous result; replacement symbols are read from
		// nextSpinResult later.
		BurstingResultData burstingResult = getBurstingData(previouspSpinResult.resultSet);
		foreach(Vector2 position in burstingResult.symbolsToCascade)
		{
			Symbol symbol = reelSystem.getSymbol((int)position.x, (int)position.y);
			symbolsToCascade.Add(symbol);
		}
		int numberOfSymbolsLeft = 0;
		foreach (Symbol symbol in symbolsToCascade) 
		{
			BurstingMainExplosionAnimation burstAnimation = symbol.gameObject.GetComponentInChildren<BurstingMainExplosionAnimation>();
			if(burstAnimation != null)
			{
				// The count is raised before the warmup starts. BurstingMainExplosionAnimation
				// calls back only after a WaitForSeconds, so this loop finishes counting before
				// any callback can lower it. cascadeAfterExplosion therefore runs once, from the
				// last callback.
				numberOfSymbolsLeft++;

				burstAnimation.startWarmupAnimation(()=>
				                              {
					numberOfSymbolsLeft--;
					if(numberOfSymbolsLeft==0)
					{
						cascadeAfterExplosion(reelSystem,machineSettings,symbolsToCascade,nextSpinResult,onSymbolStopped, OnComplete);                

					}
				});

				
			}
		}
		if(numberOfSymbolsLeft == 0)
		{
			cascadeAfterExplosion(reelSystem,machineSettings,symbolsToCascade,nextSpinResult,onSymbolStopped, OnComplete);
		}
	}

	//Seperate function because remove and replace the symbols that we want to cascade before we continue the cascading
	private void cascadeAfterExplosion(ReelSystem reelSystem, MachineSettings machineSettings, List<Symbol> symbolsToCascade, ISpinResult nextSpinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
	{
		GoTweenFlow tweenFlow = new GoTweenFlow();
		// Counts down as each secondary explosion calls back; the flow built below plays when it
		// reaches zero. Those callbacks come from a delayed coroutine, so every tween is inserted
		// before then.
		int numberOfSymbolsLeftToCollapse = symbolsToCascade.Count;


		// Copies that do the visible moving; all are destroyed when the flow completes.
		List<Symbol> animationSymbols = new List<Symbol>();

		// Exploding symbols per column, which is also how many new symbols drop in from above.
		int[] numberOfSymbolsCascaded = new int[reelSystem.reelsList.Count];
		
		for (int col = 0; col < reelSystem.reelsList.Count; col ++)
		{			
			Reel reel = reelSystem.reelsList[col];
			for (int i = 0; i < reel.symbolList.Count; i ++)
			{
				Symbol cascadeSymbol = reel.symbolList[i];
				
				
				if(!symbolsToCascade.Contains(cascadeSymbol))
				{
					int numberToCascade = 0;
					// Counts exploding symbols at this index or below it in the reel, which is how
					// many slots this survivor falls. In a 4-symbol reel with indices 1 and 3
					// exploding, index 0 falls 2 slots and index 2 falls 1.
					for(int j = i; j < reel.symbolList.Count ;j ++)
					{
						Symbol removalSymbol = reel.symbolList[j];
						if(symbolsToCascade.Contains(removalSymbol))
						{
							numberToCascade ++;
						}
					}
					
					if(0 < numberToCascade)
					{
						
						int delayStep = 1;
						// A copy with the survivor's sprites does the falling while the real
						// symbol is hidden; this method does not move the real one.
						Symbol symbol = reelSystem.InstantiateSymbol(resourceRequestTag);
						
						List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)cascadeSymbol.symbolIndex, cascadeSymbol.dimensions.itemIdentifier);
						symbol.setSymbol(cascadeSymbol.symbolIndex, spriteNames, machineSettings.HEIGHT_CONFIGURATION);
						symbol.transform.position = cascadeSymbol.transform.position;	
						animationSymbols.Add(symbol);

						float cascadeToYPosition = reel.yDistanceBetweenSymbols * numberToCascade * -1;
						// Every drop here shares one start offset of delayStepPerCol times
						// delayFactor, so all columns fall together once the flow plays.
						tweenFlow.insert(delayStep * delayStepPerCol * delayFactor, tweenSymbolDownBy(symbol, cascadeToYPosition, (Symbol stoppedSymbol) => {
							playCascadeHit();}));
						
						cascadeSymbol.gameObject.SetActive(false);
					}
				}
				else
				{
					
					playCollapseSound();
					if(!(bool)SeconderyExplosionPrefab)
					{
						SeconderyExplosionPrefab = (GameObject)ResourceManager.sharedManager.LoadPrefab("burstingSecondayExplosion", resourceRequestTag);
					}
					GameObject secondaryExplosion= (GameObject)GameObject.Instantiate(SeconderyExplosionPrefab);
					secondaryExplosion.transform.position = cascadeSymbol.transform.position;
					BurstingSecondayExplosionAnimation explosionAnimation = secondaryExplosion.GetComponent<BurstingSecondayExplosionAnimation>();
					
					// The callback fires after the explosion's delayBeforeEnviroment, while its
					// effect is still running. The last callback hides every exploding real symbol
					// and starts the flow.
					explosionAnimation.startAnimtion(cascadeSymbol, ()=>
				                                 {
						
						numberOfSymbolsLeftToCollapse --;
						if(numberOfSymbolsLeftToCollapse == 0)
						{
							
							foreach (Symbol explodingSymbol in symbolsToCascade)
							{
								explodingSymbol.gameObject.SetActive(false);
							}
							tweenFlow.play ();
						}
					});


					numberOfSymbolsCascaded[col] ++;
				}
				
			}
		}
		
		
		for(int col = 0; col < reelSystem.reelsList.Count; col ++)
		{
			Reel reel = reelSystem.reelsList[col];
			int numberOfSymbols = numberOfSymbolsCascaded[col];
			if(0 < numberOfSymbols)
			{
				for(int i = 0; i < numberOfSymbols; i ++)
				{
					// New symbol i takes row i of the next result, so the top rows of the column
					// are the ones filled from above.
					int symbolIdentifier = nextSpinResult.resultSet.actualSymbols[col][i].symbolIdentifier;
					
					int delayStep = 1;
					Symbol symbol = reelSystem.InstantiateSymbol(resourceRequestTag);
					
					List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIdentifier, nextSpinResult.resultSet.actualSymbols[col][i].itemIdentifier);
					symbol.setSymbol(symbolIdentifier, spriteNames, machineSettings.HEIGHT_CONFIGURATION);
					
					Vector3 destination = reel.symbolList[0].transform.position;
					// Stacked above row 0 and all dropped the same distance. With 2 new symbols, i
					// = 0 starts 2 slots above row 0 and lands on row 0, and i = 1 starts 1 slot
					// above and lands on row 1.
					symbol.transform.position = destination + new Vector3(0, reel.yDistanceBetweenSymbols * (numberOfSymbols - i), 0F);		
					animationSymbols.Add(symbol);
					
					float cascadeToYPosition = reel.yDistanceBetweenSymbols * numberOfSymbols * -1;
					// Only arriving symbols report to onSymbolStopped; shifting survivors just
					// play the hit sound.
					tweenFlow.insert(delayStep * delayStepPerCol * delayFactor, tweenSymbolDownBy(symbol, cascadeToYPosition, (Symbol stoppedSymbol) => {
						playCascadeHit();
						if(onSymbolStopped != null)
							onSymbolStopped(stoppedSymbol);		
					}						));
				}
			}
		}
		 
		// Destroys every copy; the real symbols hidden during the cascade stay inactive here.
		tweenFlow.setOnCompleteHandler(
			(tween) => {
				foreach (Symbol toDestroy in animationSymbols)
				{
					reelSystem.DestroySymbol(toDestroy.gameObject);
				}
				animationSymbols.Clear();
				if(OnComplete != null)
					OnComplete();
			}
			);
		
		tweenFlow.autoRemoveOnComplete = true;
	}
	
	private void playCollapseSound()
	{
		// With calls at 1.00 s and 1.05 s, only the first plays. Because the timestamp starts at
		// 0, calls within the first 0.1 s of play are also dropped.
		if (minBetweenCollapseSounds < (Time.time - lastCollapseSoundTime))
		{
			lastCollapseSoundTime = Time.time;
			SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound("collapse_sound",resourceRequestTag));
		}
	}
	
	private void playCascadeHit()
	{
		// Hit sounds use their own timestamp, so they never suppress collapse sounds or the
		// reverse.
		if (minBetweenHitSounds < (Time.time - lastHitSoundTime))
		{
			lastHitSoundTime = Time.time;
			SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound("cascade_hit",resourceRequestTag));
		}
	}

	/// <summary>
	/// Builds a tween that is not yet playing and moves the symbol relative to its current
	/// position. The caller inserts it into a flow, which sets the start time.
	/// </summary>
	private GoTween tweenSymbolDownBy(Symbol symbol, float yMovement, Action<Symbol> onCompletion)
	{

		GoTweenConfig tweenConfig = new GoTweenConfig();
		tweenConfig.setEaseType(GoEaseType.Linear);
		
		//position tween to move up or down
		PositionTweenProperty positionProperty = new PositionTweenProperty(new Vector3(0, yMovement, 0.0f), true, true);
		tweenConfig.addTweenProperty(positionProperty);
		
		tweenConfig.setEaseType(GoEaseType.SineIn);
		
		//Determine duration - same speed regardless of amount cascade
		float cascadeSpeed = 1080.0f;
		// Distance sets the duration at 1080 units per second: a 540-unit drop takes 0.5 s times
		// delayFactor.
		float duration = Mathf.Abs(yMovement)/cascadeSpeed;	
		
		var tween = new GoTween(symbol.gameObject.transform, duration * delayFactor, tweenConfig, (tween1) =>
		                        {
						onCompletion(symbol);
					});
		
		return tween;
	}

	private void hideAllSymbols(ReelSystem reelSystem)
	{
		foreach (var item in reelSystem.reelsList)
		{
			foreach (var element in item.symbolList)
			{
				element.gameObject.SetActive(false);
			}
		}
	}


	/// <summary>
	/// Returns the first BURSTING_MACHINE side-experience entry, or null if there is none.
	/// </summary>
	private BurstingResultData getBurstingData(ResultSet resultSet)
	{
		List<ISideExperienceResultData> sideExperiences = resultSet.GetSideExperiencesResultData();
		foreach(ISideExperienceResultData sideExperience in sideExperiences)
		{
			if(sideExperience.type == SideExperienceDataType.BURSTING_MACHINE)
			{
				return (BurstingResultData)sideExperience;
			}
		}

		return null;
	}

	private bool checkIfMainExplosion(BurstingResultData resultData, Vector2 position)
	{
		if(resultData != null)
		{
			// Positions are (column, index) pairs matched against the result's main explosion
			// list.
			return resultData.mainExplosions.Contains(position);
		}
		else
		{
			return false;
		}
	}
}
