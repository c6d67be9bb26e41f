/*
 * Hero ability that poisons each monster within ReleaseRange of the clicked point. Params are read
 * in the order damage per tick, tick interval, speed-reduction rate and duration in seconds.
 */
using UnityEngine;
using System;

public class Plague : HeroAbility 
{

	public Plague()
	{
		
	}
	
	public override void execute (params object[] targets)
	{
		Vector3 target = (Vector3)targets [0];
		
		int hurt = Convert.ToInt32 (Params [0]);

		float interval = Convert.ToSingle (Params [1]);

		float reduceSpeedRate = Convert.ToSingle (Params [2]);

		float duration = Convert.ToSingle (Params [3]);
		
		
		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController> ();
		
		foreach(GameObject g in lwc.monsters){

			Monster monster = g.GetComponent<Monster>();
			
			if (Vector2.Distance (new Vector2 (g.transform.position.x, g.transform.position.y), new Vector2 (target.x, target.y))
			    <= this.ReleaseRange) {
				
				// Each monster gets its own PoisonBuff with ExecuteCategory.周期 and an
				// IntervalTime, so with an interval of 1 and a duration of 5 it can tick about
				// five times.
				PoisonBuff buff = new PoisonBuff();
				buff.EndTime = Time.time + duration;
				buff.hurt = hurt;
				buff.reduceSpeedRate = reduceSpeedRate;
				buff.ExecuteCategory = ExecuteCategory.周期;
				buff.IntervalTime = interval;
				buff.Ability = this;
				
				monster.addBuff(buff);
				
			}
			
		}
	}
	
}
