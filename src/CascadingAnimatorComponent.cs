/*
 * Runs a plain reel cascade with tween flows, with smoke puffs in place of explosion stages.
 * CascadeAllSymbols hides the real reel symbols and drops a temporary copy of each into place. The
 * copies are staggered by row and column, using delays read from the machine settings.
 * CascadeCollapsingSymbols hides the symbols listed in the next result's cascade data and puffs
 * smoke on them. It then slides survivors down on copies and drops new symbols from above, all
 * starting together. Each flow destroys its copies on completion, and the stored machineSettings
 * feeds the hit-sound helper.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class CascadingAnimatorComponent : ICascadingAnimatorComponent
{		
	private const float minBetweenCollapseSounds = 0.1f;
	
	private float lastCollapseSoundTime = 0.0f;
	/// <summary>
	/// Defaults to 0.02 s until CascadeAllSymbols loads delayPerRow from settings;
	/// CascadeCollapsingSymbols uses whatever value is current.
	/// </summary>
	private float delayStepPerRow = 0.02f;
	private float delayStepPerColumn;
	
	private const float minBetweenHitSounds = 0.1f;
	
	private float lastHitSoundTime = 0.0f;
	private string resourceRequestTag;
	/// <summary>
	/// Stored by both public methods because playCascadeHit reads the number of hit sound variants
	/// from it.
	/// </summary>
	private MachineSettings machineSettings;

	/// <summary>
	/// Multiplies delays and tween durations; it stays 0 until setDelayFactor is assigned.
	/// </summary>
	private float speedFactor;

	public float setDelayFactor
	{
		set
		{
			this.speedFactor = value;
		}
	}

	public void setResourceRequestTag(string resourceRequestTag)
	{
		this.resourceRequestTag = resourceRequestTag;
	}
	public void CascadeAllSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult spinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
	{
		this.machineSettings = machineSettings;
		delayStepPerRow = machineSettings.data.cascadeAnimationSettings.delayPerRow;
		delayStepPerColumn = machineSettings.data.cascadeAnimationSettings.delayPerColumn;

		hideAllSymbols(reelSystem);

		GoTweenFlow tweenFlow = new GoTweenFlow();
		

		List<Symbol> animationSymbols = new List<Symbol>();
			
		for (int col = 0; col < reelSystem.reelsList.Count; col ++)
		{
				
			Reel reel = reelSystem.reelsList[col];
			int numb_of_symbols = reel.symbolList.Count;
			for (int i = 0; i < numb_of_symbols; i ++)
			{
				Symbol currentSymbol = reel.symbolList[i];
				
				Symbol symbol = reelSystem.InstantiateSymbol(resourceRequestTag);
				// The copy takes only the real symbol's current sprite name.
				List<string> spriteNames = new List<string>{currentSymbol.spriteName};
				symbol.setSymbol(currentSymbol.symbolIndex, spriteNames, machineSettings.HEIGHT_CONFIGURATION);
				
				int trueLocation = numb_of_symbols - i;
				// Each copy starts n - 1 slots above its final spot and falls a full reel length.
				// With 3 symbols, index 0 starts 5 slots above positionToAdd and ends 2 above.
				// Index 2 starts 3 above and ends on positionToAdd.
				symbol.transform.position = reel.positionToAdd + new Vector3(0, reel.yDistanceBetweenSymbols * (trueLocation + (numb_of_symbols - 1)), 0F);
				
				float cascadeToYPosition = reel.yDistanceBetweenSymbols * numb_of_symbols * -1;
				
				//Stagger determined by row and column
				float delayStep = (trueLocation * delayStepPerRow + col * delayStepPerColumn);
				// Example: take delayPerRow 0.02, delayPerColumn 0.1 and speedFactor 1. In column
				// 1 of a 3-symbol reel, index 2 (trueLocation 1) starts at 0.12 s, before index 0
				// at 0.16 s.
				delayStep *= speedFactor;
				// onSymbolStopped receives the real symbol, not the moving copy.
				tweenFlow.insert(delayStep, tweenSymbolDownBy(symbol, cascadeToYPosition, currentSymbol,(returningSymbol) => {
						playCascadeHit();
						if(onSymbolStopped != null)
							onSymbolStopped(returningSymbol);}
					));
				
				animationSymbols.Add(symbol);
			}
		}
		// Only the copies are destroyed; the real symbols remain hidden from hideAllSymbols.
		tweenFlow.setOnCompleteHandler(
			(tween) => {
				foreach (Symbol toDestroy in animationSymbols)
				{
					reelSystem.DestroySymbol(toDestroy.gameObject);
				}
				if(OnComplete != null)
					OnComplete();
			}
		);
		tweenFlow.play ();
		tweenFlow.autoRemoveOnComplete = true;
	}

	public void CascadeCollapsingSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult previouspSpinResult, ISpinResult nextSpinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
	{

		this.machineSettings = machineSettings;
		List<Symbol> symbolsToCascade = new List<Symbol>();
		// Collapse positions come from nextSpinResult, and every CASCADE_MACHINE entry adds its
		// positions to the list.
		List<ISideExperienceResultData> sideExperiences = nextSpinResult.resultSet.GetSideExperiencesResultData();
		foreach(ISideExperienceResultData sideExperience in sideExperiences)
		{
			if(sideExperience.type == SideExperienceDataType.CASCADE_MACHINE)
			{
				CascadeSideExperienceData cascadeResultData = (CascadeSideExperienceData)sideExperience;
				foreach(Vector2 position in cascadeResultData.symbolsToCascade)
				{
					Symbol symbol = reelSystem.getSymbol((int)position.x, (int)position.y);
					symbolsToCascade.Add(symbol);
				}
			}
		}

		GoTweenFlow tweenFlow = new GoTweenFlow();
		
		
		List<Symbol> animationSymbols = new List<Symbol>();
		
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
					// Drop distance is the number of collapsing symbols at this index or below it
					// in the reel.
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
						
						int row = 1;
						Symbol symbol = reelSystem.InstantiateSymbol(resourceRequestTag);
						
						List<string> spriteNames = new List<string>(){cascadeSymbol.spriteName};
						
						symbol.setSymbol(cascadeSymbol.symbolIndex, spriteNames, machineSettings.HEIGHT_CONFIGURATION);
						symbol.transform.position = cascadeSymbol.transform.position;
						
						
						animationSymbols.Add(symbol);
						
						float cascadeToYPosition = reel.yDistanceBetweenSymbols * numberToCascade * -1;
						// All moves share one start offset of delayStepPerRow times speedFactor,
						// so survivors and new symbols fall together.
						tweenFlow.insert(row * delayStepPerRow * speedFactor, tweenSymbolDownBy(symbol, cascadeToYPosition, cascadeSymbol, (stoppedSymbol) => { playCascadeHit();	}));
						
						cascadeSymbol.gameObject.SetActive(false);
					}
				}
				else
				{
					
					playCollapseSound();
					
					// The smoke puff prefab is loaded for each collapsing symbol rather than kept
					// in a field.
					GameObject prefab = (GameObject)ResourceManager.sharedManager.LoadPrefab("smokePuff", resourceRequestTag);
					GameObject explosion = (GameObject)GameObject.Instantiate(prefab);
					explosion.transform.position = cascadeSymbol.transform.position;
					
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
					int symbolIdentifier = nextSpinResult.resultSet.actualSymbols[col][i].symbolIdentifier;
					
					int row = 1;
					Symbol symbol = reelSystem.InstantiateSymbol(resourceRequestTag);
										
					List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIdentifier, nextSpinResult.resultSet.actualSymbols[col][i].itemIdentifier);

					ResultSymbolData resultSymbolData = nextSpinResult.resultSet.actualSymbols[col][i];
					symbol.setSymbol(symbolIdentifier, spriteNames, machineSettings.HEIGHT_CONFIGURATION);
					
					// Applied after setSymbol, using the same sprite names and the next result's
					// data for this row.
					reel.setCascadeSymbolWithSideExperiences(symbol, resultSymbolData, spriteNames, machineSettings);
					Vector3 destination = reel.symbolList[0].transform.position;
					// Stacked above row 0 so that new symbol i lands on row i after falling
					// numberOfSymbols slots.
					symbol.transform.position = destination + new Vector3(0, reel.yDistanceBetweenSymbols * (numberOfSymbols - i), 0F);

					
					animationSymbols.Add(symbol);
					
					float cascadeToYPosition = reel.yDistanceBetweenSymbols * numberOfSymbols * -1;
					// A landing here only plays the hit sound; this method does not call
					// onSymbolStopped.
					tweenFlow.insert(row * delayStepPerRow * speedFactor, tweenSymbolDownBy(symbol, cascadeToYPosition, symbol, (returningSymbol) => {
						playCascadeHit();
						}));
				}
			}
		}
		
		// Collapsing symbols are hidden at once, and the flow plays straight away without waiting
		// for the smoke.
		foreach(Symbol toBeDeleted in symbolsToCascade)
		{
			toBeDeleted.gameObject.SetActive(false);
		}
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
		
		tweenFlow.play ();
		tweenFlow.autoRemoveOnComplete = true;
	}
	
	private void playCollapseSound()
	{
		if (minBetweenCollapseSounds < (Time.time - lastCollapseSoundTime))
		{
			lastCollapseSoundTime = Time.time;
			SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound("collapse_sound",resourceRequestTag));
		}
	}
	
	private void playCascadeHit()
	{
		if (minBetweenHitSounds < (Time.time - lastHitSoundTime))
		{
			lastHitSoundTime = Time.time;
			
			// Random.Range with ints excludes the upper bound. With 3 variants it returns 0, 1 or
			// 2: 0 plays plain cascade_hit and the others play cascade_hit_1 or cascade_hit_2. A
			// count of 0 or 1 always gives the plain sound.
			int cascadeHitSoundNum = UnityEngine.Random.Range(0, machineSettings.data.cascadeAnimationSettings.numberOfCascadeHitSounds);
			if (cascadeHitSoundNum > 0)
			{
				string hitSoundName = string.Format("{0}_{1}", "cascade_hit", cascadeHitSoundNum);
				SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound(hitSoundName, resourceRequestTag));
			}
			else
				SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound("cascade_hit",resourceRequestTag));
		}
	}
	
	private GoTween tweenSymbolDownBy(Symbol symbol, float yMovement, Symbol symbolToReturn, Action<Symbol> onCompletion)
	{
		
		// Builds a tween that is not yet playing; the caller's flow decides when it starts.
		var tweenConfig = new GoTweenConfig();
		tweenConfig.setEaseType(GoEaseType.ExpoIn);
		
		//position tween to move up or down
		PositionTweenProperty positionProperty = new PositionTweenProperty(new Vector3(0, yMovement, 0.0f), true, true);
		tweenConfig.addTweenProperty(positionProperty);
		
		tweenConfig.setEaseType(GoEaseType.SineIn);
		
		//Determine duration - same speed regardless of amount cascade
		float cascadeSpeed = 1000.0f;
		// At 1000 units per second, a 500-unit drop lasts 0.5 s before speedFactor.
		float duration = Mathf.Abs(yMovement)/cascadeSpeed;	
		
		var tween = new GoTween(symbol.gameObject.transform, duration * speedFactor, tweenConfig, (tween1) =>
		                        {
						// Reports symbolToReturn, so callers can hand back the real reel symbol
						// instead of the moving copy.
						onCompletion(symbolToReturn);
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
}
