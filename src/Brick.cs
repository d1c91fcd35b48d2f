/*
 * Selectable tile. A tk2d UI click is forwarded to onBrickSelect only while isEnabled is true.
 * Display then reveals the won amount: it either hides the sprite or fades it out over three
 * seconds, and it can also float the score text up and fade it. ShowEnabled switches between the
 * base sprite name and its "-active" variant. Disappear hides the tile and can reveal catObject.
 */
using System;
using UnityEngine;

public class Brick : MonoBehaviour
{
    public GameObject brickSprite;

    private string startingName;
    private tk2dUIItem button;
    private tk2dTextMesh scoreText;

    public Action<Brick> onBrickSelect;

    public bool isEnabled;
    public bool removeSpriteOnSelection;
    public bool scoreShouldFloatUp;
    public GameObject catObject;

    private void Awake()
    {
        // Find item.
        tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite>();
        // Captured in Awake, before any ShowEnabled call changes the sprite, so the base name
        // without the "-active" suffix can be restored later.
        startingName = sprite.CurrentSprite.name;

        // Find button.
        button = GetComponent<tk2dUIItem>();
        button.OnClick += HandleOnClick;

        scoreText = GetComponentInChildren<tk2dTextMesh>();
    }

    // Use this for initialization
    void Start()
    {
        scoreText.gameObject.SetActive(false);
    }

    public void Enable()
    {
        isEnabled = true;
    }

    public void Disable()
    {
        isEnabled = false;
    }

    private void HandleOnClick()
    {
        if (isEnabled)
        {
            // onBrickSelect must be assigned before an enabled brick is clicked.
            onBrickSelect(this);
        }
    }

    public void Display(int win, bool end)
    {
        if (removeSpriteOnSelection)
        {
            brickSprite.SetActive(false);
        }
        else
        {
            tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite>();

            // Fade the sprite out.
            GoTweenConfig config = new GoTweenConfig();
            // Relative colour tween whose alpha change is minus the current alpha, so the alpha
            // ends at zero. For example, alpha 1 is tweened by -1 to reach 0.
            ColorTweenProperty prop = new ColorTweenProperty("color", new Color(0f, 0f, 0f, -sprite.color.a), true);

            config.addTweenProperty(prop);
            GoTween t = new GoTween(sprite, 3f, config);
            Go.addTween(t);
        }

        scoreText.text = win.ToString();
        scoreText.gameObject.SetActive(true);

        if (scoreShouldFloatUp)
        {
            GoTweenConfig config = new GoTweenConfig();
            // Relative move of 250 units upward over three seconds, running in parallel with the
            // text fade below.
            PositionTweenProperty prop = new PositionTweenProperty(new Vector3(0.0f, 250.0f, 0.0f), true, true);

            config.addTweenProperty(prop);
            GoTween t = new GoTween(scoreText.transform, 3f, config);
            Go.addTween(t);

            GoTweenConfig config2 = new GoTweenConfig();
            ColorTweenProperty prop2 = new ColorTweenProperty("color", new Color(0f, 0f, 0f, -scoreText.color.a), true);

            config2.addTweenProperty(prop2);
            GoTween t2 = new GoTween(scoreText, 3f, config2);
            Go.addTween(t2);
        }
    }

    public void Disappear(bool hasCatEnding)
    {
        brickSprite.SetActive(false);

        if (hasCatEnding && catObject != null)
        {
            catObject.SetActive(true);
        }
    }

    public void ShowEnabled(bool isEnabled)
    {
        tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite>();

        if (isEnabled)
        {
            sprite.SetSprite(startingName + "-active");
        }
        else
        {
            sprite.SetSprite(startingName);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
