/*
 * Shows one bunny-hop board cell as a tk2d sprite picked from its cell type, and animates that
 * sprite's scale. Awake starts the cell empty with type NONE, setCellType swaps the image, and
 * PickUpAniamtion clears the type and shrinks the sprite away.
 */
namespace MelriRia {
	using UnityEngine;

	public class BunnyHopSideExperienceBoardCellGUI : MonoBehaviour {

		[SerializeField]
		private tk2dSprite m_tk2dSprite;

		private string BOOST_SPRITE_NAME 	 	= "carrot";
		private string SHUFFLE_SPRITE_NAME		= "basket";
		private string COIN_SPRITE_NAME 		= "coin";
		private string MONEY_SACK_SPRITE_NAME 	= "moneysack";
		private string BUNNY_SPRITE_NAME 		= "bunny";
		private string EMPTY_SPRITE_NAME		= "empty";
		
		public eBunnyHopCellType CellType {
			get;
			set;
		}

		private void Awake() {
			m_tk2dSprite.SetSprite(EMPTY_SPRITE_NAME);
			CellType = eBunnyHopCellType.NONE;
		}

		public void setCellType(eBunnyHopCellType type) {
			CellType = type;
			
			// Resetting to the empty sprite first means a type with no case below, such as NONE,
			// leaves the cell showing empty.
			m_tk2dSprite.SetSprite(EMPTY_SPRITE_NAME);

			switch(type) {
			case eBunnyHopCellType.BOOST:
				m_tk2dSprite.SetSprite(BOOST_SPRITE_NAME);
				break;
			case eBunnyHopCellType.SHUFFLE:
				m_tk2dSprite.SetSprite(SHUFFLE_SPRITE_NAME);
				break;
			case eBunnyHopCellType.COIN:
				m_tk2dSprite.SetSprite(COIN_SPRITE_NAME);
				break;
			case eBunnyHopCellType.MONEY_SACK:
				m_tk2dSprite.SetSprite(MONEY_SACK_SPRITE_NAME);
				break;
			case eBunnyHopCellType.BUNNY:
				m_tk2dSprite.SetSprite(BUNNY_SPRITE_NAME);
				break;
			}
		}

		public void ScaleAnimation(float duration, Vector3 scale) {
            // The ExpoOut ease makes most of the scale change happen early in the duration.
            GoTween tween = m_tk2dSprite.transform.scaleTo(duration, scale);
            tween.easeType = GoEaseType.ExpoOut;
            Go.addTween(tween);
        }
		
		public void PickUpAniamtion() {
			// The type becomes NONE at once, but the sprite keeps its image and only shrinks to
			// zero scale over 0.7 seconds.
			CellType = eBunnyHopCellType.NONE;
			ScaleAnimation(0.7f, Vector3.zero);
 		}
	}
}
