/// <summary>
/// controls which type of updates a GoTween instance operates in. UpdateType.LateUpdate or UpdateType.FixedUpdate should be used if the tween will be modifying
/// physics objects.
/// </summary>
public enum GoUpdateType
{
	/// <summary>
	/// Update is 0, so it is the default when unset.
	/// </summary>
	Update,
	LateUpdate,
	FixedUpdate,
	TimeScaleIndependentUpdate
}
