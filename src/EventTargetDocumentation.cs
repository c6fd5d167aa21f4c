using UnityEngine;

/// <summary>
/// Lists the messages a turret sends to its target; implement methods with these names on the
/// target to receive them.
/// </summary>
public class EventTargetDocumentation 
{
#region Turret Documentation
		
	/// <summary>
	/// this event is sent to the target if this one is hit by a missile .
	/// </summary>
	/// <param name='hit'>
	/// Return a LSHit class with all information
	/// </param>
	/// <example>
	/// void On_HitByTurret(LSHit hit)
	/// {
	/// 	Debug.Log("i am hit by the turret : " +  hit.owner.name + " power  : " + hit.power);	
	/// }
	/// </example>
	public void On_HitByTurret(LSHit hit)
	{

	}
	
	/// <summary>
	/// this event is sent to the target when the turret locks it
	/// </summary>
	/// <param name='turret'>
	/// turret game object
	/// </param>
	/// <example>
	/// void On_TurretLock(GameObject turret)
	/// {
	/// 	Debug.Log("I'm locked by : " + turret.name);	
	/// }
	/// </example>
	public void On_TurretLock(GameObject turret)
	{

	}

	/// <summary>
	/// On_s the turret un lock.
	/// </summary>
	/// <param name='turret'>
	/// Turret.
	/// </param>
	public void On_TurretUnLock(GameObject turret)
	{

	}

	/// <summary>
	/// On_s the turret fire.
	/// </summary>
	/// <param name='turret'>
	/// Turret.
	/// </param>
	public void On_TurretFire(GameObject turret)
	{

	}
	
#endregion	
	
}
