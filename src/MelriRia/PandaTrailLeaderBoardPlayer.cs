using UnityEngine;
using TMPro;

namespace MelriRia
{
	/// <summary>
	/// One row of the trail leaderboard: place, name, score, stars, and marks for the player
	/// himself and for Facebook friends.
	/// </summary>
	public class PandaTrailLeaderBoardPlayer : MonoBehaviour
	{
		public TextMeshPro placeText;
		public TextMeshPro nameText;
		public TextMeshPro scoreText;
		public GameObject senderHighlight;
		public GameObject fbFriendIndication;
		public GameObject[] stars;
		public Renderer pictureRenderer;

		public void SetPlayer(string name, int score, int place, bool isSender, bool isFBFriend, int numOfStars)
		{
			placeText.text = place.ToString();
			nameText.text = name;
			scoreText.text = Tools.getNumericFormatString(score);
			senderHighlight.SetActive(isSender);
			fbFriendIndication.SetActive(isFBFriend);
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i].SetActive(i < numOfStars);
			}
		}

		public void SetPlayerPicture(Texture texture)
		{
			pictureRenderer.material.SetTexture("_MainTex", texture);
		}
	}
}
