using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

/// <summary>
/// Fills a grid by picking a weighted stop on each strip and reading consecutive symbols, wrapping
/// past the end.
/// </summary>
public class SymbolsGeneratorConstReel : ISymbolsGenerator {

	/// <summary>
	/// for machines feature only constReel with free spin
	/// </summary>
	private const string reelScatterSuffix = "_scatter";
	bool isFreeSpin = false;
	MelriRia.IConstantReel constantReel;
	public string[][] reelArray;
	public int[][] reelWeights;
	string machineTag;

	List<MelriRia.IConstantReelWeightsModifier> reelWeightsModifiers = new List<MelriRia.IConstantReelWeightsModifier>();

	string variableForFreeSpins = null;

	/// <summary>
	/// The strips must be loaded before the weights, because the weight arrays are sized from them.
	/// </summary>
	public SymbolsGeneratorConstReel(string machineTag){
		constantReel = ConstantReelGenerator.Create(machineTag);
        this.machineTag = machineTag;
        resetReelToOriginalReel();
	    setWeightArrayUniform();
	}

	public void setIsFreeSpin(bool isFreeSpin){
		this.isFreeSpin = isFreeSpin;
		if (ConstantReelsDefinitions.hasFreeSpinsReel(machineTag)) {
			if (isFreeSpin) {
				if (constantReel == null) {
					reelArray = ConstantReelsDefinitions.getConstantReelsDefinitions (machineTag + reelScatterSuffix);
				} else {
					reelArray = constantReel.getScatterConstantReelsDefinitions ();
				}
			} else {
				if (constantReel == null) {
					reelArray = ConstantReelsDefinitions.getConstantReelsDefinitions (machineTag);
				} else {
					reelArray = constantReel.getConstantReelsDefinitions ();
				}
			}
            // Rebuilt after the strip swap because free-spin strips may differ in length.
            setWeightArrayUniform();
		}
	}

	public void addReelWeightModifier(MelriRia.IConstantReelWeightsModifier reelWeightModifier){
		// A duplicate would apply the same modification twice per spin.
		if (!reelWeightsModifiers.Contains (reelWeightModifier)) {
			reelWeightsModifiers.Add (reelWeightModifier);
		}
	}

	public string[][] generate (int columns, int rows, List<OddsData> oddsList) {
		// Writes chosen symbols over "VARIABLE" entries in place, so later spins see no
		// placeholders until the strips are reloaded.
		assignVariableSymbols (reelArray, machineTag, isFreeSpin);

		string[][] resultSymbols = new string[columns][];
		int reelPosition = 0;
		for (int i = 0; i < columns; i++) {
			resultSymbols[i] = new string[rows];
			reelPosition = getReelPositionAccordingToWeight (i);
			for (int j = rows - 1; j >= 0; j--) {
				if (j + reelPosition < reelArray [i].Length) {
					resultSymbols [i] [j] = reelArray [i][j+reelPosition];
				} else {
					// Equals j+reelPosition-Length. For example, with Length 120, stop 118 and
					// j=2, it reads index 0.
					resultSymbols[i][j] = reelArray[i][j-1-(reelArray[i].Length - reelPosition - 1)];
				}
			}
		}
		// Reloading restores the placeholders that assignVariableSymbols overwrote.
		if (ConstantReelsDefinitions.ShouldResetReelAfterSpin(machineTag)) {
			resetReelToOriginalReel();
		}
		return resultSymbols;
	}

	string getSymbolForVariable(string machineTag,  int[] reelVariablesWeights){
		string[] items = ConstantReelsDefinitions.getReelItems(machineTag);

		if(items == null || reelVariablesWeights == null){
			return null;
		}

		int weightSum = 0;
		for(int i = 0; i < reelVariablesWeights.Length; i++){
			weightSum+= reelVariablesWeights[i];
		}
		// Random.Range on ints excludes the upper bound, giving 1..weightSum inclusive.
		int randomNumber = UnityEngine.Random.Range(1,weightSum+1);

		for(int i = 0; i < reelVariablesWeights.Length; i++){
			randomNumber -= reelVariablesWeights[i];
			if(randomNumber<= 0 ){
				return items[i];   //selected symbol
			}
		}

		// Reached when all weights are zero: Range(1,1) yields 1, and nothing subtracts it to zero
		// or below.
		return items[0];

	}

