/*
 * One clickable node on the panda trail map, either a regular level node with a text label and
 * locked or unlocked sprites, or a treasure chest. Its button stays disabled until
 * unlockNodeOnTrail, and clicks are reported through onNodeClick with the node itself. It also
 * offers star, text, color and explosion effects for the map to drive. Up to three friend markers
 * can stack above it, and they spread apart for a few seconds when a friend is clicked.
 */
namespace MelriRia
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	// pure C#
	using System;

	public class PandaTrailNode : MonoBehaviour
	{
		public Action<PandaTrailNode> onNodeClick;

		/// <summary>
		/// Request tag passed to the resource manager when the explosion prefab is loaded.
		/// </summary>
		private static readonly string PANDA_TRAIL_REQUEST_TAG = "pandatrail";
		public tk2dUIItem nodeButton, chestLockedButton;
		[SerializeField]
		private int nodeID;
		[SerializeField]
		private string nodeLockedSpriteName, nodeUnlockedSpriteName, lastPlayedNodeSpriteName;
		[SerializeField]
		private ePandaTrailNodeType nodeType;
		[SerializeField]
		AudioSource nodeAudioSource;
		[SerializeField]
		AudioClip chestLockedClickSound;

		tk2dSprite nodeSprite;
		GameObject levelTextObject;
		TMPro.TextMeshPro levelText;
		public GameObject[] starsArray;

		public List<GameObject> friendsOnNode = new List<GameObject>();
		/// <summary>
		/// Offset from the node position to the friend marker slots; setFriendOnNode adds a further
		/// per-slot shift.
		/// </summary>
		Vector3 markerBufferVector = new Vector3 (0.0f, 65.0f, -5.4f);

		/// <summary>
		/// Cleared by disableNode so the chest sound loop stops after its current wait.
		/// </summary>
		bool shouldRunChestJumpingSound = true;

		/////    Default Methods
		void Awake ()
		{
			// The first tk2dSprite among the children is the node image that the sprite name
			// fields swap.
			nodeSprite = gameObject.GetComponentInChildren<tk2dSprite> ();
			nodeButton.enabled = false;
			nodeButton.OnClick += onNodeButtonClick;
			if (chestLockedButton != null) {
				chestLockedButton.OnClick += onChestLockedClick;
			}

			// Only regular nodes look up the level text, so levelText and levelTextObject stay
			// null on chests. fadeLevelTextIn must only run on regular nodes; disableText checks
			// the type itself.
			if (nodeType.Equals (ePandaTrailNodeType.REGULAR)) {
				levelText = gameObject.GetComponentInChildren<TMPro.TextMeshPro> ();
				levelTextObject = levelText.gameObject;
				nodeSprite.SetSprite (nodeLockedSpriteName);
			}
		}

		void Start ()
		{
			// The repeating chest sound runs only for treasure chests that have an audio source
			// assigned.
			if (nodeType.Equals (ePandaTrailNodeType.TREASURE_CHEST) && nodeAudioSource != null) {
				StartCoroutine (treasureChestJumpSound ());
			}
		}

		IEnumerator treasureChestJumpSound ()
		{
			// Plays the clip every 1.5 seconds until shouldRunChestJumpingSound is cleared.
			while (shouldRunChestJumpingSound) {
				nodeAudioSource.Play ();
				yield return new WaitForSeconds (1.5f);
			}
		}
		
		void onNodeButtonClick ()
		{
			if (onNodeClick != null) {
				onNodeClick (this);
			}
		}

		public int getNodeID ()
		{
			return nodeID;
		}

		public ePandaTrailNodeType getNodeType ()
		{
			return nodeType;
		}

		public void unlockNodeOnTrail ()
		{
			if (nodeType.Equals (ePandaTrailNodeType.REGULAR)) {
				nodeButton.enabled = true;
				nodeSprite.SetSprite (nodeUnlockedSpriteName);
			}
			else {
				nodeButton.enabled = true;
				if (chestLockedButton != null) {
					chestLockedButton.gameObject.SetActive (false);
				}
			}
		}

		void onChestLockedClick ()
		{
			SoundManager.sharedManager ().playEffect (chestLockedClickSound, null);
		}

		/// <summary>
		/// Turns on the first amountOfStars stars and never turns any off; a count above
		/// starsArray.Length throws an index error.
		/// </summary>
		public void setStarsState (int amountOfStars)
		{
			if (amountOfStars == 0) {
				return;
			}
			for (int i = 0; i < amountOfStars; i++) {
				starsArray [i].SetActive (true);
			}
		}
		
		/// <summary>
		/// Pops one star from zero to full scale over 0.3 seconds. The matching wait lets a caller
		/// that yields on this coroutine continue after the tween ends.
		/// </summary>
		public IEnumerator runstarsAnimation (int starPosition)
		{
			starsArray [starPosition].transform.localScale = Vector3.zero;
			starsArray [starPosition].SetActive (true);
			Go.addTween (starsArray [starPosition].transform.scaleTo (0.3f, Vector3.one));
			
			yield return new WaitForSeconds (0.30f);
		}

		public void changeColorToIndicateLastPlayed ()
		{
			nodeSprite.SetSprite (lastPlayedNodeSpriteName);
		}

		public void runExplosionAnimation ()
		{
			// The explosion is placed at the node's position under the same parent, and the node
			// image is hidden so only the animation shows.
			GameObject explosionPrefab = ResourceManager.sharedManager.LoadPrefab ("NodeExplosionPrefab", PANDA_TRAIL_REQUEST_TAG);
			GameObject explosionObject = Instantiate (explosionPrefab) as GameObject;
			explosionObject.transform.position = transform.position;
			explosionObject.transform.parent = transform.parent;
			explosionObject.SetActive (true);
			nodeSprite.gameObject.SetActive (false);
			explosionObject.GetComponent<tk2dSpriteAnimator> ().Play ();
		}
		
		public int getChapterID ()
		{
			// Reads the ID from the nearest PandaTrailChapter on this object or its parents.
			return gameObject.transform.gameObject.GetComponentInParent<PandaTrailChapter> ().getChapterID ();
		}
		
		public void disableNode ()
		{
			shouldRunChestJumpingSound = false;
			nodeButton.enabled = false;
		}

		public void disableStar (int starIndex)
		{
			starsArray [starIndex].SetActive (false);
		}
		
		public void disableText ()
		{
			if (nodeType.Equals (ePandaTrailNodeType.REGULAR)) {
				levelTextObject.SetActive (false);
			}
		}

		public void fadeLevelTextIn ()
		{
			levelText.color = new Color (1f, 1f, 1f, 0f);
			levelTextObject.SetActive (true);
			Go.addTween (levelText.Fade (0.5f, 1f));
		}

		public void setFriendOnNode (GameObject friendMarker)
		{
			// Accepts at most three markers and ignores any beyond that.
			if (friendsOnNode.Count >= 3) {
				return;
			}
			friendsOnNode.Add (friendMarker);
			// Slots from the base position: the first marker shifts by (6, 0, 0.01) and the second
			// by (12, 0, 0.02), and the third gets no shift. With the node at the origin they land
			// at x 6, 12 and 0, all at y 65.
			Vector3 positionToPlaceMarker = transform.position + markerBufferVector;
			if (friendsOnNode.Count == 1) {
				positionToPlaceMarker += new Vector3 (6.0f, 0.0f, 0.01f);
			}
			else if (friendsOnNode.Count == 2) {
				positionToPlaceMarker += new Vector3 (12.0f, 0.0f, 0.02f);
			}
			friendMarker.transform.position = positionToPlaceMarker;
		}

		public void onFriendClick ()
		{
			StartCoroutine (friendSpreadCoroutine ());
		}

		/// <summary>
		/// Turns buttons off and shows names, then slides the markers apart relative to where they
		/// are. With two friends the second moves +60 on x. With three the first moves +60 and the
		/// second +120, while the third stays put. After 4 seconds the names fade and the same
		/// moves are reversed, and after another 0.5 seconds the buttons come back on. A single
		/// friend only shows and fades its name.
		/// </summary>
		IEnumerator friendSpreadCoroutine ()
		{
			foreach (GameObject friend in friendsOnNode) {
				PandaTrailFriendMarkerScript friendScript = friend.GetComponent<PandaTrailFriendMarkerScript> ();
				friendScript.shouldEnableButton (false);
				friendScript.showFriendName ();
			}
			if (friendsOnNode.Count == 2) {
				friendsOnNode [1].transform.localPositionTo (0.5f, new Vector3 (60.0f, 0.0f, 0.0f), true);
			}
			if (friendsOnNode.Count == 3) {
				friendsOnNode [0].transform.localPositionTo (0.5f, new Vector3 (60.0f, 0.0f, 0.0f), true);
				friendsOnNode [1].transform.localPositionTo (0.5f, new Vector3 (120.0f, 0.0f, 0.0f), true);
			}
			yield return new WaitForSeconds (4.0f);
			foreach (GameObject friend in friendsOnNode) {
				PandaTrailFriendMarkerScript friendScript = friend.GetComponent<PandaTrailFriendMarkerScript> ();
				friendScript.fadeFriendName ();
			}
			if (friendsOnNode.Count == 2) {
				friendsOnNode [1].transform.localPositionTo (0.5f, new Vector3 (-60.0f, 0.0f, 0.0f), true);
			}
			if (friendsOnNode.Count == 3) {
				friendsOnNode [0].transform.localPositionTo (0.5f, new Vector3 (-60.0f, 0.0f, 0.0f), true);
				friendsOnNode [1].transform.localPositionTo (0.5f, new Vector3 (-120.0f, 0.0f, 0.0f), true);
			}
			yield return new WaitForSeconds (0.5f);
			foreach (GameObject friend in friendsOnNode) {
				PandaTrailFriendMarkerScript friendScript = friend.GetComponent<PandaTrailFriendMarkerScript> ();
				friendScript.shouldEnableButton (true);
			}
		}
	}
}
