using UnityEngine;
using System;

public class Marking : HeroAbility 
{

	public Marking()
	{
		
	}
	
	/// <summary>
	/// Params[0], read into reduceDefense, is the defence reduction. Params[1], read into duration,
	/// is the duration in seconds.
	/// </summary>
	public override void execute (params object[] targets)
	{
		GameObject target = (GameObject)targets [0];
		
		Monster monster = target.GetComponent<Monster> ();
		
		int reduceDefense = Convert.ToInt32 (Params [0]);
		
		float duration = Convert.ToSingle (Params [1]);
		

		//降低防御
		ReduceDefenseBuff buff = new ReduceDefenseBuff ();
		buff.EndTime = Time.time + duration;
		buff.value = reduceDefense;
		buff.ExecuteCategory = ExecuteCategory.单次;
		buff.Ability = this;
		
		monster.addBuff (buff);
		
	}
	
}
