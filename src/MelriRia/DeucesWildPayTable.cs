/*
 * Runs the Deuces Wild pay-table screen, with ten pay-table buttons (one per paying hand) and five
 * card controllers that show a sample of whichever hand the player picks. Awake loads the theme's
 * pay data into m_data in display order, binds button i to m_data[i] and sends its clicks to
 * buttonClick, then fades every child sprite and text in. The first pick flips the cards straight
 * to its sample hand. Each later pick first runs resetHand, which flips all five cards to a blank
 * card, and only when that flow completes does displayResult show the newest pick. m_chosenIndex
 * and m_resetting are the shared state that stop overlapping clicks from starting a second reset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    //This class is responsible update the pay table for video poker DeucesWild by buttons click. It will show the correlating hand on the screen.
    public class DeucesWildPayTable : MonoBehaviour
    {
        #region constance
        /// <summary>
        /// Number of rows shown and the length of m_data. Awake indexes payTableButtons up to this
        /// count, so that array needs at least ten entries.
        /// </summary>
        private const int PAY_TABLE_SIZE = 10;
        #endregion

        #region public variables
        /// <summary>
        /// The five card controllers, in hand order. resetHand and displayResult address them as 0
        /// to 4.
        /// </summary>
        public VideoPokerCardController[] m_cards;
        /// <summary>
        /// Button i is bound to m_data[i] and reports i back to buttonClick, so this order must
        /// match the order in which init fills m_data.
        /// </summary>
        public VideoPokerPayTableAttributeButtonController[] payTableButtons;
        #endregion

        #region private variables
        /// <summary>
        /// Pay data in display order, filled by init. Row 0 is the royal flush and row 9 is three
        /// of a kind.
        /// </summary>
        private VideoPokerPayTableAttributeData[] m_data;
        /// <summary>
        /// Index of the picked row, or -1 before any pick. It changes as soon as a click arrives,
        /// even while the hand is still resetting, so it names the row that will be shown next.
        /// </summary>
        private int m_chosenIndex;
        /// <summary>
        /// True from the start of a reset flow until its completion handler runs. While it is set,
        /// further clicks only change m_chosenIndex.
        /// </summary>
        private bool m_resetting;
        private tk2dSprite[] sprites;
        #endregion

        // Use this for initialization
        void Awake()
        {
            // init must run first because the binding loop below reads m_data, which init creates.
            init();

            // Each button gets its row index so that a click can report which row it came from.
            for (int index = 0; index < PAY_TABLE_SIZE; index++)
            {
                payTableButtons[index].init(index, m_data[index]);
                payTableButtons[index].registerToNotifyClick(buttonClick);
            }

            //Fade game objects and set animation.
            tk2dSprite[] tk2dSprites = GetComponentsInChildren<tk2dSprite>();

            // Each sprite's alpha is zeroed before its fade tween is added, so the table starts
            // invisible and fades in. The RGB channels are kept.
            foreach (tk2dSprite i in tk2dSprites)
            {
                i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
                Go.addTween(i.Fade(0.5f, 1));
            }

            // Text gets the same zero-alpha start and fade tween, with 0.6 in place of the
            // sprites' 0.5.
            TMPro.TextMeshPro[] tmpTextMesh = GetComponentsInChildren<TMPro.TextMeshPro>();

            foreach (TMPro.TextMeshPro i in tmpTextMesh)
            {
                i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
                Go.addTween(i.Fade(0.6f, 1));
            }
        }

        // Initialize all classes' members.
        private void init()
        {
            // Get all pay table data for video poker DeucesWild
            Dictionary<ePokerResult, VideoPokerPayTableAttributeData> t_payTableData = VideoPokerPayTableData.getPayTableData(eVideoPokerThemes.DUCES_WILD);

            //init chosen index, we are yet to choose one button
            m_chosenIndex = -1;

            //init pay table data.
            m_data = new VideoPokerPayTableAttributeData[PAY_TABLE_SIZE];
            // The dictionary indexer throws KeyNotFoundException if the Deuces Wild data lacks any
            // of these ten results. The slot order here is the display order of the buttons.
            m_data[0] = t_payTableData[ePokerResult.POKER_RESULT_ROYALFLUSH];
            m_data[1] = t_payTableData[ePokerResult.POKER_RESULT_FOURDUCES];
            m_data[2] = t_payTableData[ePokerResult.POKER_RESULT_WILDROYALFLUSH];
            m_data[3] = t_payTableData[ePokerResult.POKER_RESULT_FIVEOFAKIND];
            m_data[4] = t_payTableData[ePokerResult.POKER_RESULT_STRAIGHTFLUSH];
            m_data[5] = t_payTableData[ePokerResult.POKER_RESULT_FOUROFAKIND];
            m_data[6] = t_payTableData[ePokerResult.POKER_RESULT_FULLHOUSE];
            m_data[7] = t_payTableData[ePokerResult.POKER_RESULT_FLUSH];
            m_data[8] = t_payTableData[ePokerResult.POKER_RESULT_STRAIGHT];
            m_data[9] = t_payTableData[ePokerResult.POKER_RESULT_THREEOFAKIND];

        }

        //reset hand, in element we put back the original card, flip all card
        GoTweenFlow resetHand()
        {
            // All five flips are inserted at time 0, so they run together and the flow completes
            // once the last one ends. The flow is returned unplayed so that the caller can attach
            // a completion handler before calling play.
            GoTweenFlow t_tweenFlow = new GoTweenFlow();
            // A card with NONE suit and NONE value is the blank state every card returns to
            // between samples. The first two cards omit the second argument and the last three
            // pass false, the same split that displayResult uses.
            t_tweenFlow.insert(0, m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.NONE, eCardValue.NONE)));
            t_tweenFlow.insert(0, m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.NONE, eCardValue.NONE)));
            t_tweenFlow.insert(0, m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.NONE, eCardValue.NONE), false));
            t_tweenFlow.insert(0, m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.NONE, eCardValue.NONE), false));
            t_tweenFlow.insert(0, m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.NONE, eCardValue.NONE), false));

            return t_tweenFlow;
        }

        //show result, we put in game element for calssic's poker result
        //Flip VideoPokerCard game object for example ace and king for different hand
        void displayResult(int index)
        {
            // Storing the index here also covers the first pick, which reaches this method without
            // buttonClick storing it. The branches below choose a sample hand by the row's Result
            // and play each card's flip at once. Cards that are not part of the hand get a
            // completion handler that fades them once their flip lands. A Result with no branch
            // leaves the cards as they are.
            m_chosenIndex = index;

            if(m_data[index].Result == ePokerResult.POKER_RESULT_FLUSH)
            {
                // Flush: five spades of mixed ranks, none faded.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.ACE)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.EIGHT)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.THREE), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.QUEEN), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.JACK), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_FOUROFAKIND)
            {
                // Four aces. The five of diamonds in slot 4 is the kicker and is faded after its
                // flip.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.ACE)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.CLUBS, eCardValue.ACE)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.ACE), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.ACE), false).play();
                GoTweenChain t_element = m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.FIVE), false);
                // The handler is attached before play so that the fade starts only after card 4
                // has finished flipping.
                t_element.setOnCompleteHandler(
                    (t_tween) => {
                        //Fade the card
                        m_cards[4].Fade(0.2f, 0.4f);
                    }
                    );
                t_element.play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_FULLHOUSE)
            {
                // Full house: three kings over two aces.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.KING)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.CLUBS, eCardValue.KING)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.KING), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.ACE), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.ACE), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_FOURDUCES)
            {
                // Four deuces: the four wild twos, with the five in slot 4 faded as the kicker.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.TWO_WILD)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.TWO_WILD)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.TWO_WILD), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.CLUBS, eCardValue.TWO_WILD), false).play();
                GoTweenChain t_element = m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.FIVE), false);
                t_element.setOnCompleteHandler(
                    (t_tween) => {
                        //Fade the card
                        m_cards[4].Fade(0.2f, 0.4f);
                    }
                    );
                t_element.play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_ROYALFLUSH)
            {
                // Natural royal flush, ten to ace in diamonds, with no wild cards.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.TEN)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.JACK)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.QUEEN), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.KING), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.ACE), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_WILDROYALFLUSH)
            {
                // Wild royal flush: wild twos in slots 1 and 3 stand in for the jack and king of
                // the ten-to-ace diamond run.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.TEN)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.TWO_WILD)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.QUEEN), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.TWO_WILD), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.ACE), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_STRAIGHT)
            {
                // Straight: the ace-low run of ace, 2, 3, 4 and 5 in mixed suits.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.ACE)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.TWO)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.CLUBS, eCardValue.THREE), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.FOUR), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.FIVE), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_STRAIGHTFLUSH)
            {
                // Straight flush: the same ace-low run, all in hearts.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.ACE)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.TWO)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.THREE), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.FOUR), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.FIVE), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_THREEOFAKIND)
            {
                // Three kings. The four in slot 3 and the five in slot 4 are both kickers, each
                // faded by its own completion handler.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.KING)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.KING)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.KING), false).play();
                GoTweenChain t_element = m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.FOUR), false);
                t_element.setOnCompleteHandler(
                    (t_tween) => {
                        //Fade the card
                        m_cards[3].Fade(0.2f, 0.4f);
                    }
                    );
                t_element.play();
                GoTweenChain t_element2 = m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.FIVE), false);
                t_element2.setOnCompleteHandler(
                    (t_tween) => {
                        //Fade the card
                        m_cards[4].Fade(0.2f, 0.4f);
                    }
                    );
                t_element2.play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_FIVEOFAKIND)
            {
                // Five of a kind: two kings plus three wild twos that make up the other three
                // kings.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.KING)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.KING)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.TWO_WILD), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.TWO_WILD), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.TWO_WILD), false).play();
            }
        }

        //our button click event function
        void buttonClick(int index)
        {
            // Clicking the row that is already chosen, or already queued behind a reset, does
            // nothing, so repeated taps never restart the animation.
            if(m_chosenIndex == index)
            {
                return;
            }

            // When a pick is already on screen, the hand is reset before the new sample appears.
            // For example, pick 3 shows at once. Pick 5 then restores button 3, sets the index to
            // 5 and starts a reset. Pick 7 during that reset restores button 5, sets the index to
            // 7 and returns. When the reset completes, displayResult(7) runs and row 5 is never
            // shown.
            if(m_chosenIndex >= 0)
            {
                //Let old choose button back to the origin
                payTableButtons[m_chosenIndex].SetBackToOriginal();
                // The index is stored before the reset check so that a click arriving mid-reset
                // becomes the row the pending handler shows.
                m_chosenIndex = index;
                // A reset already running will show the latest choice when it completes.
                if(m_resetting)
                {
                    return;
                }
                // The flag is set before the flow starts and cleared in its handler, so at most
                // one reset flow runs at a time.
                m_resetting = true;
                GoTweenFlow t_flow = resetHand();
                t_flow.setOnCompleteHandler(
                    (t_tween) =>
                    {
                        m_resetting = false;
                        // This reads m_chosenIndex when the flow completes, not when the click
                        // arrived, so the latest pick wins.
                        displayResult(m_chosenIndex);
                    }
                    );
                t_flow.play();
            }
            else
            {
                // No sample has been shown yet, so there is nothing to reset and the hand is shown
                // directly.
                displayResult(index);
            }
        }
    }
}
