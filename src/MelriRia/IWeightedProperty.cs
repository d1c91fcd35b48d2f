/*
 * Exposes an integer weight.
 */
namespace MelriRia
{
	public interface IWeightedProperty
	{
		int Weight { get; }
	}
}
