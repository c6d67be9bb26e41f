/*
 * Plain castle record pairing an ID and level with an experience value.
 */
using UnityEngine;

public class CastleData
{
    public CastleData()
    {
    }

    public int ID{ get; set;}

    public int Level{ get; set;}

    public int Experience{ get; set;}
}
