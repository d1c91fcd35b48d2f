// Stand-in of GoKit's extension methods: shortcuts that create a tween on a Transform or Material and hand it to Go.
using UnityEngine;

public static class GoKitTweenExtensions
{
	public static GoTween positionTo(this Transform self, float time, Vector3 newPosition, bool isRelative = false)
	{
		return Go.to(self, time, new GoTweenConfig().position(newPosition, isRelative));
	}

	public static GoTween localPositionTo(this Transform self, float time, Vector3 newLocalPosition, bool isRelative = false)
	{
		return Go.to(self, time, new GoTweenConfig().localPosition(newLocalPosition, isRelative));
	}

	public static GoTween localPositionFrom(this Transform self, float time, Vector3 newLocalPosition, bool isRelative = false)
	{
		return Go.from(self, time, new GoTweenConfig().localPosition(newLocalPosition, isRelative));
	}

	public static GoTween scaleTo(this Transform self, float time, float newScale, bool isRelative = false)
	{
		return Go.to(self, time, new GoTweenConfig().scale(newScale, isRelative));
	}

	public static GoTween scaleTo(this Transform self, float time, Vector3 newScale, bool isRelative = false)
	{
		return Go.to(self, time, new GoTweenConfig().scale(newScale, isRelative));
	}

	public static GoTween rotationTo(this Transform self, float time, Vector3 newRotation, bool isRelative = false)
	{
		return Go.to(self, time, new GoTweenConfig().addTweenProperty(new RotationTweenProperty(newRotation, isRelative)));
	}

	public static GoTween rotationTo(this Transform self, float time, Quaternion newRotation, bool isRelative = false)
	{
		return rotationTo(self, time, newRotation.eulerAngles, isRelative);
	}

	public static GoTween localRotationTo(this Transform self, float time, Vector3 newRotation, bool isRelative = false)
	{
		return Go.to(self, time, new GoTweenConfig().addTweenProperty(new RotationTweenProperty(newRotation, isRelative, true)));
	}

	public static GoTween localRotationTo(this Transform self, float time, Quaternion newRotation, bool isRelative = false)
	{
		return localRotationTo(self, time, newRotation.eulerAngles, isRelative);
	}

	public static GoTween eulerAnglesTo(this Transform self, float time, Vector3 newEulers, bool isRelative = false)
	{
		return Go.to(self, time, new GoTweenConfig().eulerAngles(newEulers, isRelative));
	}

	public static GoTween localEulerAnglesTo(this Transform self, float time, Vector3 newEulers, bool isRelative = false)
	{
		return Go.to(self, time, new GoTweenConfig().localEulerAngles(newEulers, isRelative));
	}

	public static GoTween shake(this Transform self, float time, Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		return Go.to(self, time, new GoTweenConfig().shake(shakeMagnitude, shakeType, frameMod, useLocalProperties));
	}

	public static GoTween colorTo(this Material self, float time, Color newColor, string colorName = "_Color")
	{
		return Go.to(self, time, new GoTweenConfig().materialColor(newColor, colorName));
	}

	public static GoTween colorFrom(this Material self, float time, Color newColor, string colorName = "_Color")
	{
		return Go.from(self, time, new GoTweenConfig().materialColor(newColor, colorName));
	}
}
