/*
 * Plays a short flight of one to four star sprites from a fixed start point to a target transform,
 * then calls back once all of them are done. The constructor loads the star prefab once. Each
 * ShowExperienceGainAnimation call rebuilds the curved path from the target's current position,
 * creates fresh star instances and schedules all their tweens in one GoTweenFlow. The flow's
 * completion handler removes the stars and then invokes onEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace MelriRia {
public class StarsExperienceGainAnimation : IExperienceGainAnimation 
{
	private GameObject StarObject;
	private GoSpline spline;
	private string resourceRequestTag;
	private Vector3 startPosition;
	private Transform endPostionTransform;
	
	public StarsExperienceGainAnimation(Vector3 startPosition, Transform endPositionTransform, string resourceRequestTag)
	{
		this.endPostionTransform = endPositionTransform;
		this.startPosition = startPosition;
		StarObject = ResourceManager.sharedManager.LoadPrefab("ExperienceGainStar", resourceRequestTag);
	}		
	
	private void upadteSpline()
	{
		List<Vector3> endPositions = new List<Vector3>();
		
		endPositions.Add(this.startPosition);
		
		// The only middle point is the midpoint shifted by (150, 200, 0), which bends the path
		// into an arc instead of a straight line.
		Vector3 firstControlPoint = (this.startPosition + (this.endPostionTransform.position - this.startPosition) / 2);
		endPositions.Add(firstControlPoint + new Vector3(150, 200, 0));
		
		endPositions.Add(this.endPostionTransform.position);
		
		spline = new GoSpline(endPositions);
		spline.buildPath();
	}
	public void ShowExperienceGainAnimation(float percent,System.Action onEnd)
	{		
		upadteSpline();
		List<ExperienceGainStar> starObjects = new List<ExperienceGainStar> ();
		
		GoTweenFlow gain = new GoTweenFlow();
		float starInterval = 0.2f;
		
		// we will show a number of stars from 1 (inclusive) to 4 (inclusive) based on the amount of experience
		int number = (int)(percent * 100);
		// Percent 0.025 gives 2 stars, anything from 0.04 up gives 4, and zero or negative
		// percents still show 1.
		number = Mathf.Clamp(number, 1, 4);
		
		for (int i = 0; i < number; ++i)
		{
			GameObject star = (GameObject) GameObject.Instantiate(StarObject);
			
			ExperienceGainStar obj = star.GetComponent<ExperienceGainStar>();
			// show
			Color LastStarColor = obj.starSprite.color;
			obj.starSprite.color = new Color(LastStarColor.r, LastStarColor.g, LastStarColor.b, 0);
		    GoTween fadeInStar = obj.starSprite.Fade(0.2f, 1);
			obj.starSprite.transform.localScale = Vector3.one;
		    GoTween scaleDown =  obj.starSprite.transform.scaleTo(1.6f, Vector3.one * 0.2f);		    
		    GoTween fadeoutStar = obj.starSprite.Fade(0.2f, 0);		    
		    GoTween starRotation = obj.starSprite.transform.localEulerAnglesTo(1.6f, new Vector3(0, 0, 560));
			
			GoTween starPath = star.transform.FollowPath(1.8f, spline);
			// Stars start 0.2 s apart. Each fades in over 0.2 s, spins and shrinks for 1.6 s, and
			// begins fading out at 1.6 s, so it disappears at 1.8 s, just as its path ends.
			gain.insert(starInterval * i, starRotation);
			gain.insert(starInterval * i, starPath);
		
			gain.insert(starInterval * i, fadeInStar);
			gain.insert(starInterval * i, scaleDown);			
			gain.insert(starInterval * i + 1.6f, fadeoutStar);
			
			starObjects.Add(obj);
		}
																				
		gain.setOnCompleteHandler(
			(tween) => {		
				foreach (ExperienceGainStar item in starObjects)
				{
					// The particle system is detached and stopped rather than destroyed, and the
					// auto-destruct component removes it later, so the trail lingers after its
					// star is destroyed.
					item.particleSystem.transform.parent = null;
					item.particleSystem.Stop();
					item.particleSystem.gameObject.AddComponent<CFX_AutoDestructShuriken>();
					GameObject.Destroy(item.gameObject);				
				}
				starObjects.Clear();
				if (onEnd != null)
					onEnd ();
			}
		);
		gain.play();
	}
}
}
