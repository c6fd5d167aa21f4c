/*
 * A UI graphic that clears its mesh so it draws nothing, yet still receives raycasts.
 */
namespace UnityEngine.UI
{
	public class Empty4Raycast : MaskableGraphic
	{
		protected Empty4Raycast()
		{
			base.useLegacyMeshGeneration = false;
		}

		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			toFill.Clear();
		}
	}
}
