/// <summary>
/// Look-at modes None, NextPathNode and TargetTransform, numbered 0 to 2 in order.
/// </summary>
public enum GoLookAtType
{
	None,
	NextPathNode,
	TargetTransform
}
