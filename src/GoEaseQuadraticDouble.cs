/// <summary>
/// Penner quadratic easing on doubles: t is elapsed time, b the start value, c the total change, d
/// the duration.
/// </summary>
public static class GoEaseQuadraticDouble
{
	// quadratic easing in - accelerating from zero velocity
	public static double EaseIn( double t, double b, double c, double d )
	{
		return c * ( t /= d ) * t + b;
	}
	
	// quadratic easing out - decelerating to zero velocity
	public static double EaseOut( double t, double b, double c, double d )
	{
		return -c * ( t /= d ) * ( t - 2 ) + b;
	}

	// quadratic easing in/out - acceleration until halfway, then deceleration
	public static double EaseInOut( double t, double b, double c, double d )
	{
		// At t = d/2 both halves give b + c/2. Example: b 0, c 100, d 2, t 1 gives 50.
		if( ( t /= d / 2) < 1 ) return c / 2 * t * t + b;
		return -c / 2 * ( ( --t ) * ( t - 2 ) - 1 ) + b;
	}
}
