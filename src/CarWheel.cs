/*
 * Spins every wheel about local x each physics step, in proportion to player z speed.
 */
using UnityEngine;

public class CarWheel : MonoBehaviour
{
    public Transform[] wheels;
	void FixedUpdate () {
        float angle = Time.fixedDeltaTime * Game.Instance.moveSpeed.z*0.15f;
        
        for(int i = wheels.Length-1; i>=0; i--){
            wheels[i].Rotate(Vector3.right, (angle), Space.Self);
        }
	}
}
