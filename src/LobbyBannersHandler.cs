/*
 * Asks the server for a banner base address and keeps it in static state. getBannerPathForMachine
 * builds per-machine image paths from that address. canBannersBePlaced is set and onComplete fires
 * only when the response parses and contains bannerAddress.
 */
using UnityEngine;
using MelriRia;

public class LobbyBannersHandler  {

	private static string bannersPath = null;

	public static System.Action onComplete;

	public static bool canBannersBePlaced = false;

	public static void getBannersPath(IPlayer player)
	{
		ServerRequest getLobbyBannersReq = Reporter.getStandardServerRequest(player);
		getLobbyBannersReq.sendRequest("getlobbybanners.php", (ServerResponse www) => {
			MelriRia.LogManager.sharedManager.Log("getlobbybanners:"+www.text);
			JSONObject serverResponse = new JSONObject(www.text, false);
			
			if (serverResponse)
			{
				JSONObject bannerAddress = serverResponse.GetField("bannerAddress");
				
				if (bannerAddress)
				{
					bannersPath = bannerAddress.str;
					canBannersBePlaced = true;
					if (onComplete != null) 
						onComplete();
				}
			}
		});
	}

	public static string getBannerPathForMachine (string machineName)
	{
		// Before a successful fetch bannersPath is null, which concatenation treats as empty. For
		// example, "Sphinx" then gives "/Sphinx.png".
		return bannersPath + "/" + machineName + ".png";
	}
}
