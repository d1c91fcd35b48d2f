// Stand-in of GoKit's ease types and utilities: ease curves and reflection access to a target's property or field by name.
using System;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Only part of GoKit's ease types exist in this stub: GoKit also has QuartIn, QuartOut, the Quint
/// eases, ElasticIn, ElasticInOut, BounceIn and Punch, which cannot be named here.
/// </summary>
public enum GoEaseType
{
	Linear,
	SineIn, SineOut, SineInOut,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	QuartInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut,
	ElasticOut,
	BackIn, BackOut, BackInOut,
	BounceOut, BounceInOut,
	AnimationCurve,
	Custom = AnimationCurve,
	EaseInCubic = CubicIn,
	EaseOutCubic = CubicOut,
	ExpoEaseOut = ExpoOut,
}

public static class GoTweenUtils
{
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>A delegate (Action&lt;TValue&gt;) that sets the named property or field of target, or null.</summary>
	public static T setterForProperty<T>(object target, string propertyName)
	{
		var member = access(target, propertyName);
		if (member == null || (member.Member is PropertyInfo && !((PropertyInfo)member.Member).CanWrite)) return default(T);
		var value = Expression.Parameter(typeof(T).GetGenericArguments()[0], "value");
		return Expression.Lambda<T>(Expression.Assign(member, Expression.Convert(value, member.Type)), value).Compile();
	}

	/// <summary>A delegate (Func&lt;TValue&gt;) that reads the named property or field of target, or null.</summary>
	public static T getterForProperty<T>(object target, string propertyName)
	{
		var member = access(target, propertyName);
		if (member == null || (member.Member is PropertyInfo && !((PropertyInfo)member.Member).CanRead)) return default(T);
		return Expression.Lambda<T>(Expression.Convert(member, typeof(T).GetGenericArguments()[0])).Compile();
	}

	static MemberExpression access(object target, string name)
	{
		if (target == null || name == null) return null;
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			MemberInfo m = (MemberInfo)t.GetProperty(name, Flags) ?? t.GetField(name, Flags);
			if (m != null) return Expression.MakeMemberAccess(Expression.Convert(Expression.Constant(target), t), m);
		}
		return null;
	}

	/// <summary>Eased progress for a linear progress t in 0..1.</summary>
	internal static float ease(GoEaseType type, AnimationCurve curve, float t)
	{
		const float s = 1.70158f, s2 = s * 1.525f;
		float u = t - 1f;
		switch (type)
		{
			case GoEaseType.SineIn: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case GoEaseType.SineOut: return Mathf.Sin(t * Mathf.PI / 2f);
			case GoEaseType.SineInOut: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			case GoEaseType.QuadIn: return t * t;
			case GoEaseType.QuadOut: return t * (2f - t);
			case GoEaseType.QuadInOut: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
			case GoEaseType.CubicIn: return t * t * t;
			case GoEaseType.CubicOut: return u * u * u + 1f;
			case GoEaseType.CubicInOut: return t < 0.5f ? 4f * t * t * t : 4f * u * u * u + 1f;
			case GoEaseType.QuartInOut: return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * u * u * u * u;
			case GoEaseType.ExpoIn: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * u);
			case GoEaseType.ExpoOut: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case GoEaseType.ExpoInOut:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
			case GoEaseType.CircIn: return 1f - Mathf.Sqrt(1f - t * t);
			case GoEaseType.CircOut: return Mathf.Sqrt(1f - u * u);
			case GoEaseType.CircInOut: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - 4f * u * u) + 1f) / 2f;
			case GoEaseType.ElasticOut: return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			case GoEaseType.BackIn: return t * t * ((s + 1f) * t - s);
			case GoEaseType.BackOut: return u * u * ((s + 1f) * u + s) + 1f;
			case GoEaseType.BackInOut:
				return t < 0.5f ? (2f * t) * (2f * t) * ((s2 + 1f) * 2f * t - s2) / 2f : ((2f * u) * (2f * u) * ((s2 + 1f) * 2f * u + s2) + 2f) / 2f;
			case GoEaseType.BounceOut: return bounceOut(t);
			case GoEaseType.BounceInOut: return t < 0.5f ? (1f - bounceOut(1f - 2f * t)) / 2f : (1f + bounceOut(2f * t - 1f)) / 2f;
			case GoEaseType.AnimationCurve: return curve != null ? curve.Evaluate(t) : t;
			default: return t;
		}
	}

	static float bounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}

	/// <summary>Start and end of a tween: "from" tweens swap them; relative values are added to the current one.</summary>
	internal static void startAndEnd<T>(GoTween owner, bool isRelative, T given, T current, Func<T, T, T> add, out T start, out T end)
	{
		T other = isRelative ? add(current, given) : given;
		if (owner.isFrom) { start = other; end = current; }
		else { start = current; end = other; }
	}

	/// <summary>The Transform a tween acts on, for targets given as Transform, GameObject or another Component.</summary>
	internal static Transform transformOf(object target)
	{
		var tr = target as Transform;
		if (tr != null) return tr;
		var go = target as GameObject;
		if (go != null) return go.transform;
		var c = target as Component;
		return c != null ? c.transform : null;
	}
}
