using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	// This needs to be on an object with a quad mesh renderer.
	[RequireComponent(typeof(Renderer))]
	
	public class WipeAnimator : MonoBehaviour 
	{
		// Shader properties
		private const string progressProperty = "_progress";
		private const string firstTextureProperty = "_tex0";
		private const string secondTextureProperty = "_tex1";
		
		//bounds of wipe progress motion
		private const float MIN_WIPE = 0.2f;
		private const float MAX_WIPE = 0.7f;
		private const float MIN_TIME_BETWEEN_SOUNDS = 0.2f;
		
		// Inspector variables
		public GameObject textureSpot1;
		public RenderTexture themeRenderTexture1;
		
		public GameObject textureSpot2;
		public RenderTexture themeRenderTexture2;
		
		public AudioClip wipeSound;
		
		// Private member variables
		private Renderer myRenderer;		
		private float progress;
		private float timeOfLastSound;
		
		private Queue<GameObject> themeBackQueue = new Queue<GameObject>();
		
		private GoTween currentSwipeAnimaton;
		private bool isAnimating;
		
		private UnicornSlotsLobbyMachineButton textureToAnimate;		// The texture we will wipe to, once finished with isAnimating
		private UnicornSlotsLobbyMachineButton currentTexture;			// The texture that already has finished wipe
		
		private bool toggleWipe = false;
		
		public float progressProp
		{
			get { return progress; }
			set { progress = value; 
				myRenderer.material.SetFloat(progressProperty, progress); }
		}
		
		
		private void Start()
		{
			myRenderer = GetComponent<Renderer>();
		}
		
		
		/// <summary>
		/// Wipes the quad from the current theme preview to wipeTo. A request arriving mid-wipe
		/// jumps the running wipe to its end and remembers only the newest target, which is wiped
		/// to from the completion handler.
		/// </summary>
		public void animate(UnicornSlotsLobbyMachineButton wipeTo, System.Action<UnicornSlotsLobbyMachineButton> onAnimationStart)
		{
			// Asking for the preview already shown does nothing and does not call
			// onAnimationStart.
			if (wipeTo == currentTexture)
			{
				return;
			}
			
			if (isAnimating)
			{
				// Where going to interrupt our current animation, but were going to set a flag that
				// well still want to animate to this new texture once your currently animating wipe is complete
				textureToAnimate = wipeTo;
				
				currentSwipeAnimaton.destroy();
				currentSwipeAnimaton.complete();
				return;
			}
			
			currentTexture = wipeTo;
			
			// Every time we create a new texture, well need to decide if the texture is to the left or the right of the 
			// game camera
			GameObject bigTheme = currentTexture.createBigThemePrefab();
			
			// Lets hold onto current and the last texture so we can reuse
			themeBackQueue.Enqueue(bigTheme);
			
			// Once we have two textures hold onto, lets delete the old one
			if (themeBackQueue.Count > 2)
			{
				GameObject back = themeBackQueue.Dequeue();
				Object.Destroy(back);
			}
			
			// Each call swaps which render texture slot receives the new preview, so the old
			// preview stays in the other slot for the wipe.
			toggleWipe = !toggleWipe;
			
			if (toggleWipe)
			{
				bigTheme.transform.parent = this.textureSpot2.transform;
				myRenderer.material.SetTexture(firstTextureProperty, this.themeRenderTexture1);
				myRenderer.material.SetTexture(secondTextureProperty, this.themeRenderTexture2);
			}
			else
			{
				bigTheme.transform.parent = this.textureSpot1.transform;
				myRenderer.material.SetTexture(firstTextureProperty, this.themeRenderTexture2);
				myRenderer.material.SetTexture(secondTextureProperty, this.themeRenderTexture1);
			}
			
			bigTheme.transform.position = Vector3.zero;
			bigTheme.transform.localPosition = Vector3.zero;
			
			//reset wipe location to far side
			this.progressProp = MAX_WIPE;
			
			// If this isn't the first time were creating the prefab, then we're wipe across
			if (themeBackQueue.Count > 1)
			{
				if (wipeSound != null)
				{
					// Sounds closer than 0.2 seconds apart are skipped, so quick repeated wipes do
					// not stack the effect.
					float timeDifference = Time.time - timeOfLastSound;
					if (timeDifference > MIN_TIME_BETWEEN_SOUNDS)
					{
						timeOfLastSound = Time.time;
						SoundManager.sharedManager().playEffect(wipeSound);
					}
				}
				
				GoTweenConfig tweenConfig = new GoTweenConfig();
				
				tweenConfig.setEaseType(GoEaseType.Linear);
				
				FloatTweenProperty progressTween = new FloatTweenProperty("progressProp",
				                                                          MIN_WIPE);									
				
				tweenConfig.addTweenProperty(progressTween);
				
				isAnimating = true;
				
				// Let's make a new tween to animate this wipe value
				currentSwipeAnimaton = new GoTween(this, 0.5f, tweenConfig, (AbstractGoTween tween) =>
				                                   {
					
					// Cleared before the queued animate call so that call starts a new wipe
					// instead of being queued again.
					isAnimating = false;
					
					if (textureToAnimate != null)
					{
						animate(textureToAnimate, onAnimationStart);
						
						textureToAnimate = null;
					} 
				});
				
				Go.addTween(currentSwipeAnimaton);
			} else
			{
				//this allows us to show the first loaded texture without animating in
				progressProp = MIN_WIPE;
			}
			
			// Called for every accepted request, including the first preview that appears without
			// a wipe.
			onAnimationStart(wipeTo);
		}
	}
}
