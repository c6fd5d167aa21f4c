/*
 * Adds goldTest to LocalDB.gold once at start and saves it.
 */
using UnityEngine;

public class GoldTest : MonoBehaviour
{
	public int goldTest;

	private void Start()
	{
		LocalDB.gold += this.goldTest;
		LocalDB.save();
	}

	private void Update()
	{
	}
}
