/*
 * Flies a homing missile. Each step it turns toward target, or, when there is none, toward a far
 * point straight ahead that is fixed on the first such step. It then moves forward at speed plus
 * parentSpeed, and dies after lifeTime real seconds. Turning compares the heading of the last
 * movement with the direction to the destination and rotates at a fixed rate in the sign of the
 * difference: roationSpeed for yaw and half of it for pitch.
 */
using UnityEngine;
using System;

public class LSTracking : MonoBehaviour 
{
	public float parentSpeed;
	public GameObject target;
	public float power;
	public float speed;
	public float lifeTime;
	public float roationSpeed;
	public GameObject turret;
	public LayerMask enemyLayer;
	public bool lucky;
	public bool usePhysic;
	public float colliderRadius;

	private float start;

	private Vector3 velocity;
	private bool goAway = false;
	private Vector3 goAwayPosition;
	private Transform trans;
	private Vector3 euler = Vector3.zero;
	void Start () 
	{
		trans = transform;
		start = Time.realtimeSinceStartup;
		goAway = false;
		euler = transform.rotation.eulerAngles;
		// Without lucky, the missile drops its target and flies straight on.
		if(!lucky)target = null;
	}
	
	void FixedUpdate () 
	{
		if(usePhysic)
			TrackingUpdate();
	}
	
	
	void Update () 
	{
		if(!usePhysic)
			TrackingUpdate();
	}
	
	void TrackingUpdate()
	{
		if(Time.realtimeSinceStartup-start < lifeTime)
		{
			Vector3 currentPosition = trans.position;
			Vector3 destination;
			if(!target)
			{
				if(!goAway)
				{
					goAwayPosition = trans.position+ trans.TransformDirection(Vector3.forward)* 100000;
					goAway = true;
				}
				destination = goAwayPosition;
			}
			else
				destination = target.transform.position;

			
			Vector3 toTarget = destination - trans.position;
			// velocity is the displacement of the previous step, and it is zero before the first
			// move.
			float yaw   = MinYawAngle(velocity, toTarget);
			float pitch = DeltaPitch(velocity, toTarget);
			float yawRate = 0;
			float step = usePhysic ? Time.fixedDeltaTime : Time.smoothDeltaTime;

			// The sign is flipped because Yaw2Angle grows in the opposite sense to euler.y:
			// (1,0,0) gives -90, while the matching euler.y is 90.
			yawRate += Mathf.Sign(yaw) * roationSpeed * -1;
			// Only the sign of the pitch difference is kept, and its size is replaced by the fixed
			// rate.
			pitch = Mathf.Sign(pitch) * roationSpeed/2;
			
			euler.y += yawRate*step;
			euler.x += pitch*step;
			trans.rotation = Quaternion.Euler(euler);
			
			
			trans.Translate(Vector3.forward * (speed + parentSpeed) * step);
			
			velocity = trans.position - currentPosition;

			Collider[] hitColliders = Physics.OverlapSphere(transform.position,colliderRadius,enemyLayer);
			if(hitColliders.Length > 0)
			{
				LSHit enemyHit = new LSHit();
				enemyHit.power = power;
				enemyHit.owner = turret;
				hitColliders[0].gameObject.SendMessageUpwards("On_HitByTurret",enemyHit,SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
			}				
		}
		else
			Destroy(gameObject);
	}

    
    /// <summary>
    /// Returns the elevation in degrees, negated to match euler.x, where a positive value tilts
    /// down: (0,1,1) gives -45.
    /// </summary>
    private float Pitch2Angle(Vector3 vector)
    {
        return -Mathf.Atan2(vector.y, Mathf.Sqrt(vector.x * vector.x + vector.z * vector.z)) * Mathf.Rad2Deg;
    }
    
    private float DeltaPitch(Vector3 origine, Vector3 destination)
    {
        return Pitch2Angle(destination) - Pitch2Angle(origine);
    }


    private float Yaw2Angle(Vector3 vector)
    {
		Vector3 v = new Vector3();
		v.x = -vector.x;
		v.y = 0f;
		v.z = vector.z;
		v.Normalize();
        float yawAngle = Mathf.Acos(v.x) * Mathf.Rad2Deg;

        if (vector.z >= 0)
        {
            if (vector.x >= 0)
                yawAngle = (yawAngle - 90) * -1;
            else
                yawAngle = 450 - yawAngle;
        }
        else
        {
            if (vector.x >= 0)
                yawAngle = yawAngle + 90;
            else
                yawAngle = 90 + yawAngle;
        }
        return yawAngle;
    }

    private float MinYawAngle(Vector3 origine, Vector3 destination)
    {
        float originYaw = Yaw2Angle(origine);
        float destinationYaw = Yaw2Angle(destination);
        return Mathf.DeltaAngle(originYaw, destinationYaw);
    }
}
