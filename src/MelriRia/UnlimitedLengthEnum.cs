/*
 * Two values, with AGAIN at 0 and X2 at 1.
 */
namespace MelriRia
{
	public enum UnlimitedLengthEnum
	{
		AGAIN,
		X2
	}
}
