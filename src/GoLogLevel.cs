/// <summary>
/// log levels for the GoTween system.
/// </summary>
public enum GoLogLevel
{
	/// <summary>
	/// Members rise in severity, so their numeric values rank them.
	/// </summary>
	None,
	Info,
	Warn,
	Error
}
