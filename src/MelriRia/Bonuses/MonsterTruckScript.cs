/*
 * Animates the player's truck. While the round runs it alternates between two top sprites every
 * physics step; on game over it shows the bottom sprite. It tweens between the three lane anchors
 * with a tilt whose sign depends on the direction of travel. A single isAnimating flag is shared
 * by lane moves, the jump and the flip, and lane changes are dropped while it is set.
 * CarFlippedAnimation reports its end through a callback, which the bonus script uses to mark game
 * over.
 */
using UnityEngine;
using System;

namespace MelriRia.Bonuses
{
    public class MonsterTruckScript : MonoBehaviour
	{
        /// <summary>
        /// Ids of the two alternating top sprites, resolved by name in Start.
        /// </summary>
        private int[] m_BigCarSprites;
        private int m_BigCarBottomSprite;
        private int m_CurrentBigCarSprite;
        private tk2dSprite carSprite;
        private bool isAnimating;
        private MonsterTruckBonusScript m_MonsterTruckBonusScript;
        private eTrack m_CurrentTrack;
        private float m_RotateAngel;
        private Vector3 m_OriginalScale;
        private Vector3 m_NewScale;

        void Awake()
        {
            carSprite = GetComponent<tk2dSprite>();
        }

        // Use this for initialization
        void Start()
        {
            m_MonsterTruckBonusScript = MonsterTruckBonusScript.Instance();
            m_CurrentTrack = eTrack.MiddleTrack;
            m_BigCarSprites = new int[2];
            m_BigCarSprites[0] = GetComponent<tk2dSprite>().GetSpriteIdByName("big car top1");
            m_BigCarSprites[1] = GetComponent<tk2dSprite>().GetSpriteIdByName("big car top2");
            m_BigCarBottomSprite = GetComponent<tk2dSprite>().GetSpriteIdByName("big car bottom");
            // Starts at index 1, so the first running frame shows the second top sprite.
            m_CurrentBigCarSprite = 1;
            m_OriginalScale = new Vector3(1, 1, 1);
            m_NewScale = new Vector3(1.4f, 1.2f, 1);
        }

        /// <summary>
        /// The FixedUpdate method is called once at a regular time interval.
        /// </summary>
        void FixedUpdate()
        {
            if (m_MonsterTruckBonusScript.IsGameOver == false && m_MonsterTruckBonusScript.isGameStarted)
            {
                carSprite.SetSprite(m_BigCarSprites[m_CurrentBigCarSprite]);
                // With the two-entry array the index cycles 1, 0, 1, 0.
                m_CurrentBigCarSprite = (m_CurrentBigCarSprite + 1) % m_BigCarSprites.Length;
            }
            // Once IsGameOver is set, the alternation above stops and this branch reapplies the
            // bottom sprite every step.
            if (m_MonsterTruckBonusScript.IsGameOver == true)
            {
                carSprite.SetSprite(m_BigCarBottomSprite);
                m_CurrentBigCarSprite = m_BigCarBottomSprite;
            }
        }

        /// <summary>
        /// The move takes 0.4 seconds. In the first half, z rotation goes to the given angle
        /// absolutely; in the second half it turns back by that angle relatively, e.g. 0 to 45 and
        /// back to 0.
        /// </summary>
        private void tweenToPosition(Vector3 targetPosition, float angle)
        {
            if (!isAnimating)
            {
                float tweenDuration = 0.4f;
                isAnimating = true;
                GoTween moveTransition = GoKitTweenExtensions.positionTo(transform, tweenDuration, targetPosition, false);
                GoTween rotate1 = GoKitTweenExtensions.localEulerAnglesTo(transform, tweenDuration / 2, new Vector3(0, 0, angle), false);
                GoTween rotate2 = GoKitTweenExtensions.localEulerAnglesTo(transform, tweenDuration / 2, new Vector3(0, 0, -angle), true);

                GoTweenFlow flow = new GoTweenFlow();
                flow.insert(0, moveTransition);
                flow.insert(0, rotate1);
                flow.insert(tweenDuration / 2, rotate2);
                // Completion clears the shared flag and the stored angle.
                flow.setOnCompleteHandler(tween => { isAnimating = false; m_RotateAngel = 0; });

                flow.play();
            }
        }

