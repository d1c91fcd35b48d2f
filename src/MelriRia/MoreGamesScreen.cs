/*
 * Screen that lists promoted games as tiles. loadMoreGames sets the background, then creates a
 * wide or small prefab for each entry. Each tile gets the texture at the same index and is placed
 * under graphicsLayer, and setPositionsOfTiles lays them out. Small tiles pair up left and right
 * on a line, and a wide tile takes a whole centered line. Tiles past the allowed lines are
 * destroyed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MelriRia;


namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class MoreGamesScreen : MonoBehaviour 
	{
		public static readonly int MAX_LINES = 2;
		

        public GameObject moreGamesTileSmall;
        public GameObject moreGamesTileWide;
		
		public tk2dUIItem closeButton;
        
        public System.Action OnClose;
        
        private Screen screen;
        public GameObject backgroundSprite;
		
		public GameObject graphicsLayer;
		
        private List<GameObject> tiles;
		private Vector3 positionOfFirstTile;

        private float paddingY = -137f;
        private float paddingX = 400f;

		public MoreGamesScreen()
		{
			tiles = new List<GameObject>();
			// The first tile sits at local (-200, 116, -1); every position below is offset from
			// it.
			positionOfFirstTile = new Vector3 (-200f, 116f, -1f);
		}

		private void Start()
		{
			screen = GetComponent<Screen>();
			closeButton.OnClick += onClose;
		}
		
		public void loadMoreGames(List<MoreGamesTileData> gamesData, List<Texture2D> textures, Texture2D background)
		{
            SpriteRenderer bg = backgroundSprite.GetComponent<SpriteRenderer>();
            
            bg.sprite = Sprite.Create(background, new Rect(0,0, background.width, background.height), new Vector2(0.5f,0.5f), 1);
			
			for (int i = 0; i < gamesData.Count; i++) 
			{
				GameObject tileObject;
                
                if(gamesData[i].isWide)
                {
                    tileObject = GameObject.Instantiate(moreGamesTileWide) as GameObject;
                }
                else
                {
                    tileObject = GameObject.Instantiate(moreGamesTileSmall) as GameObject;
                }
                
                tileObject.SetActive(true);
                
				MoreGamesTile tile = tileObject.GetComponent<MoreGamesTile>();
				
				tile.tileData = gamesData[i];
				
				// textures must have at least as many entries as gamesData, matched by index.
				tile.initialize(textures[i]);
				
				// Layout sets localPosition, so positions are relative to graphicsLayer.
				tileObject.gameObject.transform.parent = graphicsLayer.transform;
				
				tiles.Add(tileObject);
			}
			
			setPositionsOfTiles();
		}
		
		public void setPositionsOfTiles()
		{
			// True while a small tile sits alone in the left slot of the current line.
			bool shouldShiftSmallTile = false;
			int linesUsedUp = 0;
			
			for(int i = 0; i < tiles.Count; i++)
			{
				if(linesUsedUp > MAX_LINES)
				{
					Destroy(tiles[i]);
				}
				
				MoreGamesTileData data = tiles[i].GetComponent<MoreGamesTile>().tileData;
				
				if (data.isWide)
				{
					// A wide tile after a lone small tile closes that line first, leaving its
					// right slot empty.
					if(shouldShiftSmallTile)
					{
						linesUsedUp++;
					}
					
					if(linesUsedUp <= MAX_LINES)
					{
						shouldShiftSmallTile = false;
						
						// Centered at x 0; for example, with a count of 1, y = 116 + 1 * -137 =
						// -21.
						tiles[i].transform.localPosition = new Vector3(0, positionOfFirstTile.y + linesUsedUp * paddingY, positionOfFirstTile.z);
						
						data.index = i;
						
						linesUsedUp++;
					}
					else
					{
						Destroy(tiles[i]);
					}
				}
				else
				{
					if(shouldShiftSmallTile)
					{
						shouldShiftSmallTile = false;
						
						// The right slot sits at x -200 + 400 = 200 on the same line; the line is
						// complete, so the count goes up.
						tiles[i].transform.localPosition = positionOfFirstTile + new Vector3(paddingX, linesUsedUp * paddingY, 0);
						
						linesUsedUp++;
					}
					else
					{
						shouldShiftSmallTile = true;
						
						tiles[i].transform.localPosition = positionOfFirstTile  + new Vector3(0, linesUsedUp * paddingY, 0);
					}
					
					data.index = i;
				}
			}
		}


        void onClose()
        {
            screen.Close();
            
            if (OnClose != null)
            {
                OnClose();
            }
        }
    }
}
