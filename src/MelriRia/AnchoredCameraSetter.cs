using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Points every camera anchor under this object at the given camera, for prefabs made without
	/// the scene camera.
	/// </summary>
	public class AnchoredCameraSetter : MonoBehaviour
	{
		public void SetCamera(Camera camera)
		{
			foreach (tk2dCameraAnchor anchor in GetComponentsInChildren<tk2dCameraAnchor>(true))
			{
				anchor.AnchorCamera = camera;
			}
		}
	}
}
