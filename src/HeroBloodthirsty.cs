/*
 * Hero ability that gives one targeted gem a one-off BloodthirstyBuff, with value Params[0]
 * lasting Params[1] seconds.
 */
using UnityEngine;
using System;

public class HeroBloodthirsty : HeroAbility 
{
	public HeroBloodthirsty ()
	{
		
	}
	
	public override void execute (params object[] targets)
	{
		GameObject target = (GameObject)targets [0];
		
		Gem gem = target.GetComponent<Gem> ();
		
		float rate = Convert.ToSingle (Params [0]);
		float duration = Convert.ToSingle (Params [1]);
		
		BloodthirstyBuff buff = new BloodthirstyBuff ();
		// At Time.time 30 with duration 4, EndTime is 34.
		buff.EndTime = Time.time + duration;
		buff.value = rate;
		buff.ExecuteCategory = ExecuteCategory.单次;
		buff.Ability = this;
		
		gem.addBuff (buff);
	}
	
}
