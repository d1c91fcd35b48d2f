using System.Collections.Generic;
using MelriRia;

/// <summary>
/// Fills a grid by drawing each cell from its reel's weighted odds. Special symbols (anything
/// that is not a NORMAL_n) keep to the machine's limits: one per reel where
/// ShouldLimitSpecailSymbolOnePerReel says so, and at most getLimitOfSpecialSymbol on the grid.
/// A tall or stacked symbol fills as many consecutive rows as its height, and a reel-limited
/// symbol lands only on its listed reels. With useBonanzaGetSymbolByOdds every cell is a plain
/// weighted draw with no limits and no tall symbols.
/// </summary>
public class SymbolsGenerator : ISymbolsGenerator {

	MachineSettings machineSettings;

	public SymbolsGenerator(MachineSettings machineSettings) {
		this.machineSettings = machineSettings;
	}

	/// <summary>
	/// The odds handed to generate are already the free-spin odds when the odd service has a
	/// free-spin table, so the draw itself does not change.
	/// </summary>
	public void setIsFreeSpin(bool isFreeSpin) {
	}

	public string[][] generate(int columns, int rows, List<OddsData> oddsList) {
		string[][] result = new string[columns][];
		Dictionary<OddsData.SYMBOLS, int> gridCount = new Dictionary<OddsData.SYMBOLS, int>();
		for (int i = 0; i < columns; i++) {
			result[i] = new string[rows];
			OddsData odds = oddsList[i < oddsList.Count ? i : oddsList.Count - 1];
			List<OddsData.SYMBOLS> reelSpecials = new List<OddsData.SYMBOLS>();
			int j = 0;
			while (j < rows) {
				SymbolDimensions dimension = drawSymbol(odds, i, rows - j, reelSpecials, gridCount);
				for (int k = getLength(dimension, i); 0 < k && j < rows; k--, j++) {
					result[i][j] = dimension.itemIdentifier;
				}
			}
		}
		// Column i is copied over column columns-1-i, as the mirror reels show it.
		if (machineSettings.data.enableResultSetMirroring) {
			for (int i = 0; i < columns / 2; i++) {
				result[columns - 1 - i] = (string[])result[i].Clone();
			}
		}
		return result;
	}

	/// <summary>
	/// Fills the empty (null) cells that a collapse left, keeping the surviving symbols. The
	/// special-symbol limits count the survivors too.
	/// </summary>
	public CascadeGenerateResultContainer generate(ResultSymbolData[][] collapsed, List<OddsData> oddsList) {
		CascadeGenerateResultContainer container = new CascadeGenerateResultContainer();
		container.cascadedSymbols = new List<ResultSymbolData>();
		Dictionary<OddsData.SYMBOLS, int> gridCount = new Dictionary<OddsData.SYMBOLS, int>();
		foreach (ResultSymbolData[] reel in collapsed) {
			foreach (ResultSymbolData symbol in reel) {
				if (symbol != null) {
					count(gridCount, (OddsData.SYMBOLS)symbol.symbolIdentifier);
				}
			}
		}
		for (int i = 0; i < collapsed.Length; i++) {
			OddsData odds = oddsList[i < oddsList.Count ? i : oddsList.Count - 1];
			List<OddsData.SYMBOLS> reelSpecials = new List<OddsData.SYMBOLS>();
			foreach (ResultSymbolData symbol in collapsed[i]) {
				if (symbol != null) {
					reelSpecials.Add((OddsData.SYMBOLS)symbol.symbolIdentifier);
				}
			}
			int j = 0;
			while (j < collapsed[i].Length) {
				int space = 0;
				while (j + space < collapsed[i].Length && collapsed[i][j + space] == null) {
					space++;
				}
				if (space == 0) {
					j++;
					continue;
				}
				SymbolDimensions dimension = drawSymbol(odds, i, space, reelSpecials, gridCount);
				for (int k = getLength(dimension, i); 0 < k && 0 < space; k--, space--, j++) {
					collapsed[i][j] = new ResultSymbolData(dimension.itemIdentifier, (int)dimension.symbolIdentifier, dimension.secondaryIdentifiers);
					container.cascadedSymbols.Add(collapsed[i][j]);
				}
			}
		}
		container.resultSymbols = collapsed;
		return container;
	}

