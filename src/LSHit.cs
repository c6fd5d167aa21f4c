/*
 * Damage and its source, carried with the hit messages.
 */
using UnityEngine;

public class LSHit
{
	public float power;
	public GameObject owner;
}
