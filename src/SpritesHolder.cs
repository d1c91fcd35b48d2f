using UnityEngine;

/// <summary>
/// Gives an animation prefab's sprites and particle systems to the controller that animates them.
/// </summary>
public class SpritesHolder : MonoBehaviour
{
	public tk2dSprite[] sprites;
	public ParticleSystem[] particles;
}
