/*
 * Shows an ad image as a sprite that slides in from the right edge of the main camera's view and
 * slides back out again. loadAd builds the sprite and sizes its collider from the texture. It then
 * parks the object just past the right edge at mid-height, caches that edge and the sprite bounds,
 * and hooks the click handler. ShowSlider and hideSlider tween only the x position between the
 * parked and visible spots, using the cached values, so loadAd must run first. A click opens the
 * ad's URL, hides the slider and then runs the caller's callback.
 */
using UnityEngine;

public class AdSlider : MonoBehaviour {

    public tk2dUIItem btn_icon;
    public GameObject s_icon;
    public GameObject o_particle;
    /// <summary>
    /// Starts true to match the off-screen spot loadAd parks the object at; ShowSlider and
    /// hideSlider act only when this flag differs, so repeated calls do nothing.
    /// </summary>
    private bool isHidden = true;
    
    private Bounds o_BGBounds;
    private Vector3 o_rightEdgeOfView;
    private AdData adData;
    private System.Action onClicked;
    
	// Use this for initialization
	private void Start () 
    {
	    
	}
    
    public void loadAd(Texture2D texture, AdData adData, System.Action onImageClicked)
    {   
        // Loading a second ad replaces the earlier click callback.
        onClicked = onImageClicked;
        
        BoxCollider bc = s_icon.GetComponent<BoxCollider>();
        // The sprite below is made at 1 pixel per unit, so a 200x100 texture gives a 200x100
        // collider that matches the sprite's size.
        bc.size = new Vector2(texture.width, texture.height);
        
        SpriteRenderer bg = s_icon.GetComponent<SpriteRenderer>();
        
        bg.sprite = Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), new Vector2(0.5f,0.5f), 1);
        this.adData = adData;
        
        o_rightEdgeOfView = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, 0));
        o_BGBounds = bg.bounds;
        
        // Adding half the sprite width to the view's right edge puts the sprite's left edge
        // exactly on that edge, so it starts fully off-screen.
        transform.position = new Vector3(o_rightEdgeOfView.x + o_BGBounds.extents.x, Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f, 0)).y, transform.position.z);
        
        // Removing before adding keeps one subscription, so loading several ads does not open the
        // URL several times per click.
        btn_icon.OnClick -= onIconPressed;
        btn_icon.OnClick += onIconPressed;
    }
    
    void onIconPressed()
    {
        Application.OpenURL(adData.AdURL);           
        
        hideSlider(1);
        
        if (onClicked != null)
        {
            onClicked();
        }
    }
    
    public void hideSlider(float duration)
    {
        if (!isHidden) 
        {
            isHidden = true;
            
            Vector3 newPosition = new Vector3(o_rightEdgeOfView.x + o_BGBounds.extents.x, gameObject.transform.position.y, gameObject.transform.position.z);
            GoTweenConfig moveConfig = new GoTweenConfig();
            PositionTweenProperty posTweenProps = new PositionTweenProperty(newPosition, false);
            moveConfig.addTweenProperty(posTweenProps);
            moveConfig.setEaseType(GoEaseType.ExpoOut);
            // The completion checks isHidden again, so a ShowSlider started during this tween
            // keeps the button active.
            GoTween trayTween = new GoTween(transform, duration, moveConfig, delegate(AbstractGoTween tween) {if (isHidden) btn_icon.gameObject.SetActive(false);});
            
            
            Go.addTween(trayTween);
        }
    }
    
    public void ShowSlider(float duration)
    {
        if (isHidden) 
        {
            isHidden = false;
            btn_icon.gameObject.SetActive(true);
            
            // Subtracting half the width puts the sprite's right edge on the view's right edge, so
            // the whole image is visible.
            Vector3 newPosition = new Vector3(o_rightEdgeOfView.x - o_BGBounds.extents.x, transform.position.y, transform.position.z);
            GoTweenConfig moveConfig = new GoTweenConfig();
            PositionTweenProperty posTweenProps = new PositionTweenProperty(newPosition, false);
            moveConfig.addTweenProperty(posTweenProps);
            moveConfig.setEaseType(GoEaseType.ExpoOut);
            GoTween trayTween = new GoTween(transform, duration, moveConfig, delegate(AbstractGoTween tween) 
                                            { 
                                            });
            
            
            Go.addTween(trayTween);
        }
    }
    
}
