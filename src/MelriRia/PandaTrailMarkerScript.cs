/*
 * Marker on the trail map that forwards its button click to the node it sits on and can bob up and
 * down. startHoverAnimation builds an endlessly repeating chain of two relative tweens.
 * stopHoverAnimation and OnDestroy destroy those tweens and kill any other tween on the transform.
 */
namespace MelriRia
{
	using UnityEngine;
	// pure C#

	public class PandaTrailMarkerScript : MonoBehaviour
	{
		public tk2dUIItem markerButton;
		[HideInInspector]
		public PandaTrailNode currentMarkerNode;
		GoTweenChain hoverChain;
		GoTween hoverUpTween;
		GoTween hoverDownTween;
		public bool isHovering = false;

		/////    Default Methods
		void Awake ()
		{
			markerButton.OnClick += onMarkerButtonClick;
		}
		
		void onMarkerButtonClick ()
		{
			// Does nothing until a node has been assigned or when that node has no click listener.
			if (currentMarkerNode != null) {
				if (currentMarkerNode.onNodeClick != null) {
					currentMarkerNode.onNodeClick (currentMarkerNode);
				}
			}
		}

		public void startHoverAnimation ()
		{
			isHovering = true;

			// Both tweens are relative, +10 then -10 on local y, so each loop ends at the starting
			// height.
			hoverUpTween = gameObject.transform.localPositionTo (1, new Vector3 (0, 10, 0), true);
			hoverDownTween = gameObject.transform.localPositionTo (1, new Vector3 (0, -10, 0), true);
			hoverUpTween.easeType = GoEaseType.SineInOut;
			hoverDownTween.easeType = GoEaseType.SineInOut;
			var chainConfig = new GoTweenCollectionConfig ();
			// -1 iterations makes the chain repeat until it is destroyed.
			chainConfig.setIterations (-1);
			hoverChain = new GoTweenChain (chainConfig);
			hoverChain.append (hoverUpTween).append (hoverDownTween);
			hoverChain.name = "hoverChain";
			hoverUpTween.name = "hoverUp";
			hoverDownTween.name = "hoverDown";
			hoverChain.play ();
		}

		/// <summary>
		/// Call only after startHoverAnimation, since the tween fields are used here without null
		/// checks.
		/// </summary>
		public void stopHoverAnimation ()
		{
			isHovering = false;
			hoverChain.destroy ();
			hoverUpTween.destroy ();
			hoverDownTween.destroy ();
			Go.killAllTweensWithTarget (gameObject.transform);
		}

		void OnDestroy ()
		{
			isHovering = false;
			if (hoverChain != null)
				hoverChain.destroy ();
			if (hoverUpTween != null)
				hoverUpTween.destroy ();
			if (hoverDownTween != null)
				hoverDownTween.destroy ();
			Go.killAllTweensWithTarget (gameObject.transform);
		}
	}
}
