/*
 * A tappable cat for the cat bonus: a click reports the cat once through onCatPress, and Display
 * then either hides its yarn and floats a "+amount" label or swaps in the plain cat sprite.
 * wasCatDisplayed acts as a lock, so a cat ignores clicks after it has been shown or disabled.
 */
using System;
using UnityEngine;

public class Cat : MonoBehaviour
{
    public Action<Cat> onCatPress;
    public tk2dUIItem catItem;
    public tk2dSprite catSprite;
    public GameObject yarn;
    public tk2dTextMesh scoreText;
    /// <summary>
    /// Set by Display and Disable and cleared by Enable; while it is true, HandleOnClick does
    /// nothing.
    /// </summary>
    private bool wasCatDisplayed;

    // Use this for initialization
    private void Start () 
    {
        scoreText.gameObject.SetActive(false);
        catItem.OnClick += HandleOnClick;
    }

    public void Disable()
    {
        wasCatDisplayed = true;
    }

    public void Enable()
    {
        wasCatDisplayed = false;
    }
    public void Display(bool win, int winAmount)
    {
        wasCatDisplayed = true;
        if (win)
        {
            yarn.gameObject.SetActive(false);
            ShowWin(winAmount);
        }
        else
        {
            catSprite.SetSprite("cat");
        }

    }

    private void ShowWin(int amount)
    {
        scoreText.gameObject.SetActive(true);
        scoreText.text = "+" + amount;
        GoTweenConfig goTweenConfig = new GoTweenConfig();
        goTweenConfig.setEaseType(GoEaseType.ExpoInOut);
        PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new Vector3(0, 100, 0),true,true);
        goTweenConfig.addTweenProperty(positionTweenProperty);
        goTweenConfig.setEaseType(GoEaseType.Linear);
        // Moves the label 100 units up from its local position over 2 seconds, then hides it
        // again.
        GoTween goTween = new GoTween(scoreText.transform,2, goTweenConfig,tween => { scoreText.gameObject.SetActive(false); } );
        Go.addTween(goTween);

    }

    private void HandleOnClick()
    {
        if (!wasCatDisplayed)
        {
            // Invoked without a null check, so a handler must be attached before the first click.
            onCatPress(this);
        }
    }
    
    // Update is called once per frame
    void Update ()
    {
		
    }
    
}
