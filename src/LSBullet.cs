/*
 * Moves a projectile forward each step and steers it at target during its first second. It is
 * destroyed after lifeTime real seconds, or on the first enemyLayer collider within
 * colliderRadius, which is sent On_HitByTurret with the full power.
 */
using UnityEngine;

public class LSBullet : MonoBehaviour 
{
	public float speed;
	public float power;
	public float lifeTime;
	public GameObject turret;
	public LayerMask enemyLayer;
	public bool usePhysic;
	public float colliderRadius;
	
	public GameObject target;
	
	private float start;
	private Transform trans;
	
	void Start () 
	{
		trans = transform;
		start = Time.realtimeSinceStartup;
	}
	
	void FixedUpdate () 
	{
		if(usePhysic)
			BulletUpdate();
	}
	
	
	void Update () 
	{
		if(!usePhysic)
			BulletUpdate();
	}
	
	void BulletUpdate()
	{
		// The lifetime uses real time since startup, so Time.timeScale does not affect it.
		float delta = Time.realtimeSinceStartup - start;
		if(delta < lifeTime)
		{
			// Only the first second is guided, while the target lives; after it the bullet flies on.
			if(delta <= 1 && target) 
				trans.LookAt(target.transform.position);
			trans.Translate(Vector3.forward * speed * (usePhysic ? Time.fixedDeltaTime : Time.smoothDeltaTime));
			
			Collider[] hitColliders = Physics.OverlapSphere(transform.position,colliderRadius,enemyLayer);
			if(hitColliders.Length > 0)
			{
				LSHit enemyHit = new LSHit();
				enemyHit.power = power;
				enemyHit.owner = turret;
				// Only the first collider found takes the hit.
				hitColliders[0].gameObject.SendMessageUpwards("On_HitByTurret",enemyHit,SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
			}	
		}
		else
			Destroy(gameObject);
	}
}
