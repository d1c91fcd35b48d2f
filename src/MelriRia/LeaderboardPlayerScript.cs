/*
 * Holds inspector-assigned references to the sprites and text fields of one player entry, with no
 * behavior of its own.
 */
using UnityEngine;
using TMPro;
using Facebook.Unity;

namespace MelriRia
{
	public class LeaderboardPlayerScript : MonoBehaviour
	{
		public tk2dSprite frame;
		public TextMeshPro rank;
		public TextMeshPro score;
		public TextMeshPro name;
		public SpriteRenderer playerPicture;
		public SpriteRenderer countryFlag;
		public tk2dSprite background;
	}
}
