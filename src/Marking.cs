using UnityEngine;
using System;

public class Marking : HeroAbility 
{

	public Marking()
	{
		
	}
	
	/// <summary>
	/// Params[0], read into value2, is the defence reduction. Params[1], read into value1, is the
	/// duration in seconds.
	/// </summary>
	public override void execute (params object[] targets)
	{
		GameObject target = (GameObject)targets [0];
		
		Monster monster = target.GetComponent<Monster> ();
		
		int value2 = Convert.ToInt32 (Params [0]);
		
		float value1 = Convert.ToSingle (Params [1]);
		

		//降低防御
		ReduceDefenseBuff buff = new ReduceDefenseBuff ();
		buff.EndTime = Time.time + value1;
		buff.value = value2;
		buff.ExecuteCategory = ExecuteCategory.单次;
		buff.Ability = this;
		
		monster.addBuff (buff);
		
	}
	
}
