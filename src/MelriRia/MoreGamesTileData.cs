using System.Xml.XPath;

namespace MelriRia
{
	/// <summary>
	/// Describes one tile; index is filled in by the layout with the tile's position in the list.
	/// </summary>
	public class MoreGamesTileData
	{
		/* MORE GAMES TILE DATA
		 * IMAGE_URL - Full URL and filename for image
		 * GAME_URL - Full URL to promoted game
		 */
		
        public MoreGamesTileData()
        {
			// Both URLs start empty and tiles start small.
			ImageURL = GameURL = string.Empty;
            isWide = false;
        }
        
		public string ImageURL { get; set; }
		
		public string GameURL { get; set; }

        public bool isWide { get; set; }

		public string app_id {get; set;}

		public int index { get; set; }
	}
}
