#if UNITY_IOS || UNITY_ANDROID


namespace AudienceNetwork
{
	/// <summary>Common Audience Network adview delegate implementation to handle events such as ad loaded, error etc.</summary>
	public delegate void FBAdViewBridgeCallback();
	internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
	public delegate void FBAdViewBridgeErrorCallback(string error);
	public enum AdSize {
		BANNER_HEIGHT_50,
		BANNER_HEIGHT_90,
		RECTANGLE_HEIGHT_250,
	};
}

#endif
