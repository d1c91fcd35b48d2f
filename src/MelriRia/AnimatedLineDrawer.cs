using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Moves its own object, with its particle trail, through the given points, one segment per
	/// set duration, and reports the end through onAnimationComplete.
	/// </summary>
	public class AnimatedLineDrawer : MonoBehaviour, IAnimatedLineDrawer
	{
		public ParticleSystem builtInParticleSystem;

		private Vector3[] points;
		private float durationPerSegment;
		private GoTweenChain movement;

		public Action onAnimationComplete { get; set; }

		public void SetMovementPoints(Vector3[] points)
		{
			this.points = points;
		}

		public void SetMovementSpeedPerSegment(float durationPerSegment)
		{
			this.durationPerSegment = durationPerSegment;
		}

		public void SetColor(Color color)
		{
			builtInParticleSystem.startColor = color;
		}

		public void startMoving()
		{
			transform.position = points[0];
			movement = new GoTweenChain();
			for (int i = 1; i < points.Length; i++)
			{
				movement.append(new GoTween(transform, durationPerSegment, new GoTweenConfig().position(points[i])));
			}
			movement.setOnCompleteHandler(tween =>
			{
				if (onAnimationComplete != null)
				{
					onAnimationComplete();
				}
			});
			movement.play();
		}

		public void FinishMovementNow()
		{
			movement.complete();
		}

		public void Destroy()
		{
			movement.destroy();
			Destroy(gameObject);
		}
	}
}
