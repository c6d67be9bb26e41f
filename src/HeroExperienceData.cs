/*
 * Plain record pairing a hero level with an experience value.
 */
using UnityEngine;

public class HeroExperienceData
{
    public HeroExperienceData()
    {
    }

    public int ID{ get; set;}

    public int Level{ get; set;}

    public int Experience{ get; set;}
}
