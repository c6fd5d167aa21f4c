/// <summary>
/// Loop modes RestartFromBeginning (0) and PingPong (1), numbered in declaration order.
/// </summary>
public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}
