// Builders of the map editor scene (MapEdit) and the hero screen (MyHero).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void MapEdit()
    {
        var controller = Kit.Camera().AddComponent<MapEditController>();
        controller.floorPerfabs = Sprite("floor");
        var floorEdit = controller.floorPerfabs.AddComponent<FloorEdit>();
        floorEdit.operationUI = Kit.Make("OperationUI", controller.floorPerfabs.transform, null, false).transform;
        controller.gemPerfabs = Sprite("gem");
        controller.gemPerfabs.AddComponent<GemEdit>();
        controller.stonePerfabs = Sprite("stone");
        controller.treePerfabs = Sprite("tree");
        controller.startPointPerfabs = Sprite("start");
        controller.middlePointPerfabs = Sprite("middle");
        controller.endPointPerfabs = Sprite("end");

        var canvas = Kit.Make<MapEditUIController>("Canvas");
        canvas.txtLevel = Kit.Make<InputField>("txtLevel", canvas.transform);
        canvas.txtLevel.text = GlobalManager.selectLevel.ToString();
        canvas.gemCodeDropDown = Kit.Make<Dropdown>("gemCodeDropDown", canvas.transform);
        // The scene's dropdown lists gem codes by hand; its last entry has no gem.
        foreach (var code in new[] { "R1", "S2", "E3", "X9" })
        {
            canvas.gemCodeDropDown.options.Add(new Dropdown.OptionData() { text = code });
        }
    }

    /// <summary>
    /// A prefab that is only a sprite on a tile, showing its own art until a script sets another.
    /// </summary>
    static GameObject Sprite(string name)
    {
        var prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
        return prefab;
    }

    static void MyHero()
    {
        Kit.Camera();
        var canvas = Kit.Make("Canvas");
        var ui = canvas.AddComponent<MyHeroUIController>();
        ui.allHeroAvatarPanel = Kit.Make<ToggleGroup>("allHeroAvatarPanel", canvas.transform).gameObject;
        // The info tab: the hero's title, description and Battle or Buy; the skill tab: the skills.
        ui.infoPanel = Kit.Make("infoPanel", canvas.transform);
        ui.heroTitleText = Kit.Label("heroTitleText", ui.infoPanel.transform);
        ui.heroDescText = Kit.Label("heroDescText", ui.infoPanel.transform);
        ui.skillPanel = Kit.Make("skillPanel", canvas.transform, null, false);
        ui.allSkillPanel = Kit.Make<ToggleGroup>("allSkillPanel", ui.skillPanel.transform).gameObject;
        ui.skillNameText = Kit.Label("skillNameText", ui.skillPanel.transform);
        ui.skillDescText = Kit.Label("skillDescText", ui.skillPanel.transform);
        ui.infoToggleButton = Kit.Make<Toggle>("infoToggleButton", canvas.transform).gameObject;
        ui.skillToggleButton = Kit.Make<Toggle>("skillToggleButton", canvas.transform).gameObject;
        // The two tabs are one toggle group: turning one on turns the other off.
        var tabs = canvas.AddComponent<ToggleGroup>();
        ui.infoToggleButton.GetComponent<Toggle>().group = tabs;
        ui.skillToggleButton.GetComponent<Toggle>().group = tabs;
        ui.infoToggleButton.GetComponent<Toggle>().isOn = true;
        Kit.Make("SelectedImage", ui.infoToggleButton.transform);
        Kit.Make("SelectedImage", ui.skillToggleButton.transform, null, false);

        ui.heroAvatarPrefab = Engine.CreatePrefab("HeroAvatar");
        ui.heroAvatarPrefab.AddComponent<Toggle>();
        var avatar = ui.heroAvatarPrefab.AddComponent<HeroAvatar>();
        Kit.Fill(avatar);
        avatar.selectedImage.SetActive(false);
        avatar.inBattleImage.SetActive(false);
        avatar.lockImage.SetActive(false);
        ui.skillItemPrefab = Engine.CreatePrefab("SkillItem");
        ui.skillItemPrefab.AddComponent<Toggle>();
        var skillItem = ui.skillItemPrefab.AddComponent<MyHeroSkillItem>();
        Kit.Fill(skillItem);
        skillItem.SelectedImage.SetActive(false);
        Kit.Fill(ui, ui.infoPanel.transform);
        ui.battleButton.transform.Find("Text").GetComponent<Text>().text = "Battle";
        Engine.Bind(ui.battleButton, ui.putInBattle);
        ui.buyButton.transform.Find("Text").GetComponent<Text>().text = "Buy";

        // A hero list item and the controller it reports to.
        Kit.Fill(Kit.Make<HeroPanelController>("HeroPanelController"));
        var heroData = GameData.getSingleData<HeroData>(1);
        var hero = Kit.Make<Hero>("Hero");
        hero.ID = heroData.ID;
        hero.Title = heroData.Title;
        hero.Level = 1;
        var item = Kit.Make<HeroItem>("HeroItem", canvas.transform);
        item.gameObject.AddComponent<HeroItemData>().data = hero;
    }
}