	//This function will assign variable symbols to each place holder
	void assignVariableSymbols(string[][] reelArray, string machineTag, bool isFreeSpin) {
		//Get the uncommon symbol weights from ConstantReelsDefinitions
		int[] reelItemsWeight = ConstantReelsDefinitions.getReelWeights(machineTag, isFreeSpin);

		foreach (IConstantReelWeightsModifier currentModifier in reelWeightsModifiers) {
			// Modifiers change the returned weights array in place, and they run before the symbol
			// is drawn.
			currentModifier.modifyVariableReelWeights (reelItemsWeight);
		}

		string uncommonSymbol = null;

		//If the feature is defined for this machine and if we are in free spins, then check if
		//we already have a predefined symbol for free spins and use that. Otherwise
		//assign the symbol
		if (isFreeSpin && ConstantReelsDefinitions.machineHasConstantVariableInFreeSpins(machineTag)) {
			if (variableForFreeSpins == null) {
				variableForFreeSpins = getSymbolForVariable (machineTag, reelItemsWeight);
			}
			uncommonSymbol = this.variableForFreeSpins;
		} else {
			//If we are not in free spins or the machine doesn't have this feature then assign symbols normally.
			this.variableForFreeSpins = null;
			uncommonSymbol = getSymbolForVariable(machineTag, reelItemsWeight);
		}

		//Get the variable names
		List<string> variables = ConstantReelsDefinitions.getVariableWeightStrings(machineTag);

		var symbolsByReel = new Dictionary<int, string>();

		// No items or weights means placeholders stay untouched.
		if (uncommonSymbol == null) {
			return;
		}

		// Per-reel overrides apply only outside free spins.
		if (!isFreeSpin && variables != null && variables.Contains (uncommonSymbol)) {
			for (int i = 0; i < reelArray.Length; i++) {
				int[] intArray = ConstantReelsDefinitions.getReelWeightsForVariable (machineTag, uncommonSymbol, i);

				if (intArray != null) {
					symbolsByReel [i] = getSymbolForVariable (machineTag, intArray);
				}
			}
		}

		for (int i = 0; i < reelArray.Length; i++) {
			for(int j = 0 ; j < reelArray[i].Length; j++){
				if(reelArray[i][j].Equals("VARIABLE")){
					if (symbolsByReel.Count > 0 && symbolsByReel.ContainsKey (i)) {
						reelArray [i] [j] = symbolsByReel[i];
					}else {
						reelArray[i][j] = uncommonSymbol;  				
					}
				}
			}
		}   

	}

	/// <summary>
	/// With weights {2,1}, a draw of 1–2 returns stop 0 and a draw of 3 returns stop 1. A zero
	/// total returns 0.
	/// </summary>
	int getReelPositionAccordingToWeight(int reelNumber){
		int weightSum = 0;
		for(int i = 0; i < reelWeights[reelNumber].Length; i++){
			weightSum+= reelWeights[reelNumber][i];
		}
		int randomNumber = UnityEngine.Random.Range(1,weightSum+1);

		for(int i = 0; i < reelWeights[reelNumber].Length; i++){
			randomNumber -= reelWeights[reelNumber][i];
			if(randomNumber<= 0 ){
				return i;   //selected symbol position
			}
		}
		return 0;
	}

	public void setWeightArrayUniform(){
		// Every stop gets weight 1, so the chance of a symbol equals its share of the strip.
		this.reelWeights = new int[reelArray.Length][];
		for(int i = 0; i < reelArray.Length;i++){
			this.reelWeights [i] = new int[reelArray [i].Length];
			for(int j = 0; j < reelArray [i].Length;j++){
				this.reelWeights [i] [j] = 1;
			}
		}
	}
	
	//This function is used to set the constant reels definitions on the basis of the machine tag
	//Use this function when a machine pay different from the actual pay and when you need to change the pay from the basic pay
	public void SetConstantReelsDefinitionsByTag(string Tag)
	{
		// When a machine provides its own strips, those are used and Tag is ignored.
		if(constantReel == null)
		{
			this.reelArray = ConstantReelsDefinitions.getConstantReelsDefinitions(Tag);
		}
		else
		{
			this.reelArray = constantReel.getConstantReelsDefinitions ();
		}
		this.setWeightArrayUniform ();
	}

    public void resetReelToOriginalReel()
    {
        SetConstantReelsDefinitionsByTag(machineTag);
    }
}
