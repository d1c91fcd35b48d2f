using System;

namespace MelriRia
{
    /// <summary>
    /// A basic value/weight pair implementation of IWeightedProperty
    /// </summary>
    [Serializable]
    public class WeightedValue : IWeightedProperty
    {
        public int value;
        public int weight;

        /// <summary>
        /// Read-only view of the serialized weight field, used for weighted selection.
        /// </summary>
        public int Weight
        {
            get { return weight; }
        }
    }
}
