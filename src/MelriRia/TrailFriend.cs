/*
 * Plain holder for a friend's name, picture texture and highest challenge, filled through its only
 * constructor.
 */
namespace MelriRia
{
	using UnityEngine;

	public class TrailFriend
	{
		public string name;
		public Texture image;
		public string highestChallenge;

		public TrailFriend (Texture imageAsTexture, string friendName, string friendHighestChallenge)
		{
			name = friendName;
			image = imageAsTexture;
			highestChallenge = friendHighestChallenge;
		}
	}
}
