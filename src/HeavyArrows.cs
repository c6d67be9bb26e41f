/*
 * Hero ability that deals Params[0] physical damage to the single monster passed as targets[0].
 */
using UnityEngine;
using System;

public class HeavyArrows : HeroAbility 
{

	public HeavyArrows()
	{

	}

	public override void execute (params object[] targets)
	{
		GameObject target = (GameObject)targets [0];

		int value = Convert.ToInt32 (Params [0]);

		Monster monster = target.GetComponent<Monster> ();

		monster.physicsAttack (value,null);

	}
}
