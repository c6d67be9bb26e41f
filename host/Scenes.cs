// The scene builders: each creates the objects, prefabs and inspector values that the Unity scene
// of that name holds for the game's scripts.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("Main", MainMenu);
        Engine.RegisterScene("SelectLevel", SelectLevel);
        Engine.RegisterScene("Level", Level);
        Engine.RegisterScene("MapEdit", MapEdit);
        Engine.RegisterScene("MyHero", MyHero);
    }

    /// <summary>
    /// A button child with its inspector binding.
    /// </summary>
    static Button Bind(string name, Transform parent, UnityEngine.Events.UnityAction action)
    {
        var button = Kit.ButtonWithText(name, parent);
        Engine.Bind(button, action);
        return button;
    }

    static void Loading()
    {
        Kit.Camera();
        var loading = Kit.Make<BriroTix.LoadingController>("Canvas");
        Kit.Fill(loading);
    }

    static void SelectLevel()
    {
        Kit.Camera();
        var canvas = Kit.Make("Canvas");
        Kit.Make("LevelsPanel", canvas.transform);
        var item = Engine.CreatePrefab("LevelItem");
        item.AddComponent<Button>();
        item.AddComponent<Image>();
        Kit.Label("labTitle", item.transform);
        var levelItem = item.AddComponent<LevelItem>();
        Kit.Fill(levelItem);
        levelItem.imagePass.SetActive(false);
        levelItem.imageLock.SetActive(false);
        canvas.AddComponent<SelectLevelUIController>().levelObj = item;
    }
}
