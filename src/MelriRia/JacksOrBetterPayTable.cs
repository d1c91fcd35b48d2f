/*
 * Runs the Jacks or Better pay-table screen: nine buttons, one per paying hand, and five card
 * controllers that show a sample of the chosen hand. Awake fills m_data from the theme's pay data,
 * binds button i to row i with buttonClick as its click callback, and fades all child sprites and
 * text in from zero alpha. The first pick goes straight to displayResult. Each later pick restores
 * the previous button, runs resetHand to flip every card to a blank, and shows the newest pick
 * from that flow's completion handler. m_chosenIndex and m_resetting are shared between the click
 * handler and the completion callbacks, so clicks during a reset only change which row appears
 * next.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    //This class is responsible update the pay table for video poker JacksOrBetter by buttons click. It will show the correlating hand on the screen.
    public class JacksOrBetterPayTable :MonoBehaviour
    {
        #region constance
        /// <summary>
        /// Length of m_data and the number of buttons Awake binds, so payTableButtons needs at
        /// least nine entries.
        /// </summary>
        private const int PAY_TABLE_SIZE = 9;
        #endregion

        #region public variables
        /// <summary>
        /// Card controllers in hand order, addressed as 0 to 4 by resetHand and displayResult.
        /// </summary>
        public VideoPokerCardController[] m_cards;
        /// <summary>
        /// Button order must match the slot order in init, because button i reports i to
        /// buttonClick, which looks up m_data[i].
        /// </summary>
        public VideoPokerPayTableAttributeButtonController[] payTableButtons;
        #endregion

        #region private variables
        /// <summary>
        /// Pay rows in display order, from royal flush at 0 down to jacks or better at 8.
        /// </summary>
        private VideoPokerPayTableAttributeData[] m_data;
        /// <summary>
        /// Row being shown or queued to be shown, or -1 before the first pick. It is updated at
        /// click time, ahead of any reset finishing.
        /// </summary>
        private int m_chosenIndex;
        /// <summary>
        /// Set while a reset flow is running, so a second click cannot start another one.
        /// </summary>
        private bool m_resetting;
        private tk2dSprite[] sprites;
        #endregion

        // Use this for initialization
        void Awake()
        {
            // init has to come first because the loop below reads m_data.
            init();

            for (int index = 0; index < PAY_TABLE_SIZE; index++)
            {
                payTableButtons[index].init(index, m_data[index]);
                payTableButtons[index].registerToNotifyClick(buttonClick);
            }

            //Fade game objects and set animation.
            tk2dSprite[] tk2dSprites = GetComponentsInChildren<tk2dSprite>();

            // Alpha is forced to 0 and a fade tween is added, so every sprite starts hidden and
            // fades in. The colour channels are kept.
            foreach(tk2dSprite i in tk2dSprites)
            {
                i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
                Go.addTween(i.Fade(0.5f, 1));
            }

            // Text follows the same pattern, with 0.6 where the sprites use 0.5.
            TMPro.TextMeshPro[] tmpTextMesh = GetComponentsInChildren<TMPro.TextMeshPro>();

            foreach(TMPro.TextMeshPro i in tmpTextMesh)
            {
                i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
                Go.addTween(i.Fade(0.6f, 1));
            }
        }

        // Initialize all classes' members.
        private void init()
        {
            // Get all pay table data for video poker JacksOrBetter
            Dictionary<ePokerResult, VideoPokerPayTableAttributeData> t_payTableData = VideoPokerPayTableData.getPayTableData(eVideoPokerThemes.JACKS_OR_BETTER);

            //init chosen index, we are yet to choose one button
            m_chosenIndex = -1;

            //init pay table data.
            m_data = new VideoPokerPayTableAttributeData[PAY_TABLE_SIZE];
            // Any of these nine results missing from the Jacks or Better data makes the dictionary
            // indexer throw KeyNotFoundException.
            m_data[0] = t_payTableData[ePokerResult.POKER_RESULT_ROYALFLUSH];
            m_data[1] = t_payTableData[ePokerResult.POKER_RESULT_STRAIGHTFLUSH];
            m_data[2] = t_payTableData[ePokerResult.POKER_RESULT_FOUROFAKIND];
            m_data[3] = t_payTableData[ePokerResult.POKER_RESULT_FULLHOUSE];
            m_data[4] = t_payTableData[ePokerResult.POKER_RESULT_FLUSH];
            m_data[5] = t_payTableData[ePokerResult.POKER_RESULT_STRAIGHT];
            m_data[6] = t_payTableData[ePokerResult.POKER_RESULT_THREEOFAKIND];
            m_data[7] = t_payTableData[ePokerResult.POKER_RESULT_TWOPAIR];
            m_data[8] = t_payTableData[ePokerResult.POKER_RESULT_JACKORHIGHER];

        }

        //reset hand, in element we put back the original card, flip all card
        GoTweenFlow resetHand()
        {
            // Every flip starts at time 0 of one flow, so all five cards turn together. The flow
            // is returned without being played so that the caller can hook its completion first.
            GoTweenFlow t_tweenFlow = new GoTweenFlow();
            // NONE suit and NONE value is the blank card the hand goes back to. Cards 2 to 4 pass
            // false, matching displayResult's pattern.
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
            // Setting the index here is what records the first pick, since buttonClick passes it
            // straight through in that case. Each branch below plays five flips at once. Kicker
            // cards have a completion handler that fades them after they land, and a Result with
            // no branch changes nothing.
            m_chosenIndex = index;

            // Flush: five spades, ace high, none faded.
            if(m_data[index].Result == ePokerResult.POKER_RESULT_FLUSH)
            {
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.ACE)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.EIGHT)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.THREE), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.QUEEN), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.JACK), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_FOUROFAKIND)
            {
                // Four aces, with the five of diamonds in slot 4 faded as the kicker.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.ACE)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.CLUBS, eCardValue.ACE)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.ACE), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.ACE), false).play();
                // The handler is set before play so that the fade follows the finished flip of
                // card 4.
                GoTweenChain t_element = m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.FIVE), false);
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
                // Full house: three kings and two aces.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.KING)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.CLUBS, eCardValue.KING)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.KING), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.ACE), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.ACE), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_JACKORHIGHER)
            {
                // Jacks or better: a pair of jacks in slots 1 and 3. The seven, five and ten in
                // slots 0, 2 and 4 are kickers, and each gets its own fade handler.
                GoTweenChain t_element = m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.SEVEN));
                t_element.setOnCompleteHandler(
                        (t_tween) => {
                            //Fade the card
                            m_cards[0].Fade(0.2f, 0.4f);
                        }
                        );
                t_element.play();

                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.JACK)).play();

                GoTweenChain t_element2 = m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.FIVE), false);
                t_element2.setOnCompleteHandler(
                        (t_tween) => {
                            //Fade the card
                            m_cards[2].Fade(0.2f, 0.4f);
                        }
                        );
                t_element2.play();

                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.JACK), false).play();

                GoTweenChain t_element3 = m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.CLUBS, eCardValue.TEN), false);
                t_element3.setOnCompleteHandler(
                        (t_tween) => {
                            //Fade the card
                            m_cards[4].Fade(0.2f, 0.4f);
                        }
                        );
                t_element3.play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_ROYALFLUSH)
            {
                // Royal flush, ten to ace of diamonds.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.TEN)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.JACK)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.QUEEN), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.KING), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.ACE), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_STRAIGHT)
            {
                // Straight: ace, 2, 3, 4 and 5 in mixed suits, with the ace played low.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.ACE)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.TWO)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.CLUBS, eCardValue.THREE), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.FOUR), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.FIVE), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_STRAIGHTFLUSH)
            {
                // Straight flush: the same ace-low run in hearts.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.ACE)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.TWO)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.THREE), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.FOUR), false).play();
                m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.FIVE), false).play();
            }
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_THREEOFAKIND)
            {
                // Three kings. The four and the five in slots 3 and 4 are kickers, faded
                // separately.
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
            else if (m_data[index].Result == ePokerResult.POKER_RESULT_TWOPAIR)
            {
                // Two pair, kings and aces, with the five in slot 4 faded as the kicker.
                m_cards[0].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.KING)).play();
                m_cards[1].flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.KING)).play();
                m_cards[2].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.ACE), false).play();
                m_cards[3].flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.ACE), false).play();
                GoTweenChain t_element = m_cards[4].flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.FIVE), false);
                t_element.setOnCompleteHandler(
                    (t_tween) => {
                        //Fade the card
                        m_cards[4].Fade(0.2f, 0.4f);
                    }
                    );
                t_element.play();
            }
        }

        //our button click event function
        void buttonClick(int index)
        {
            // A click on the row already shown or queued returns at once, so the hand is not reset
            // to show the same sample again.
            if(m_chosenIndex == index)
            {
                return;
            }

            // A previous pick means cards are on screen and must flip back first. For example,
            // with row 2 shown, clicking 6 restores button 2, sets the index to 6 and starts the
            // reset. Clicking 8 mid-reset restores button 6 and sets 8. The completion handler
            // then shows row 8 only.
            if(m_chosenIndex >= 0)
            {
                //Let old choose button back to the origin
                payTableButtons[m_chosenIndex].SetBackToOriginal();
                // Written before the m_resetting check so that a click during a reset redirects
                // what the pending handler will display.
                m_chosenIndex = index;
                // A reset already running will show the latest choice when it completes.
                if(m_resetting)
                {
                    return;
                }
                // Raised before the flow is built and lowered only in its completion handler,
                // which keeps reset flows from overlapping.
                m_resetting = true;
                GoTweenFlow t_flow = resetHand();
                t_flow.setOnCompleteHandler(
                    (t_tween) =>
                    {
                        m_resetting = false;
                        // Uses the index current at completion, so only the last click made during
                        // the reset is shown.
                        displayResult(m_chosenIndex);
                    }
                    );
                t_flow.play();
            }
            else
            {
                // First pick: nothing has been displayed yet, so the reset step is skipped.
                displayResult(index);
            }
        }
    }
}
