/// <summary>
/// GoTween states
/// </summary>
public enum GoTweenState
{
	/// <summary>
	/// Running is 0, the default value of an unset state field.
	/// </summary>
	Running,
	Paused,
	Complete,
	Destroyed
}
