using UnityEngine;
using System;

public class LightChain : HeroAbility 
{

	public LightChain()
	{
		
	}
	
	/// <summary>
	/// Chains from targets[0] to monsters within 1 unit of the last one hit. Params[0] caps the
	/// count of monsters hit; monsters out of reach do not count.
	/// </summary>
	public override void execute (params object[] targets)
	{
		GameObject target = (GameObject)targets [0];
		
		Monster firstMonster = target.GetComponent<Monster> ();

		int maxJumps = Convert.ToInt32 (Params [0]);
		int hurt = Convert.ToInt32 (Params [1]);
		
		float decayRate = Convert.ToSingle (Params [2]);

		int jumpRange = 1;


		//首个目标造成全额伤害
		firstMonster.Life -= hurt;

		int jump = 1;

		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController> ();

		Vector3 exceptPoint = target.transform.position;

		//其他目标造成衰减伤害
		foreach (GameObject m in lwc.monsters) {

			if(m == target){
				continue;
			}

			Monster monster = m.GetComponent<Monster> ();
			
			if (Vector2.Distance (new Vector2 (m.transform.position.x, m.transform.position.y), new Vector2 (exceptPoint.x, exceptPoint.y))
			    <= jumpRange) {


				// With Params[1] at 100 and Params[2] at 0.2, later hits deal 80 and then 64. The
				// int cast truncates.
				hurt = (int)(hurt * (1f - decayRate));

				monster.magicAttack(hurt,null);

				exceptPoint = m.transform.position;

				jump ++;

				if(jump >= maxJumps){
					break;
				}
			}

		}
	}
	
}
