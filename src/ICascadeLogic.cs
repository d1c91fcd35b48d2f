/*
 * Cascade rules: shouldCollapse judges a cascading result, collapseResultSet maps a symbol grid
 * plus its line wins to a grid, and extensions and extra result data can be attached.
 */
using System.Collections.Generic;
using MelriRia;

public interface ICascadeLogic
{
	void reset();
	bool shouldCollapse(CascadingSpinResult results);
	ResultSymbolData[][] collapseResultSet(ResultSymbolData[][] resultSet, List<WinningSymbolsCombination> lineWins);
	void addExtension(ICascadeLogicExtension extension);
	void addDataToResultSet(ResultSet resultSet);
}
