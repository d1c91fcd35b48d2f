// Stand-in of GoKit's tween properties: each one moves one value of the target (transform, material or a named property) over its tween.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IGenericProperty
{
	string propertyName { get; }
}

public abstract class AbstractTweenProperty
{
	protected bool _isRelative;
	protected GoTween _ownerTween;

	GoEaseType? _easeType;

	protected AbstractTweenProperty(bool isRelative = false) { _isRelative = isRelative; }

	/// <summary>An ease for this property only, instead of its tween's.</summary>
	public void setEaseType(GoEaseType easeType) { _easeType = easeType; }

	public virtual bool validateTarget(object target) { return true; }
	public abstract void prepareForUse();
	public abstract void tick(float totalElapsedTime);

	internal void init(GoTween owner) { _ownerTween = owner; }
	/// <summary>A config given to several tweens hands each its own copy of the property.</summary>
	internal AbstractTweenProperty forTween() { return _ownerTween == null ? this : (AbstractTweenProperty)MemberwiseClone(); }
	protected float progress(float elapsed) { return _ownerTween.easedProgress(elapsed, _easeType); }

	protected static Vector3 lerp(Vector3 a, Vector3 b, float p) { return a + (b - a) * p; }
	protected static Color lerp(Color a, Color b, float p) { return a + (b - a) * p; }
}

public class PositionTweenProperty : AbstractTweenProperty
{
	readonly Vector3 _value;
	readonly bool _local;
	Transform _target;
	Vector3 _start, _end;

	public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool isLocal = false) : base(isRelative) { _value = endValue; _local = isLocal; }
	// MachineGUI names the last argument isLocalSpace; bool? keeps the two spellings apart for the compiler.
	public PositionTweenProperty(Vector3 endValue, bool isRelative, bool? isLocalSpace) : this(endValue, isRelative, isLocalSpace == true) { }

	public override bool validateTarget(object target) { _target = GoTweenUtils.transformOf(target); return _target != null; }
	public override void prepareForUse() { GoTweenUtils.startAndEnd(_ownerTween, _isRelative, _value, _local ? _target.localPosition : _target.position, (a, b) => a + b, out _start, out _end); }
	public override void tick(float totalElapsedTime)
	{
		var v = lerp(_start, _end, progress(totalElapsedTime));
		if (_local) _target.localPosition = v; else _target.position = v;
	}
}

public class ScaleTweenProperty : AbstractTweenProperty
{
	readonly Vector3 _value;
	Transform _target;
	Vector3 _start, _end;

	public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(isRelative) { _value = endValue; }

	public override bool validateTarget(object target) { _target = GoTweenUtils.transformOf(target); return _target != null; }
	public override void prepareForUse() { GoTweenUtils.startAndEnd(_ownerTween, _isRelative, _value, _target.localScale, (a, b) => a + b, out _start, out _end); }
	public override void tick(float totalElapsedTime) { _target.localScale = lerp(_start, _end, progress(totalElapsedTime)); }
}

public class EulerAnglesTweenProperty : AbstractTweenProperty
{
	readonly Vector3 _value;
	readonly bool _local;
	Transform _target;
	Vector3 _start, _end;

	public EulerAnglesTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalEulers = false) : base(isRelative) { _value = endValue; _local = useLocalEulers; }

	public override bool validateTarget(object target) { _target = GoTweenUtils.transformOf(target); return _target != null; }
	public override void prepareForUse() { GoTweenUtils.startAndEnd(_ownerTween, _isRelative, _value, _local ? _target.localEulerAngles : _target.eulerAngles, (a, b) => a + b, out _start, out _end); }
	public override void tick(float totalElapsedTime)
	{
		var v = lerp(_start, _end, progress(totalElapsedTime));
		if (_local) _target.localEulerAngles = v; else _target.eulerAngles = v;
	}
}

/// <summary>Rotation is tweened through euler angles, so turns of more than 360 degrees keep their turns.</summary>
public class RotationTweenProperty : EulerAnglesTweenProperty
{
	public RotationTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalRotation = false) : base(endValue, isRelative, useLocalRotation) { }
}

public class ShakeTweenProperty : AbstractTweenProperty
{
	readonly Vector3 _magnitude;
	readonly GoShakeType _type;
	readonly int _frameMod;
	readonly bool _local;
	// Own generator, so that shaking does not take numbers from the game's Random.
	readonly System.Random _random = new System.Random();
	Transform _target;
	Vector3 _position, _scale, _eulers;
	int _ticks;

	public ShakeTweenProperty(Vector3 shakeMagnitude, GoShakeType shakeType, int frameMod = 1, bool useLocalProperties = false)
	{
		_magnitude = shakeMagnitude; _type = shakeType; _frameMod = Math.Max(1, frameMod); _local = useLocalProperties;
	}

	public override bool validateTarget(object target) { _target = GoTweenUtils.transformOf(target); return _target != null; }

	public override void prepareForUse()
	{
		_position = _local ? _target.localPosition : _target.position;
		_eulers = _local ? _target.localEulerAngles : _target.eulerAngles;
		_scale = _target.localScale;
	}

