/// <summary>
/// Groups nested enums; DIR sets IceItemContainer's layout direction.
/// </summary>
public class CommonEnum
{
	public enum DIR { DOWN, UP, LEFT, RIGHT }

	public enum ColliderType { Box, Sphere, Capsule, Mesh, Wheel, Terrain }
}
