// Stand-in of GoKit's tweens: a tween, a chain and a flow move over simulated time and fire their handlers.
// Some handlers in src/ name the tween type by its older GoKit name, Tween.
global using Tween = AbstractGoTween;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum GoTweenState { Initialized, Running, Paused, Complete, Destroyed }

public abstract class AbstractGoTween
{
	public int id;
	public string name;
	public float timeScale = 1f;
	public bool autoRemoveOnComplete = true;
	public object target { get; protected set; }
	public GoTweenState state { get; protected set; }
	/// <summary>Length of one iteration.</summary>
	public float duration { get; protected set; }
	public float totalElapsedTime { get; private set; }
	public bool isLoopingBackOnPingPong { get; private set; }

	internal float delay;
	internal int iterations = 1;
	internal GoLoopType loopType;
	internal AbstractGoTweenCollection parent;
	internal bool didBegin;

	Action<AbstractGoTween> _onInit, _onBegin, _onIterationStart, _onUpdate, _onComplete;
	bool _didInit;
	int _lastIteration = -1;
	float _delayElapsed;

	internal float totalDuration { get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; } }
	/// <summary>Place a collection gives this tween: its delay and all its iterations.</summary>
	internal float span { get { return delay + totalDuration; } }

	protected void copyHandlers(Action<AbstractGoTween> onInit, Action<AbstractGoTween> onBegin, Action<AbstractGoTween> onIterationStart, Action<AbstractGoTween> onUpdate, Action<AbstractGoTween> onComplete)
	{
		_onInit = onInit; _onBegin = onBegin; _onIterationStart = onIterationStart; _onUpdate = onUpdate; _onComplete = onComplete;
	}

	public void setOnInitHandler(Action<AbstractGoTween> handler) { _onInit = handler; }
	public void setOnBeginHandler(Action<AbstractGoTween> handler) { _onBegin = handler; }
	public void setonIterationStartHandler(Action<AbstractGoTween> handler) { _onIterationStart = handler; }
	public void setOnUpdateHandler(Action<AbstractGoTween> handler) { _onUpdate = handler; }
	public void setOnCompleteHandler(Action<AbstractGoTween> handler) { _onComplete = handler; }

	/// <summary>Starts or resumes the tween; a tween that no collection holds is handed to Go to be ticked.</summary>
	public virtual void play()
	{
		if (state == GoTweenState.Destroyed || state == GoTweenState.Complete) return;
		state = GoTweenState.Running;
		if (parent == null) Go.addTween(this);
	}

	public void pause()
	{
		if (state == GoTweenState.Running) state = GoTweenState.Paused;
	}

	/// <summary>Jumps to the end (the end of the current loop for endless tweens) and fires the completion handler, also of a destroyed tween (destroy only stops the ticking).</summary>
	public void complete()
	{
		if (state == GoTweenState.Complete) return;
		if (state == GoTweenState.Destroyed) revive();
		if (iterations < 0) iterations = Math.Max(_lastIteration, 0) + 1;
		_delayElapsed = delay;
		goTo(totalDuration);
	}

	public virtual void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.removeTween(this);
	}

	public void goToAndPlay(float time, bool skipDelay = true)
	{
		if (state == GoTweenState.Destroyed) return;
		if (skipDelay) _delayElapsed = delay;
		goTo(time);
		if (state == GoTweenState.Complete) return;
		state = GoTweenState.Running;
		if (parent == null) Go.addTween(this);
	}

	public IEnumerator waitForCompletion()
	{
		while (state != GoTweenState.Complete && state != GoTweenState.Destroyed)
			yield return null;
	}

	internal void setRunning() { state = GoTweenState.Running; }

	internal virtual void revive() { state = GoTweenState.Paused; }

	/// <summary>One frame for a tween that Go ticks: the delay first, then the tween's own timeline.</summary>
	internal void update(float deltaTime)
	{
		if (state != GoTweenState.Running) return;
		deltaTime *= timeScale;
		if (_delayElapsed < delay)
		{
			_delayElapsed += deltaTime;
			if (_delayElapsed < delay) return;
			deltaTime = _delayElapsed - delay;
		}
		goTo(totalElapsedTime + deltaTime);
	}

	protected void initOnce()
	{
		if (_didInit) return;
		_didInit = true;
		prepare();
		if (_onInit != null) _onInit(this);
	}

	/// <summary>Moves to a time of the tween's own timeline (delay excluded) and fires the handlers that the move passes.</summary>
	internal void goTo(float time)
	{
		if (state == GoTweenState.Destroyed) return;
		if (targetIsGone) { destroy(); return; }
		initOnce();
		float total = totalDuration;
		bool done = time >= total;
		time = Mathf.Clamp(time, 0f, total);
		totalElapsedTime = time;
		if (!didBegin)
		{
			didBegin = true;
			if (_onBegin != null) _onBegin(this);
		}
		int iteration = 0;
		float t = duration;
		if (duration > 0f)
		{
			iteration = (int)(time / duration);
			t = time - iteration * duration;
		}
		if (done && iterations > 0) { iteration = iterations - 1; t = duration; }
		if (iteration != _lastIteration)
		{
			_lastIteration = iteration;
			if (_onIterationStart != null) _onIterationStart(this);
		}
		isLoopingBackOnPingPong = loopType == GoLoopType.PingPong && iteration % 2 == 1;
		apply(isLoopingBackOnPingPong ? duration - t : t);
		if (state == GoTweenState.Destroyed) return;
		if (_onUpdate != null) _onUpdate(this);
		if (done)
		{
			if (state == GoTweenState.Complete) return;
			state = GoTweenState.Complete;
			if (_onComplete != null) _onComplete(this);
		}
		else if (state == GoTweenState.Complete || state == GoTweenState.Initialized)
			state = GoTweenState.Running;
	}

	protected virtual bool targetIsGone { get { return false; } }
	protected abstract void prepare();
	/// <summary>Sets the animated values for a time within one iteration (0..duration).</summary>
	protected abstract void apply(float time);
	internal abstract void destroyWithTarget(object target);
}

