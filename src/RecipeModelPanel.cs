using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Lists every recipe as "target = ingredients"; the player's own recipes are marked with √.
/// </summary>
public class RecipeModelPanel : UIPanelBase
{
    public Text txtRecipes;

    public void Init()
    {
        List<int> userRecipes = GlobalManager.getUserData().Recipes;
        string text = string.Empty;
        foreach (RecipeData recipe in GameData.getAllData<RecipeData>())
        {
            string mark = userRecipes.Contains(recipe.ID) ? "√ " : "  ";
            text += mark + recipe.CombineTarget + " = " + string.Join(" + ", recipe.CombineRecipes) + "\n";
        }
        txtRecipes.text = text;
    }
}
