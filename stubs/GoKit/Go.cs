// Stand-in of GoKit's Go: the static tween API and the hidden runner that ticks live tweens each frame with Time.deltaTime.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class Go : MonoBehaviour
{
	static readonly List<AbstractGoTween> s_tweens = new List<AbstractGoTween>();
	static Go s_runner;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static GoTween from(object target, float duration, GoTweenConfig config)
	{
		config.isFrom = true;
		return to(target, duration, config);
	}

	public static void addTween(AbstractGoTween tween)
	{
		if (tween == null || tween.state == GoTweenState.Destroyed || tween.parent != null || s_tweens.Contains(tween)) return;
		if (s_runner == null)
		{
			var go = new GameObject("GoKit");
			DontDestroyOnLoad(go);
			s_runner = go.AddComponent<Go>();
		}
		s_tweens.Add(tween);
		if (tween.state == GoTweenState.Initialized) tween.setRunning();
		var goTween = tween as GoTween;
		if (goTween != null && goTween.isFrom) goTween.jumpToStart();
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (var t in s_tweens.ToArray()) t.destroyWithTarget(target);
	}

	internal static void removeTween(AbstractGoTween tween)
	{
		s_tweens.Remove(tween);
	}

	void Update()
	{
		Exception first = null;
		foreach (var t in s_tweens.ToArray())
		{
			if (!s_tweens.Contains(t)) continue;
			try { t.update(Time.deltaTime); }
			catch (Exception e) { if (first == null) first = e; }
			if (t.state == GoTweenState.Destroyed || (t.state == GoTweenState.Complete && t.autoRemoveOnComplete)) s_tweens.Remove(t);
		}
		// Like Unity, one failing callback does not stop the other tweens; the first exception is reported after the tick.
		if (first != null) ExceptionDispatchInfo.Capture(first).Throw();
	}

	void OnDestroy()
	{
		// The runner only goes away when the whole engine is reset: the live tweens go with it.
		if (s_runner != this) return;
		s_runner = null;
		s_tweens.Clear();
	}
}

namespace BeldaVik
{
	/// <summary>The name that RetroMachineLightsAnimator's `using Go = BeldaVik.Go;` points at; nothing calls it (global Go is the API).</summary>
	public static class Go { }
}
