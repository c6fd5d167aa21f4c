/*
 * Handles a roadside station that the player's car can drive through to refuel or crash into.
 * Entering its trigger refuels; a collision above safeSpeed ends the game. The trigger path, or
 * falling behind the camera, spawns the next station, and every outcome hands the object to
 * recycleCheckStation after a delay of 5. OnEnable clears the flags so a re-enabled instance works
 * again.
 */
using UnityEngine;

/// <summary>
/// 补给站;
/// </summary>
public class CheckStation : MonoBehaviour {

    private Transform trans;

    private bool isTriggerChecked = false;
    private bool isCrashChecked = false;

    private bool recycled = false;

	// Use this for initialization
	void Awake () {
        trans = transform;
    }

    void OnEnable() {
        isTriggerChecked = false;
        isCrashChecked = false;
        recycled = false;
    }
	
	// Update is called once per frame
	void Update () {
	    if (!isTriggerChecked)
        {
            if (trans.position.z < Game.Instance.cameraTrans.position.z)
            {
                isTriggerChecked = true;
                Game.Instance.generateCheckStation();
                recycle();
            }
        }
	}

    void OnTriggerEnter(Collider col)
    {
        if(isTriggerChecked)
        {
            return;
        }
        // Only a child collider of the player car counts; the root transform itself does not.
        if(col.transform != Game.Instance.mycarTrans && col.transform.root == Game.Instance.mycarTrans)
        {
            isTriggerChecked = true;
            Game.Instance.refuel();
            Game.Instance.generateCheckStation();
            recycle();
        }
    }

    void OnCollisionEnter(Collision colInfo)
    {
        if(isCrashChecked)
        {
            return;
        }
        if(colInfo.transform.root == Game.Instance.mycarTrans)
        {
            isCrashChecked = true;
            if (Game.Instance.moveSpeed.z > Global.instance.safeSpeed)
            {
                Game.Instance.state = Game.ST_OVER;
            }
            recycle();
        }
    }

    void recycle()
    {
        if (recycled)
        {
            return;
        }
        recycled = true;
        StartCoroutine(DelayInvoke.start(delegate {
                Game.Instance.recycleCheckStation(trans);
            }, 5f));
    }
}
