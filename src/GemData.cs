/*
 * Plain gem record with attack stats, level, categories and a list of abilities, loaded from JSON.
 */
using System.Collections.Generic;
using UnityEngine;

public class GemData
{

	public GemData(){}

    public int ID{ get; set;}

	public string Title{ get; set;}

	public string Code{ get; set;}

    public string PicName{ get; set;}

    public int AttackForce { get; set; }

    public double AttackSpeed { get; set; }

    public int AttackRange { get; set; }

    public int AttackCategory { get; set; }

	public int Level{ get; set;}

	public int Category{ get; set;}

    public int UnitCategory { get; set; }

    public List<UnitAbilityData> Abilitys { get; set; }
}

/// <summary>
/// One entry of a gem's Abilitys list: an ability ID with its level.
/// </summary>
public class UnitAbilityData
{
    public UnitAbilityData() { }
    public int ID { get; set; }
    public int Level { get; set; }
}
