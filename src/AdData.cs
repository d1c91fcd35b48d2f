/// <summary>
/// Ad image and click links plus display seconds, defaulting to empty links and five seconds.
/// </summary>
public class AdData
{
	public string ImageURL { get; set; }
	public string AdURL { get; set; }
	public int Duration_Sec { get; set; }

	public AdData()
	{
		ImageURL = string.Empty;
		AdURL = string.Empty;
		Duration_Sec = 5;
	}
}
