using UnityEngine;

/// <summary>
/// Hero adds only a purchase condition and experience to Unit.
/// </summary>
public class Hero : Unit 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public BuyCondition BuyCondition{get;set;}

	public int Experience{get;set;}
}
