/*
 * Draws a beam from weaponTransform's position straight forward up to range, cut short at the
 * first collider on enemyLayer. That collider's object and its parents are sent On_HitByTurret
 * with power scaled by the frame time. Each LSBeamEffect has its own material, and the texture
 * offset of that material scrolls by beamMove per second. The beam updates in FixedUpdate when
 * usePhysic is set, otherwise in Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Settings for one layer of the beam; its index in the list matches the material index on the
/// line.
/// </summary>
[Serializable]
public class LSBeamEffect
{
	public Texture beamTexture;
	public Color beamColor = Color.white;
	public Vector2 beamTiling = Vector2.one;
	public Vector2 beamSize = Vector2.one;
	public Vector2 beamMove = Vector2.zero;
	
	public bool foldOut = false;
}

public class LSBeam : MonoBehaviour 
{
	//----------------------------------------------------------------
	//----------------------------------------------------------------
	public float power;
	public GameObject turret;
	public LayerMask enemyLayer;
	public bool usePhysic;
	public float range;
	public List<LSBeamEffect> beamEffects;
	public Transform weaponTransform;

	//----------------------------------------------------------------
	private LineRenderer laser; 
	/// <summary>
	/// One accumulated texture offset per effect, indexed like beamEffects and sized in Start.
	/// </summary>
	private Vector2[] currentOffset;

	//----------------------------------------------------------------

    public LSBeam()
    {
    }
	void Start () 
	{
		laser = gameObject.AddComponent<LineRenderer>();
		
		currentOffset = new Vector2[beamEffects.Count];	
		
		
		// There is one material per effect; an effect without a texture keeps its plain material.
		laser.materials = Array.ConvertAll(new Material[beamEffects.Count], m => new Material(Shader.Find("Particles/Alpha Blended")));
		
		for(int i=0; i < beamEffects.Count; i++)
		{
			if(beamEffects[i].beamTexture!=null)
			{
			
				laser.materials[i].shader = Shader.Find("Particles/Alpha Blended");
				laser.materials[i].SetTexture("_MainTex",beamEffects[i].beamTexture);
				laser.materials[i].SetColor ("_TintColor",beamEffects[i].beamColor);
				// SetWidth applies to the whole line, so the size of the last textured effect is
				// the one that stays.
				laser.SetWidth(beamEffects[i].beamSize.x,beamEffects[i].beamSize.y);
				laser.materials[i].mainTextureScale = beamEffects[i].beamTiling;
			}
		}

		laser.SetVertexCount(2);		
		
		// The line stays hidden until the first BeamUpdate shows it.
		laser.GetComponent<Renderer>().enabled = false;		
	}

	void FixedUpdate () 
	{
		if(usePhysic)
			BeamUpdate();
	}
	
	
	void Update () 
	{
		if(!usePhysic)
			BeamUpdate();
	}
	
	void BeamUpdate()
	{

		for(int i=0;i < beamEffects.Count; i++)
		{
			currentOffset[i] += beamEffects[i].beamMove * Time.deltaTime;
			GetComponent<Renderer>().materials[i].SetTextureOffset("_MainTex",currentOffset[i]);
		}

		laser.GetComponent<Renderer>().enabled = true;
		laser.SetPosition(0,weaponTransform.position);
		
		Vector3 lastPosition = weaponTransform.position + weaponTransform.TransformDirection(Vector3.forward) * range;
		RaycastHit hit = new RaycastHit ();
		if(Physics.Raycast(weaponTransform.position,weaponTransform.TransformDirection(Vector3.forward),out hit,range, enemyLayer))
		{
			lastPosition = hit.collider.gameObject.transform.position;
			lastPosition = hit.point;
			LSHit enemyHit = new LSHit();
			// Damage is spread over time: power 50 with a 0.02 s step gives 1 per call, or 50 per
			// second.
			enemyHit.power = power*Time.deltaTime;
			enemyHit.owner = turret;
			hit.collider.gameObject.SendMessageUpwards("On_HitByTurret",enemyHit,SendMessageOptions.DontRequireReceiver);
		}
		
		laser.SetPosition(1,lastPosition);
	}
}
