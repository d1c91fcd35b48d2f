/*
 * Builds a jagged string grid from column and row counts and an odds list, with a free-spin
 * switch.
 */
using System.Collections.Generic;

public interface ISymbolsGenerator {
	void setIsFreeSpin(bool isFreeSpin);
	string[][] generate(int columns, int rows, List<OddsData> oddsList);
}
