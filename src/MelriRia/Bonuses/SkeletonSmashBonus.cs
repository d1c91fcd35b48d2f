/*
 * Runs a whack-a-mole bonus that bonusCamera renders into a texture shown on m_ScreenRenderer.
 * StartBonus turns the win amount into a list of prize indices, and the go button starts spawning
 * skeletons. A click on a hole slams the hammer there, and the hammer's start-slam event reaches
 * every spawned skeleton, so the one up in that hole is crushed. Each destroyed skeleton reveals
 * the next prize, adds its value to the score and respawns. The final entry stops everything, and
 * endGame counts up the StartBonus amount and reports it through onBonusEnd.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using TMPro;

namespace MelriRia.Bonuses
{
	public class SkeletonSmashBonus : AbstractBonus
	{
		RenderTexture m_TargetTexture;
		public Action<int> onBonusEnd;
		public List<HoleController> holes;
		[SerializeField]
		MeshRenderer m_ScreenRenderer;
		private List<int> winItemsDataList;
		public List<GameObject> winItemPrefabs;
		/// <summary>
		/// Prize values indexed by the 0, 1 and 2 entries of winItemsDataList.
		/// </summary>
		private List<int> items;
		private const int COIN_SCORE = 25;
		private const int CHALICE_SCORE = 50;
		private const int TREASURE_CHEST_SCORE = 75;
		public GameObject background;
		public SkeletonSpawner skeletonSpawner;
		private List<GameObject> generatedItems;
		private float amountPerSkeleton;
		public int maxSkeletonsToHit = 0;
		public HammerController hammer;
		public GameObject instructionScreen;
		public GameObject instructions;
		public ClickButton goButton;
		public GameObject darkenLayer;
		private int score = 0;
		public TextMeshPro scoreTextObject;
		private float finalWinAmount;
		private float _finalWinAmount;
		/// <summary>
		/// endGame tweens this property by name to count the final amount up on screen.
		/// </summary>
		public float finalWinProp
		{
			set
			{
				_finalWinAmount = value;
				finalScoreTextObject.text = Tools.getNumericFormatString(_finalWinAmount);
			}
			get
			{
				return _finalWinAmount;
			}
		}
		public GameObject finalScore;
		public TextMeshPro finalScoreTextObject;
		public GameObject finalScoreAmount;
		public Camera bonusCamera;
		public AudioClip backGroundMusic;
		public AudioClip winBonusSound;
		public AudioClip snakeSound;

		private Screen screen;

		private bool isAnimationComplete;
		private bool isFinished;

		private GoTween amountCounterTween;

		private int resultsIndex;

		private void Awake()
		{
			// Renders off-screen at 1136×768 with a 24-bit depth buffer. Start puts this texture
			// on the screen mesh, and OnDestroy destroys it.
			m_TargetTexture = new RenderTexture(1136, 768, 24, RenderTextureFormat.ARGB32);
			bonusCamera.targetTexture = m_TargetTexture;
			
			items = new List<int>();
			items.Add(COIN_SCORE);
			items.Add(CHALICE_SCORE);
			items.Add(TREASURE_CHEST_SCORE);
			
			goButton.clicked += startGame;
			skeletonSpawner.itemGenerated += itemGenerated;
			hammer.hammerFinishSlam += onHammerSlammed;
			
			generatedItems = new List<GameObject>();
		}

		private void Start()
		{
			this.screen = this.GetComponent<Screen>();
			m_ScreenRenderer.sharedMaterial.SetTexture("_MainTex", m_TargetTexture);
			showInstructions();

			SoundManager.sharedManager().crossInBackgroundMusic(this.backGroundMusic);
		}

		private void Update()
		{
			// Refreshed every frame from score, which only skeletonDestroyed changes.
			scoreTextObject.text = score.ToString();
			
			if(Input.GetMouseButtonDown(0))
			{
				float width = 1136 / (float)UnityEngine.Screen.currentResolution.width;
				float height = 768 / (float)UnityEngine.Screen.currentResolution.height;
				
				Vector2 mouseScreenPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

				// The click goes through the main camera into world space and is then cast as a
				// ray from bonusCamera. A hit collider with an IClickableButton, such as a
				// HoleController, gets Clicked.
				Vector3 screenPosition = Camera.main.ScreenToWorldPoint(mouseScreenPosition);
				Ray ray = bonusCamera.ScreenPointToRay(new Vector2(screenPosition.x, screenPosition.y));
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit) && hit.collider != null && hit.collider.gameObject != null)
				{
					IClickableButton button = hit.collider.gameObject.GetComponent<IClickableButton>();
					if(button != null)
					{
						button.Clicked();
					}
				}
			}
		}

		/// <summary>
		/// Must run before the first skeleton is destroyed, since skeletonDestroyed reads
		/// winItemsDataList.
		/// </summary>
		public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
		{
			this.finalWinAmount = scoreAmount;
			this.onBonusEnd = onBonusEnd;
			this.generateItems(scoreAmount);
		}

		/// <summary>
		/// Draws random prizes until score reaches zero or below, and replaces a draw that
		/// overshoots with smaller prizes. For example, with 25 left a chest gives −50, so it is
		/// dropped. The chalice tried instead gives −25 and is dropped too, and a coin then brings
		/// score to 0.
		/// </summary>
		private void generateItems(int score)
		{
			winItemsDataList = new List<int>();
			
			while(score > 0)
			{
				int rand = UnityEngine.Random.Range(0, items.Count);
				switch(items[rand])
				{
					case COIN_SCORE:
						winItemsDataList.Add(0);
						score -= 25;
						break;
					case CHALICE_SCORE:
						winItemsDataList.Add(1);
						score -= 50;
						break;
					case TREASURE_CHEST_SCORE:
						winItemsDataList.Add(2);
						score -= 75;
						break;
					default:
						break;
				}
				
				if( score < 0)
				{
					winItemsDataList.RemoveAt( winItemsDataList.Count -1);
					bool removedPrevious = false;
					
					int scoreToSubstract = items[rand];
					if(scoreToSubstract == TREASURE_CHEST_SCORE)
					{
						scoreToSubstract = CHALICE_SCORE;
						score += TREASURE_CHEST_SCORE;
						winItemsDataList.Add(1);
						score -= 50;
						removedPrevious = true;
					}
					
					if(score < 0 && scoreToSubstract == CHALICE_SCORE)
					{
						score += CHALICE_SCORE;
						if(removedPrevious)
							winItemsDataList.RemoveAt( winItemsDataList.Count -1);
						
						winItemsDataList.Add(0);
						score -= 25;
					}
				}
			}
			
			// The closing entry 3 selects the last prize prefab and tells skeletonDestroyed to
			// finish the game.
			winItemsDataList.Add(3);
		}

		private void showInstructions()
		{
			this.darkenLayer.SetActive(true);
		}

		private void hideInstructions()
		{
			this.instructions.SetActive(false);
			this.goButton.gameObject.SetActive(false);
		}

		private void showFinalScore()
		{
			this.darkenLayer.SetActive(true);
			this.finalScore.SetActive(true);
			this.instructionScreen.SetActive(true);
		}

		void OnDestroy()
		{
			Destroy(m_TargetTexture);
		}

		/// <summary>
		/// Hole clicks are wired only after the popup has scaled away, so clicks made earlier do
		/// not slam the hammer.
		/// </summary>
		private void startGame()
		{
			GoTween scaleOutPopup = this.instructionScreen.transform.scaleTo(0.3f, Vector3.zero);

			scaleOutPopup.setOnCompleteHandler( (GoTween) =>
			{
				this.instructionScreen.SetActive(false);
				this.darkenLayer.SetActive(false);
				
				foreach(HoleController hole in holes)
				{
					hole.clicked += slamHammer;
				}
				
				hammer.resetHammerPosition();
				
				skeletonSpawner.StartSpawn(null);
			});
		}
		
		/// <summary>
		/// Invoked by name two seconds after the final prize. The chain scales the popup in over
		/// 0.3 s, then counts finalWinProp up to finalWinAmount over 1.5 s before finishGame
		/// starts.
		/// </summary>
		public void endGame()
		{
			this.hideInstructions();
            this.showFinalScore();

            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            SoundManager.sharedManager().playEffectFromClip(this.winBonusSound);

			GoTweenChain orderChain = new GoTweenChain();
			GoTween increasePopup = this.instructionScreen.transform.scaleTo(0.3f, Vector3.one);
			
			float finalValue = this.finalWinAmount;

			GoTweenConfig counterConfig = new GoTweenConfig();
			counterConfig.setEaseType(GoEaseType.Linear);
			FloatTweenProperty totalWin = new FloatTweenProperty( "finalWinProp", finalValue);
			counterConfig.addTweenProperty(totalWin);
			
			amountCounterTween = new GoTween(this, 1.5f, counterConfig, (tween3) => 
			{
			});
			
			amountCounterTween.setOnCompleteHandler( tween2 =>
			{
				this.isAnimationComplete = true;
				this.StartCoroutine(this.finishGame());
			});
			
			orderChain.append(increasePopup);
			orderChain.append(this.amountCounterTween);
			
			orderChain.play();
		}
		
		/// <summary>
		/// After 3 s, Close is called and then onBonusEnd is called straight away, not from the
		/// Close callback, with the amount truncated to int.
		/// </summary>
		private IEnumerator finishGame()
		{
			yield return new WaitForSeconds(3f);

            this.screen.Close(() => { });
			this.onBonusEnd((int)this.finalWinAmount);
		}

		void itemGenerated(GameObject item)
		{
			SkeletonController skeleton = item.GetComponent<SkeletonController>();
			skeleton.destroyed += skeletonDestroyed;
			// Every skeleton subscribes to the hammer, so each slam is offered to all of them and
			// crush filters by hole.
			hammer.hammerStartSlam += skeleton.crush;
			generatedItems.Add(item);
		}

		void slamHammer(GameObject hole)
		{
			// Once the final prize is reached, further hole clicks are ignored.
			if(this.isFinished == false)
			{
				HoleController holeController = hole.GetComponent<HoleController>();
				hammer.SlamTarget(holeController.holeIndex);
			}
		}

		void onHammerSlammed()
		{
			this.transform.shake(0.5f, new Vector3(2, 2, 0));
		}

		void skeletonDestroyed(int holeindex, GameObject skeleton)
		{
			SkeletonController skeletonController = skeleton.GetComponent<SkeletonController>();
			float bottomOfSkeleton = skeleton.transform.localPosition.y - skeleton.GetComponent<SpriteRenderer>().bounds.extents.y;
			Vector3 bottomOfSkeletonPosition = new Vector3(skeleton.transform.localPosition.x, bottomOfSkeleton, skeleton.transform.localPosition.z);

			// resultsIndex picks the prize. It stays on the final entry because only the else
			// branch advances it.
			GameObject prizeClone = GameObject.Instantiate(winItemPrefabs[winItemsDataList[resultsIndex]]) as GameObject;
			prizeClone.transform.localScale = Vector3.zero;
            prizeClone.transform.parent = skeleton.transform.parent;
            prizeClone.transform.localPosition = bottomOfSkeletonPosition;

			GoTween moveUp = prizeClone.transform.localPositionTo(2f, instructionScreen.gameObject.transform.localPosition);
			moveUp.easeType = GoEaseType.QuartInOut;

			GoTween zoomTO = prizeClone.transform.scaleTo(2f, new Vector3(1.5f, 1.5f, 1f));

			// On the final entry, every skeleton still present is stopped and the hammer leaves.
			// The game ends two seconds after the prize finishes zooming.
			if(resultsIndex + 1 == winItemsDataList.Count)
			{
				this.isFinished = true;

				for (int i = 0; i < generatedItems.Count; i++)
				{
					if(generatedItems[i] != null)
					{
						generatedItems[i].gameObject.GetComponent<SkeletonController>().Stop();
					}
				}

				this.hammer.LeaveScreen();

				zoomTO.setOnCompleteHandler((tween) =>
				{
					SoundManager.sharedManager().playEffectFromClip(this.snakeSound);
					Destroy(prizeClone, 2);

					this.Invoke("endGame", 2.0f);
				});
			}
			else
			{
				// The value is read now, before resultsIndex advances, and captured for the
				// callbacks.
				int itemResultIndex = resultsIndex;
				int scoreValue = items[winItemsDataList[itemResultIndex]];

				GameObject floatingScore = Instantiate(this.scoreTextObject.gameObject);
				floatingScore.transform.SetParent(prizeClone.transform.parent);
				floatingScore.transform.localPosition = prizeClone.transform.localPosition;
				floatingScore.GetComponent<TextMeshPro>().text = "+" + scoreValue.ToString();

				GoTween moveScoreUp = floatingScore.transform.localPositionTo(2f, new Vector3(floatingScore.transform.localPosition.x, floatingScore.transform.localPosition.y + 200f, floatingScore.transform.localPosition.z - 10f));
				moveScoreUp.setOnCompleteHandler((tween) =>
				{
					Destroy(floatingScore);
				});

				// The prize rises for 2 s, then flies 2 s into the score text while shrinking.
				// Only on arrival is score increased. Unless the game has finished by then, a new
				// skeleton spawns in the same hole at the same position.
				moveUp.setOnCompleteHandler((tween) => {

					GoTween moveTowardsScore = prizeClone.transform.localPositionTo(2, this.scoreTextObject.gameObject.transform.localPosition);
					moveTowardsScore.easeType = GoEaseType.QuartInOut;
	
					GoTween zoomSmallerTo = prizeClone.transform.scaleTo(2f, Vector3.zero);
	
					moveTowardsScore.setOnCompleteHandler((tween2) =>
					{
						this.score += scoreValue;
		
						Go.killAllTweensWithTarget(prizeClone.gameObject.transform);
						Destroy(prizeClone);
						if(this.isFinished == false)
						{
							skeletonSpawner.SpawnItem(skeletonController.holeIndex, skeletonController.originalPosition);
						}
					});
	
				});

				resultsIndex++;
			}
		}
	}
}
