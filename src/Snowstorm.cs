/*
 * Hero ability that deals Params[0] magic damage to each monster within ReleaseRange of the
 * clicked point and slows it with a DecelerateBuff.
 */
using UnityEngine;
using System;

public class Snowstorm : HeroAbility 
{
		public Snowstorm ()
	{
		
	}

	public override void execute (params object[] targets)
	{
		Vector3 target = (Vector3)targets [0];
		int hurt = Convert.ToInt32 (Params [0]);
		// All three params are read with Convert.ToInt32, so the slow rate and the duration are
		// whole numbers.
		int decelerateRate = Convert.ToInt32 (Params [1]);
		int duration = Convert.ToInt32 (Params [2]);

		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController> ();

		foreach(GameObject m in lwc.monsters){

			Monster monster = m.GetComponent<Monster> ();

			if (Vector2.Distance (new Vector2 (m.transform.position.x, m.transform.position.y), new Vector2 (target.x, target.y))
			    <= this.ReleaseRange) {
				monster.magicAttack(hurt,null);

				DecelerateBuff buff = new DecelerateBuff();
				// At Time.time 10 with a duration of 3, the slow ends at 13.
				buff.EndTime = Time.time + duration;
				buff.value = decelerateRate;
				buff.ExecuteCategory = ExecuteCategory.单次;
				buff.Ability = this;
				monster.addBuff(buff);

			}

		}

	}
}