	public override void tick(float totalElapsedTime)
	{
		float left = _ownerTween.duration > 0f ? 1f - totalElapsedTime / _ownerTween.duration : 0f;
		if (left > 0f && _ticks++ % _frameMod != 0) return;
		Vector3 offset = left <= 0f ? Vector3.zero : new Vector3(random() * _magnitude.x, random() * _magnitude.y, random() * _magnitude.z) * left;
		if ((_type & GoShakeType.Position) != 0) { if (_local) _target.localPosition = _position + offset; else _target.position = _position + offset; }
		if ((_type & GoShakeType.Eulers) != 0) { if (_local) _target.localEulerAngles = _eulers + offset; else _target.eulerAngles = _eulers + offset; }
		if ((_type & GoShakeType.Scale) != 0) _target.localScale = _scale + offset;
	}

	float random() { return (float)(_random.NextDouble() * 2.0 - 1.0); }
}

public class PositionPathTweenProperty : AbstractTweenProperty
{
	readonly GoSpline _path;
	readonly bool _local;
	Transform _target;
	Vector3 _offset;

	/// <summary>
	/// lookAtType and lookTarget are ignored in this stub, so the target is never turned while it
	/// moves along the path, unlike GoKit, where they make it face along the path or toward
	/// lookTarget.
	/// </summary>
	public PositionPathTweenProperty(GoSpline path, bool isRelative = false, bool useLocalPosition = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null) : base(isRelative)
	{
		_path = path; _local = useLocalPosition;
	}

	public override bool validateTarget(object target) { _target = GoTweenUtils.transformOf(target); return _target != null && _path != null; }

	public override void prepareForUse()
	{
		_path.buildPath();
		// A relative path starts where the target is.
		_offset = _isRelative ? (_local ? _target.localPosition : _target.position) - _path.getPointOnPath(0f) : Vector3.zero;
	}

	public override void tick(float totalElapsedTime)
	{
		float p = progress(totalElapsedTime);
		var pos = _path.getPointOnPath(_ownerTween.isFrom ? 1f - p : p) + _offset;
		if (_local) _target.localPosition = pos; else _target.position = pos;
	}
}

public class MaterialColorTweenProperty : AbstractTweenProperty
{
	readonly Color _value;
	readonly string _colorName;
	Material _material;
	Color _start, _end;

	public MaterialColorTweenProperty(Color endValue, string colorName = "_Color", bool isRelative = false) : base(isRelative)
	{
		_value = endValue; _colorName = colorName;
	}

	public override bool validateTarget(object target)
	{
		_material = target as Material;
		if (_material == null)
		{
			var renderer = target as Renderer;
			if (renderer == null)
			{
				var go = target as GameObject;
				var c = target as Component;
				renderer = go != null ? go.GetComponent<Renderer>() : c != null ? c.GetComponent<Renderer>() : null;
			}
			if (renderer != null) _material = renderer.material;
		}
		return _material != null;
	}

	public override void prepareForUse() { GoTweenUtils.startAndEnd(_ownerTween, _isRelative, _value, _material.GetColor(_colorName), (a, b) => a + b, out _start, out _end); }
	public override void tick(float totalElapsedTime) { _material.SetColor(_colorName, lerp(_start, _end, progress(totalElapsedTime))); }
}

/// <summary>A tween of a named property of the target (read and written by reflection), given the type's sum and interpolation.</summary>
public abstract class GenericTweenProperty<T> : AbstractTweenProperty, IGenericProperty
{
	public string propertyName { get; private set; }
	readonly T _value;
	Action<T> _setter;
	T _start, _end;

	protected GenericTweenProperty(string propertyName, T endValue, bool isRelative) : base(isRelative)
	{
		this.propertyName = propertyName; _value = endValue;
	}

	protected abstract T add(T a, T b);
	protected abstract T interpolate(T start, T end, float p);

	public override bool validateTarget(object target) { _setter = GoTweenUtils.setterForProperty<Action<T>>(target, propertyName); return _setter != null; }
	public override void prepareForUse()
	{
		var current = GoTweenUtils.getterForProperty<Func<T>>(_ownerTween.target, propertyName)();
		GoTweenUtils.startAndEnd(_ownerTween, _isRelative, _value, current, add, out _start, out _end);
	}
	public override void tick(float totalElapsedTime) { _setter(interpolate(_start, _end, progress(totalElapsedTime))); }
}

public class ColorTweenProperty : GenericTweenProperty<Color>
{
	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }
	protected override Color add(Color a, Color b) { return a + b; }
	protected override Color interpolate(Color start, Color end, float p) { return lerp(start, end, p); }
}

public class FloatTweenProperty : GenericTweenProperty<float>
{
	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }
	protected override float add(float a, float b) { return a + b; }
	protected override float interpolate(float start, float end, float p) { return start + (end - start) * p; }
}

public class Vector2TweenProperty : GenericTweenProperty<Vector2>
{
	public Vector2TweenProperty(string propertyName, Vector2 endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }
	protected override Vector2 add(Vector2 a, Vector2 b) { return a + b; }
	protected override Vector2 interpolate(Vector2 start, Vector2 end, float p) { return start + (end - start) * p; }
}

public class IntTweenProperty : GenericTweenProperty<int>
{
	public IntTweenProperty(string propertyName, int endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }
	protected override int add(int a, int b) { return a + b; }
	protected override int interpolate(int start, int end, float p) { return (int)Math.Round(start + (double)(end - start) * p); }
}
