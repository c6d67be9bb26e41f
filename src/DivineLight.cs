/*
 * Hero ability that heals the castle by Params[0], then caps it at castleLifeBase, so 90 plus 20
 * with base 100 gives 100.
 */
using UnityEngine;
using System;

public class DivineLight : HeroAbility 
{
		public DivineLight ()
	{
		
	}

	public override void execute ()
	{

		int value = Convert.ToInt32 (Params [0]);

		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController> ();

		lwc.CastleLife += value;

		if (lwc.CastleLife > lwc.castleLifeBase) {
			lwc.CastleLife = lwc.castleLifeBase;
		}
	}

}
