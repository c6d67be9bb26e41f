/*
 * Prop that, when executed, adds a fixed 10 to the level controller's castle life.
 */
using UnityEngine;

public class AddLife : Prop
{
	private int value = 10;

	public AddLife ()
	{}





	public override void execute ()
	{
		LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController>();
		
		lwc.CastleLife+= value;

	}
}
