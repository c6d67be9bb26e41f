/*
 * Hero ability that passes the clicked point and Params[0] damage to the level controller, which
 * spawns the moving shock wave.
 */
using UnityEngine;
using System;

public class ShockWave : HeroAbility 
{
		public ShockWave ()
	{
		
	}

	public override void execute (params object[] targets)
	{
		Vector3 target = (Vector3)targets [0];

		int hurt = Convert.ToInt32 (Params [0]);

		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController> ();

		lwc.createShockWaveBody (target, hurt);
	}
}
