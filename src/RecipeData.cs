/*
 * Plain recipe record naming a combine target, its recipe strings and a buy condition.
 */
using UnityEngine;

public class RecipeData
{
    public RecipeData()
    {
    }

    public int ID{ get; set; }

    public string CombineTarget{ get; set; }

    public string[] CombineRecipes{ get; set; }

    public BuyCondition BuyCondition{ get; set; }
}
