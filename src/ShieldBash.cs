/*
 * Hero ability that deals Params[1] physical damage to the targeted monster, then stuns it for
 * Params[0] seconds.
 */
using UnityEngine;
using System;

public class ShieldBash : HeroAbility 
{
		public ShieldBash ()
	{
		
	}

	public override void execute (params object[] targets)
	{
		GameObject target = (GameObject)targets [0];

		// Params are read in the reverse of their use: index 1 is the damage and index 0 the stun
		// time.
		int hurt = Convert.ToInt32 (Params [1]);

		Monster monster = target.GetComponent<Monster> ();

		float swoonTime = Convert.ToSingle (Params [0]);

		monster.physicsAttack (hurt,null);

		//昏迷
		SwoonBuff buff = new SwoonBuff ();
		buff.EndTime = Time.time + swoonTime;
		buff.ExecuteCategory = ExecuteCategory.单次;
		buff.Ability = this;
		
		monster.addBuff (buff);

	}
}
