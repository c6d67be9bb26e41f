/*
 * Hero ability that spawns Params[0] gem objects from lwc.gemPerfabs at the clicked point and sets
 * each one's attack force to Params[1].
 */
using UnityEngine;
using System;

public class SummonSecludedWolf : HeroAbility 
{
	public SummonSecludedWolf ()
	{
		
	}

	public override void execute (params object[] targets)
	{
		Vector3 target = (Vector3)targets [0];

		int count = Convert.ToInt32 (Params [0]);
		int attackForce = Convert.ToInt32 (Params [1]);
		int value3 = Convert.ToInt32 (Params [2]);

		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController> ();

		// Each spawn sits 0.3 units above the one before it, so three spawns land at offsets 0,
		// 0.3 and 0.6. A count of zero or less spawns nothing.
		for (int i = 0; i < count; i++) {

			GameObject obj=GameObject.Instantiate<GameObject>(lwc.gemPerfabs,target + new Vector3(0,i * 0.3f,0),Quaternion.identity);
			Gem gem = obj.GetComponent<Gem>();
			// ID and attack values are set right after Instantiate, before the new gem's Start
			// runs.
			gem.ID = 129;
			gem.AttackForce = attackForce;
			gem.AttackForceBase = attackForce;
			// Each spawn is registered in lwc.gems so the controller's gem loops include it.
			lwc.gems.Add(obj);
		}
	}
}
