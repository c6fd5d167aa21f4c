/*
 * Drives one invader: each physics step pushes it forward while it turns toward a target point,
 * and on reaching that point it picks a new random one and stops attacking. A turret hit aims it
 * at the shooter and turns attack on, and while attacking it fires a physics projectile about
 * every 0.6 seconds. Enough hits destroy it and lower the shared spawn count.
 */
using UnityEngine;
public class InvaderAI : MonoBehaviour {
	public float speed; 
	public GameObject explosion;  
	public GameObject bullet;  
     
    public bool attack = false;
	private float  life; 
	private Vector3 destination;
	   
	private float firingRate = 0.6f; 
	private float startShootTime;  

	// Use this for initialization
	void Start () {   
        life = 100; 
        speed = Random.Range(5f, 30f);
        startShootTime = Time.time;
	}
  
	void FixedUpdate () {
        GetComponent<Rigidbody>().AddRelativeForce(0, 0, speed);   
        transform.LookAt(destination);
		if (Vector3.Distance(destination, transform.GetComponent<Rigidbody>().position) < 0.5f)  
		{
			destination = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(0f, 1f), Random.Range(0f, 2f)); 
            speed = Random.Range(10f, 30f);  
            attack = false;
		}


        if (attack&& (Time.time - startShootTime > firingRate))
        {
            startShootTime = Time.time;
            GameObject projectileHolder = new GameObject("BulletShoot");
            InvaderShoot invader_shoot = projectileHolder.AddComponent<InvaderShoot>();
            invader_shoot.speed = 2f;
            invader_shoot.power = 100;
            invader_shoot.lifeTime = 20;
            invader_shoot.invader = this.gameObject;
            invader_shoot.enemyLayer = 10; // enemy layer.Depends on what you wanna shoot
            invader_shoot.usePhysic =true;
            invader_shoot.colliderRadius =0.05f;

            // The bullet is created at the new holder's position and parented before the holder is
            // moved, so setting the holder's pose afterwards carries the bullet to the invader's
            // position and facing.
            GameObject bullet_shoot= (GameObject)GameObject.Instantiate(bullet, projectileHolder.transform.position, Quaternion.identity);
            bullet_shoot.transform.parent = projectileHolder.transform;
            projectileHolder.transform.position =transform.position;
            projectileHolder.transform.rotation = transform.rotation;
        }
       
    }

    void On_HitByTurret(LSHit hit)  
    {
        destination = hit.owner.transform.position;
        attack = true; 
        // The life check keeps a later hit, arriving before the end-of-frame Destroy, from
        // counting the kill twice. For example, life 100 and a 60-power hit leave 40, and a second
        // such hit leaves -20 and kills.
        if (life > 0)
        {
            life -= hit.power;
            if(life <= 0)
            { 
                SpawnInvader.InvaderKill();
                Instantiate(explosion, transform.position , Quaternion.identity);   
                Destroy(this.gameObject);
            }
        }     
    }

   
}
