/*
 * Download state snapshot that the challenge screen uses to restore an in-progress download
 * display.
 */
namespace MelriRia
{
	public class StageDownloadInformation
	{
		public bool isDownloading;
		public float downloadProgress;
	}
}
