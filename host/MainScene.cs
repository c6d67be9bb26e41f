// Builder of the castle menu scene (Main).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the castle menu in order: the controller's audio and prefab fields, then the named
    /// buttons, then the panels, and Kit.Fill last, so Fill only makes the fields that are still
    /// empty.
    /// </summary>
    static void MainMenu()
    {
        Kit.Camera();
        var ui = Kit.Make("UI");
        ui.AddComponent<Image>();
        var main = ui.AddComponent<MainUIController>();
        main.clips = new List<AudioClip> { Kit.Clip("world-1"), Kit.Clip("world-2") };
        main.makerClip = Kit.Clip("maker");
        main.soundSprite = AudioPrefab("Sound");
        main.musicSprite = AudioPrefab("Music");
        main.scenePanelPerfab = ScenePanelPrefab();
        // The buttons' inspector bindings.
        var buttons = new Dictionary<string, UnityAction> { { "explanationButton", main.showExplainPanel }, { "gemButton", main.goToGemFrom },
            { "recipeButton", main.goToRecipeFrom }, { "rankButton", main.showSetNamePanel }, { "scoreButton", main.btnScoreClick } };
        foreach (var pair in buttons)
        {
            // Each key is both the button's name and the MainUIController field it is stored in,
            // so a key without a matching public field makes SetValue throw.
            var button = Bind(pair.Key, ui.transform, pair.Value);
            typeof(MainUIController).GetField(pair.Key).SetValue(main, button.gameObject);
        }
        // scoreButton is made and bound but starts hidden.
        main.scoreButton.SetActive(false);
        main.rankPanel = Kit.Panel<RankPanel>("rankPanel", ui.transform).gameObject;
        main.makerPanel = Kit.Panel<MakerPanel>("makerPanel", ui.transform).gameObject;
        main.userPanel = Kit.Panel<UserPanel>("userPanel", ui.transform).gameObject;
        // These eight panels get only the UIPanelBase type, and each is stored in the field of the
        // same name, closed at first.
        foreach (var name in new[] { "setNamePanel", "explainPanel", "gemPanel", "recipePanel", "setPanel", "scorePanel", "gemBuyPanel", "goldBuyPanel" })
        {
            typeof(MainUIController).GetField(name).SetValue(main, Kit.Panel<UIPanelBase>(name, ui.transform).gameObject);
        }
        Kit.Fill(main);
        // preButton and nextButton come from Fill as plain GameObjects, so their Buttons are added
        // here before binding; preButton then starts hidden.
        Engine.Bind(main.preButton.AddComponent<Button>(), main.preButtonClick);
        Engine.Bind(main.nextButton.AddComponent<Button>(), main.nextButtonClick);
        main.preButton.SetActive(false);
        main.cloudPanel.SetActive(false);
        main.startPanel.SetActive(false);
    }

    static GameObject AudioPrefab(string tag)
    {
        var prefab = Engine.CreatePrefab(tag);
        prefab.tag = tag;
        prefab.AddComponent<AudioSource>();
        return prefab;
    }

    static GameObject ScenePanelPrefab()
    {
        var prefab = Engine.CreatePrefab("ScenePanel");
        var panel = prefab.AddComponent<ScenePanel>();
        // Each of the five names must match a public GameObject field of ScenePanel, which
        // receives an Image child.
        foreach (var name in new[] { "floor", "tree", "stone", "cloudBig", "cloudSmall" })
        {
            typeof(ScenePanel).GetField(name).SetValue(panel, Kit.Make<Image>(name, prefab.transform).gameObject);
        }
        panel.btnStart = Bind("btnStart", prefab.transform, panel.startClick).gameObject;
        Kit.Fill(panel);
        // subPanel comes from Fill, so its two buttons can only be made after the Fill call; the
        // whole subPanel then starts hidden.
        Bind("btnSelectLevel", panel.subPanel.transform, panel.goToSelectLevel);
        Bind("btnMyHero", panel.subPanel.transform, panel.goToMyHero);
        panel.subPanel.SetActive(false);
        return prefab;
    }
}
