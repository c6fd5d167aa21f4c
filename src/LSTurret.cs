/*
 * Drives a two-axis turret whose yaw body and pitch cannon are found as the "[BodyAxis]" child and
 * its "[CanonAxis]" child, with each "[Weapon]" child of the cannon used as a muzzle. Each tick
 * TurretUpdate runs from FixedUpdate or Update, depending on targetPhysic. It may rescan with
 * RadarScan, steps the stored yaw and pitch toward the target or a rest point far ahead, and fires
 * bullets, homing missiles or persistent beams once the remaining aim error is within tolerance.
 * The target, tracking flags, ammunition, reload timers and missile lock timers are fields shared
 * by these steps. Events go out through SendMessage on this object and SendMessageUpwards on the
 * target, and Awake must have found the axes and weapons before any tick.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LSTurret : MonoBehaviour 
{
	/// <summary>
	/// Shared by every turret and created by the first one to wake. Launched shots are reparented
	/// to it, so they stop following the turret that fired them.
	/// </summary>
	public static Transform MoveSpace = null;
	[SerializeField]
	private float life= 0.0f;
	public float MaxLife
	{
		get
		{
			return maxLife;
		}
		
		set 
		{
				// Stores the magnitude only and does not touch life, so a lowered maximum leaves
				// life as it is until Life or Heal runs.
				maxLife = Mathf.Abs(value);
		
		
		}
	}
	public float Life
	{
		get
		{
			return life;
		}
		
		set 
		{
				life = Mathf.Clamp(value,0.0f,maxLife);
		
		
		}
	}
	[SerializeField]
	private float maxLife = 10000.0f;
	[SerializeField]
	private float yawSpeed = 50.0f;
	public float YawSpeed
	{
		get
		{
			return yawSpeed;
		}
		
		set 
		{
				yawSpeed = Mathf.Abs(value);
		
		
		}
	}
	[SerializeField]
	private float pitchSpeed = 25.0f;
	public float PitchSpeed
	{
		get
		{
			return pitchSpeed;
		}
		
		set 
		{
				pitchSpeed = Mathf.Abs(value);
		
		
		}
	}
	[SerializeField]
	private float minYawRotation = -90.0f;
	public float MinYawRotation
	{
		get
		{
			return minYawRotation;
		}
		
		set 
		{
				// Any sign gives the same result, stored as a non-positive angle: 45 or -45 both
				// become -45, and 200 becomes -180. MaxYawRotation is the positive twin, and the
				// pitch pair does the same within 90.
				minYawRotation = Mathf.Clamp( Mathf.Abs(value),0.0f,180.0f) * -1.0f;
		
		
		}
	}
		
	[SerializeField]
	private float maxYawRotation = 90.0f;
	public float MaxYawRotation
	{
		get
		{
			return maxYawRotation;
		}
		
		set 
		{
				maxYawRotation = Mathf.Clamp( Mathf.Abs(value),0.0f,180.0f);
		
		
		}
	}
	[SerializeField]
	private float minPitchRotation = 0.0f;
	public float MinPitchRotation
	{
		get
		{
			return minPitchRotation;
		}
		
		set 
		{
				minPitchRotation = Mathf.Clamp( Mathf.Abs(value),0.0f,90.0f) * -1.0f;
		
		
		}
	}
	
	[SerializeField]
	private float maxPitchRotation = 90.0f;
	public float MaxPitchRotation
	{
		get
		{
			return maxPitchRotation;
		}
		
		set 
		{
				maxPitchRotation = Mathf.Clamp( Mathf.Abs(value),0.0f,90.0f);
		
		
		}
	}
	
	[SerializeField]
	private bool customAILevel = false;
	public bool CustomAILevel
	{
		get
		{
			return customAILevel;
		}
		
		set 
		{
			
				customAILevel = value;
		
		
		}
	}

	/// <summary>
	/// IsLucky maps these levels to coefficients of 24, 49, 74 and 100, read as a percentage
	/// chance.
	/// </summary>
	public enum AI_Level {Low,Medium,High,Hell};
	[SerializeField]
	private AI_Level turretAI = AI_Level.Low;
	public AI_Level TurretAI
	{
		get
		{
			return turretAI;
		}
		
		set 
		{
			
				turretAI = value;
				// Choosing a preset hands the coefficient back to IsLucky. Setting TurretIACoef
				// does the reverse, so whichever of the two was set last wins.
				customAILevel = false;
		
		
		}
	}
		
	[SerializeField]
	private float turretIACoef = 0.0f;
	public float TurretIACoef
	{
		get
		{
			return turretIACoef;
		}
		
		set 
		{	
				// Kept within 0..100 to match the Random.Range(0,100) roll in IsLucky.
				turretIACoef = Mathf.Clamp(value,0,100);
				customAILevel = true;
		
		
		}
	}
	
	
	/// <summary>
	/// Set to 1 or 0 by the roll in AssignTarget. It multiplies the predicted lead in TrackTarget,
	/// so only a lucky lock leads a moving target.
	/// </summary>
	private float trackingLucky = 0.0f;

	/// <summary>
	/// Not serialized. Start and the ProjectileType setter overwrite it, so it ends up true only
	/// for bullets.
	/// </summary>
	private bool enablePrediction = true;
	public bool EnablePrediction
	{
		get
		{
			return enablePrediction;
		}
		
		set 
		{
				enablePrediction = value;
		
		
		}
	}

	[SerializeField]
	private bool lineOfSight = false;
	public bool LineOfSight
	{
		get
		{
			return lineOfSight;
		}
		
		set 
		{
			
				lineOfSight = value;
		
		
		}
	}
	
	[SerializeField]
	private LayerMask occluderMask;
	public LayerMask OccluderMask
	{
		get
		{
			return occluderMask;
		}
		
		set 
		{
			
				occluderMask = value;
		
		
		}
	}	
	
	[SerializeField]
	private LayerMask targetLayer;
	public LayerMask TargetLayer
	{
		get
		{
			return targetLayer;
		}
		
		set 
		{
			
				targetLayer = value;
		
		
		}
	}	
	
	[SerializeField]
	private string targetTag;
	public string TargetTag
	{
		get
		{
			return targetTag;
		}
		
		set 
		{
			
				targetTag = value;
		
		
		}
	}
	
	[SerializeField]
	private bool targetPhysic = true;
	public bool TargetPhysic
	{
		get
		{
			return targetPhysic;
		}
		
		set 
		{
				targetPhysic = value;
		
		
		}
	}	
	
	[SerializeField]
	private bool enableRadar = true;
	public bool EnableRadar
	{
		get
		{
			return enableRadar;
		}
		
		set 
		{
				enableRadar = value;
		
		
		}
	}	
	
	[SerializeField]
	private bool distancePriority = true;
	public bool DistancePriority
	{
		get
		{
			return distancePriority;
		}
		
		set 
		{
			
				distancePriority = value;
		
		
		}
	}	

	
	[SerializeField]
	private float detectionRadius = 2.0f;
	public float DetectionRadius
	{
		get
		{
			return detectionRadius;
		}
		
		set 
		{
			
				detectionRadius = Mathf.Abs(value);
		
		
		}
	}
	
	[SerializeField]
	private bool threatPriority = true;
	public bool ThreatPriority
	{
		get
		{
			return threatPriority;
		}
		
		set 
		{
			
				threatPriority = value;
		
		
		}
	}
	
	[SerializeField]
	private bool autoShoot = true;
	public bool AutoShoot
	{
		get
		{
			return autoShoot;
		}
		
		set 
		{
			
				autoShoot = value;
		
		
		}
	}	
	
	/// <summary>
	/// Set by AssignTarget. It is cleared only once there is no target and both remaining angles
	/// toward the rest point are below 0.001 degrees, so the turret finishes turning home first.
	/// </summary>
	bool mustTrack = false;
	
	[SerializeField]
	private float targetingTolerance = 2.0f;
	public float TargetingTolerance
	{
		get
		{
			return targetingTolerance;
		}
		
		set 
		{
			
				targetingTolerance = value;
		
		
		}
	}
	
	[SerializeField]
	private bool alternatedFire = false;
	public bool AlternatedFire
	{
		get
		{
			return alternatedFire;
		}
		
		set 
		{
			
				alternatedFire = value;
		
		
		}
	}
		
	public enum Projectile_Type {Bullet,Tracking,Beam};
	
	[SerializeField]
	private Projectile_Type projectileType = 0;
	public Projectile_Type ProjectileType
	{
		get
		{
			return projectileType;
		}
		
		set 
		{
				projectileType = value;
				
		
				// Ties prediction to the projectile type, the same rule Start applies.
				if(projectileType == Projectile_Type.Bullet)
				{
					enablePrediction = true;
				}
				else
				{
					enablePrediction = false;
				}
		
		
		}
	}
		
	[SerializeField]
	private float projectileDamagePower = 100.0f;
	public float ProjectileDamagePower
	{
		get
		{
			return projectileDamagePower;
		}
		
		set 
		{
			
				projectileDamagePower = Mathf.Abs(value);
		
		
		}
	}
	
	[SerializeField]
	private GameObject projectile = null;
	public GameObject Projectile
	{
		get
		{
			return projectile;
		}
		
		set 
		{
			
				projectile = value;
		
		
		}
	}	
	
	[SerializeField]
	private float projectileRadius = 0.02f;
	public float ProjectileRadius
	{
		get
		{
			return projectileRadius;
		}
		
		set 
		{
			
				projectileRadius = Mathf.Abs(value);
		
		
		}
	}
	
	[SerializeField]
	private float bulletSpeed = 10.0f;
	public float BulletSpeed
	{
		get
		{
			return bulletSpeed;
		}
		
		set 
		{
				bulletSpeed = Mathf.Abs(value);
		
		
		}
	}
	
	[SerializeField]
	private float firingRate = 0.5f;
	public float FiringRate
	{
		get
		{
			return firingRate;
		}
		
		set 
		{
				firingRate = Mathf.Abs(value);
		
		
		}
	}	
	
	[SerializeField]
	private float lockTime = 0.5f;
	public float LockTime
	{
		get
		{
			return lockTime;
		}
		
		set 
		{
				lockTime = Mathf.Abs(value);
		
		
		}
	}
	
	[SerializeField]
	private float missileWaitingTime = 0.0f;
	public float MissileWaitingTime
	{
		get
		{
			return missileWaitingTime;
		}
		
		set 
		{
				missileWaitingTime = Mathf.Abs(value);
		
		
		}
	}
		
	[SerializeField]
	private float flyingTime = 5.0f;
	public float FlyingTime
	{
		get
		{
			return flyingTime;
		}
		
		set 
		{
				flyingTime = Mathf.Abs(value);
		
		
		}
	}
	
	[SerializeField]
	private float missileSpeed = 5.0f;
	public float MissileSpeed
	{
		get
		{
			return missileSpeed;
		}
		
		set 
		{
				missileSpeed = Mathf.Abs(value);
		
		
		}
	}
		
	[SerializeField]
	private float missileRotationSpeed = 50.0f;
	public float MissileRotationSpeed
	{
		get
		{
			return missileRotationSpeed;
		}
		
		set 
		{
				missileRotationSpeed = Mathf.Abs(value);
		
		
		}
	}	
	
	[SerializeField]
	private float pulse = 0.0f;
	public float Pulse
	{
		get
		{
			return pulse;
		}
		
		set 
		{
			
				pulse = value;
		
		
		}
	}	
	
	[SerializeField]
	private List<LSBeamEffect> beamEffects = new List<LSBeamEffect>();
	public List<LSBeamEffect> BeamEffects
	{
		get
		{
			return beamEffects;
		}
		
		set 
		{
			
				beamEffects = value;
		
		
		}
	}	
	
	
	/// <summary>
	/// Gates On_TurretFire for bullets and beams. FireMissile sends it regardless.
	/// </summary>
	[HideInInspector]
	public bool fireNotifyEnable = true;
	
	public bool helper = true;
	
	public bool showturretProperties = true;
	public bool showLineOfSight = true;
	public bool showRadarProperties = true;
	public bool showProjectile = true;
	public bool showMunition = true;
	public bool showToolTip = true;
	public bool showEffect = false;
	
	/// <summary>
	/// Pitch in x and yaw in y, in degrees. The axes' rotations are rebuilt from these values each
	/// tracking step rather than read back.
	/// </summary>
	private Vector2 currentRotation; 
	
	private Transform bodyAxis;
	private Transform canonAxis;

	private GameObject target = null;
	/// <summary>
	/// Raw target position at the previous tracking step. Its difference from the current position
	/// is the per-step motion used for prediction.
	/// </summary>
	private Vector3 oldTargetPosition;
	/// <summary>
	/// True while the target was chosen because it hit the turret. While set, it blocks the
	/// distance-priority rescan.
	/// </summary>
	private bool inThreatTracking = false;
		
	private List<Transform> weapons = new List<Transform>();
	
	/// <summary>
	/// counterWeapons equals the number of weapons found in Awake. indexWeapon is the round-robin
	/// slot used by alternated fire.
	/// </summary>
	private int counterWeapons = 0;
	private int indexWeapon = 0;
	/// <summary>
	/// One slot per weapon, sized in Awake. A null slot means no live beam for that weapon.
	/// </summary>
	private GameObject[] beams;
	
	private float startShootTime = 0.0f;
	private float startLockTime = 0.0f;
	
	/// <summary>
	/// Missile sequence: a lock starts when the aim is good, fires after lockTime, then
	/// missileInWaiting blocks the next lock for missileWaitingTime.
	/// </summary>
	private bool missileLock = false;
	private float missileStartWaitingTime = 0.0f;
	private bool missileInWaiting = false;
	
	/// <summary>
	/// Capacity of the magazine. Awake fills ammunitionCount to it, and Reload never exceeds it.
	/// </summary>
	[SerializeField]
	private int defaultAmmunitionCount = 100;
	
	[SerializeField]
	private bool autoReload = true;
	public int DefaultAmmunitionCount
	{
		get
		{
			return defaultAmmunitionCount;
		}
		
		set 
		{
				defaultAmmunitionCount = Mathf.Abs(value);
		
		
		}
	}
	
	[SerializeField]
	private int ammunitionCount = 0;
	public int AmmunitionCount
	{
		get
		{
			return ammunitionCount;
		}
		
		set 
		{
				// Takes the magnitude and caps it at capacity, so -150 with a capacity of 100
				// gives 100.
				ammunitionCount = Mathf.Clamp(Mathf.Abs(value),0,defaultAmmunitionCount);
			
		
		}
	}
	
	public bool AutoReload
	{
		get
		{
			return autoReload;
		}
		
		set 
		{
				autoReload = value;
		
		
		}
	}
	
	[SerializeField]
	private float reloadTime = 0.0f;
	public float ReloadTime
	{
		get
		{
			return reloadTime;
		}
		
		set 
		{
			
				reloadTime = Mathf.Abs(value);
		
		
		}
	}
	
	[SerializeField]
	private bool lightEffect = false;
	public bool LightEffect
	{
		get
		{
			return lightEffect;
		}
		
		set 
		{
			
				lightEffect = value;
		
		
		}
	}
	
	[SerializeField]
	private Color lightColor;
	public Color LightColor
	{
		get
		{
			return lightColor;
		}
		
		set 
		{
			
				lightColor = value;
		
		
		}
	}
	
	[SerializeField]
	private float lightRange = 0.0f;
	public float LightRange
	{
		get
		{
			return lightRange;
		}
		
		set 
		{
			
				lightRange = Mathf.Abs(value);
		
		
		}
	}
	
	[SerializeField]
	private float flashTime = 0.1f;
	public float FlashTime
	{
		get
		{
			return flashTime;
		}
		
		set 
		{
			
				flashTime = Mathf.Abs(value);
		
		
		}
	}
	
	/// <summary>
	/// Filled only in Awake and only if lightEffect is on then, with indices matching weapons. The
	/// [Weapon] objects themselves act as the muzzle flash: they are hidden in Awake and shown for
	/// flashTime after each shot, and flashs holds the time each one was last shown.
	/// </summary>
	private List<GameObject> LightList = new List<GameObject>();
	private List<float> flashs = new List<float>();
	
	private float startReloadTime;
	
	/// <summary>
	/// Set by Fire when the magazine hits zero and cleared by Reload.
	/// </summary>
	private bool waitingReload = false;
	
	/// <summary>
	/// Set by the public Fire(). TrackTarget clears it after one step except for beams, where it
	/// stays set.
	/// </summary>
	private bool isHandFire = false;
	
	private AudioSource shootAudioSource;
	
	

	/// <summary>
	/// Reads as off when there is no AudioSource, and the setter then does nothing.
	/// </summary>
	public bool SoundOff 
	{
		get 
		{		
			if(shootAudioSource!= null)
			{
			
				return !shootAudioSource.enabled;
			}
			
			return true;
		}
		
		set 
		{
			if(shootAudioSource!= null)
			{
				shootAudioSource.enabled = !value;
			}
		}
	}

	public float SoundVolume 
	{
		get 
		{
			if(shootAudioSource!= null)
			{
				return shootAudioSource.volume;
			}
			return 0;
		}
		
		set 
		{
			if(shootAudioSource!= null)
			{
				shootAudioSource.volume = value;
			}
		}
	}

	void Awake()
	{
		if(MoveSpace==null)
		{
		 	MoveSpace = (new GameObject("LSTurretMoveSpace")).transform;

		}
		
		// Requires a "[BodyAxis]" child holding a "[CanonAxis]" child. Only direct children of the
		// cannon named exactly "[Weapon]" become weapons.
		bodyAxis = transform.FindChild("[BodyAxis]").gameObject.transform;      	
       	canonAxis = bodyAxis.transform.FindChild("[CanonAxis]").gameObject.transform;  

	
		indexWeapon = 0;
		counterWeapons = 0;
		// Starting the clock here means the first bullet waits one firingRate after wake.
		startShootTime = Time.time;
		
		foreach (Transform t in canonAxis.transform)
        {
         	if(t.name == "[Weapon]")
			{			
				weapons.Add(t);
				if(lightEffect)
				{
					LightList.Add(t.gameObject);
					t.gameObject.SetActive(false);
					flashs.Add(0.0f);
				}
				counterWeapons ++;
			}
        }
	    beams = new GameObject[counterWeapons];
	    
	    // Overrides any inspector values for life and ammunition with full values.
	    life = maxLife;
	    
	    ammunitionCount = defaultAmmunitionCount;
	    
	    
	    mustTrack = false;
	    missileLock = false;
	    
	    shootAudioSource = gameObject.GetComponent<AudioSource>();
	}

	void Start()
	{
		if(projectileType == Projectile_Type.Bullet)
		{
			enablePrediction = true;
		}
		else
		{
			enablePrediction = false;
		}		
	}
	
	/// <summary>
	/// Exactly one of FixedUpdate and Update ticks the turret. The angle steps scale by
	/// fixedDeltaTime or smoothDeltaTime to match.
	/// </summary>
	void FixedUpdate () 
	{	
		if(targetPhysic)
		{
			TurretUpdate();
		}
	}
	
	void Update()
	{
	
		if(!targetPhysic)
		{
			TurretUpdate();
		}	
	}	
	
	
	void TurretUpdate()
	{
		Vector3 trackTarget = new Vector3(0.0f,0.0f,0.0f);

		if(life > 0.0f)
		{
			if(!target)
			{
				// A destroyed or dropped target also ends threat tracking, which re-enables
				// distance rescans.
				inThreatTracking = false;
			}
							
			// With distancePriority on, the radar rescans every tick so the nearest valid target
			// keeps winning, unless a threat took over. With it off, rescans happen only when
			// there is no target.
			if((enableRadar && distancePriority && !inThreatTracking) || (!target && enableRadar) )
			{
					if(projectileType == Projectile_Type.Beam && !target && !isHandFire)
					{
						DestroyBeam();
					}
					RadarScan();
			}
			
			if(projectileType == Projectile_Type.Beam && !target && !isHandFire)
			{
				DestroyBeam();
			}			

			
			if(target)
			{
				trackTarget = target.transform.position;
			
			}
			else
			{
				missileInWaiting = false;
				// With no target the turret aims at a distant point straight ahead of its root,
				// which turns it back to rest. Clearing missileInWaiting lets a new lock begin at
				// once on the next target.
				trackTarget = GetBackUpTarget();			
			}
			
			if(mustTrack || isHandFire)
			{					
				TrackTarget(trackTarget);
			}
			
			if(autoReload && waitingReload)
			{
				
				// Reloads strictly after reloadTime has passed, so a reloadTime of 0 reloads on
				// the next tick.
				if((Time.time - startReloadTime) > reloadTime)
				{
					Reload();
				}
			}	
		}
		else
		{
			// When dead, the turret announces the unlock to both sides, then keeps no target.
			if(target)
			{
				target.SendMessageUpwards("On_TurretUnLock",gameObject,SendMessageOptions.DontRequireReceiver);
				SendMessage("On_TargetUnLock",target,SendMessageOptions.DontRequireReceiver);
			}
			if(projectileType == Projectile_Type.Beam && !target)
			{
				DestroyBeam();
			}			
			target = null;
		}
		
		if(lightEffect && projectileType != Projectile_Type.Beam)
		{
			// Hides each flash older than flashTime. Beam lights are left to DestroyBeam instead.
			for(int i = 0; i < LightList.Count; i++)
			{
				if((Time.time - flashs[i]) > flashTime)
				{
					LightList[i].SetActive(false);
				}
			}
		}		
	}
	
		
	void TrackTarget(Vector3 enemy)
	{	

		Vector2 currentSpeed = new Vector2();
		Vector2 pitchVector = new Vector2();

		Vector3 diffVector;
		
		bool inRange = false;

		float sqrDistance = 0.0f;
		float yaw = 0.0f;  
		
		
		Vector3 backupPosition = enemy;
		
		// Fills sqrDistance and yaw for the reversal test below.
		inRange = TargetInRange(enemy,ref sqrDistance, ref yaw);	
		
		if(!inRange && projectileType == Projectile_Type.Beam && !isHandFire)
		{
			DestroyBeam();
		}
			
		
		if(enablePrediction && target)
		{

			diffVector = enemy - oldTargetPosition;			
			
			 if(target)
			{
				// Counts how many ticks a bullet moving bulletSpeed*dt per tick needs to reach the
				// target, then leads by that many ticks of the target's last motion. For example,
				// distance 20 with speed 10 and dt 0.02 is 100 ticks, so motion of 0.05 per tick
				// gives a lead of 5 units, applied only when trackingLucky is 1.
				float time = Vector3.Distance(transform.position,enemy) / (bulletSpeed  * (targetPhysic ? Time.fixedDeltaTime : Time.smoothDeltaTime));
				Vector3 trackEnemy =  diffVector * (time);
				backupPosition = enemy + trackEnemy * trackingLucky;
			}
		}
		

								
		// Going to world space and back leaves the cannon's local forward, (0,0,1). The aim point
		// is then expressed in the cannon's local space.
		Vector3 currentCanonOrientation = canonAxis.transform.InverseTransformDirection(canonAxis.transform.TransformDirection(Vector3.forward)); 
		Vector3 objectiveCanonOrientation = canonAxis.transform.InverseTransformPoint(backupPosition); 
	      	
	    currentSpeed = GetYawSpeed(currentCanonOrientation,objectiveCanonOrientation);
     	
     	// The step direction is flipped when four conditions hold: the aim point is behind the
     	// cannon, the target yaw plus the current yaw reach 180, the allowed arc is at least 180,
     	// and the arc is short of a full circle. The body then turns the other way round.
     	if(objectiveCanonOrientation.z <= 0.0f && (Mathf.Abs(yaw) + Mathf.Abs(currentRotation.y)) >= 180.0f && (Mathf.Abs(minYawRotation) + maxYawRotation) >= 180.0f && (Mathf.Abs(minYawRotation) + maxYawRotation) < 360.0f && target)
     	{
			currentSpeed.x *= -1.0f;     	
     	}
      	
     	currentRotation.y = currentRotation.y -  currentSpeed.x;
     	// A full -180..180 arc is left unclamped, so the stored yaw can grow past 180. AngleAxis
     	// accepts any angle.
     	if(!(minYawRotation == -180 && maxYawRotation == 180))
     	{
      		currentRotation.y = Mathf.Clamp(  currentRotation.y ,minYawRotation,maxYawRotation);
     	}
		bodyAxis.localRotation = Quaternion.AngleAxis(currentRotation.y,Vector3.up);
		
		// The cannon is zeroed while the aim point is measured, so elevation is taken from the
		// body's horizontal plane and not from the current pitch. The old pitch is restored before
		// the new one is applied.
		float tmpPitchRotation = canonAxis.localEulerAngles.x;
	
		canonAxis.localRotation = Quaternion.AngleAxis(0.0f,Vector3.right);
		objectiveCanonOrientation = canonAxis.transform.InverseTransformPoint(backupPosition);
		canonAxis.localRotation = Quaternion.AngleAxis(tmpPitchRotation,Vector3.right);

		pitchVector = GetPitchSpeed(currentCanonOrientation,objectiveCanonOrientation); 
		currentRotation.x = currentRotation.x + pitchVector.x;		
		// Pitch is stored with its sign flipped, because a positive x rotation tilts the cannon
		// down. For example, with limits 0..90, -30 (30 up) stays -30, while +10 (down) becomes 0.
		currentRotation.x = Mathf.Clamp(currentRotation.x * -1.0f , minPitchRotation,maxPitchRotation) * -1.0f; 
		canonAxis.localRotation = Quaternion.AngleAxis(currentRotation.x,Vector3.right);
		
		
		if(target || isHandFire)
		{
			// Stores the raw, unpredicted position, so the next prediction measures true target
			// motion.
			oldTargetPosition = enemy;
	
			// && binds tighter than ||, so hand fire skips the ammunition and weapon checks here.
			// Each Fire* method still checks ammunition per launch.
			if(autoShoot && ammunitionCount > 0  && counterWeapons > 0 || isHandFire)
			{	
				Fire(currentSpeed.y,pitchVector.y);	
				
			}
			
			// A target that has left range is dropped after this step's fire, and the radar can
			// pick again next tick.
			if(!inRange && target )
			{
				target.SendMessageUpwards("On_TurretUnLock",gameObject,SendMessageOptions.DontRequireReceiver);
				SendMessage("On_TargetUnLock",target,SendMessageOptions.DontRequireReceiver);
				inThreatTracking = false;
				target = null;
			}
		}
		else
		{
			if(Mathf.Abs(currentSpeed.y) < 0.001 && Mathf.Abs(pitchVector.y) < 0.001 && !target)
			{				
				mustTrack = false;
			}
		}
		
		if(projectileType != Projectile_Type.Beam)
		{
			// Hand fire lasts one step for bullets and missiles.
			isHandFire = false;
		}
	}
	
	Vector2 GetYawSpeed(Vector3 direction,Vector3 linear)
	{
		
		// Vector3.Angle is unsigned, so the sign comes from the aim's x and is then negated: an
		// aim point to the right gives a negative angle. TrackTarget subtracts it, which increases
		// yaw.
		float frontObjectiveAngle = Vector3.Angle(new Vector3(direction.x,0.0f,direction.z),new Vector3(linear.x,0.0f,linear.z)) * (Mathf.Sign(linear.x)) * -1.0f;
		
		float objectiveRotate = yawSpeed * Mathf.Sign(frontObjectiveAngle) * (targetPhysic ? Time.fixedDeltaTime : Time.smoothDeltaTime);
		
		// The step is capped so it never overshoots. For example, yawSpeed 50 with dt 0.02 allows
		// 1 degree, but a remaining 0.4 degrees is taken exactly. The result pairs the step with
		// the remaining angle.
		if(Mathf.Abs(objectiveRotate) >= Mathf.Abs(frontObjectiveAngle))
		{
			objectiveRotate = frontObjectiveAngle;
		}
	
		return new Vector2(objectiveRotate,frontObjectiveAngle);
	}
	
	Vector2 GetPitchSpeed(Vector3 direction,Vector3 linear)
	{
		// Elevation of the aim point, negated to match the stored pitch sign. The remaining angle
		// is measured against currentRotation.x and capped per tick like yaw.
		float frontObjectiveAngle = -Mathf.Atan2(linear.y,Mathf.Sqrt((linear.x * linear.x) + (linear.z * linear.z))) * Mathf.Rad2Deg;
			
		float currentAngle = frontObjectiveAngle - currentRotation.x;
		
		float objectiveRotate = pitchSpeed * Mathf.Sign(currentAngle) * (targetPhysic ? Time.fixedDeltaTime : Time.smoothDeltaTime);
		
		if(Mathf.Abs(objectiveRotate) >= Mathf.Abs(currentAngle))
		{
			objectiveRotate = currentAngle;
		}

		return new Vector2(objectiveRotate,currentAngle);
	}
	
	Vector3 GetBackUpTarget()
	{
		// Point 100000 units along the root's forward, starting from the cannon.
		return (canonAxis.position + transform.TransformDirection(Vector3.forward) * 100000.0f);
	}
	
	
	void Fire(float deltaYaw,float deltaPitch)
	{

		switch(projectileType)
		{		
			case Projectile_Type.Bullet :
				FireBullet(deltaYaw,deltaPitch);
			break;
			
			case Projectile_Type.Tracking :
				FireMissile(deltaYaw,deltaPitch);
			break;
			
			case Projectile_Type.Beam :
				FireBeam(deltaYaw,deltaPitch);
			break;
		}
		
		// Only an exact zero starts the reload timer, and only once. Without autoReload the turret
		// asks by message and stays waiting until Reload is called.
		if(ammunitionCount == 0)
		{
			if(!waitingReload)
			{
				waitingReload = true;
				startReloadTime = Time.time;
				
				if(!autoReload)
				{
					SendMessage("On_TurretNeedReload",SendMessageOptions.DontRequireReceiver);
				}
			}
		}		
		
		
	}

	/// <summary>
	/// Accepts the enemy only if it is within the angle limits and line of sight, strictly inside
	/// the radius, on a layer in targetLayer, and has a matching tag or the tag is empty. Layer 8,
	/// for instance, is tested as bit 256 of the mask. With force it locks anyway but still returns
	/// false.
	/// </summary>
	public bool SetTarget(GameObject enemy,bool force = false)
	{
		float sqrDistance = 0.0f;
		float yaw = 0.0f; 
			
		if(TargetInRange(enemy.transform.position,ref sqrDistance, ref yaw))
		{
			if(sqrDistance < (detectionRadius * detectionRadius))
			{
				if(((1 << enemy.layer) & targetLayer.value) != 0)
				{
					if(enemy.tag == targetTag || targetTag == "")
					{
						AssignTarget(enemy);
						return true;
					}
				}
			}
		}
		
		if(force)
		{
			AssignTarget(enemy);
		}
		
		return false;
	}
	
	public GameObject GetTarget()
	{
		return target;
	}


	void FireBullet(float deltaYaw,float deltaPitch)
	{
		// Fires when both remaining angles are under tolerance, or on hand fire, and only after
		// more than firingRate since the last shot.
		if((Mathf.Abs(deltaYaw) < targetingTolerance && Mathf.Abs(deltaPitch) < targetingTolerance) ||  isHandFire)
		{
			if(Time.time - startShootTime > firingRate)

			{

				if(fireNotifyEnable && target)
				{
					target.SendMessageUpwards("On_TurretFire" , gameObject,SendMessageOptions.DontRequireReceiver);
				}
				
				startShootTime = Time.time;

				// Alternated fire spends one round per shot. With none left it falls to the volley
				// loop, which fires nothing either.
				if(alternatedFire && ammunitionCount > 0)
				{
					LaunchBullet(indexWeapon);
					indexWeapon ++;
					if(indexWeapon == counterWeapons)
					{
						indexWeapon = 0;
					}
					
					ammunitionCount --;
				}
				else
				{
					// The volley fires each weapon in order while rounds remain: three weapons
					// with two rounds fire weapons 0 and 1.
					for(int i = 0; i < counterWeapons; i ++)
					{
						if(ammunitionCount > 0)
						{ 
							LaunchBullet(i);
							ammunitionCount --;
						}
					}
				}
			}
		}
	}
	
	void LaunchBullet(int weaponIndex)
	{
		// Restarts the shot sound on every bullet.
		if(shootAudioSource)
		{
			if(shootAudioSource.isPlaying)
			{
				shootAudioSource.Stop();
			}
			shootAudioSource.Play();
		}
		
		GameObject bulletShoot = new GameObject("BulletShoot");
		LSBullet bullet = bulletShoot.AddComponent<LSBullet>();
	
		//Assign Default Value
		bullet.speed = bulletSpeed;
		bullet.power = projectileDamagePower;

	
		// Lifetime is the time needed to cover the detection radius: a radius of 2 at speed 10
		// gives 0.2 seconds.
		bullet.lifeTime = detectionRadius / bulletSpeed;
		bullet.turret = gameObject;
		// Combining the masks lets the bullet stop on occluders as well as on targets.
		bullet.enemyLayer = (targetLayer|occluderMask);	
		bullet.usePhysic = targetPhysic;
		bullet.colliderRadius = projectileRadius;
		
		bullet.target = target;


		LaunchShoot(bulletShoot,weaponIndex);
		if(lightEffect)
		{
			flashs[weaponIndex] = Time.time;
			LightList[weaponIndex].SetActive(true);
		}
	}
	
	void FireMissile(float deltaYaw,float deltaPitch)
	{
		// Leaving tolerance at any tick cancels the lock, so the aim must hold for lockTime. Hand
		// fire does not bypass this, and firingRate is not used for missiles.
		if((Mathf.Abs(deltaYaw) < targetingTolerance && Mathf.Abs(deltaPitch) < targetingTolerance) && !missileInWaiting)
		{

			if(!missileLock)
			{
				missileLock = true;
				startLockTime =  Time.time;	
			}
		}
		else
		{
			missileLock = false;
		}
	
		if(missileInWaiting)
		{
			if(Time.time - missileStartWaitingTime > missileWaitingTime)
			{
				missileInWaiting = false;
			}
		}
		
		// For example, lockTime 0.5 and waiting 0 fire roughly every half second while the aim
		// holds.
		if(missileLock && Time.time - startLockTime > lockTime)
		{
			if(target)
			{
				target.SendMessageUpwards("On_TurretFire",gameObject,SendMessageOptions.DontRequireReceiver);
			}
			
			if(shootAudioSource)
			{
				if(shootAudioSource.isPlaying)
				{
					shootAudioSource.Stop();
				}
				shootAudioSource.Play();
			}
			

				missileStartWaitingTime = Time.time;	
				missileInWaiting = true;
				
				missileLock = false;
				if(alternatedFire && ammunitionCount > 0)
				{
					LaunchMissile (indexWeapon);
					indexWeapon ++;
					if(indexWeapon == counterWeapons)
					{
						indexWeapon = 0;
					}
					
					ammunitionCount --;
				}
				else
				{
					for(int i = 0; i < counterWeapons; i ++)
					{
						if(ammunitionCount > 0)
						{ 
							LaunchMissile (i);
							ammunitionCount --;
						}	
					}
				}

		}
	}
	
	void LaunchMissile(int weaponIndex)
	{
		GameObject missileShoot = new GameObject("MissileShoot");
		LSTracking missile = missileShoot.AddComponent<LSTracking>();
		missile.target = target;

		//Assign Default Value
		missile.speed = missileSpeed;
		missile.power = projectileDamagePower;
		missile.lifeTime = flyingTime;	
		missile.turret = gameObject;
		missile.enemyLayer = (targetLayer|occluderMask);
		missile.roationSpeed = missileRotationSpeed;

		// Each missile gets its own roll.
		missile.lucky = IsLucky();
		missile.usePhysic = targetPhysic;
		missile.colliderRadius = projectileRadius;
			
		LaunchShoot(missileShoot,weaponIndex);	
		
		if(lightEffect)
		{
			flashs[weaponIndex] = Time.time;
			LightList[weaponIndex].SetActive(true);
		}
	}
	
	void FireBeam(float deltaYaw,float deltaPitch)
	{
		if((Mathf.Abs(deltaYaw) < targetingTolerance && Mathf.Abs(deltaPitch) < targetingTolerance)  || isHandFire)
		{	
			
			
			if(fireNotifyEnable && target)
			{
				target.SendMessageUpwards("On_TurretFire",gameObject,SendMessageOptions.DontRequireReceiver);
			}

			// The sound starts only when the first weapon has no live beam.
			if(beams[0] == null)
			{
				if(shootAudioSource)
				{
					shootAudioSource.Play();
				}
			}
			
			
			
			// While aligned, every tick spends one round per weapon, whether or not its beam
			// already exists.
			for(int i = 0; i < counterWeapons; i ++)
			{
				if(ammunitionCount > 0)
				{ 
					LaunchBeam(i);
					ammunitionCount --;
				}
			}
		}
	}
	
	void LaunchBeam(int weaponIndex)
	{
		// A beam is created once per weapon slot and then reused. It follows the weapon transform,
		// and its reach is the detection radius.
		if(beams[weaponIndex]==null)
		{
			GameObject beamShoot = new GameObject("BeamShoot");
			LSBeam beam = beamShoot.AddComponent<LSBeam>();

			//Assign Default Value
			beam.power = projectileDamagePower;
			beam.turret = gameObject;
			beam.enemyLayer = (targetLayer|occluderMask);
			
			beam.usePhysic = targetPhysic;
			
			beam.range = detectionRadius;
			
			beam.beamEffects = beamEffects;

			beam.weaponTransform = weapons[weaponIndex].transform;
			
			//Save beam's Shoot

			beams[weaponIndex] = beamShoot;
		}
		
		
		if(lightEffect)
		{
			flashs[weaponIndex] = Time.time;
			LightList[weaponIndex].SetActive(true);
		}
	}
	
	
	
	
	/// <summary>
	/// Destroy completes after the current frame, after which the slots compare equal to null and
	/// LaunchBeam will rebuild them. Also stops the sound and hides every flash.
	/// </summary>
	void DestroyBeam()
	{
		for(int i = 0; i < beams.Length; i ++)
		{
			if(beams[i] != null)
			{
				Destroy (beams[i]);
			}
		}
		
		if(shootAudioSource)
		{
			shootAudioSource.Stop();
		}
		
		for(int i = 0; i < LightList.Count; i++)
		{
			LightList[i].SetActive(false);
		}
	}
	
	void LaunchShoot(GameObject shoot,int weaponIndex)
	{
		//Save shoot
		SendMessage("On_TurretShot",weapons[weaponIndex].gameObject,SendMessageOptions.DontRequireReceiver);
		
		// The projectile prefab must be set. It is spawned at the new object's position and
		// parented to it, so moving the shot to the muzzle carries the prefab along.
		GameObject go = (GameObject)Instantiate(projectile,shoot.transform.position,Quaternion.identity);
		go.transform.parent = shoot.transform;
		
		//Move Origin to Wepon point
		shoot.transform.position = weapons[weaponIndex].position;	
		
		//Look At Target position, or with none where the turret aims without one
		weapons[weaponIndex].LookAt(target ? target.transform.position : GetBackUpTarget());
		
		//Assign Shoot's Rotation
		shoot.transform.rotation = weapons[weaponIndex].rotation;
		
		// Reparenting keeps the world pose, so the shot no longer moves with the turret.
		shoot.transform.parent = MoveSpace;
	}

	void RadarScan()
	{
		float nearestSqrDistance = float.PositiveInfinity;

		int nearestIndex = -1;
		
		// Candidates come from colliders on targetLayer within the radius around the cannon. Each
		// is then checked by TargetInRange and by tag.
		Collider[] col = Physics.OverlapSphere(canonAxis.position, detectionRadius,targetLayer);
			
		
		for(int i = 0;i < col.Length;i++)
		{
			float sqrDistance = 0.0f;
			float yaw = 0.0f;
			
			if(TargetInRange(col[i].transform.position, ref sqrDistance,ref yaw))
			{
				if(col[i].transform.gameObject.tag == targetTag || targetTag == "")
				{	
					// Picks the nearest candidate, since nearestSqrDistance starts at infinity. The radius
					// check repeats the one in TargetInRange.
					if(sqrDistance < nearestSqrDistance && sqrDistance < (detectionRadius * detectionRadius))
					{
						 nearestSqrDistance = sqrDistance;
						 nearestIndex = i;
					}
				}
			}
		}
		
		if(nearestIndex == -1)
		{
			// An empty scan drops the target without unlock messages.
			target = null;
		}
		else if(nearestIndex > -1 && col[nearestIndex].transform.gameObject != target)
		{
			// Keeping the same target skips AssignTarget, so no repeated lock messages and no
			// fresh luck roll.
			AssignTarget(col[nearestIndex].transform.gameObject);
		} 

	}

	bool TargetInRange(Vector3 enemy,ref float sqrDistance, ref float yaw)
	{
		
		float cachePosY = transform.position.y;
		// The root is lifted to cannon height only for this measurement and then restored.
		// Distance and angles are therefore taken in the root's orientation at cannon height, not
		// in the yawed body's.
		transform.position = new Vector3(transform.position.x,canonAxis.position.y,transform.position.z);
		
		Vector3 localVectorToEnemy = transform.InverseTransformPoint(enemy);
		
		transform.position = new Vector3(transform.position.x,cachePosY,transform.position.z);
		
		sqrDistance  = localVectorToEnemy.sqrMagnitude;
		
		if(sqrDistance <= (detectionRadius * detectionRadius))
		{
			Vector3 forward = new Vector3(0.0f,0.0f,1.0f) ;
			
			// Yaw is positive to the right, for example 45 for a local point at (1,0,1). Pitch is
			// elevation, positive upward.
			yaw = Vector3.Angle(new Vector3(forward.x,0.0f,forward.z),new Vector3(localVectorToEnemy.x,0.0f,localVectorToEnemy.z)) * Mathf.Sign(localVectorToEnemy.x);
			
			float deltaPitch = Mathf.Atan2(localVectorToEnemy.y,Mathf.Sqrt((localVectorToEnemy.x * localVectorToEnemy.x) + (localVectorToEnemy.z * localVectorToEnemy.z))) * Mathf.Rad2Deg;
			
			// Pitch must lie within min..max, and min is stored as zero or negative, so the
			// default of 0 rejects anything below the horizon. A full -180..180 arc skips the yaw
			// test.
			if((yaw >= minYawRotation && yaw <= maxYawRotation && deltaPitch >= minPitchRotation && deltaPitch <= maxPitchRotation) || (maxYawRotation == 180.0f && minYawRotation == -180.0f && deltaPitch >= minPitchRotation && deltaPitch <= maxPitchRotation))
			{
				if(lineOfSight)
				{
					// Any occluder on the segment from the cannon to the point fails the test.
					if(Physics.Linecast(canonAxis.transform.position ,enemy,occluderMask))
					{
						return false;
					}
					else
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
			
			return false;
		}

		return false;
		
	}
	
	void AssignTarget(GameObject enemy)
	{
		// Seeding the previous position gives zero motion on the first prediction step.
		oldTargetPosition = enemy.transform.position ;
	
		// The old target is always unlocked first, even when it is the same object being
		// reassigned.
		if(target)
		{
			target.SendMessageUpwards("On_TurretUnLock",gameObject,SendMessageOptions.DontRequireReceiver);
			SendMessage("On_TargetUnLock",target,SendMessageOptions.DontRequireReceiver);
		}
		
		target = enemy;
		
		mustTrack = true;
		
		target.SendMessageUpwards("On_TurretLock",gameObject,SendMessageOptions.DontRequireReceiver);
		
		SendMessage("On_TargetLock",target,SendMessageOptions.DontRequireReceiver);
		
		if(IsLucky())
		{
			trackingLucky = 1.0f;
		}
		else
		{
			trackingLucky = 0.0f;
		}
		
	}
	
	bool IsLucky()
	{
		// With a preset level the coefficient is rewritten before the test, so TurretIACoef reads
		// the preset value after the first roll. Low (24) succeeds about a quarter of the time,
		// and Hell (100) always succeeds.
		float luky = Random.Range(0.0f,100.0f);

		if(!customAILevel)
		{
			switch(turretAI)
			{
				case AI_Level.Low:
					turretIACoef = 24;
				break;
				
				case AI_Level.Medium:
					turretIACoef = 49;
				break;
	
				case AI_Level.High:
					turretIACoef = 74;
				break;		
	
				case AI_Level.Hell:
					turretIACoef = 100;
				break;			
			}
		}	
	
		if(luky <= turretIACoef)
		{
			return true;
		}
		return false;
	}
		

	
	
	public void Heal()
	{
		Heal(maxLife);
	}
	/// <summary>
	/// Adds the amount and caps it at maxLife. A dead turret healed above zero resumes its ticks.
	/// The message carries the requested amount, not the amount applied.
	/// </summary>
	public void Heal(float heal)
	{
		life += heal;
		if(life >= maxLife)
		{
			life = maxLife;
		}
		
		SendMessage("On_TurretHeal",heal,SendMessageOptions.DontRequireReceiver);
		
	}
	
	public void Reload()
	{
		Reload(defaultAmmunitionCount);
	}
	
	/// <summary>
	/// Clears the waiting flag and adds rounds up to capacity. The message carries the requested
	/// count.
	/// </summary>
	public void Reload(int count)
	{
		waitingReload = false;
		
		ammunitionCount = ammunitionCount + count;
		
		if(ammunitionCount > defaultAmmunitionCount)
		{
			ammunitionCount = defaultAmmunitionCount;
		}
		
		SendMessage("On_TurretReload",count,SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// The next TurretUpdate tracks even without a target. Bullets and beams fire without
	/// alignment, and missiles still need a lock.
	/// </summary>
	public void Fire()
	{
		isHandFire = true;
	}
	
	
	public void On_TurretHit(LSHit hit)
	{
		// Hits on a dead turret are ignored, so On_TurretDestroyed is sent once.
		if(life > 0.0f)
		{
			life -=  hit.power;
		
			SendMessage("On_TurretUnderFire",hit,SendMessageOptions.DontRequireReceiver);
		
			if(threatPriority && !inThreatTracking)
			{
				if(hit.owner && hit.owner != target)
				{
					// The flag is set before SetTarget decides, so it stays set even if the
					// attacker is rejected, until the current target is gone.
					inThreatTracking = true;
					SetTarget(hit.owner,false);
				}
			}
			
			if(life <= 0.0f)
			{
				life = 0.0f;
				SendMessage("On_TurretDestroyed",SendMessageOptions.DontRequireReceiver);

			}
		}
	}
}
