/*
 * Exposes a static Track entry point that receives a URL string.
 */
namespace MelriRia
{
	public class LifestreetBridge
	{
		public LifestreetBridge ()
		{

		}

		public static void Track(string url)
		{
		}
	}
}
