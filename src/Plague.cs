using UnityEngine;
using System;

public class Plague : HeroAbility 
{

	public Plague()
	{
		
	}
	
	/// <summary>
	/// Params[0] is damage per tick, Params[1] the tick interval, Params[2] the slow rate and
	/// Params[3] the duration. The buff is periodic, not one-shot.
	/// </summary>
	public override void execute (params object[] targets)
	{
		Vector3 target = (Vector3)targets [0];
		
		int value1 = Convert.ToInt32 (Params [0]);

		float value4 = Convert.ToSingle (Params [1]);

		float value2 = Convert.ToSingle (Params [2]);

		float value3 = Convert.ToSingle (Params [3]);
		
		
		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController> ();
		
		foreach(GameObject g in lwc.monsters){

			Monster monster = g.GetComponent<Monster>();
			
			if (Vector2.Distance (new Vector2 (g.transform.position.x, g.transform.position.y), new Vector2 (target.x, target.y))
			    <= this.ReleaseRange) {
				
				PoisonBuff buff = new PoisonBuff();
				buff.EndTime = Time.time + value3;
				buff.hurt = value1;
				buff.reduceSpeedRate = value2;
				buff.ExecuteCategory = ExecuteCategory.周期;
				buff.IntervalTime = value4;
				buff.Ability = this;
				
				monster.addBuff(buff);
				
			}
			
		}
	}
	
}
