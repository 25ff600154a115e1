/*
 * Serializable record of a name, number, duration and StateSwitcher play mode.
 */
using UnityEngine;

[System.Serializable]
public class Qaction 
{
	public string name;
	public int num;
	public float dur;	
	public StateSwitcher.How how;

	public Qaction(string inName, int inNum, float inDur, StateSwitcher.How inPlay = StateSwitcher.How.Play)
	{
		name = inName;
		num = inNum;
		dur = inDur;
		how = inPlay;
	}

	/// <summary>
	/// num stays zero and how keeps its enum default value.
	/// </summary>
	public Qaction(string inName, float inDur)
	{
		name = inName;
		dur = inDur;
	}
}
