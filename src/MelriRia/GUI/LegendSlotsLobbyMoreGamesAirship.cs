/*
 * Flies an airship sprite back and forth across the lobby background while it rocks. Start
 * computes two x positions one sprite width beyond 0 and 1024, begins the rocking tween and parks
 * the ship at the right position. After a 10 second delay it starts the first right-to-left
 * flight. Each flight and each rocking swing restarts itself in the opposite direction from its
 * tween's completion callback, so both loops keep running with nothing in the class stopping them.
 */
using System.Collections;

using UnityEngine;

namespace MelriRia.GUI
{
    /// <summary>
    /// This class controls the animation of the Airship occassionaly flying pass in the background of the Lobby
    /// </summary>
    public class LegendSlotsLobbyMoreGamesAirship : MonoBehaviour
    {
        public GameObject _leftParticlesGroup;
        public GameObject _rightParticlesGroup;
        
        private enum MotionDirection
        {
            LeftToRight,
            RightToLeft
        };

        private enum RotationDirection
        {
            CW,
            CCW
        };

        private Vector3 _rightPosition;
        private Vector3 _leftPosition;

        private tk2dSprite _sprite;
        
        private void Start()
        {
            _sprite = GetComponent<tk2dSprite>();

            StartRotateTween(RotationDirection.CW);

            _rightPosition = transform.position;
            // The right position is x = 1024 plus the renderer width and the left is minus that
            // width, keeping the current y and z; e.g. a width of 200 gives 1224 and -200.
            _rightPosition.x = 1024 + GetComponent<Renderer>().bounds.size.x;
            _leftPosition = transform.position;
            _leftPosition.x = -GetComponent<Renderer>().bounds.size.x;

            // The ship waits here during the 10 second delay; MoveInDirection sets the start
            // position again anyway.
            transform.position = _rightPosition;

            StartCoroutine(AirshipFlightCoroutine());
        }

        private void Update()
        {
        }

        /// <summary>
        /// Starts the rocking animation of the airship when it's flying accross the sky
        /// </summary>
        private void StartRotateTween(RotationDirection direction)
        {
            // Each swing tweens the z rotation to +5 or -5 degrees over 5 seconds with sine
            // easing, then the callback swings the other way.
            float rotationDegrees = direction == RotationDirection.CW ? 5f : -5f;

            GoTweenConfig tweenConfig = new GoTweenConfig();
            RotationTweenProperty tweenProperty = new RotationTweenProperty(new Vector3(0f, 0f, rotationDegrees), false, true);
            tweenConfig.addTweenProperty(tweenProperty);
            tweenConfig.setEaseType(GoEaseType.SineInOut);

            GoTween swipeTween = new GoTween(transform, 5f, tweenConfig, (AbstractGoTween t) => {

                RotationDirection nextDirection = direction == RotationDirection.CCW ? RotationDirection.CW : RotationDirection.CCW;
                StartRotateTween(nextDirection);
            });

            Go.addTween(swipeTween);
        }

        private IEnumerator AirshipFlightCoroutine()
        {
            yield return new WaitForSeconds(10);

            // Every later flight reuses this 30 second duration, which is passed on through the
            // completion callback.
            MoveInDirection(MotionDirection.RightToLeft, 30);
        }

        private void Move(MotionDirection direction, float duration)
        {
            MotionDirection nextDirection = (direction == MotionDirection.LeftToRight ? MotionDirection.RightToLeft : MotionDirection.LeftToRight);

            MoveInDirection(nextDirection, duration);
        }
        
        private void MoveInDirection(MotionDirection direction, float duration)
        {
            Vector3 destination;

            // Left-to-right starts from the left position, uses the right-facing sprite and shows
            // only the right particle group; right-to-left mirrors this.
            if (direction == MotionDirection.LeftToRight)
            {
                transform.position = _leftPosition;
                destination = _rightPosition;

                _sprite.SetSprite("airship_right");
                _leftParticlesGroup.SetActive(false);
                _rightParticlesGroup.SetActive(true);
            }
            else
            {
                transform.position = _rightPosition;
                destination = _leftPosition;

                _sprite.SetSprite("airship_left");
                _leftParticlesGroup.SetActive(true);
                _rightParticlesGroup.SetActive(false);
            }

            GoTweenConfig tweenConfig = new GoTweenConfig();
            PositionTweenProperty tweenProperty = new PositionTweenProperty(destination, false, false);
            tweenConfig.addTweenProperty(tweenProperty);
            // Linear easing gives a constant speed; completing the move starts the opposite flight
            // from the far side with the same duration.
            tweenConfig.setEaseType(GoEaseType.Linear);

            GoTween tween = new GoTween(transform, duration, tweenConfig, (AbstractGoTween t) => {

                MotionDirection nextDirection = direction == MotionDirection.LeftToRight ? MotionDirection.RightToLeft : MotionDirection.LeftToRight;
                MoveInDirection(nextDirection, duration);
            });

            Go.addTween(tween);
        }
    }
}
