/*
 * Shows a score number that rises 150 units and fades to transparent, then destroys its own
 * object. Start launches both tweens together, and SetScore fills in the text. The fade lasts 1.5
 * seconds and the rise lasts 2, so the text is already invisible for the last half second before
 * the rise's completion callback destroys the object.
 */
using UnityEngine;

public class CoinScoreTextScript : MonoBehaviour
{
    tk2dTextMesh _textMesh;

    void Awake()
    {
        // SetScore writes through this cached mesh, so it relies on Awake having run first.
        this._textMesh = GetComponent<tk2dTextMesh>();
    }

    void Start()
    {
        FlyUpTween();
        FadeOutTween();
    }


	void FlyUpTween()
	{
		GoTweenConfig tweenConfig = new GoTweenConfig();
		tweenConfig.setEaseType(GoEaseType.ExpoInOut);
		tweenConfig.delay = 0;
		PositionTweenProperty property = new PositionTweenProperty(new Vector3(0, 150, 0), true, true);
		tweenConfig.addTweenProperty(property);
		tweenConfig.setEaseType(GoEaseType.SineIn);
		GoTween tween = new GoTween (this.gameObject.transform, 2,
			tweenConfig, (completedTween) => {
				Destroy(this.gameObject);
			});

		Go.addTween(tween);
	}

    void FadeOutTween()
    {
        GoTweenConfig tweenConfig = new GoTweenConfig();
        tweenConfig.setEaseType(GoEaseType.ExpoInOut);
        tweenConfig.delay = 0;
        ColorTweenProperty property = new ColorTweenProperty("color", new Color(1, 1, 1, 0), false);
        tweenConfig.addTweenProperty(property);
        tweenConfig.setEaseType(GoEaseType.SineIn);
        GoTween tween = new GoTween(_textMesh, 1.5f,
            tweenConfig, completedTween => {
            });

		Go.addTween (tween);
	}

    void Update()
    {

    }

    public void SetScore(int score)
    {
        _textMesh.text = score.ToString();
    }
}
