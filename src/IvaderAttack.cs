/*
 * Turns this object toward the scene object named GunTurret every frame. At a random interval of 2
 * to 5 seconds, chosen once in Start, it builds an InvaderShoot carrier that holds a bullet model.
 */
using UnityEngine;

public class IvaderAttack : MonoBehaviour {

	public GameObject bullet;
	private float startShootTime = 0;
	private float shootTime = 0;
	
	void Start () {
		startShootTime = Time.time;
		shootTime = Random.Range(2f,5f);
	}
	
	
	void Update () {

		transform.LookAt(GameObject.Find("GunTurret").transform.position);

		if(Time.time-startShootTime>shootTime){
            startShootTime = Time.time;
            GameObject weapon = new GameObject("InvaderShoot");
            InvaderShoot InvaderS = weapon.AddComponent<InvaderShoot>();

			InvaderS.speed = 2;
			InvaderS.power = 100;
			InvaderS.lifeTime = 20;
			InvaderS.invader = this.gameObject;
			InvaderS.enemyLayer = 10;
			InvaderS.usePhysic = true;
			InvaderS.colliderRadius = 0.05f;

			// The bullet is parented before the carrier is moved, so it follows the carrier to
			// this object's position and rotation.
			GameObject go =(GameObject)Instantiate( bullet ,weapon.transform.position,Quaternion.identity);
			go.transform.parent = weapon.transform;
			weapon.transform.position = transform.position;
            weapon.transform.rotation = transform.rotation;
			
 		}
	}
}
