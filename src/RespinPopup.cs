/*
 * Flashes a background sprite and the spins-left number. Each run coroutine resets the text shine
 * and picks the first-spin, respins-left or last-spin sprite, then yields through fadeIn,
 * shineNumber and fadeOut in that order. The last-spin run hides the number. The shine and fades
 * are tweens that address setLightAngle, setLightPower and color by property name, so those names
 * must stay as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Collections;

public class RespinPopup : MonoBehaviour
{
    private const string LIGHTANGLE = "_LightAngle";
    private const string POWER = "_SpecularPower";

    public Sprite firstSpinSprite;
    public Sprite lastSpinSprite;
    public Sprite respinsLeftSprite;
    public GameObject background;
    public GameObject spinsObject;
    public float firstPopUpShineTime = 2;
    public float firstPopUpFadeIn = 0.2f;

    /// <summary>
    /// resetShine restores these before every run, so each popup starts from the same highlight.
    /// </summary>
    private float originalShineAngle = 4.5f;
    private float originalShinePower = 2.25f;
    private SpriteRenderer backgroundSpriteRenderer;
    private TextMeshPro spinsLeftTextMesh;
    private int numberOfSpinsLeftForRespin;

    void Awake()
    {
        backgroundSpriteRenderer = background.GetComponent<SpriteRenderer>();
        spinsLeftTextMesh = spinsObject.GetComponent<TextMeshPro>();
        // Goes through the setter, so the text reads 0 until a count is set.
        this.numOfSpinsLeft = 0;
    }

    /// <summary>
    /// Reads and writes the _LightAngle float on the text's font material; shineNumber tweens it by
    /// name.
    /// </summary>
    public float setLightAngle
    {
        get
        {
            return spinsLeftTextMesh.fontMaterial.GetFloat(LIGHTANGLE);
        }
        set
        {
            spinsLeftTextMesh.fontMaterial.SetFloat(LIGHTANGLE, value);
        }
    }

    public float setLightPower
    {
        get
        {
            return spinsLeftTextMesh.fontMaterial.GetFloat(POWER);
        }
        set
        {
            spinsLeftTextMesh.fontMaterial.SetFloat(POWER,value);
        }
    }

    public int numOfSpinsLeft
    {
        get
        {
            return numberOfSpinsLeftForRespin;
        }
        set
        {
            // Setting the count rewrites the text at once; the run methods also write it again
            // before fading in.
            numberOfSpinsLeftForRespin = value;
            this.spinsLeftTextMesh.text = numberOfSpinsLeftForRespin.ToString();
        }
    }

    public IEnumerator runSpinsLeftAnimation()
    {
        resetShine();
        this.backgroundSpriteRenderer.sprite = respinsLeftSprite;
        this.spinsLeftTextMesh.text = numOfSpinsLeft.ToString();
        // 0.2 s in fadeIn, 1.0 s in shineNumber and 0.5 s in fadeOut make 1.7 s before this
        // returns. The 0.3 s fade-out keeps running after that.
        yield return StartCoroutine(fadeIn(0.2f));
        yield return StartCoroutine(shineNumber(1.0f));
        yield return StartCoroutine(fadeOut());
    }

    public IEnumerator runFirstSpinAnimation()
    {
        spinsLeftTextMesh.gameObject.SetActive(true);
        resetShine();
        this.backgroundSpriteRenderer.sprite = firstSpinSprite;
        this.spinsLeftTextMesh.text = numOfSpinsLeft.ToString();
        // Inspector-tunable timings: the defaults give 0.2 + 2 + 0.5 = 2.7 s.
        yield return StartCoroutine(fadeIn(this.firstPopUpFadeIn));
        yield return StartCoroutine(shineNumber(this.firstPopUpShineTime));
        yield return StartCoroutine(fadeOut());

    }

    public IEnumerator runLastSpinAnimation()
    {
        // The last-spin sprite is shown without a number; runFirstSpinAnimation turns the text
        // back on.
        spinsLeftTextMesh.gameObject.SetActive(false);
        resetShine();
        this.backgroundSpriteRenderer.sprite = lastSpinSprite;
        yield return StartCoroutine(fadeIn(0.2f));
        yield return StartCoroutine(shineNumber(1.0f));
        yield return StartCoroutine(fadeOut());

    }

    private IEnumerator fadeIn(float timeToWait)
    {
        GoTweenConfig backgroundConfig = new GoTweenConfig();
        ColorTweenProperty backgroundTweenProp = new ColorTweenProperty("color", new Color(1, 1, 1, 1), false);
        backgroundConfig.addTweenProperty(backgroundTweenProp);
        // The background and text reach full opacity over 0.3 s, while the popup scales to 0.9 in
        // 0.3 s and then settles at 0.6 in 0.075 s.
        GoTween backgroundTween = new GoTween(this.backgroundSpriteRenderer, 0.3f, backgroundConfig, (AbstractGoTween tweenRef) =>
        {
        });

        GoTweenConfig textConfig = new GoTweenConfig();
        ColorTweenProperty textTweenProp = new ColorTweenProperty("color", new Color(1, 1, 1, 1), false);
        textConfig.addTweenProperty(textTweenProp);
        GoTween textTween = new GoTween(this.spinsLeftTextMesh, 0.3f, textConfig, (AbstractGoTween tweenRef) =>
        {
        });

        GoTween scaleUpTween = this.transform.scaleTo(0.3f, new Vector3(0.9f, 0.9f, 1), false);
        GoTween scaleDownTween = this.transform.scaleTo(0.075f, new Vector3(0.6f, 0.6f, 1), false);

        GoTweenChain chain = new GoTweenChain();
        chain.append(scaleUpTween);
        chain.append(scaleDownTween);
        chain.play();

        Go.addTween(backgroundTween);
        Go.addTween(textTween);

        // The wait only decides when the caller resumes. With 0.2 s it moves on before the 0.3 s
        // fades finish, and the tweens keep running.
        yield return new WaitForSeconds(timeToWait);
    }

    private IEnumerator fadeOut()
    {
        // Holds the popup for 0.5 s, then starts 0.3 s fades to alpha 0 and returns without
        // waiting for them.
        yield return new WaitForSeconds(0.5f);

        GoTweenConfig backgroundConfigBack = new GoTweenConfig();
        ColorTweenProperty backgroundTweenPropBack = new ColorTweenProperty("color", new Color(1, 1, 1, 0), false);
        backgroundConfigBack.addTweenProperty(backgroundTweenPropBack);
        GoTween backgroundTweenBack = new GoTween(this.backgroundSpriteRenderer, 0.3f, backgroundConfigBack, (AbstractGoTween tweenRef) =>
        {
        });

        GoTweenConfig textConfigBack = new GoTweenConfig();
        ColorTweenProperty textTweenPropBack = new ColorTweenProperty("color", new Color(1, 1, 1, 0), false);
        textConfigBack.addTweenProperty(textTweenPropBack);
        GoTween textTweenBack = new GoTween(this.spinsLeftTextMesh, 0.3f, textConfigBack, (AbstractGoTween tweenRef) =>
        {
        });

        Go.addTween(backgroundTweenBack);
        Go.addTween(textTweenBack);

    }

    private IEnumerator shineNumber(float timeToWait)
    {
        GoTweenConfig config = new GoTweenConfig();
        // The angle tweens to the value held in originalShinePower over 0.75 s. Alongside it, a
        // power chain rises to 4.0 in 0.375 s and falls to 2.5 in 0.375 s.
        FloatTweenProperty tweenProp = new FloatTweenProperty("setLightAngle", originalShinePower, false);
        config.addTweenProperty(tweenProp);
        GoTween tween = new GoTween(this, 0.75f, config, (AbstractGoTween tweenRef) =>
        {
        });

        GoTweenConfig configForPowerUp = new GoTweenConfig();
        FloatTweenProperty tweenPropForPowerUp = new FloatTweenProperty("setLightPower", 4.0f, false);
        configForPowerUp.addTweenProperty(tweenPropForPowerUp);
        GoTween tweenPowerUp = new GoTween(this, 0.375f, configForPowerUp, (AbstractGoTween tweenRef) =>
        {
        });

        GoTweenConfig configForPowerDown = new GoTweenConfig();
        FloatTweenProperty tweenPropForPowerDown = new FloatTweenProperty("setLightPower", 2.5f, false);
        configForPowerDown.addTweenProperty(tweenPropForPowerDown);
        GoTween tweenPowerDown = new GoTween(this, 0.375f, configForPowerDown, (AbstractGoTween tweenRef) =>
        {
        });

        GoTweenChain chain = new GoTweenChain();
        chain.append(tweenPowerUp);
        chain.append(tweenPowerDown);
        chain.play();

        Go.addTween(tween);
        // This wait, not the tweens, sets how long the step lasts: 1 s for the usual runs and
        // firstPopUpShineTime for the first.
        yield return new WaitForSeconds(timeToWait);
    }

    private void resetShine()
    {
        this.setLightAngle = originalShineAngle;
        this.setLightPower = originalShinePower;
    }
}
