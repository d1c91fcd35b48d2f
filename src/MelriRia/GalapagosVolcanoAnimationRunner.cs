/*
 * Plays the reveal for symbols turned wild by a side experience, choosing the reveal from the
 * kinds of symbol data it receives. runSideExperienceAnimation is the entry coroutine. When any
 * entry is NORMAL_WILD, it puts an overlay straight onto each changed symbol. Otherwise, when any
 * entry is SPECIAL_WILD, it runs a volcano sequence of smoke, then an eruption with one meteor per
 * wild, then a stop, and waits for each stage before starting the next. The volcano visuals go
 * through a VolcanoAnimationController that Awake finds by the name in m_SideExperienceGameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    public class GalapagosVolcanoAnimationRunner : MonoBehaviour, ISideExperienceAnimationRunner
    {
        /// <summary>
        /// Prefab instantiated over every symbol that becomes wild, in both the regular path and
        /// the meteor path.
        /// </summary>
        public GameObject m_WildAnimation;
        /// <summary>
        /// Looked up with GameObject.Find in Awake, so it must name an active object that carries a
        /// VolcanoAnimationController. If no object has that name, the GetComponent call there
        /// throws.
        /// </summary>
        public string m_SideExperienceGameObject;

        /// <summary>
        /// Cloned once per special wild; the tween handlers start and stop a ParticleSystem on the
        /// clone's root.
        /// </summary>
        public GameObject m_MeteorObject;

        public AudioClip m_VolcanoEruptionSound;
        public AudioClip m_MeteorFallSound;
        public AudioClip m_WildTransformSound;
        public AudioClip m_BackgroundLoopSound;
        public AudioClip m_BirdsSound;

        private VolcanoAnimationController mAnimationController;

        public float animationDuration
        {
            get { return 0; }
        }

        public float animationStartDelay
        {
            get { return 0; }
        }

        public float wildAnimationDuration
        {
            get { return 0.5f; }
        }

        void Awake()
        {
            mAnimationController = GameObject.Find(m_SideExperienceGameObject).GetComponent<VolcanoAnimationController>();
        }

        /// <summary>
        /// Only one branch runs, and a NORMAL_WILD anywhere wins over SPECIAL_WILD entries. A list
        /// with neither kind, including an empty list, ends the coroutine without yielding.
        /// </summary>
        public IEnumerator runSideExperienceAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
        {
            if (isRegularWildAnimation(symbolList))
            {
                foreach (var symbolData in symbolList)
                {
                    // In this path the choice follows identifierWasChanged, not the experience
                    // type, so every changed symbol gets the overlay.
                    if (symbolData.identifierWasChanged)
                    {
                        SoundManager.sharedManager().playEffectAndBlockForInterval(m_WildTransformSound, "wildReveal", 0.2f);
                        //play some animation here
                        GameObject wildGameObject = null;
                        GameObject animationToUse = null;
                        animationToUse = m_WildAnimation;
                        wildGameObject = Instantiate(animationToUse) as GameObject;
                        // The overlay is shifted 4 units along z and parented to the symbol, and
                        // the symbol's own sprite is hidden so that only the overlay shows.
                        wildGameObject.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, 4);
                        wildGameObject.transform.parent = symbolData.symbol.transform;
                        symbolData.symbol.sprite.gameObject.SetActive(false);
                    }
                }
                yield return null;
            }
            else if (isSpecialWildAnimation(symbolList))
            {
                Symbol[] symbolDataArray = getSymbolsToWildArray(symbolList);
                yield return StartCoroutine(mainVolcanoCoroutine(symbolDataArray));

            }
        }

        /// <summary>
        /// Runs the three volcano stages one after another, awaiting each through StartCoroutine.
        /// That takes 5 + 1 + 2 seconds of fixed waits plus the length of the meteor chain, after
        /// which the spin sound returns.
        /// </summary>
        private IEnumerator mainVolcanoCoroutine(Symbol[] symbolDataArray)
        {
            SoundManager.sharedManager().crossInBackgroundMusic(m_BackgroundLoopSound);

            yield return StartCoroutine(volcanoSmokeCoroutine());
            yield return StartCoroutine(volcanoEruptionCoroutine(symbolDataArray));
            yield return StartCoroutine(stopVolcanoCoroutine());

            SoundManager.sharedManager().crossInSpinSound();
        }

        private IEnumerator stopVolcanoCoroutine()
        {
            mAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
            yield return new WaitForSeconds(2f);
        }

        private IEnumerator volcanoSmokeCoroutine()
        {
            SoundManager.sharedManager().playEffectFromClip(m_VolcanoEruptionSound);
            SoundManager.sharedManager().playEffectFromClip(m_BirdsSound);
            mAnimationController.play(VolcanoAnimationController.AnimationType.BIRDS);
            mAnimationController.play(VolcanoAnimationController.AnimationType.SMOKE);
            mAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_BIG);
            yield return new WaitForSeconds(5f);
        }

        /// <summary>
        /// Each meteor tween's id is its wild's index, and fireBalls and wilds are filled in the
        /// same order. That shared index is how each handler finds its own fireball and its own
        /// symbol.
        /// </summary>
        private IEnumerator volcanoEruptionCoroutine(Symbol[] wilds)
        {
            SoundManager.sharedManager().playEffectFromClip(m_VolcanoEruptionSound);
            mAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_BIG);
            mAnimationController.play(VolcanoAnimationController.AnimationType.ERUPTION);
            mAnimationController.play(VolcanoAnimationController.AnimationType.METEORS);
            yield return new WaitForSeconds(1f);
            List<GameObject> fireBalls = new List<GameObject>();
            GoTweenChain meteorchain = new GoTweenChain();
            int fireBallsCount = 0;
            foreach (var wild in wilds)
            {
                GameObject fireBall = (GameObject)Instantiate(m_MeteorObject);
                // The meteor starts 700 units above the wild and 50 units back on z, then falls
                // for 1 second to the wild's x and y, keeping its own z. For example, a wild at
                // (100, 200, 0) gives a start of (100, 900, -50) and an end of (100, 200, -50).
                Vector3 from = new Vector3(wild.transform.position.x, wild.transform.position.y + 700, wild.transform.position.z - 50);
                fireBall.transform.position = from;
                // Stays hidden until its tween begins, so meteors waiting in the chain are not
                // visible.
                fireBall.SetActive(false);
                fireBalls.Add(fireBall);
                var meteor = fireBall.transform.positionTo(1f, new Vector3(wild.transform.position.x, wild.transform.position.y, fireBall.transform.position.z));
                meteor.id = fireBallsCount;

                meteor.setOnBeginHandler(tween =>
                    {
                        fireBalls[tween.id].SetActive(true);
                        fireBalls[tween.id].gameObject.GetComponent<ParticleSystem>().Play();
                        SoundManager.sharedManager().playEffectFromClip(m_MeteorFallSound);
                    }
                );
                meteor.setOnCompleteHandler(tween =>
                    {
                        fireBalls[tween.id].gameObject.GetComponent<ParticleSystem>().Stop();
                        GameObject wildGameObject = GameObject.Instantiate(m_WildAnimation) as GameObject;
                        // Here the overlay is offset by -10 on z, unlike the +4 used in the
                        // regular path.
                        wildGameObject.transform.position = wilds[tween.id].transform.position + new Vector3(0, 0, -10);
                        wildGameObject.transform.parent = wilds[tween.id].transform;
                        wilds[tween.id].sprite.gameObject.SetActive(false);

                        SoundManager.sharedManager().playEffectAndBlockForInterval(m_WildTransformSound, "wildReveal", 0.2f);
                    }
                );
                meteorchain.append(meteor);
                fireBallsCount++;
            }
            // The tweens were appended in order, so the meteors fall one after another. The
            // coroutine waits for the whole chain to finish before destroying every fireball.
            meteorchain.play();
            yield return StartCoroutine(meteorchain.waitForCompletion());
            foreach (var fireBall in fireBalls)
            {
                Destroy(fireBall);
            }
            fireBalls.Clear();
            yield return null;
        }

        /// <summary>
        /// Works in two passes. The first counts the SPECIAL_WILD entries to size the array, and
        /// the second fills it from the last slot backwards, which reverses the order. For example,
        /// special wilds A, B, C give [C, B, A], so the first meteor lands on C.
        /// </summary>
        private Symbol[] getSymbolsToWildArray(List<MatchAnySideExperienceSymbolData> symbolList)
        {
            int symbolsToWildCount = 0;
            foreach (var symbolData in symbolList)
            {
                if (symbolData.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
                {
                    symbolsToWildCount++;
                }
            }

            Symbol[] symbolsToWild = new Symbol[symbolsToWildCount];
            foreach (var symbolData in symbolList)
            {
                if (symbolData.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
                {
                    symbolsToWild[symbolsToWildCount - 1] = symbolData.symbol;
                    symbolsToWildCount--;
                }
            }
            return symbolsToWild;
        }

        private bool isRegularWildAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
        {
            foreach (var symbolData in symbolList)
            {
                if (symbolData.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.NORMAL_WILD)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Consulted only when isRegularWildAnimation found no NORMAL_WILD entry.
        /// </summary>
        private bool isSpecialWildAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
        {
            foreach (var symbolData in symbolList)
            {
                if (symbolData.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