	/// <summary>
	/// Weighted draw among the entries whose identifier is in normalSymbols. When none of them
	/// has weight, the first listed one is returned with probability 0.
	/// </summary>
	public SymbolOddsData GetNormalSymbolByOdds(OddsData odds, List<string> normalSymbols) {
		List<SymbolOddsData> candidates = odds.odds.FindAll(x => normalSymbols.Contains(x.itemIdentifier));
		SymbolOddsData picked = pick(candidates);
		if (picked == null) {
			SymbolDimensions dimension = machineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(normalSymbols[0]);
			picked = new SymbolOddsData(dimension.symbolIdentifier, 0, normalSymbols[0]);
		}
		return picked;
	}

	/// <summary>
	/// Draws one symbol for reel `reel` with `space` rows left below. When the rules leave no
	/// weighted choice, the first regular symbol is used.
	/// </summary>
	SymbolDimensions drawSymbol(OddsData odds, int reel, int space, List<OddsData.SYMBOLS> reelSpecials, Dictionary<OddsData.SYMBOLS, int> gridCount) {
		HeightConfiguration heights = machineSettings.HEIGHT_CONFIGURATION;
		bool bonanza = machineSettings.data.useBonanzaGetSymbolByOdds;
		List<SymbolOddsData> candidates = odds.odds.FindAll(x => {
			SymbolDimensions dimension = heights.hasItemID(x.itemIdentifier) ? heights.getSymbolDimensionByItemId(x.itemIdentifier) : null;
			if (dimension == null) {
				return false;
			}
			if (bonanza) {
				return true;
			}
			if (space < dimension.height && !dimension.isStack) {
				return false;
			}
			if (dimension.isLimitedToSpecificReels && !dimension.specificReelsList.Contains(reel)) {
				return false;
			}
			OddsData.SYMBOLS type = dimension.symbolIdentifier;
			if (!isSpecial(type)) {
				return true;
			}
			if (machineSettings.ShouldLimitSpecailSymbolOnePerReel(type) && reelSpecials.Contains(type)) {
				return false;
			}
			int current;
			gridCount.TryGetValue(type, out current);
			return current < machineSettings.getLimitOfSpecialSymbol(type);
		});
		SymbolOddsData picked = pick(candidates);
		SymbolDimensions chosen = picked != null ? heights.getSymbolDimensionByItemId(picked.itemIdentifier) : heights.regularSymbols[0];
		if (isSpecial(chosen.symbolIdentifier)) {
			reelSpecials.Add(chosen.symbolIdentifier);
			count(gridCount, chosen.symbolIdentifier);
		}
		return chosen;
	}

	/// <summary>
	/// Rows the symbol covers on this reel: one in bonanza mode, otherwise its height, and a stack
	/// grows by the addedStackedSymbols entry for this reel.
	/// </summary>
	int getLength(SymbolDimensions dimension, int reel) {
		if (machineSettings.data.useBonanzaGetSymbolByOdds) {
			return 1;
		}
		int length = dimension.height;
		if (dimension.isStack && reel < dimension.addedStackedSymbols.Count) {
			length += dimension.addedStackedSymbols[reel];
		}
		return length < 1 ? 1 : length;
	}

	/// <summary>
	/// With probabilities 3 and 1, a roll of 0-2 picks the first and 3 the second. Null when the
	/// total is 0.
	/// </summary>
	static SymbolOddsData pick(List<SymbolOddsData> candidates) {
		int total = 0;
		foreach (SymbolOddsData candidate in candidates) {
			total += candidate.probability;
		}
		if (total <= 0) {
			return null;
		}
		int roll = UnityEngine.Random.Range(0, total);
		foreach (SymbolOddsData candidate in candidates) {
			roll -= candidate.probability;
			if (roll < 0) {
				return candidate;
			}
		}
		return null;
	}

	static bool isSpecial(OddsData.SYMBOLS type) {
		return !type.ToString().StartsWith("NORMAL_");
	}

	static void count(Dictionary<OddsData.SYMBOLS, int> gridCount, OddsData.SYMBOLS type) {
		int current;
		gridCount.TryGetValue(type, out current);
		gridCount[type] = current + 1;
	}
}
