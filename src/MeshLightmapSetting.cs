/*
 * Holds a Renderer's lightmap index and scale-offset: SaveSettings copies them from the Renderer,
 * and LoadSettings, also run at Start, writes them back.
 */
using System;
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(Renderer))]
public class MeshLightmapSetting : MonoBehaviour
{
	public int lightmapIndex;

	public Vector4 lightmapScaleOffset;

	public void SaveSettings()
	{
		Renderer component = base.GetComponent<Renderer>();
		this.lightmapIndex = component.lightmapIndex;
		this.lightmapScaleOffset = component.lightmapScaleOffset;
	}

	public void LoadSettings()
	{
		Renderer component = base.GetComponent<Renderer>();
		component.lightmapIndex = this.lightmapIndex;
		component.lightmapScaleOffset = this.lightmapScaleOffset;
	}

	private void Start()
	{
		this.LoadSettings();
		// In play mode the component removes itself after restoring; in edit mode it stays
		// attached.
		if (Application.isPlaying)
		{
			UnityEngine.Object.Destroy(this);
		}
	}
}
