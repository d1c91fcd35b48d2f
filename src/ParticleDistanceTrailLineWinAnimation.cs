using UnityEngine;

/// <summary>
/// One win frame of the Vegas line animator: a particle trail running around the bounds it is
/// given, relative to its own position.
/// </summary>
public class ParticleDistanceTrailLineWinAnimation : MonoBehaviour
{
	public Vector3 minBounds { get; private set; }
	public Vector3 maxBounds { get; private set; }

	public void setBounds(Vector3 minBounds, Vector3 maxBounds)
	{
		this.minBounds = minBounds;
		this.maxBounds = maxBounds;
	}

	/// <summary>
	/// Moves the frame at once, stopping any tween still moving it.
	/// </summary>
	public void SafeMoveTo(Vector3 position)
	{
		Go.killAllTweensWithTarget(transform);
		transform.position = position;
	}
}
