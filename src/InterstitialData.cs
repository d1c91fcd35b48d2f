using System.Xml.XPath;

/*
 * INTERSTITIAL DATA
 * 
 * Contains data for an internal interstitial: the image to show and the URL it leads to.
 */

public class InterstitialData 
{
    /// <summary>
    /// Image and ad URLs default to empty; placement and to_app_id stay null until set.
    /// </summary>
    public InterstitialData()
    {
        ImageURL = string.Empty;        
        AdURL = string.Empty;
    }

    public string ImageURL { get; set; }    
    public string AdURL { get; set; }
	public string placement { get; set; }
	public string to_app_id { get; set; }
}
