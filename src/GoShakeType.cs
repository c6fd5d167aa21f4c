/// <summary>
/// easy flags for choosing the shake types
/// </summary>
[System.Flags]
public enum GoShakeType
{
	/// <summary>
	/// Each value is a distinct bit, so types combine with |; Position | Eulers is 5.
	/// </summary>
	Position = (1 << 0), // 1
	Scale = (1 << 1), // 2
	Eulers = (1 << 2) // 4
}
