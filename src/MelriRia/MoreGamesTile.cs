/*
 * One promoted-game tile. It shows its texture as a sprite and holds its MoreGamesTileData. A
 * press reports a "game_select" event with the app id through AdManager, then opens the game URL.
 * One initialize overload also sets the data; the other sets only the image, so the caller must
 * assign tileData, as MoreGamesScreen does.
 */
using MelriRia;
using UnityEngine;


namespace MelriRia
{
	public class MoreGamesTile : MonoBehaviour 
	{
		public tk2dUIItem onPressed;
		
		public GameObject backgroundSprite;
		
		public MoreGamesTileData tileData;
		

		void Start()
		{
			onPressed.OnClick += OnPressed;
		}


		public void initialize (Texture2D texture, MoreGamesTileData data)
		{			
			SpriteRenderer bg = backgroundSprite.GetComponent<SpriteRenderer>();
			
			bg.sprite = Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), new Vector2(0.5f,0.5f), 1);
            
            tileData = data;
        }


        public void initialize(Texture2D texture)
        {
            SpriteRenderer bg = backgroundSprite.GetComponent<SpriteRenderer>();

            bg.sprite = Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), new Vector2(0.5f,0.5f), 1);
        }


        /// <summary>
        /// Sets the world position, not the local one that MoreGamesScreen uses for layout.
        /// </summary>
        public void setPosition(Vector3 newPosition)
		{
			gameObject.transform.position = newPosition;
		}
		
		public void OnPressed()
		{
			// Reads tileData, so it must be assigned before the tile can be pressed.
			AdManager.instance.reportMoreGamesPress ("game_select", tileData.app_id, tileData);

			Tools.openUrl (tileData.GameURL);
		}
	}
}
