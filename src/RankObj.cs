/*
 * Serializable pair of a name and an integer score.
 */
using UnityEngine;


[System.Serializable]
public class RankObj
{
	public RankObj()
	{
	}

	public string name { get; set; }

	public int score { get; set; }
}
