/*
 * Runs a ball-drop bonus: a cannon swings, a click fires a ball into a grid of pegs, and chests
 * below award score and extra rounds. Start builds the pegs, shuffles the chest positions and
 * creates one ball that is reused for every shot; m_GameStage then moves between USER_INPUT
 * (aiming), BALL_DROP and NONE. Pegs and chests call onPegCollosion and onChestEnter, and a chest
 * hit or a lost ball either resumes aiming or ends the bonus, whose score goes to the callback
 * stored by StartBonus.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia.Bonuses
{
//**************************************
//	MegaBallBonus
//**************************************
	public class MegaBallBonus : AbstractBonus
	{
	//***** ENUMS AND CONSTANTS *****//
		public enum MegaBallStage
		{
			BALL_DROP,
			USER_INPUT,
			NONE
		}

	//***** CODE FIELDS *****//
		[Header("Bonus Properties:")]
		public uint m_StartingRounds = 3;
		public float m_CanonRotationSpeed = 250.0f;
		/// <summary>
		/// Width of the swing in degrees; Update maps it to angles from -range/2 to +range/2, so
		/// 160 gives -80 to 80.
		/// </summary>
		public float m_CanonRotationRange = 160.0f;
		private Vector3 m_BufferedRotationVector = new Vector3();

	//***** GAME PREFABS *****//
		[Header("Game Prefabs:")]
		public GameObject m_BallObject;
		public GameObject m_PegObject;

	//***** GAME OBJECT REFS *****//
		[Header("Game Active Objects:")]
		public GameObject m_CanonObject;
		public GameObject m_PegsContainerObject;
		public GameObject m_BallSpawnAnchorObject;
		public GameObject m_ScoreTextObject;
		public GameObject m_RoundsTextObject;
		public GameObject m_UIObject;

	//***** BONUS END CALLBACK *****//
		private Action<int> m_CallbackBonusEnd;

	//***** GAME SOUNDS *****//
		[Header("Sounds:")]
		public AudioClip m_PegHit;
		public AudioClip m_CanonShot;
		public AudioClip m_ChestHit;

	//***** GAME INSTANCES *****//
		private List<GameObject> m_Pegs;
		private GameObject m_Ball;
		private ITextComponent m_ScoreText;
		private ITextComponent m_RoundsText;

	//***** GAME STATE VARIABLES *****//
		private int m_ScoreAmount;
		private int m_RoundsAmount;
		private MegaBallStage m_GameStage;
		private Screen m_Screen;
		/// <summary>
		/// Counts pegs hit since the last startRound; onPegCollosion uses it to raise the hit
		/// sound's pitch.
		/// </summary>
		private uint m_PegsHitThisRound = 0;

	//**************************************
	//	getters and setters
	//**************************************
		public int m_Score
		{
			get
			{
				return this.m_ScoreAmount;
			}
				
			// Setting the property also rewrites the on-screen text, so score changes go through
			// m_Score rather than m_ScoreAmount; the text component comes from Awake and must
			// exist before the first set.
			set
			{
				m_ScoreText.text = value.ToString ();
				this.m_ScoreAmount = value;
			}
		}

		public int m_Rounds
		{
			get
			{
				return this.m_RoundsAmount;
			}

			set
			{
				m_RoundsText.text = value.ToString ();
				this.m_RoundsAmount = value;
			}
		}

	//**************************************
	//	awake
	//**************************************
		void Awake()
		{
			m_ScoreText = m_ScoreTextObject.GetComponent<ITextComponent>();
			m_RoundsText = m_RoundsTextObject.GetComponent<ITextComponent>();
			m_Screen = GetComponent<Screen>();

			tk2dUIItem btn = m_UIObject.GetComponent<tk2dUIItem>();
			btn.OnDown += new Action(onUserClick);
		}

	//**************************************
	//	start
	//**************************************
		void Start()
		{
			m_GameStage = MegaBallStage.USER_INPUT;
			
			buildPegs();
			
			randomizeChests();

			this.m_Ball = Instantiate(m_BallObject) as GameObject;
			this.m_Ball.SetActive(false);
			this.m_Ball.transform.position = this.m_BallSpawnAnchorObject.transform.position;
			// Keeping the world position while parenting leaves the hidden ball at the spawn
			// anchor until the first shot.
			this.m_Ball.transform.SetParent(this.gameObject.transform, true);

			m_Score = 0;
			m_Rounds = (int)m_StartingRounds;

			startRound();
		}

	//**************************************
	//	update
	//**************************************
		void Update()
		{
			if(m_GameStage == MegaBallStage.USER_INPUT)
			{
				// Triangle wave: with speed 250 and range 160, Time.time*250 mod 320 runs 0 to
				// 320, minus 160 and taken absolute goes 160 down to 0 and back up, minus 80 gives
				// -80 to 80; at t = 0.32 s the angle is |80-160|-80 = 0.
				m_BufferedRotationVector.z = 
					Math.Abs((Time.time * m_CanonRotationSpeed) % (m_CanonRotationRange * 2) - m_CanonRotationRange)
					- m_CanonRotationRange * 0.5f;
				m_CanonObject.transform.eulerAngles = m_BufferedRotationVector;
			}

			// Ball below y 0 is treated as lost; the round is consumed without a chest, and aiming
			// resumes, or the bonus ends if no rounds are left.
			if (m_GameStage == MegaBallStage.BALL_DROP && m_Ball.transform.position.y < 0)
			{
				m_Ball.SetActive (false);
				if (this.m_Rounds == 0)
				{
					finishBonus();
				}
				else
				{
					m_GameStage = MegaBallStage.USER_INPUT;
				}
			}
		}

	//**************************************
	//	onUserClick
	//**************************************
		public void onUserClick()
		{
			if (this.m_GameStage == MegaBallStage.USER_INPUT)
			{
				// The round is spent at the moment of firing, so a ball can still fly when this
				// reaches 0; the end is checked only when the ball hits a chest or is lost.
				this.m_Rounds--;
				
				m_Ball.SetActive (true);
				
				var dir = this.m_BallSpawnAnchorObject.transform.position - this.m_CanonObject.transform.position;
				this.m_Ball.transform.position = this.m_BallSpawnAnchorObject.transform.position;
				// Launch velocity is ten times the cannon-to-anchor offset, so it follows the
				// barrel's current angle.
				this.m_Ball.GetComponent <Rigidbody2D>().velocity = new Vector2(dir.x * 10, dir.y * 10);


				this.m_GameStage = MegaBallStage.BALL_DROP;

				SoundManager.sharedManager().playEffectFromClip(m_CanonShot);
			}
		}

	//***************************************
	//	onPegCollosion
	//***************************************
		public void onPegCollosion(MegaBallPeg peg)
		{
			// Pitch rises 5% per peg already hit this round: the fourth hit (counter 3) plays at
			// 1.15.
			SoundManager.sharedManager().playEffectFromClip(m_PegHit, (1.0f + m_PegsHitThisRound * 0.05f));
			peg.gameObject.SetActive (false);

			m_PegsHitThisRound++;
		}

	//***************************************
	//	onChestEnter
	//***************************************
		public void onChestEnter(MegaBallChest chest)
		{
			SoundManager.sharedManager().playEffectFromClip(m_ChestHit);
			m_Score += chest.m_ScoreValue;
			m_Rounds += chest.m_RoundsValue;
			chest.playWin();

			startRound();
		}

		public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
		{
			this.m_CallbackBonusEnd = onBonusEnd;
		}
	//*****************************************
	//	getBonusType
	//*****************************************
		public override BonusType getBonusType()
		{
			return BonusType.SKILL;
		}

	//*****************************************
	//	startRound
	//*****************************************
		private void startRound()
		{
			this.m_Ball.SetActive (false);

			// Reached after each chest hit and at start; with rounds left all pegs return and
			// aiming resumes.
			if (this.m_Rounds == 0)
			{
				finishBonus();
			}
			else
			{
				m_PegsHitThisRound = 0;
				foreach(GameObject p in m_Pegs)
				{
					p.SetActive(true);
				}

				this.m_GameStage = MegaBallStage.USER_INPUT;
			}
		}

	//*****************************************
	//	buildPegs
	//*****************************************
		private void buildPegs()
		{
			// Lays out 13 pegs in each of 8 rows (104 total) across 1024 units: spacing is 1024/14
			// ≈ 73.1, rows are half that apart, and odd rows shift right by half a spacing, so row
			// 0 starts at x ≈ -512 + 54.9 = -457.1.
			float screenSize = 1024;
			int horizontalQuantity = 13;
			int verticalQuantity = 8;

			m_Pegs = new List<GameObject>(horizontalQuantity * verticalQuantity);
			float spacing = screenSize / (horizontalQuantity + 1);

			for (int i = 0; i < verticalQuantity; i++)
			{
				for (int j = 0; j < horizontalQuantity; j++)
				{
					GameObject peg = Instantiate(m_PegObject, new Vector3(
						-screenSize * 0.5f + spacing * j  + (i %  2) * spacing * 0.5f + spacing * 0.75f, spacing * 0.5f * i, -1), new Quaternion())
										as GameObject;
					peg.GetComponent<MegaBallPeg>().m_Bonus = this;
					// With worldPositionStays false, the coordinates computed above become local
					// to the container.
					peg.transform.SetParent(m_PegsContainerObject.transform, false);
					m_Pegs.Add(peg);
				}
			}
		}

	//*****************************************
	//	randomizeChests
	//*****************************************
		private void randomizeChests()
		{
			// Takes the chests in random order and stacks their positions, then pops them onto the
			// chests in their original order, giving a random permutation of the existing spots.
			var chests = GetComponentsInChildren<MegaBallChest>();

			var list = new List<MegaBallChest>(chests);
			var stack = new Stack<Vector3>(list.Count);

			while (list.Count > 0)
			{
				int rand = UnityEngine.Random.Range(0, list.Count);
				MegaBallChest chest = list[rand];
				list.RemoveAt(rand);

				stack.Push(chest.transform.localPosition);
			}

			foreach(MegaBallChest each in chests)
			{
				each.transform.localPosition = stack.Pop();
			}
		}

	//*****************************************
	//	finishBonus
	//*****************************************
		private void finishBonus()
		{
			// NONE stops the cannon swing, makes clicks do nothing and ends the lost-ball check,
			// so the finish is not triggered again.
			m_GameStage = MegaBallStage.NONE;
			
			StartCoroutine(finishRoutine());

		}

	//*****************************************
	//	finishRoutine
	//*****************************************
		private IEnumerator finishRoutine()
		{
			yield return new WaitForSeconds(2.0f);
			m_CallbackBonusEnd(m_Score);
			
			this.m_Screen.Close(() => {
			});
		}
	};/* CLASS MegaBallBonus */
};/* NAMESPACE MelriRia.Bonuses */
