/*
 * Hero ability that gives each gem within ReleaseRange of the clicked point an attack-speed buff
 * of Params[0] for Params[1] seconds.
 */
using UnityEngine;
using System;

public class Indignant : HeroAbility 
{
	public Indignant()
	{
		
	}
	
	public override void execute (params object[] targets)
	{
		Vector3 target = (Vector3)targets [0];
		
		float rate = Convert.ToSingle (Params [0]);
		float duration = Convert.ToSingle (Params [1]);
		
		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController> ();
		
		foreach(GameObject g in lwc.gems){
			
			// The x and y distance decides who is buffed; gems outside the radius are left
			// unchanged.
			if (Vector2.Distance (new Vector2 (g.transform.position.x, g.transform.position.y), new Vector2 (target.x, target.y))
			    <= this.ReleaseRange) {

				// A fresh buff per gem, so every gem holds its own instance and timer.
				IncreaseAttackSpeedBuff buff = new IncreaseAttackSpeedBuff();
				buff.EndTime = Time.time + duration;
				buff.value = rate;
				buff.ExecuteCategory = ExecuteCategory.单次;
				buff.Ability = this;

				Gem gem = g.GetComponent<Gem>();
				gem.addBuff(buff);
				
			}
			
		}
	}
	
}
