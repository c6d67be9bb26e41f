/*
 * Hero ability that deals Params[0] magic damage to each monster within ReleaseRange of the
 * clicked point, with no lasting effect.
 */
using UnityEngine;
using System;

public class IceBlast : HeroAbility 
{
		public IceBlast ()
	{
		
	}

	public override void execute (params object[] targets)
	{
		Vector3 target = (Vector3)targets [0];

		int hurt = Convert.ToInt32 (Params [0]);

		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController> ();

		foreach(GameObject m in lwc.monsters){

			Monster monster = m.GetComponent<Monster> ();

			// Only x and y count in the distance, and a monster at exactly ReleaseRange is hit.
			if (Vector2.Distance (new Vector2 (m.transform.position.x, m.transform.position.y), new Vector2 (target.x, target.y))
			    <= this.ReleaseRange) {
				monster.magicAttack(hurt,null);

			}

		}
	}
	
}
