namespace MelriRia
{
	/// <summary>
	/// Weighted symbol.  This is a simple weighted object family, holding
	/// an arbitrary symbol which is weighted relative to a score.
	/// </summary>
	[System.Serializable]
	public class WeightedSymbol : IWeightedProperty
	{
		public string symbol;
		public int    weight;
		public WeightedSymbol () {}
		public WeightedSymbol (string symbol, int weight)
		{
			this.symbol = symbol;
			this.weight = weight;
		}	
		public int Weight {
			get {return this.weight;}
		}
	}
}
