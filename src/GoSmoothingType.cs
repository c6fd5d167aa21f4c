/// <summary>
/// Smoothing modes Lerp (0) and Slerp (1), numbered in declaration order.
/// </summary>
public enum GoSmoothingType
{
	Lerp,
	Slerp
}
