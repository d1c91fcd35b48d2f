/*
 * Runs a four-row cloud-picking bonus round with a Zeus character. StartBonus precomputes a queue
 * of win values from the awarded amount. Start wires every child CloudRow to onCloudRowSelected
 * and plays the Zeus intro, which flashes and then enables the first row. Each accepted pick
 * checks the queue: while values remain, the pick wins, the score counts up and the next row
 * slides in; an empty queue makes it a loss, with a lightning strike and a delayed close. After
 * the fourth win, the value still queued is paid out as a completion reward in three lightning
 * strikes, and both endings report finalWinAmount through OnBonusEnd.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

namespace MelriRia.Bonuses
{
	/// <summary>
	/// Start fetches this Screen, and both endings call its Close.
	/// </summary>
	[RequireComponent(typeof(Screen))]
    public class MythologyBonus : AbstractBonus
	{
		public AudioClip backgroundMusic;
		public AudioClip lightningStrike;
		public AudioClip holyWin;
		public AudioClip zeusLaugh;
		public AudioClip electricShock;
		public AudioClip zeusTaunt;
		public AudioClip zeusAppearance;
        /// <summary>
        /// Stored by StartBonus and invoked from EndGame with finalWinAmount.
        /// </summary>
        public System.Action<int> OnBonusEnd;
		public tk2dTextMesh scoreText;

		public GameObject cloudRow1;
		public GameObject cloudRow2;
		public GameObject cloudRow3;
		public GameObject cloudRow4;
		/// <summary>
		/// Sizes the win-value request in StartBonus and the initial cloudRows array; Start
		/// replaces that array with the CloudRow children it finds.
		/// </summary>
		public const int NUMBER_OF_CLOUD_ROWS = 4;
		public GameObject zeusObject;
		private Zeus m_zeusObject;
		public GameObject scoreBar;
		public GameObject textBar;


		/// <summary>
		/// Row object that animateCloudRowAddition slides in; MoveToNextCloudRow advances it from
		/// cloudRow2 to cloudRow4.
		/// </summary>
		private GameObject m_currentCloudRowObj;
		/// <summary>
		/// Start records Zeus's resting spot and a lowered spot one full sprite height below the
		/// top edge of the view; moveZeusToView later recomputes the lowered spot and
		/// moveScoreToCenter reads it.
		/// </summary>
		private Vector3 zeusFinalDestination;
		private Vector3 zeusStartingPosition;
		public tk2dSprite m_lightiningSprite;
		/// <summary>
		/// Light rays spawned by animateCloudGlare on each winning cloud, destroyed together by
		/// removeLightBeamsFromScreen.
		/// </summary>
		private List<GameObject> m_lightRays;
		/// <summary>
		/// Set only when the fourth row has been won, switching MoveToNextCloudRow from adding a
		/// row to the completion sequence.
		/// </summary>
		private bool m_shouldDisplayZeus;
		public GameObject lightRayprefab;
		public GameObject electricityprefab;
		public GameObject sparksprefab;

		/// <summary>
		/// score is the running total of popped win values; displayedScore is the value the
		/// count-up tween has reached.
		/// </summary>
		private int score;
		private int displayedScore;

		private Screen screen;
		/// <summary>
		/// Gate against picks while a row animates: cleared when a pick is accepted and set again
		/// only when the next row finishes sliding in; it starts true so the first pick is
		/// accepted.
		/// </summary>
		private bool f_isCloudRowAnimationEnded = true;
		private CloudRow[] cloudRows = new CloudRow[NUMBER_OF_CLOUD_ROWS];
		/// <summary>
		/// Index of the row currently open for picks, 0 to 3.
		/// </summary>
		private int m_cloudRowIndex;
		/// <summary>
		/// Win values consumed front first, one per winning pick; an empty list turns the next pick
		/// into a loss, and after the fourth win its first entry is the completion reward.
		/// </summary>
		private List<BonusResultEntry> winResults = new List<BonusResultEntry>();
		/// <summary>
		/// The amount passed to StartBonus, reported unchanged to OnBonusEnd whether the round is
		/// won or lost.
		/// </summary>
		private int finalWinAmount;

		/// <summary>
		/// Target of the IntTweenProperty in addToScore, which writes it by this name, so each
		/// tween step reformats scoreText through the setter.
		/// </summary>
		public int displayedScoreProp {
			get {
				return displayedScore;
			} set {
				displayedScore = value;

				scoreText.text = Tools.getNumericFormatString(value);
			} 
		}

        /// <summary>
        /// PandaBonusSelectionBonus calls this right after instantiating the prefab, before Unity
        /// runs Start; the generator is asked for NUMBER_OF_CLOUD_ROWS results against
        /// LOWEST_BONUS_DENOMINATOR.
        /// </summary>
        public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
        {
            finalWinAmount = scoreAmount;
            LimitedLengthBonusResultsGeneratorWithCompletionReward resultsGenerator = new LimitedLengthBonusResultsGeneratorWithCompletionReward();

            winResults = resultsGenerator.GenerateBonusResults(scoreAmount, NUMBER_OF_CLOUD_ROWS, LOWEST_BONUS_DENOMINATOR);

            OnBonusEnd = onBonusEnd;
        }

		void Start ()
		{
			SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);

			screen = GetComponent<Screen>();
			// Replaces the preallocated array, so row order follows the child order in the
			// hierarchy.
			cloudRows = GetComponentsInChildren<CloudRow>();
			foreach (CloudRow row in cloudRows)
				row.onCloudSelect += onCloudRowSelected;

			m_lightRays = new List<GameObject>();
			m_zeusObject = zeusObject.GetComponent<Zeus>();


			// Gives the text bar the score bar's depth.
			textBar.transform.position = new Vector3(textBar.transform.position.x, textBar.transform.position.y, scoreBar.gameObject.transform.position.z);


			// World point at the top centre of the view; Zeus is centred on its x, and the offset
			// is the full height of his sprite.
			Vector3 cameraReferencePoint = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, 0));

			float offset = m_zeusObject.zeusSprite.GetBounds().extents.y * 2;

			// Keeps Zeus's authored y as his resting spot and sets his z 10 below the text bar's.
			zeusStartingPosition = new Vector3(cameraReferencePoint.x, m_zeusObject.transform.position.y, textBar.gameObject.transform.position.z - 10);

			m_zeusObject.transform.position = zeusStartingPosition;
			zeusFinalDestination = new Vector3(cameraReferencePoint.x, cameraReferencePoint.y - offset, m_zeusObject.transform.position.z);

			m_shouldDisplayZeus = false;

			// Blocks picks on the first row until the intro has played.
			cloudRows[0].Disable();

			// String form of StartCoroutine, so the coroutine is looked up by name.
			StartCoroutine("animateZeusStartingBonus");

	
		}


		/// <summary>
		/// A win starts the glare, drops the row's other clouds and runs OnEnd at once, so the next
		/// row starts moving while the glare plays; a loss runs the lightning and a five-second
		/// endGame side by side, and OnEnd runs only when endGame finishes.
		/// </summary>
		private void animateCloudSelection (CloudRow cloudRow, bool isWinningCloud, Action OnEnd)
		{
			Cloud winningCloud = cloudRow.GetSelectedCloud();
			if (isWinningCloud) {
				StartCoroutine("animateCloudGlare", winningCloud);
				foreach (Cloud cloud in cloudRow.getAllClouds()) {
					if (cloud != winningCloud)
						animateCloudDescendingMovement (cloud);
				}
				OnEnd.Invoke ();
			} else {
				StartCoroutine ("animateLightningOnCloud", winningCloud);
				StartCoroutine ("endGame", OnEnd);
			}

		}

		/// <summary>
		/// Timeline: Zeus drops for 1 s of his 2 s tween, laughs at 1 s, rises at 2 s, the first
		/// row flashes at 3 s and is enabled again at 5 s; flashFirstCloudRow has already enabled
		/// it through StartGame at about 4 s.
		/// </summary>
		private IEnumerator animateZeusStartingBonus ()
		{
			moveZeusDown ();
			yield return new WaitForSeconds (1.0f);

			SoundManager.sharedManager ().playEffect (zeusLaugh); 

			yield return new WaitForSeconds (1.0f);

			moveZeusUp ();
		
			yield return new WaitForSeconds (1.0f);

			StartCoroutine(flashFirstCloudRow());

			yield return new WaitForSeconds(2.0f);

			cloudRows[0].Enable ();

		}
 
		/// <summary>
		/// ExpoOut tween over 2 s to zeusFinalDestination.
		/// </summary>
		private void moveZeusDown ()
		{
			Vector3 destination = zeusFinalDestination;
			GoTweenConfig moveDownConfig = new GoTweenConfig ();
			moveDownConfig.setEaseType (GoEaseType.ExpoOut);
			PositionTweenProperty moveDownProperty = new PositionTweenProperty (destination);
			moveDownConfig.addTweenProperty (moveDownProperty);

			GoTween moveDownTween = new GoTween (m_zeusObject.transform, 2.0f, moveDownConfig );
			Go.addTween (moveDownTween);
		}

		/// <summary>
		/// ExpoIn tween over 3 s back to zeusStartingPosition.
		/// </summary>
		private void moveZeusUp ()
		{

			GoTweenConfig moveUpConfig = new GoTweenConfig ();
			moveUpConfig.setEaseType (GoEaseType.ExpoIn);
			Vector3 destination = zeusStartingPosition; ;

			PositionTweenProperty moveUpProperty = new PositionTweenProperty (destination);
			moveUpConfig.addTweenProperty (moveUpProperty);

			GoTween moveUpTween = new GoTween (m_zeusObject.transform, 3.0f, moveUpConfig );
			Go.addTween (moveUpTween);
			

		}

		/// <summary>
		/// Resets the pick state to the first row and opens that row with its highlight off;
		/// flashFirstCloudRow calls it after the flash.
		/// </summary>
		private void StartGame ()
		{
			CloudRow currentCloudRow = cloudRows [m_cloudRowIndex];
			m_currentCloudRowObj = cloudRow1;
			m_cloudRowIndex = 0;

			currentCloudRow.ShowSelected (false);
			currentCloudRow.Enable ();

		}

		/// <summary>
		/// Places a light ray on the winning cloud, 0.85 further along z, and keeps it in
		/// m_lightRays; the closing wait delays nothing that follows.
		/// </summary>
		private IEnumerator animateCloudGlare (Cloud cloud)
		{
			SoundManager.sharedManager ().playEffect (holyWin);
			GameObject lightRayObject = Instantiate (lightRayprefab);
			m_lightRays.Add (lightRayObject);
			lightRayObject.transform.position = cloud.gameObject.transform.position;
			lightRayObject.transform.position = new Vector3 (lightRayObject.transform.position.x, lightRayObject.transform.position.y, cloud.gameObject.transform.position.z + 0.85f);

			yield return new WaitForSeconds (1.0f);
		}

		/// <summary>
		/// Closes the screen 5 s after a losing pick, which outlasts the 2.7 s of waits in
		/// animateLightningOnCloud, then runs onEnd.
		/// </summary>
		private IEnumerator endGame (Action onEnd)
		{
		

			yield return new WaitForSeconds(5.0f);

			screen.Close ();
			onEnd.Invoke ();


		}

		/// <summary>
		/// Loss animation: the shared lightning sprite flashes on the picked cloud twice with
		/// strike sounds, and an electricity effect is parented to the cloud so it falls with it.
		/// Zeus is destroyed after his laugh, and then the picked cloud and every other cloud in
		/// rows 0 through m_cloudRowIndex drop off screen.
		/// </summary>
		private IEnumerator animateLightningOnCloud (Cloud cloud)
		{	
			yield return new WaitForSeconds(0.5f);

			// The sprite's own position, restored after each flash.
			Vector3 basePosition = m_lightiningSprite.gameObject.transform.position;
			m_lightiningSprite.transform.position = cloud.gameObject.transform.position;
		
			GameObject electricityObject = Instantiate (electricityprefab);
			electricityObject.transform.position = cloud.gameObject.transform.position;
			electricityObject.transform.parent = cloud.transform;
			electricityObject.GetComponent<ParticleSystem> ().Play ();
			SoundManager.sharedManager ().playEffect (lightningStrike);
			yield return new WaitForSeconds(0.2f);

			SoundManager.sharedManager ().playEffect(electricShock);

			m_lightiningSprite.transform.position = basePosition;

			yield return new WaitForSeconds(0.1f);

			m_lightiningSprite.transform.position = cloud.gameObject.transform.position;
			SoundManager.sharedManager ().playEffect (lightningStrike);

			yield return new WaitForSeconds (0.2f);

			SoundManager.sharedManager  ().playEffect (zeusLaugh);

			m_lightiningSprite.transform.position = basePosition;

			// Zeus is gone from here on, so the loss path must not reach code that uses
			// m_zeusObject.
			Destroy (m_zeusObject.gameObject);

			yield return new WaitForSeconds (1.5f);

			animateCloudDescendingMovement (cloud);

			yield return new WaitForSeconds (0.2f);
			removeLightBeamsFromScreen ();

			// Inclusive bound: covers the rows already won and the current one.
			for (int j = 0; j <= m_cloudRowIndex; j++) {

				CloudRow row = cloudRows [j];
				foreach (Cloud cld in row.getAllClouds()) {	
					if (cld != cloud)
						animateCloudDescendingMovement (cld);
				}
			
			}

		}

		private void removeLightBeamsFromScreen ()
		{
			for (int i = 0; i < m_lightRays.Count; i++) {
				Destroy (m_lightRays [i]);
			}
		}

		/// <summary>
		/// Maps the index of the row just won to the next row object, and winning row 0 also sends
		/// the text bar away. Example: after the first win the index is 0, so cloudRow2 becomes
		/// current, the index becomes 1 and cloudRow2 slides in. Winning row 3 starts
		/// showBonusCompletion instead.
		/// </summary>
		private void MoveToNextCloudRow ()
		{
			switch (m_cloudRowIndex) {

			case 0:
				m_currentCloudRowObj = cloudRow2;
				moveTextAwayFromScreen ();
				break;
			case 1:
				m_currentCloudRowObj = cloudRow3;
				break;
			case 2:
				m_currentCloudRowObj = cloudRow4;
				break;
			case 3:
				m_shouldDisplayZeus = true;
				break;
			default:
				break;
			}

			if (!m_shouldDisplayZeus) {
				m_cloudRowIndex++;
				animateCloudRowAddition ();
			} else {
				// Needs winResults to still hold an entry after the four winning pops.
				StartCoroutine ("showBonusCompletion", (int)winResults [0].EntryValue);
			}
		
		}

		private void moveTextAwayFromScreen ()
		{
			// Tweens y to three times its current value over 3 s, so the move depends on the bar's
			// y: from 2 it goes to 6.
			Vector3 destination = new Vector3 (textBar.transform.position.x, textBar.transform.position.y * 3, textBar.transform.position.z);
			GoTweenConfig moveUpTextConfig = new GoTweenConfig ();
			moveUpTextConfig.setEaseType (GoEaseType.Linear);
			PositionTweenProperty moveTextUpProperty = new PositionTweenProperty (destination);
			moveUpTextConfig.addTweenProperty (moveTextUpProperty);

			GoTween moveTextUpTween = new GoTween (textBar.transform, 3.0f, moveUpTextConfig);
			Go.addTween (moveTextUpTween);
		}
	

		private void animateCloudRowAddition ()
		{
			// Only x and z come from cloudRow1; the row keeps its own y, so it slides sideways
			// into cloudRow1's column over 2.5 s before onCloudRowMovementEnd reopens picking.
			Vector3 newCloudRowsPosition = new Vector3 (cloudRow1.transform.position.x, m_currentCloudRowObj.transform.position.y, cloudRow1.transform.position.z);
			GoTweenConfig cloudRowConfig = new GoTweenConfig ();
			cloudRowConfig.setEaseType (GoEaseType.CubicOut);
			PositionTweenProperty newCloudRowProperty = new PositionTweenProperty (newCloudRowsPosition);
			cloudRowConfig.addTweenProperty (newCloudRowProperty);

			GoTween moveCloudRowsTween = new GoTween (m_currentCloudRowObj.transform, 2.5f, cloudRowConfig,  (AbstractGoTween tween) => { 
				onCloudRowMovementEnd ();
			});
			Go.addTween (moveCloudRowsTween);
		}

		private void animateCloudDescendingMovement (Cloud cloud)
		{
			// Target y is the bottom edge of the view minus the cloud sprite's full height,
			// putting the cloud below the view; x and z stay.
			Vector3 offscreenPosition = new Vector3 (cloud.gameObject.transform.position.x, Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0.0f, 0.0f)).y - (cloud.cloudSprite.GetBounds ().extents.y * 2), cloud.gameObject.transform.position.z);
			GoTweenConfig cloudConfig = new GoTweenConfig ();
			cloudConfig.setEaseType (GoEaseType.ExpoInOut);
			PositionTweenProperty offscreenProperty = new PositionTweenProperty (offscreenPosition);
			cloudConfig.addTweenProperty (offscreenProperty);

			GoTween moveTween = new GoTween (cloud.transform, 1.0f, cloudConfig,
				(AbstractGoTween tween) => {	
				});
			Go.addTween (moveTween);
		}

		/// <summary>
		/// Opens the row at the index MoveToNextCloudRow just advanced and reopens the pick gate;
		/// the bounds check keeps the index inside cloudRows.
		/// </summary>
		private void onCloudRowMovementEnd ()
		{
			if (m_cloudRowIndex < cloudRows.Length) {
				cloudRows [m_cloudRowIndex].ShowSelected (false);
				cloudRows [m_cloudRowIndex].Enable ();
				f_isCloudRowAnimationEnded = true;
			}
		}

		/// <summary>
		/// Each accepted pick disables the current row and closes the gate first, so repeated taps
		/// during the animation are dropped.
		/// </summary>
		private void onCloudRowSelected (CloudRow cloudRow)
		{

			if (winResults.Count > 0) { //if it's a win
				if (!f_isCloudRowAnimationEnded) {
					return;
				}

				cloudRows [m_cloudRowIndex].Disable ();
				f_isCloudRowAnimationEnded = false;
				// Pops the front value, shows it on the picked row and adds it to the running
				// score.
				BonusResultEntry c = winResults [0];
				winResults.RemoveAt (0);	
				cloudRow.Display ((int)c.EntryValue);
				addToScore ((int)c.EntryValue);

				animateCloudSelection (cloudRow, true, () => {
					MoveToNextCloudRow ();
				});

			} else {
				if (!f_isCloudRowAnimationEnded) {
					return;
				}

				cloudRows [m_cloudRowIndex].Disable ();
				f_isCloudRowAnimationEnded = false;
				animateCloudSelection (cloudRow, false, () => {
					EndGame ();
				});

			}
		}



		/// <summary>
		/// Completion: the three sparks are created at once but placed and played only after 8 s,
		/// once Zeus is in view, the picked clouds and light rays are cleared and the score bar
		/// sits under Zeus. Three lightning strikes 0.2 s apart then each add one part of
		/// addedAmount, before the screen closes and EndGame runs.
		/// </summary>
		private IEnumerator showBonusCompletion (int addedAmount)
		{
			GameObject sparks1 = Instantiate (sparksprefab);
			GameObject sparks2 = Instantiate (sparksprefab);
			GameObject sparks3 = Instantiate (sparksprefab);

			yield return new WaitForSeconds(2f);

			SoundManager.sharedManager ().playEffect (zeusAppearance);

			// Example: 100 splits into 33, 33 and 34.
			List<int> finalScoreAddition = devideScoreTo (3, addedAmount);

			moveElementsFromScreen ();
			moveZeusToView ();

			yield return new WaitForSeconds (2f);

			SoundManager.sharedManager ().playEffect(zeusLaugh);

			yield return new WaitForSeconds (2f);

			moveScoreToCenter ();

			yield return new WaitForSeconds (2.0f);
			// Sparks at the score bar's centre and half a Zeus sprite width to each side.
			sparks1.transform.position = new Vector3 (scoreBar.gameObject.transform.position.x + m_zeusObject.zeusSprite.GetBounds ().extents.x, scoreBar.gameObject.transform.position.y, scoreBar.gameObject.transform.position.z);
			sparks2.transform.position = new Vector3 (scoreBar.gameObject.transform.position.x - m_zeusObject.zeusSprite.GetBounds ().extents.x, scoreBar.gameObject.transform.position.y, scoreBar.gameObject.transform.position.z);
			sparks3.transform.position = scoreBar.gameObject.transform.position;

			strikeScoreWithLightnings (0.1f);
			sparks1.GetComponent<ParticleSystem> ().Play ();
			// Each part is added to the number parsed from scoreText, bypassing score and
			// displayedScore.
			scoreText.text = (int.Parse (scoreText.text) + finalScoreAddition [0]).ToString ();
			SoundManager.sharedManager ().playEffect (lightningStrike);
			yield return new WaitForSeconds (0.2f);
			sparks2.GetComponent<ParticleSystem> ().Play ();
			scoreText.text = (int.Parse (scoreText.text) + finalScoreAddition [1]).ToString ();
			SoundManager.sharedManager ().playEffect (lightningStrike);
			yield return new WaitForSeconds (0.2f);
			sparks3.GetComponent<ParticleSystem> ().Play ();
			scoreText.text = (int.Parse (scoreText.text) + finalScoreAddition [2]).ToString ();
			SoundManager.sharedManager ().playEffect (lightningStrike);

			yield return new WaitForSeconds (3f);
			Destroy (sparks1.gameObject);
			Destroy (sparks2.gameObject);
			Destroy (sparks3.gameObject);

			screen.Close ();
			EndGame ();


		
		}

		/// <summary>
		/// Recomputes the lowered spot from the current camera, stores it for moveScoreToCenter,
		/// and tweens Zeus there over 4 s.
		/// </summary>
		private void moveZeusToView ()
		{
			Vector3 cameraReferencePoint = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 1, 0));

			float offset = m_zeusObject.zeusSprite.GetBounds ().extents.y * 2;
			zeusFinalDestination = new Vector3 (cameraReferencePoint.x, cameraReferencePoint.y - offset, m_zeusObject.transform.position.z);
			GoTweenConfig moveToCenterConfig = new GoTweenConfig ();
			moveToCenterConfig.setEaseType (GoEaseType.CubicOut);
			PositionTweenProperty moveToCenterProperty = new PositionTweenProperty (zeusFinalDestination);
			moveToCenterConfig.addTweenProperty (moveToCenterProperty);

			GoTween moveTween = new GoTween (m_zeusObject.transform,4f, moveToCenterConfig);
			Go.addTween (moveTween);
		}

		private void moveScoreToCenter ()
		{
			Vector3 cameraScreenPoint = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, 0));
			// Centred on the view's x and placed below Zeus by the full height of lightning1 plus
			// half his sprite height; it reads zeusFinalDestination, so moveZeusToView must run
			// first.
			Vector3 destination = new Vector3 (cameraScreenPoint.x, zeusFinalDestination.y - m_zeusObject.lightning1.GetBounds ().extents.y * 2 - m_zeusObject.zeusSprite.GetBounds().extents.y, scoreBar.transform.position.z);
			GoTweenConfig scoreMoveConfig = new GoTweenConfig ();
			scoreMoveConfig.setEaseType (GoEaseType.Linear);
			PositionTweenProperty scoreMoveProperty = new PositionTweenProperty (destination);
			scoreMoveConfig.addTweenProperty (scoreMoveProperty);

			GoTween scoreMoveTween = new GoTween (scoreBar.transform, 1.0f, scoreMoveConfig);
			Go.addTween (scoreMoveTween);
		}

		private void strikeScoreWithLightnings (float timeBetweenLightning)
		{
			m_zeusObject.StrikeWithLightnings (timeBetweenLightning);
		
		}

		/// <summary>
		/// Kills the running count-up, then tweens displayedScoreProp from its current value to the
		/// new total over 1 s; the completion handler writes the exact total into the backing field
		/// without touching the text. Example: a total of 40 plus a win of 25 counts the text up to
		/// 65.
		/// </summary>
		private void addToScore (int score)
		{
			this.score += score;
			Go.killAllTweensWithTarget (this);

			GoTweenConfig tweenConfig = new GoTweenConfig ();
			tweenConfig.setEaseType (GoEaseType.ExpoInOut);
			IntTweenProperty scalePositionProp = new IntTweenProperty ("displayedScoreProp", this.score);
			tweenConfig.addTweenProperty (scalePositionProp);
			GoTween floaterTween = new GoTween (this, 1, tweenConfig, (tween) => {
				displayedScore = this.score;
			});
			Go.addTween (floaterTween);
		}

		private void moveElementsFromScreen ()
		{
			// Clears the win visuals: every light ray and the picked cloud of every row.
			removeLightBeamsFromScreen ();

			foreach (CloudRow row in cloudRows) {
			
				animateCloudDescendingMovement (row.GetSelectedCloud ());
			
			}
		}

		/// <summary>
		/// Splits score into numberOfParts integer parts that sum to score, giving the remainder to
		/// the last part: 10 into 3 gives 3, 3 and 4, and 9 gives 3, 3 and 3.
		/// </summary>
		private List<int> devideScoreTo (int numberOfParts, int score)
		{
			int part = score / numberOfParts;

			List<int> parts = new List<int>();
			if (score % numberOfParts == 0) {
			
				for (int i = 0; i < numberOfParts; i++) {
					parts.Add(part);
				}
			
			} else {

				for (int i = 0; i < numberOfParts; i++) {
				 
					if (i == numberOfParts - 1) {
						int newPart = score - i * part;

						parts.Add(newPart);
					
					} else {
						parts.Add(part);
					}

				}
			
			}

			return parts;
		
		}

		/// <summary>
		/// Switches the music back and reports finalWinAmount, not the accumulated score, so
		/// StartBonus must have set OnBonusEnd.
		/// </summary>
		private void EndGame ()
		{	
			SoundManager.sharedManager().crossInSpinSound();
			OnBonusEnd(finalWinAmount);

		}

		/// <summary>
		/// Three on-off flashes of 0.2 s each, then StartGame about 1 s after the start.
		/// </summary>
		private IEnumerator flashFirstCloudRow(){

			cloudRows [0].ShowSelected (true);
			yield return new WaitForSeconds(0.2f);
			cloudRows [0].ShowSelected (false);
			yield return new WaitForSeconds(0.2f);

			cloudRows [0].ShowSelected (true);
			yield return new WaitForSeconds(0.2f);
			cloudRows [0].ShowSelected (false);
			yield return new WaitForSeconds(0.2f);

			cloudRows [0].ShowSelected (true);
			yield return new WaitForSeconds(0.2f);
			cloudRows [0].ShowSelected (false);

			StartGame ();

			yield return null;
		}

		void Update () {
		
		}
	}
}
