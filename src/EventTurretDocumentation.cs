using UnityEngine;

/// <summary>
/// Lists the messages a turret sends to its own GameObject; implement methods with these names on a
/// component of the turret to receive them.
/// </summary>
public class EventTurretDocumentation: MonoBehaviour
{
    #region Turret Documentation
		
	/// <summary>
	/// this event is sent to the turret when it is locked on its target
	/// </summary>
	/// <param name='target'>
	/// turret target
	/// </param>
	public void On_TargetLock(GameObject target)
	{
	
	}
		
	/// <summary>
	/// this event is sent to the turret when it unlocks its target or this one dies
	/// </summary>
	/// <param name='target'>
	/// turret target
	/// </param>
	public void On_TargetUnLock(GameObject target)
	{

	}

	/// <summary>
	/// this event is sent to the turret every time a shot is fired
	/// </summary>
	/// <param name='weapon'>
	/// turret weapon
	/// </param>
	public void On_TurretShot(GameObject weapon)
	{

	}

	/// <summary>
	/// this event is sent each time the turret has to be reloaded
	/// </summary>
	public void On_TurretNeedReload()
	{
	
	}
	
	/// <summary>
	/// this event is sent to the turret when it is reloaded
	/// </summary>
	/// <param name='ammuniction'>
	/// now available ammuniction
	/// </param>
	public void On_TurretReload(int ammuniction)
	{

	}

	/// <summary>
	/// this event is sent to the turret when it is hit
	/// </summary>
	/// <param name='hit'>
	/// Return a LSHit class with all information
	/// </param>
	/// <example>
	/// void On_TurretUnderFire(LSHit hit)
	/// {
	/// 	Debug.Log("I fire by  : " +  hit.owner.name + " power : " + hit.power);	
	/// }
	/// </example>
	public void On_TurretUnderFire(LSHit hit)
	{

	}
	
	/// <summary>
	/// This event is sent to the turret when it has ben destroyed
	/// </summary>
	public void On_TurretDestroyed()
	{
	}
	
	/// <summary>
	/// This event is sent to the turret when it is healed
	/// </summary>
	/// <param name='heal'>
	/// Health delta
	/// </param>
	public void On_TurretHeal(float heal)
	{
	}


#endregion
}
