/// <summary>
/// types for how the runtime shortcut methods should handle GoTween duplicates
/// </summary>
public enum GoDuplicatePropertyRuleType
{
	/// <summary>
	/// None is value 0, the default for an unset field.
	/// </summary>
	None,
	RemoveRunningProperty,
	DontAddCurrentProperty
}
