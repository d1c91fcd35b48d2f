namespace Org.BouncyCastle.Utilities
{
    /// <summary>Basic interface for returning a snapshot copy of the state of implementing objects.</summary>
    public interface IMemoable
    {
        /// <summary>Produce a copy of this object with its configuration and in its current state.
        /// <p>
        /// The returned object may be used simply to store the state, or may be used as a similar object
        /// starting from the copied state.
        /// </p>
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        IMemoable Copy();

        /// <summary>Restore a copied object state into this object.
        /// <p>
        /// Implementations may place restrictions on the <see cref="System.Type"/> of other that can be processed, e.g. if this object
        /// is capable of copying state with similar objects this method may only accept objects of type <see cref="System.Type"/>
        /// of this object's current <see cref="Copy()"/> method.
        /// </p>
        /// </summary>
        /// <param name="other">Instance previously copied from this object.</param>
        void Reset(IMemoable other);
    }
}
