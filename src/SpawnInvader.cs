using UnityEngine;

/// <summary>
/// spawnCounter is shared by every spawner, and InvaderAI lowers it on each kill; each scene's
/// spawner starts it from the invaders that are there.
/// </summary>
public class SpawnInvader : MonoBehaviour {
	public GameObject[] enemies;
    public static int spawnCounter;

	void Awake () {
		spawnCounter = FindObjectsOfType (typeof(InvaderAI)).Length;
	}

	public void Spawn (int count, int index) {
		// A whole batch is skipped only when 30 or more are counted.
		if (spawnCounter < 30) {
			for (int i = 0; i < count; i++) {	
				GameObject enemy = (GameObject)Instantiate (enemies [index],
				                                             new Vector3 (Random.Range (-3.5f, 3.5f), Random.Range (0f, 2f),Random.Range (-2f, 3.5f)),
				                                             Random.rotation); 
				enemy.name = "enemy";
                spawnCounter++;
			}
		}
	}

    public static void InvaderKill()
    {
       spawnCounter--;
    }

}
