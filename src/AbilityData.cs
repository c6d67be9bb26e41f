/*
 * Plain ability record that GameData loads as a JSON list and looks up by ID.
 */
using UnityEngine;

public class AbilityData
{
    public AbilityData()
    {
    }

    public int ID{ get; set;}

    public string Description{ get; set;}

    public int AbilityCategoryID{ get; set;}

    public int Level{ get; set;}

    public object[] Params{ get; set;}

}
