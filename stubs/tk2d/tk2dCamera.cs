// Stand-in of 2D Toolkit's camera and camera anchor: the camera gives the screen Camera and resolution; the anchor holds its settings.
using UnityEngine;

public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 1f;
}

public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera s_instance;

	public int nativeResolutionHeight = 768;
	public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();

	/// <summary>The first tk2dCamera of the scene.</summary>
	public static tk2dCamera Instance
	{
		get
		{
			if (s_instance == null) s_instance = FindObjectOfType<tk2dCamera>();
			return s_instance;
		}
	}

	public Camera ScreenCamera { get { return GetComponent<Camera>(); } }

	public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }

	/// <summary>The screen in world units around the camera's centre.</summary>
	public Rect ScreenExtents
	{
		get
		{
			float ppm = CameraSettings.orthographicPixelsPerMeter > 0f ? CameraSettings.orthographicPixelsPerMeter : 1f;
			float w = Screen.width / ppm, h = Screen.height / ppm;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}

	void Awake()
	{
		if (s_instance == null) s_instance = this;
	}
}

public class tk2dCameraAnchor : MonoBehaviour
{
	public Camera AnchorCamera;
	public Vector2 AnchorOffsetPixels;
	public tk2dBaseSprite.Anchor AnchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
}
