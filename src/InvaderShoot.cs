using UnityEngine;

/// <summary>This class is used to create projectile &invaders shots</summary>
public class InvaderShoot : MonoBehaviour
{
    /// <summary>Projectile speed</summary>
    public float speed;
    /// <summary>projectile hit power</summary>
    public float power;
    /// <summary>Projectile duration</summary>
    public float lifeTime;
    /// <summary>Invader that is shooting this Projectile</summary>
    public GameObject invader;
    /// <summary>Layer target to hit</summary>
    public int enemyLayer;
    /// <summary>Check the update and use physic CollidingObjects functions</summary>
    public bool usePhysic;
    /// <summary>The radius to check if ther is a collinding object with the projectile</summary>
    public float colliderRadius;       
    private float start;
    private int hitLayerMask;        
    // Use this for initialization
    void Start()
    {
        // A mask with only enemyLayer set. Layer 10 gives 1 << 10 = 1024, so OverlapSphere sees
        // only that layer.
        hitLayerMask = 1 << enemyLayer;// I decide to add a target layer. so we dont need to add the gun layers.Depending on the game
        // Uses the real-time clock, so lifeTime counts seconds that Time.timeScale does not
        // affect.
        start = Time.realtimeSinceStartup;
    }

    /// <summary>We have to use physic collider  with FixedUpdate if the shooting object have a rigidbody. Ex:invader</summary>
    void FixedUpdate()
    {
        // Physics-driven shots move in FixedUpdate and the others in Update, so BulletUpdate runs
        // from exactly one of the two.
        if (usePhysic)
        {
            BulletUpdate();
        }
    }

    void Update()
    {
        if (!usePhysic)
        {
            BulletUpdate();
        }
    }

    void BulletUpdate()
    {
        if (Time.realtimeSinceStartup - start < lifeTime)
        {
            transform.Translate(Vector3.forward * speed * (usePhysic ? Time.fixedDeltaTime : Time.smoothDeltaTime));
            Collider[] cols = Physics.OverlapSphere(transform.position, colliderRadius, hitLayerMask);
            if (cols.Length > 0)
            {
                
                LSHit lsHit = new LSHit();
                lsHit.power = power;
                lsHit.owner = this.invader;
                // Only the first collider found gets the hit. DontRequireReceiver means a target
                // with no On_TurretHit is skipped without error, and the shot is gone after one
                // hit either way.
                cols[0].gameObject.SendMessageUpwards("On_TurretHit", lsHit, SendMessageOptions.DontRequireReceiver);                    
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
