/// <summary>
/// indicates the type of spline to be used for the path calculation
/// </summary>
public enum GoSplineType
{
	/// <summary>
	/// StraightLine is 0, so it is the default when unset.
	/// </summary>
	StraightLine,
	QuadraticBezier,
	CubicBezier,
	CatmullRom,
}