public class GoTween : AbstractGoTween
{
	public GoEaseType easeType;
	public AnimationCurve easeCurve;
	public bool isFrom { get; private set; }
	readonly List<AbstractTweenProperty> _properties = new List<AbstractTweenProperty>();

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> complete = null)
	{
		this.target = target;
		this.duration = duration;
		config = config ?? new GoTweenConfig();
		id = config.id;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		easeType = config.easeType;
		easeCurve = config.easeCurve;
		isFrom = config.isFrom;
		copyHandlers(null, config.onBeginHandler, null, null, complete ?? config.onCompleteHandler);
		foreach (var p in config.tweenProperties) addTweenProperty(p);
	}

	public void addTweenProperty(AbstractTweenProperty property)
	{
		property = property.forTween();
		if (property.validateTarget(target)) { property.init(this); _properties.Add(property); }
		else Debug.LogWarning("GoKit: " + property.GetType().Name + " cannot tween " + target);
	}

	public void clearTweenProperties() { _properties.Clear(); }

	public GoTween setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	/// <summary>Eased progress (0 at the start, 1 at the end, beyond for overshooting eases) at a time within an iteration.</summary>
	internal float easedProgress(float time, GoEaseType? ownEase)
	{
		return GoTweenUtils.ease(ownEase ?? easeType, easeCurve, duration > 0f ? Mathf.Clamp01(time / duration) : 1f);
	}

	/// <summary>A "from" tween shows its start values as soon as it is added.</summary>
	internal void jumpToStart()
	{
		if (targetIsGone) return;
		initOnce();
		apply(0f);
	}

	protected override bool targetIsGone
	{
		get { var o = target as UnityEngine.Object; return !ReferenceEquals(o, null) && o == null; }
	}

	protected override void prepare() { foreach (var p in _properties) p.prepareForUse(); }
	protected override void apply(float time) { foreach (var p in _properties) p.tick(time); }

	internal override void destroyWithTarget(object t)
	{
		if (ReferenceEquals(target, t)) destroy();
	}
}

public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	class Item { public float start; public AbstractGoTween tween; }
	readonly List<Item> _items = new List<Item>();

	protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
	{
		config = config ?? new GoTweenCollectionConfig();
		iterations = config.iterations;
		loopType = config.loopType;
	}

	/// <summary>A tween given to a collection is driven by it only, no longer by Go.</summary>
	protected void add(float start, AbstractGoTween tween)
	{
		Go.removeTween(tween);
		tween.parent = this;
		_items.Add(new Item { start = start, tween = tween });
		duration = Math.Max(duration, start + tween.span);
	}

	protected override void prepare() { }

	protected override void apply(float time)
	{
		// Tweens not reached yet go back to their start (latest first), then the reached ones move forward in order.
		for (int i = _items.Count - 1; i >= 0; i--)
		{
			var it = _items[i];
			if (time - it.start - it.tween.delay < 0f && it.tween.didBegin && it.tween.totalElapsedTime > 0f) it.tween.goTo(0f);
		}
		foreach (var it in _items.ToArray())
		{
			float local = time - it.start - it.tween.delay;
			if (local < 0f || it.tween.state == GoTweenState.Destroyed) continue;
			local = Math.Min(local, it.tween.totalDuration);
			if (it.tween.didBegin && local == it.tween.totalElapsedTime) continue;
			it.tween.goTo(local);
		}
	}

	public override void destroy()
	{
		base.destroy();
		foreach (var it in _items) it.tween.destroy();
	}

	internal override void destroyWithTarget(object t)
	{
		foreach (var it in _items) it.tween.destroyWithTarget(t);
	}

	internal override void revive()
	{
		base.revive();
		foreach (var it in _items) if (it.tween.state == GoTweenState.Destroyed) it.tween.revive();
	}
}

public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain() : this(null) { }
	public GoTweenChain(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenChain append(AbstractGoTween tween)
	{
		add(duration, tween);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		duration += delay;
		return this;
	}
}

public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow() : this(null) { }
	public GoTweenFlow(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		add(startTime, tween);
		return this;
	}
}
