/*
 * Texture wrap modes MirroredRepeat, ClampToEdge and Repeat, valued 0 to 2.
 */
namespace Spine
{
	public enum TextureWrap
	{
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}
}
