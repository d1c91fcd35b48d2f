using System.Collections;
using UnityEngine;

/// <summary>
/// A symbol effect: the needle scales in, spins, the window pulses, and then the needle or
/// objectToShoot flies off in the direction set by setSpinAngle.
/// </summary>
public class CompassSymbolAnimationScript : MonoBehaviour {
    //The needle GameObject that spins and shoot torwards the background
    public GameObject needle;
    //The object we should shoot
    public GameObject objectToShoot;

    public string BACK_ANIMATION_CLIP_NAME = "back";
    public string FRONT_ANIMATION_CLIP_NAME = "front";

    //The background window animator to play the "back" and "front" animations
    public tk2dSpriteAnimator backgroundAnimator;
    //The foreground window animator to play the "back" and "front" animations
    public tk2dSpriteAnimator foregroundAnimator;

    //The distance the shot object travels
    public float MOVEMENT_RANGE = 2000f;
    //The divisor of the movement range for the short back movement before the shot
    public float BACK_MOVEMENT_VALUE = 150f;
    //Animation pulse time in seconds, the time to wait between animation change for the window
    public float ANIMATION_PULSE_TIME = 0.5f;
    //The angle the needle does
    public float SPIN_ANGLE = 720f;
    //The duration for the needle to shoot
    public float SHOOT_ANIMATION_DURATION = 1f;
    //A bool that says if the needle should bounce off from the wall
    public bool needleHasBounceOff;
    //A bool that says if the neddle needs to scale in at the start of the animation
    public bool needleShouldScaleIn = true;
    //A bool that says if needle should be rested to it's original position after hit
    public bool resetNeedlePosition;
    public ParticleSystem goldenStarsParticles;
    //The needle stop angle
    private int needleAngle;

    /// <summary>
    /// Call setSpinAngle before this coroutine, because both the spin target and the shoot
    /// direction read needleAngle.
    /// </summary>
    public IEnumerator startSymbolAnimation()
    {
        goldenStarsParticles.Play();
        startNeedleAnimation();
        yield return new WaitForSeconds(0.1f);
        startNeedSpinAnimation();
        startBackgroundAnimation(FRONT_ANIMATION_CLIP_NAME);
        // Two pulse cycles of 2 × ANIMATION_PULSE_TIME each. With 0.5 s that is 2 s, which lines
        // up with the 2 s spin tween started just before.
        for (int i = 0; i < 2; i++)
        {
            startForegroundPulseAnimation(FRONT_ANIMATION_CLIP_NAME);
            yield return new WaitForSeconds(ANIMATION_PULSE_TIME);
            startForegroundPulseAnimation(BACK_ANIMATION_CLIP_NAME);
            // The background only switches to "back" in the last half-cycle, right before the
            // shot.
            if(i == 1)
            {
                startBackgroundAnimation(BACK_ANIMATION_CLIP_NAME);
            }
            yield return new WaitForSeconds(ANIMATION_PULSE_TIME);
        }
        startNeedleShootAnimation();
    }

    /// <summary>
    /// This function scales in the needle object if needed
    /// </summary>
    private void startNeedleAnimation()
    {
        if (needleShouldScaleIn)
        {
            var goScale = needle.transform.scaleTo(0.1f, Vector3.one, false);
            Go.addTween(goScale);
        }
    }

    /// <summary>
    /// This function plays the background animation
    /// </summary>
    /// <param name="clipName"></param>
    private void startBackgroundAnimation(string clipName)
    {
        if (backgroundAnimator != null)
        {
            backgroundAnimator.Play(backgroundAnimator.GetClipByName(clipName));
        }
    }

    /// <summary>
    /// This function plays the foreground animation
    /// </summary>
    /// <param name="clipName"></param>
    private void startForegroundPulseAnimation(string clipName)
    {
        if (foregroundAnimator != null)
        {
            foregroundAnimator.Play(foregroundAnimator.GetClipByName(clipName));
        }
    }

    /// <summary>
    /// This function starts the needle spin animation to prepare for the shoot animation
    /// </summary>
    private void startNeedSpinAnimation()
    {
        //Rotation animation for the needle
        //We move the spin angle to the negative values to make it spin 720 degrees and then get to the needle angle position
        var goRotation = needle.transform.localRotationTo(2f, new Vector3(0f, 0f, -SPIN_ANGLE - needleAngle), true);
        goRotation.easeType = GoEaseType.CubicInOut;
        Go.addTween(goRotation);

    }

    /// <summary>
    /// This function starts the shoot animations acording to the needle angle and it's position
    /// </summary>
    private void startNeedleShootAnimation()
    {
        //Fall back to the needle when no object to shoot is set
        if (objectToShoot == null)
        {
            objectToShoot = needle;
        }

        //local values to specify the destination to shot
        var x = 0f;
        var y = 0f;

        //switch case to check the needle angle
        switch (needleAngle)
        {
            case 0:
                x = 0;
                y = MOVEMENT_RANGE;
                break;
            case 45:
                x = MOVEMENT_RANGE;
                y = MOVEMENT_RANGE;
                break;
            case 90:
                x = MOVEMENT_RANGE;
                y = 0;
                break;
            case 135:
                x = MOVEMENT_RANGE;
                y = -MOVEMENT_RANGE;
                break;
            case 180:
                x = 0;
                y = -MOVEMENT_RANGE;
                break;
            case 225:
                x = -MOVEMENT_RANGE;
                y = -MOVEMENT_RANGE;
                break;
            case 270:
                x = -MOVEMENT_RANGE;
                y = 0f;
                break;
            case 315:
                x = -MOVEMENT_RANGE;
                y = MOVEMENT_RANGE;
                break;
        }

        GoTweenChain chain = new GoTweenChain();
        goldenStarsParticles.Stop();

        //A back animation for the needle to go backwards a little bit and then shoot
        var goBack = needle.transform.positionTo(0.3f, new Vector3(-x / BACK_MOVEMENT_VALUE, -y / BACK_MOVEMENT_VALUE, 0), true);
        goBack.easeType = GoEaseType.ExpoOut;

        //The shoot tween for the needle
        var go = objectToShoot.transform.positionTo(SHOOT_ANIMATION_DURATION, new Vector3(x, y, 0), true);
        // Order of the chain: wind-up, then the optional rebound, then the shot, then the optional
        // reset of the rotation.
        chain.append(goBack);

        //If the needle has to bounce off from the wall
        if (needleHasBounceOff)
        {
            // The rebound undoes the wind-up, taking the needle back to where it started before
            // the shot.
            var goReverse = needle.transform.positionTo(0.1f, new Vector3(x / BACK_MOVEMENT_VALUE, y / BACK_MOVEMENT_VALUE, 0), true);
            goReverse.easeType = GoEaseType.ExpoOut;
            chain.append(goReverse);
        }

        chain.append(go);

        if (resetNeedlePosition)
        {
            // This runs after the shot, and objectToShoot is destroyed when the shot completes. If
            // objectToShoot is the needle, this tween targets a destroyed transform.
            var goRotation = needle.transform.localRotationTo(1f, new Vector3(0f, 0f, 0f), false);
            chain.append(goRotation);
        }

        //Adding callback handler once the needle has landed to destroy it
        //We are using the method to callback with the object itself because we might wanna destroy only the needle and not the object we are moving
        go.setOnCompleteHandler((tween) =>
        {
            Destroy(objectToShoot.gameObject);
        });

        chain.play();
    }

    /// <summary>
    /// This function sets the angle that the needle should stop at
    /// </summary>
    /// <param name="degree"></param>
    public void setSpinAngle(int degree)
    {
        needleAngle = degree;
    }

}
