namespace MelriRia
{
    /// <summary>
    /// A weighted feature symbol and the reel set used with it
    /// </summary>
    [System.Serializable]
    public class ThunderCatFeatureSymbol : IWeightedProperty
    {
        /// <summary>
        /// This is the relative weight used when a feature symbol is drawn at random.
        /// </summary>
        public int m_Weight;
        public OddsData.SYMBOLS m_Symbol;
        public string m_FeatureReel;

        public ThunderCatFeatureSymbol() { }

        public int Weight
        {
            get { return m_Weight; }
        }
    }
}