        /// <summary>
        /// Sets the shared flag without checking it, so a jump starts even during a lane move.
        /// Scale goes to 1.4 by 1.2 over 0.5 seconds and back to 1 over the next 0.5.
        /// </summary>
        public void TruckJump()
        {
            float tweenDuration = 0.5f;
            isAnimating = true;
            
            GoTween tween1 = GoKitTweenExtensions.scaleTo(transform, tweenDuration, m_NewScale, false);
            GoTween tween2 = GoKitTweenExtensions.scaleTo(transform, tweenDuration, m_OriginalScale, false);
                        
            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(0, tween1);
            flow.insert(tweenDuration, tween2);
            
            flow.setOnCompleteHandler(tween => { isAnimating = false; });
            flow.play();
        }

        public void MoveTruckToTrack(eTrack i_Track)
        {
            if (!isAnimating)
            {
                // Tilt rule: going left from middle or right is 45, going right from left or
                // middle is -45, going to middle is -45 from the left and 45 from the right, and
                // staying put is 0. A jump straight from left to right still uses only -45.
                switch (i_Track)
                {
                    case eTrack.LeftMostTrack:
                        if (m_CurrentTrack == eTrack.LeftMostTrack)
                        {
                            m_RotateAngel = 0;
                        }
                        else
                        {
                            m_RotateAngel = 45;
                        }
                        m_CurrentTrack = eTrack.LeftMostTrack;
                        tweenToPosition(m_MonsterTruckBonusScript.LeftMostTruckPos.position, m_RotateAngel);
                        break;
                    case eTrack.MiddleTrack:
                        if (m_CurrentTrack == eTrack.LeftMostTrack)
                        {
                            m_RotateAngel = -45;
                        }
                        else if(m_CurrentTrack == eTrack.RightTrack)
                        {
                            m_RotateAngel = 45;
                        }
                        else
                        {
                            m_RotateAngel = 0;
                        }
                        m_CurrentTrack = eTrack.MiddleTrack;
                        tweenToPosition(m_MonsterTruckBonusScript.MiddleTruckPos.position, m_RotateAngel);
                        break;
                    case eTrack.RightTrack:
                        if (m_CurrentTrack == eTrack.RightTrack)
                        {
                            m_RotateAngel = 0;
                        }
                        else
                        {
                            m_RotateAngel = -45;
                        }
                        m_CurrentTrack = eTrack.RightTrack;
                        tweenToPosition(m_MonsterTruckBonusScript.RightMostTruckPos.position, m_RotateAngel);
                        break;
                }
            }
        }

        /// <summary>
        /// Shake and random tilt both start at 0.5 seconds. The tilt turns relatively by a whole
        /// number of degrees from -50 to 49 over 0.75 seconds, and the shake lasts 1.5 seconds, so
        /// the callback fires about 2 seconds after the call.
        /// </summary>
        public void CarFlippedAnimation(Action onAnimationEnd)
        {
            float tweenDuration = 1.5f;
            // The flag is not cleared on completion, so no lane move is accepted after a flip.
            isAnimating = true;
            GoTween tween1 = GoKitTweenExtensions.shake(transform, tweenDuration, new Vector3(50, 1, 0), GoShakeType.Position, 1, false);
            
			GoTween tween2 = GoKitTweenExtensions.localEulerAnglesTo(transform, tweenDuration/2, new Vector3(0, 0, UnityEngine.Random.Range(-50, 50)), true);
            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(0.5f, tween1);
            flow.insert(0.5f, tween2);
            flow.setOnCompleteHandler(tween => 
            {
                // The bottom sprite is applied before the callback, so the final pose is in place
                // when game over is marked.
                carSprite.SetSprite(m_BigCarBottomSprite);
                m_CurrentBigCarSprite = m_BigCarBottomSprite;
                onAnimationEnd();
            });
            flow.play();
        }
    }
}
