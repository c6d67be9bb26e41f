/*
 * Plain monster record with combat stats and two integer category codes, loaded from JSON.
 */
using UnityEngine;

public class MonsterData
{
	public MonsterData(){}

    public int ID{ get; set;}

	public string Title{ get; set;}

	public string PicName{ get; set;}

	public int Life{ get; set;}

	public int AttackForce{ get; set;}

	public int MoveSpeed{ get; set;}

	public int Defense{ get; set;}

	public int MoveCategory{ get; set;}

	public int MonsterCategory{ get; set;}

}
