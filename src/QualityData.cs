/*
 * Plain record pairing a level with an array of probabilities.
 */
using UnityEngine;

public class QualityData
{
    public QualityData()
    {
    }

    public int ID{ get; set;}

    public int Level{ get; set;}

    public double[] Probabilitys{ get; set;}
}
