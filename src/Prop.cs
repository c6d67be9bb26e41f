/*
 * Base for usable items. It holds their ID, title, category, quantity and target kind, and offers
 * three execute overloads for no target, a unit or a point. Each overload does nothing unless a
 * subclass overrides it.
 */
using UnityEngine;

public class Prop
{
	public Prop(){
	}

	public int ID{
		set;
		get;
	}

	public string Title{
		set;
		get;
	}

	public PropCategory ProCategory{
		set;
		get;
	}

	public int Quantity{
		set;
		get;
	}

	public string Description{
		set;
		get;
	}

	public PropTarget PropTarget{set;get;}

	#region 目标 
	
	public virtual void execute(){}

	public virtual void execute(Unit target){}

	public virtual void execute(Vector3 point){}

	#endregion
}
