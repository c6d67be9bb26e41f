/*
 * Plain data holder pairing an ID and Title with a numeric ParaValue.
 */
using UnityEngine;

public class LevelMode  
{
	public int ID;

	public string Title;

	public double ParaValue;
}
