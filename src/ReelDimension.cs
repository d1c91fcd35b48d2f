/// <summary>
/// The four corner points of a reel's rectangle as public vectors.
/// </summary>
public class ReelDimension
{
	public UnityEngine.Vector3 lowerLeft;
	
	public UnityEngine.Vector3 upperLeft;
	
	public UnityEngine.Vector3 upperRight;
	
	public UnityEngine.Vector3 lowerRight;
}
