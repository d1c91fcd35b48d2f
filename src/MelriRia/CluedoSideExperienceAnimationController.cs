/*
 * Runs the on-screen parts of the Cluedo side experience: outlining marked symbols, opening the
 * suspect choice screen with looped music and sirens, playing kill animations on the suspects bar,
 * and showing the game-over screen. init must be called first, to supply the suspects, spin button
 * and line drawer. The chosen suspect and the remaining victims are kept between calls. One game
 * therefore runs from openChooseSuspectScreen, through several playKillAnimation calls, to
 * playGameOverAnimation, whose close resets that state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MelriRia;
using Vectrosity;

namespace MelriRia
{
    public class CluedoSideExperienceAnimationController : MonoBehaviour
    {

        public GameObject ChooseSuspectScreen;
        public GameObject SuspectsBar;
        public GameObject GameOverScreen;

        public AudioClip m_FreeSpinsSound;
        public AudioClip m_SirensAmbient;

        private GameObject m_ChooseSuspectScreen;
        private GameObject m_SuspectsBar;
        private SpinButton m_SpinButton;

        /// <summary>
        /// m_Suspects is the full cast passed to init. m_VictimsList is rebuilt from it when a
        /// suspect is chosen, and it shrinks as random victims are killed.
        /// </summary>
        private List<String> m_Suspects;
        private List<String> m_VictimsList;

        private string m_ChosenSuspect;

        private LineDrawer m_LineDrawer;

        private AudioSource m_LoopedEffect;
        private AudioSource m_SirensLoop;

        private CluedoSuspectsBar CluedoSuspectsBar;
        /// <summary>
        /// Subtracted from z once when the square's corners are built, and again from the drawn
        /// line object's position.
        /// </summary>
        private float Z_VALUE_OFFSET = 2.0f;


        private void Awake()
        {
            m_VictimsList = new List<string>();
        }

        public void openChooseSuspectScreen(Action onClose)
        {
            SoundManager.sharedManager().stopSpinSound(1);
            // The looped sound handles are stored so that hideScreens can stop them later.
            m_LoopedEffect = SoundManager.sharedManager().PlayEffectLooped(m_FreeSpinsSound);
            m_SirensLoop = SoundManager.sharedManager().PlayEffectLooped(m_SirensAmbient);
            m_ChooseSuspectScreen = Instantiate(ChooseSuspectScreen) as GameObject;
            ChooseSuspectScreen newChooseSuspectScreen = m_ChooseSuspectScreen.GetComponent<ChooseSuspectScreen>();
            newChooseSuspectScreen.transform.SetParent(transform, true);

            m_SuspectsBar = Instantiate(SuspectsBar) as GameObject;
            m_SuspectsBar.transform.SetParent(transform, true);
            // Every later kill animation goes through this suspects bar, so it must exist before
            // playKillAnimation or Reset is called.
            CluedoSuspectsBar = m_SuspectsBar.GetComponent<CluedoSuspectsBar>();
            CluedoSuspectsBar.init(m_SpinButton);

            // When a suspect is picked, it is highlighted on the bar and the victims list becomes
            // every other suspect. Only then is onClose invoked.
            newChooseSuspectScreen.init((string suspect) =>
            {
                m_ChosenSuspect = suspect;
                CluedoSuspectsBar.setSeleted(m_ChosenSuspect);
                buildVictimsList(suspect, m_Suspects);
                onClose();

            });
        }

        public void playKillAnimation(string victim, Action onComplete)
        {
            CluedoSuspectsBar.playKillAnimationOnSuspect(victim, onComplete);    

        }

        /// <summary>
        /// With isChosen set, the player's chosen suspect is killed. Otherwise a random remaining
        /// victim is picked and removed, so it cannot be killed twice. For example, suspects A, B
        /// and C with A chosen give victims B and C; after one random kill, one victim is left.
        /// </summary>
        public void playKillAnimation(bool isChosen, Action onComplete)
        {
            string victim = null;
            if(isChosen)
            {
                victim = m_ChosenSuspect;
            }
            else 
            {
                victim = getRandomFromList(m_VictimsList);
                m_VictimsList.Remove(victim);
            }
            CluedoSuspectsBar.playKillAnimationOnSuspect(victim, onComplete);    

        }

        public void init(List<string> suspects, string machineTag, SpinButton spinButton)
        {
            m_SpinButton = spinButton;
            m_Suspects = suspects;
            m_LineDrawer = new LineDrawer(machineTag);
        }

        /// <summary>
        /// Clears the bar and the victims list. playGameOverAnimation's close handler calls this
        /// before its own onClose.
        /// </summary>
        public void Reset()
        {
            CluedoSuspectsBar.Reset();
            m_VictimsList.Clear();
        }

        /// <summary>
        /// The game-over screen shows the chosen suspect. Its close callback resets the game state
        /// before handing control back through onClose.
        /// </summary>
        public void playGameOverAnimation(bool isWon, long winAmount, Action onClose)
        {
            GameObject gameOverScreen = Instantiate(GameOverScreen) as GameObject;
            CluedoGameOverScreen cluedoGameOverScreen = gameOverScreen.GetComponent<CluedoGameOverScreen>();

            cluedoGameOverScreen.transform.SetParent(transform, true);

            cluedoGameOverScreen.init(m_ChosenSuspect, isWon, winAmount, () => 
            {
                Reset();
                onClose();
            });
        }

        public void hideScreens()
        {
            SoundManager.sharedManager().StopEffectLooped(m_LoopedEffect);
            SoundManager.sharedManager().StopEffectLooped(m_SirensLoop);
            if (m_ChooseSuspectScreen != null)
            {
                Destroy(m_ChooseSuspectScreen);
            }
            if (m_SuspectsBar != null)
            {
                Destroy(m_SuspectsBar);
            }
        }

        /// <summary>
        /// Excludes the killer by string equality; every other entry is copied, including
        /// duplicates.
        /// </summary>
        private void buildVictimsList(string killer, List<string> characters)
        {
            m_VictimsList.Clear();
            foreach (string character in characters)
            {
                if (character != killer)
                {
                    m_VictimsList.Add(character);
                }
            }
        }

        private string getRandomFromList(List<string> list)
        {
            // Random.Range with int arguments excludes the upper bound, so indices run from 0 to
            // Count - 1.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        public void StartAnimationSquare(List<CluedoSideExperienceSymbolData> symbolList, Action onComplete)
        {
            StartCoroutine(StartAnimationSquareAniamtionCoroutine(symbolList, onComplete));
        }

        /// <summary>
        /// The outlines stay up for a fixed three seconds before onComplete runs; nothing here
        /// removes them.
        /// </summary>
        private IEnumerator StartAnimationSquareAniamtionCoroutine(List<CluedoSideExperienceSymbolData> symbolList, System.Action onComplete)
        {
            drawWinAnimation(symbolList);
            yield return new WaitForSeconds(3f);
            onComplete();
        }

        /// <summary>
        /// For each marked symbol, builds a square the size of one reel cell around the symbol's
        /// position. Its top and bottom are clamped to the reel viewport, so outlines of partly
        /// visible symbols stay within the reel. The square is then drawn with a z offset.
        /// </summary>
        private void drawWinAnimation(List<CluedoSideExperienceSymbolData> symbolList)
        {
            foreach (CluedoSideExperienceSymbolData symbolToDraw in symbolList)
            {
                Symbol symbol = symbolToDraw.Symbol;
                Reel reel = symbolToDraw.Reel;
                Bounds reelViewportBounds = reel.getViewportBounds();
                Vector3 symbolBounds = symbol.getSymbolBounds();
                Vector3 symbolPosition = symbol.getSymbolPosition();
                Vector2 symbolSize = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());
                // Example: a symbol at (0, 0, 5) in a 100 by 80 cell gives a top-left of (-50, 40,
                // 3) and, below, a bottom-right of (50, -40, 3).
                Vector3 topLeft = new Vector3(symbolPosition.x - symbolSize.x / 2 , symbolPosition.y + symbolSize.y / 2, symbolPosition.z - Z_VALUE_OFFSET);
            
                // The viewport's top edge is center.y + extents.y. For example, a viewport centred
                // at 0 with extent 100 lowers a top of 130 to 100; the bottom is clamped the same
                // way.
                float topBoundsCheck = reelViewportBounds.center.y + reelViewportBounds.extents.y;
                if (topBoundsCheck < topLeft.y)
                {
                    topLeft.Set(topLeft.x, topBoundsCheck, topLeft.z);
                }

                float bottomBoundsCheck = reelViewportBounds.center.y - reelViewportBounds.extents.y;
                Vector3 bottomRight = new Vector3(symbolPosition.x + symbolSize.x / 2, symbolPosition.y - symbolSize.y / 2, symbolPosition.z - Z_VALUE_OFFSET);
                if (bottomRight.y < bottomBoundsCheck)
                {
                    bottomRight.Set(bottomRight.x, bottomBoundsCheck, bottomRight.z);
                }

                // The result is checked for null before use. A drawn line is moved a further
                // Z_VALUE_OFFSET back along z.
                VectorLine line = m_LineDrawer.DrawSquare(topLeft, bottomRight, new Color(), 1f, true);
                if(line != null)
                {
                    line.vectorObject.transform.position += new Vector3(0, 0, -Z_VALUE_OFFSET);
                }

            }
        }

    }
}
