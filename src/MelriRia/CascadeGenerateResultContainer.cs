/*
 * Pairs a jagged grid of result symbols with a list of cascaded symbols.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {				
public class CascadeGenerateResultContainer {
    public ResultSymbolData[][] resultSymbols;
    public List<ResultSymbolData> cascadedSymbols;
} 
}
