/*
 * Hero ability that, at a clicked point, deals Params[0] magic damage to each monster within
 * ReleaseRange and stuns it for Params[1] seconds with a SwoonBuff.
 */
using UnityEngine;
using System;

public class ComeDown : HeroAbility 
{
	public ComeDown ()
	{

	}

	public override void execute (params object[] targets)
	{
		Vector3 target = (Vector3)targets [0];

		int hurt = Convert.ToInt32 (Params [0]);

		float swoonTime = Convert.ToSingle (Params [1]);

		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController> ();

		foreach(GameObject m in lwc.monsters){

			Monster monster = m.GetComponent<Monster> ();

			// The distance is measured on x and y only, so depth never excludes a monster; exactly
			// ReleaseRange away still counts.
			if (Vector2.Distance (new Vector2 (m.transform.position.x, m.transform.position.y), new Vector2 (target.x, target.y))
			    <= this.ReleaseRange) {
				monster.magicAttack(hurt,null);

				// Each monster gets its own buff instance, so expiry is tracked per monster.
				SwoonBuff buff = new SwoonBuff();
				buff.EndTime = Time.time + swoonTime;
				buff.ExecuteCategory = ExecuteCategory.单次;
				buff.Ability = this;
				monster.addBuff(buff);


			}

		}
	}
	
}
