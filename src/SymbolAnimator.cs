using UnityEngine;

//Class to handle all of the common behavior animations
public class SymbolAnimator : MonoBehaviour
{
    //Animation constants
    private const float SHAKE_MAGNITUDE_POS = 2f;
    private const float ROTATION_ANGLE = 360f;
    private const float ANIMATION_DURATION = 0.5f;

    //Sticky wild rotation animation
    public static void StickyWildEffect(GameObject sym)
    {
        //fix for heavy load - kill the floating animation, otherwise it will mess the sprite position
        Go.killAllTweensWithTarget(sym.transform);
        GoTweenConfig rotationConfig = new GoTweenConfig();
        rotationConfig.setEaseType(GoEaseType.BounceInOut);
        // Tweens the Euler angles to an absolute 360 on Y over 0.5s, giving one full turn when the
        // starting angle is 0.
        EulerAnglesTweenProperty rotationProperty = new EulerAnglesTweenProperty(new Vector3(0, ROTATION_ANGLE, 0), false, false);
        rotationConfig.addTweenProperty(rotationProperty);
        GoTween symRotation = new GoTween(sym.transform, (float) ANIMATION_DURATION, rotationConfig, (AbstractGoTween tween) => { });
        Go.addTween(symRotation);
    }

    //Sticky wild shake animation
    public static void StickyWildSpinEffect(GameObject sym)
    {
        //fix for heavy load - kill the floating animation, otherwise it will mess the sprite position
        Go.killAllTweensWithTarget(sym.transform);
        GoTweenConfig shakeConfig = new GoTweenConfig();
        shakeConfig.setEaseType(GoEaseType.BounceInOut);
        ShakeTweenProperty shakeProperty = new ShakeTweenProperty(new Vector3(SHAKE_MAGNITUDE_POS, SHAKE_MAGNITUDE_POS, 0), GoShakeType.Position, 1, false);
        shakeConfig.addTweenProperty(shakeProperty);
        GoTween symShaking = new GoTween(sym.transform, (float)ANIMATION_DURATION, shakeConfig, (AbstractGoTween tween) => { });
        Go.addTween(symShaking);
    }

    //Instantiate a new particle effect for sticky wild
    public static GameObject AddStickyWildLightEffect(GameObject sym, string resourceRequestTag)
    {
        GameObject effectPrefab = ResourceManager.sharedManager.LoadPrefab("StickyWildEffect", resourceRequestTag);
        GameObject effect = (GameObject)Instantiate(effectPrefab);
        effect.transform.parent = sym.transform;
        effect.transform.position = sym.transform.position;
        // Spawns a new instance on every call; the caller owns the returned effect and must
        // destroy it.
        return effect;
    }

    public static void StopEffects(GameObject sym)
    {
        Go.killAllTweensWithTarget(sym.transform);
    }
}
