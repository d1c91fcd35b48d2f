// Stand-in of GoKit's tween settings: the fluent GoTweenConfig, GoTweenCollectionConfig and their enums.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoLoopType { RestartFromBeginning, PingPong, Restart = RestartFromBeginning }

[Flags]
public enum GoShakeType { Position = 1, Scale = 2, Eulers = 4 }

/// <summary>
/// Only None is defined in this stub, while GoKit's GoLookAtType also offers NextPathNode and
/// TargetTransform.
/// </summary>
public enum GoLookAtType { None }

public class GoTweenConfig
{
	public float delay;
	public GoEaseType easeType = GoEaseType.Linear;
	public int id;
	public int iterations = 1;
	public GoLoopType loopType;

	internal AnimationCurve easeCurve;
	internal bool isFrom;
	internal readonly List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
	internal Action<AbstractGoTween> onBeginHandler, onCompleteHandler;

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) { return addTweenProperty(new PositionTweenProperty(endValue, isRelative, false)); }
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) { return addTweenProperty(new PositionTweenProperty(endValue, isRelative, true)); }
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { return addTweenProperty(new ScaleTweenProperty(endValue, isRelative)); }
	public GoTweenConfig scale(float endValue, bool isRelative = false) { return scale(new Vector3(endValue, endValue, endValue), isRelative); }
	public GoTweenConfig eulerAngles(Vector3 endValue, bool isRelative = false) { return addTweenProperty(new EulerAnglesTweenProperty(endValue, isRelative, false)); }
	public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false) { return addTweenProperty(new EulerAnglesTweenProperty(endValue, isRelative, true)); }
	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null) { return addTweenProperty(new PositionPathTweenProperty(path, isRelative, false, lookAtType, lookTarget)); }
	public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false) { return addTweenProperty(new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties)); }
	public GoTweenConfig materialColor(Color endValue, string propertyName = "_Color", bool isRelative = false) { return addTweenProperty(new MaterialColorTweenProperty(endValue, propertyName, isRelative)); }
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false) { return addTweenProperty(new ColorTweenProperty(propertyName, endValue, isRelative)); }
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative)); }

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProperty)
	{
		tweenProperties.Add(tweenProperty);
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
	public GoTweenConfig setEaseCurve(AnimationCurve easeCurve) { this.easeCurve = easeCurve; easeType = GoEaseType.AnimationCurve; return this; }
	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig setIterations(int iterations) { this.iterations = iterations; return this; }
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType) { this.iterations = iterations; this.loopType = loopType; return this; }
	public GoTweenConfig setLoopType(GoLoopType loopType) { this.loopType = loopType; return this; }
	public GoTweenConfig setId(int id) { this.id = id; return this; }
	public GoTweenConfig onBegin(Action<AbstractGoTween> onBegin) { onBeginHandler = onBegin; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; return this; }
}

public class GoTweenCollectionConfig
{
	public int iterations = 1;
	public GoLoopType loopType;

	public GoTweenCollectionConfig setIterations(int iterations) { this.iterations = iterations; return this; }
	public GoTweenCollectionConfig setLoopType(GoLoopType loopType) { this.loopType = loopType; return this; }
}
