/*
 * Tweens a long-valued property on a tween target, easing with a quadratic ease-out in doubles and
 * rounding each frame's value back to a long.
 */
using System;
public class LongTweenProperty : AbstractTweenProperty, IGenericProperty
{
	public string propertyName { get; private set; }
	
	protected long _originalEndValue;
	protected long _startValue;
	protected long _endValue;
	protected long _diffValue;
	
	private Action<long> _setter;

	
	public LongTweenProperty( string propertyName, long endValue, bool isRelative = false ) : base( isRelative )
	{
		this.propertyName = propertyName;
		_originalEndValue = endValue;
	}
	
	
	public override bool validateTarget( object target )
	{
		_setter = GoTweenUtils.setterForProperty<Action<long>>( target, propertyName );
		return _setter != null;
	}
	
	
	/// <summary>
	/// For a from-tween, the configured value becomes the start and the current property value the
	/// end; a relative to-tween uses the configured value itself as the delta.
	/// </summary>
	public override void prepareForUse()
	{
		var getter = GoTweenUtils.getterForProperty<Func<long>>( _ownerTween.target, propertyName );
		_endValue = _originalEndValue;
		if( _ownerTween.isFrom )
		{
			_startValue = _endValue;
			_endValue = getter();
		}
		else
		{
			_startValue = getter();
		}
		
		if( _isRelative && !_ownerTween.isFrom )
			_diffValue = _endValue;
		else
			_diffValue = _endValue - _startValue;
		
	}
	
	
	public override void tick( float totalElapsedTime )
	{
		// For example, start 0, diff 100, duration 2 and elapsed 1 give -100 × 0.5 × (0.5 − 2) =
		// 75.
		var value = GoEaseQuadraticDouble.EaseOut(totalElapsedTime, _startValue, _diffValue, _ownerTween.duration);
		_setter( (long)Math.Round(value) );
	}
}
