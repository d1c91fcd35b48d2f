/*
 * Picks which bonus game follows and opens it through a spinning reel. StartBonus keeps the
 * bonuses whose denominator divides the score and whose asset bundle needs no download, draws the
 * target from them, and builds a reel whose item at index m_ReelSize shows the target. The spin
 * button, accepted once after StartBonus, drops the reel, pulses the winning item and calls
 * openBonus. openBonus instantiates the chosen prefab, hands it the same score and callback, and
 * destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class PandaBonusSelectionBonus : AbstractBonus
    {
		static readonly int[] REEL_BONUS_INDEX = new int[]{9, 10, 1, 5, 6, 8, 3, 2, 4};
		/// <summary>
		/// Parallel to BONUS_PREFAB_NAMES by index: a bonus is eligible only when the score is a
		/// multiple of its entry.
		/// </summary>
		static readonly int[] BONUS_DENOMINATORS = new int[]{1, 15, 1, 25, 25, 5, 5, 5, 25};
        static readonly string[] BONUS_PREFAB_NAMES = new string[] { "GAME_SHOW_BONUS", "FISHING_BONUS", "VOLTAGE_BONUS", "3D_MAZE_BONUS", "BIRDS_BONUS", "TRUCK_BONUS", 
			"PINATA_BONUS", "DISCUS_BONUS","SKELETON_SMASH_BONUS" };

		/// <summary>
		/// Vertical spacing between reel items, also the unit of the reel's drop.
		/// </summary>
		static readonly float REEL_ITEM_OFFSET = 278f;
		[SerializeField] private Transform m_Reel;
		[SerializeField] private tk2dUIItem m_SpinBtn;
		[SerializeField] private tk2dSprite m_ReelItem;
		[SerializeField] private AnimationCurve m_SpinCurve;
		[SerializeField] private AudioClip[] m_Sounds;

		private int m_ReelSize = 24;
		private tk2dSprite m_WinningReelItem;
		private bool m_DidSpin;
		private int m_TargetBonusIndex;
		private int m_Score;
		private System.Action<int> m_OnBonusEndCallback;

		List<int> m_ActiveBonuses = new List<int>(BONUS_PREFAB_NAMES.Length); 
		AbstractBonus mBonus;
        bool m_DidStart;

        /// <summary>
        /// Ignored before StartBonus and after the first spin; unsubscribing stops further clicks
        /// from reaching it.
        /// </summary>
        void onSpin () {
			if (!m_DidStart)
				return;
			
            if (m_DidSpin)
                return;

            m_SpinBtn.OnClick -= onSpin;

            m_DidSpin = true;

            StartCoroutine(spinRoutine());
        }

		IEnumerator spinRoutine () {
			(m_SpinBtn as Behaviour).enabled = false;
			// Relative drop of m_ReelSize - 2 item heights: the winning item, laid out at
			// (m_ReelSize - 2) * REEL_ITEM_OFFSET, ends at the reel's starting origin, where item
			// 2 began.
			GoTween reel_drop_tween = m_Reel.positionTo(3f, new Vector3(0f, REEL_ITEM_OFFSET * -(m_ReelSize - 2)), true);
			reel_drop_tween.easeCurve = m_SpinCurve;
			reel_drop_tween.easeType = GoEaseType.Custom;
			var reelSound = SoundManager.sharedManager().PlayEffectLooped(m_Sounds[1]);
			reel_drop_tween.setOnUpdateHandler((_t) => {
				// As the tween's progress runs from 0 to 1, pitch falls from 2 to 1 and volume
				// from 3 to 2.5.
				reelSound.pitch = 2f - _t.totalElapsedTime / _t.duration;
				reelSound.volume = 3f - (_t.totalElapsedTime / _t.duration * 0.5f);
			});
			yield return StartCoroutine(reel_drop_tween.waitForCompletion());
			SoundManager.sharedManager().StopEffectLooped(reelSound);
			GoTweenConfig scaleConfig = new GoTweenConfig();
            // Four ping-pong iterations of 1 s, scaling the winning item to 1.2.
            scaleConfig.iterations = 4;
            scaleConfig.easeType = GoEaseType.SineInOut;
            scaleConfig.scale(1.2f, false);
            scaleConfig.loopType = GoLoopType.PingPong;
            GoTween scaleTween = Go.to(m_WinningReelItem.transform, 1f, scaleConfig);
			SoundManager.sharedManager().playEffect(m_Sounds[2]);
			yield return StartCoroutine(scaleTween.waitForCompletion());
			openBonus(m_TargetBonusIndex);
		}

        void Start () {

        }

		public void openBonus (int index) {

            // Runs once the bundle is available; the bundle is unloaded when the new bonus's
            // Screen closes.
            Action onAssetBundleReady = () => {
                GameObject bonusPrefab = ResourceManager.sharedManager.LoadPrefab("bonus", BONUS_PREFAB_NAMES[index]);
				mBonus = GameObject.Instantiate(bonusPrefab).GetComponent<AbstractBonus>();
				mBonus.GetComponent<Screen>().onClose += (_screen) => {
					AssetBundleManager.instance.UnloadAssetBundle(BONUS_PREFAB_NAMES[index], "DEFAULT");
				};
				mBonus.StartBonus(m_Score, m_OnBonusEndCallback);
                SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
				GameObject.Destroy(this.gameObject);
            };

            if (AssetBundleManager.instance.isAssetBundleLoaded(BONUS_PREFAB_NAMES[index]))
                onAssetBundleReady();
            else
                AssetBundleManager.instance.DownloadAssetBundle(
                    BONUS_PREFAB_NAMES[index],
                    (_progress) => {
                    },
                    onAssetBundleReady,
                    () => {
                    }
                );
		}

		public override void StartBonus (int scoreAmount, Action<int> onBonusEnd)
        {
			m_DidStart = true;
			m_OnBonusEndCallback = onBonusEnd;
			m_Score = scoreAmount;

            m_SpinBtn.OnClick += onSpin;

            for (int index = 0; index < BONUS_DENOMINATORS.Length; index++)
            {
				if (scoreAmount % BONUS_DENOMINATORS[index] == 0)
                    if (!AssetBundleManager.instance.needToDownloadAssetBundle(BONUS_PREFAB_NAMES[index]))
                        m_ActiveBonuses.Add(index);
            }
            
			// Random.Range with ints excludes the maximum, so any eligible index can be drawn.
			m_TargetBonusIndex = m_ActiveBonuses [UnityEngine.Random.Range (0, m_ActiveBonuses.Count)];

			int i = UnityEngine.Random.Range(0, BONUS_PREFAB_NAMES.Length);
			// i rotates the reel's names: item k shows name (k + i) % 9, so item m_ReelSize = 27 +
			// target - i shows the target. Example: target 4 and i 7 give 24, and (24 + 7) % 9 =
			// 4.
			m_ReelSize = BONUS_PREFAB_NAMES.Length * 3 + m_TargetBonusIndex - i;
        
			for (var index = 0; index < m_ReelSize + 4; index++) {
				tk2dSprite reelItem = GameObject.Instantiate(m_ReelItem);
				reelItem.transform.SetParent(m_Reel.transform, true);
				reelItem.gameObject.SetActive(true);
				reelItem.transform.localPosition = new Vector3(0f, (index - 2) * REEL_ITEM_OFFSET);
				// Items 5 through m_ReelSize - 5 use blurred sprites; the first five and the last
				// eight, which include those around the start and end positions, stay sharp.
				reelItem.SetSprite(BONUS_PREFAB_NAMES[(index + i) % BONUS_PREFAB_NAMES.Length] + ((index > 4 && index < (m_ReelSize - 4)) ? "_blur" : string.Empty));
                if (index == m_ReelSize)
					m_WinningReelItem = reelItem;
			}

			// Hides the template after cloning it.
			m_ReelItem.gameObject.SetActive(false);

			SoundManager.sharedManager().crossInBackgroundMusic(m_Sounds[0]);
			
        }
    }

}
