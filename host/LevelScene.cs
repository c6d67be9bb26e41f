// Builder of the battle scene (Level): the camera with the world controller, the UI overlay with
// its panels, and the prefabs the world instantiates.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the battle scene in a fixed order: the two tagged audio objects, then the camera
    /// carrying both CameraManager and LevelWorldController, then every prefab that the world
    /// controller's fields point at, and last the monster prefabs registered by path.
    /// </summary>
    static void Level()
    {
        // Sound and Music are separate objects, each with its own AudioSource and a tag of the
        // same name, so they can be found by tag rather than through a field.
        Kit.Make<AudioSource>("Sound", null, "Sound");
        Kit.Make<AudioSource>("Music", null, "Music");
        var camera = Kit.Camera();
        camera.AddComponent<CameraManager>();
        var lwc = camera.AddComponent<LevelWorldController>();
        // LevelUI builds the whole overlay and returns its root object, so the controller's UI
        // field holds that GameObject and not the LevelUIController on it.
        lwc.UI = LevelUI();
        lwc.bg = Kit.Make<SpriteRenderer>("bg").gameObject;
        lwc.shadow = Kit.Make("shadow");
        // Unlike the prefabs below, the attack range is a plain scene object made inactive, so it
        // stays hidden until something turns it on.
        lwc.attackRangePerfabs = Kit.Make<SpriteRenderer>("attackRange", null, null, false).gameObject;
        lwc.lazerPerfabs = LinePrefab("lazer");
        lwc.positionLinePerfabs = LinePrefab("positionLine");
        lwc.floorPerfabs = Sprite("floor");
        var floor = lwc.floorPerfabs.AddComponent<Floor>();
        // OperationUI starts inactive, and dropButton is made as its child, so the button shows
        // only once the floor's menu is activated.
        floor.operationUI = Kit.Make("OperationUI", lwc.floorPerfabs.transform, null, false).transform;
        floor.dropButton = Kit.ButtonWithText("dropButton", floor.operationUI).gameObject;
        // Clearable takes a function from the component to its action because the Stone or Tree
        // component doesn't exist until Clearable adds it; stone => stone.Clear is applied to that
        // new component.
        lwc.stonePerfabs = Clearable<Stone>("stone", stone => stone.Clear);
        lwc.treePerfabs = Clearable<Tree>("tree", tree => tree.Clear);
        // Only the tree prefab gets a tag here, so lookups by the "Tree" tag don't return stones.
        lwc.treePerfabs.tag = "Tree";
        lwc.startPointPerfabs = Sprite("start");
        lwc.endPointPerfabs = Sprite("end");
        lwc.middlePointPerfabs = Sprite("middle");
        // The middle point carries a second SpriteRenderer on a child named NumberSprite, drawn
        // alongside the point's own art.
        Kit.Make<SpriteRenderer>("NumberSprite", lwc.middlePointPerfabs.transform);
        lwc.gemPerfabs = GemPrefab();
        lwc.shockWavePerfabs = Engine.CreatePrefab("shockWave");
        lwc.shockWavePerfabs.AddComponent<Collider2D>();
        lwc.shockWavePerfabs.AddComponent<ShockWaveBody>();
        // The loop runs for i = 1 and 2, so it registers four prefabs: monster-1 and monster-2
        // under "Prefabs/Monster", and flymonster-1 and flymonster-2 under "Prefabs/FlyMonster".
        for (int i = 1; i <= 2; i++)
        {
            Engine.RegisterPrefab("Prefabs/Monster", MonsterPrefab("monster-" + i));
            Engine.RegisterPrefab("Prefabs/FlyMonster", MonsterPrefab("flymonster-" + i));
        }
    }

    /// <summary>
    /// Wires the overlay in three stages: it makes the objects the controller needs by explicit
    /// name, then Kit.Fill creates any UI field that is still empty, and only then binds the
    /// buttons, because several bindings read fields that Fill has just created.
    /// </summary>
    static GameObject LevelUI()
    {
        var ui = Kit.Make("UI");
        var luc = ui.AddComponent<LevelUIController>();
        var t = ui.transform;
        // btnPause and btnSpeed start as Image objects without a Button; their Buttons are added
        // further down, when they are bound.
        luc.lifeBar = Kit.Make<Image>("lifeBar", t).gameObject;
        luc.btnPause = Kit.Make<Image>("btnPause", t).gameObject;
        luc.btnSpeed = Kit.Make<Image>("btnSpeed", t).gameObject;
        // btnRecipe already has a Button from ButtonWithText, so further down it is read with
        // GetComponent rather than added.
        luc.btnRecipe = Kit.ButtonWithText("btnRecipe", t).gameObject;
        // The controller keeps the Text component of the tips prefab, not the GameObject; the
        // "Tips" tag sits on the prefab object.
        var tips = Engine.CreatePrefab("tips");
        tips.tag = "Tips";
        luc.tips = tips.AddComponent<Text>();
        luc.battleSkillPerfab = Engine.CreatePrefab("battleSkill");
        luc.battleSkillPerfab.AddComponent<Button>();
        var skill = luc.battleSkillPerfab.AddComponent<BattleSkillPanel>();
        // Fill creates selectedImage as an Image child, because its name contains "image"; it is
        // hidden at once so that a new skill button starts unselected.
        Kit.Fill(skill);
        skill.selectedImage.SetActive(false);
        luc.battleSkillItemInfoPerfab = Engine.CreatePrefab("battleSkillItemInfo");
        Kit.Fill(luc.battleSkillItemInfoPerfab.AddComponent<BattleSkillItemInfoPanel>());
        // Each Kit.Panel call makes the panel, fills its fields and leaves it inactive by default,
        // so all of these dialogs start closed.
        luc.fuhuoPanel = Kit.Panel<FuhuoPanel>("fuhuoPanel", t).gameObject;
        luc.successPanel = Kit.Panel<SuccessPanel>("successPanel", t).gameObject;
        luc.failurePanel = Kit.Panel<FailurePanel>("failurePanel", t).gameObject;
        luc.recipesModel = Kit.Panel<RecipeModelPanel>("recipesModel", t).gameObject;
        luc.gemInfoPanel = Kit.Panel<GemInfoPanel>("gemInfoPanel", t).gameObject;
        luc.guidePanel = Kit.Panel<GuidePanel>("guidePanel", t).gameObject;
        luc.optionPanel = Kit.Panel<UIPanelBase>("optionPanel", t).gameObject;
        luc.gemBuyPanel = Kit.Panel<UIPanelBase>("gemBuyPanel", t).gameObject;
        luc.confirmPanel = Kit.Panel<UIPanelBase>("confirmPanel", t).gameObject;
        // startPanel and skillInfoPanel are made with plain Make, so both start active;
        // skillInfoPanel is switched off after Fill, while startPanel stays shown.
        luc.startPanel = Kit.Make("startPanel", t);
        luc.lastText = Kit.Label("lastText", luc.startPanel.transform);
        luc.skillInfoPanel = Kit.Make("skillInfoPanel", t);
        luc.skillInfoContentPanel = Kit.Make("skillInfoContentPanel", luc.skillInfoPanel.transform);
        // Fill runs after the explicit assignments, so it only creates fields that are still null;
        // cloudPanel and txtHurtScore, which are hidden next, get their objects here.
        Kit.Fill(luc);
        luc.cloudPanel.SetActive(false);
        luc.skillInfoPanel.SetActive(false);
        luc.txtHurtScore.gameObject.SetActive(false);
        // The buttons' inspector bindings.
        Engine.Bind(luc.btnPause.AddComponent<Button>(), luc.gamePauseControl);
        Engine.Bind(luc.btnSpeed.AddComponent<Button>(), luc.gameSpeedControl);
        Engine.Bind(luc.btnRecipe.GetComponent<Button>(), luc.ShowRecipeDialog);
        // The local Bind makes a new button child with a text label under the given parent and
        // binds it; none of these buttons is kept in a controller field.
        Bind("btnSet", t, luc.showSetPanel);
        Bind("btnSkillInfo", t, luc.showSkillInfoPanel);
        Bind("btnView1", t, luc.btnView1);
        Bind("btnView2", t, luc.btnView2);
        // Three different objects get a btnClose child: skillInfoPanel closes through the
        // controller, while the panels in the last loop close through UIPanelBase.Hide.
        Bind("btnClose", luc.skillInfoPanel.transform, luc.closeSkillInfoPanel);
        // guidePanel and fuhuoPanel are stored as GameObjects, so their own components are fetched
        // back in order to bind their methods.
        Bind("btnFinish", luc.guidePanel.transform, luc.guidePanel.GetComponent<GuidePanel>().finishGuide);
        Bind("btnResurrection", luc.fuhuoPanel.transform, luc.fuhuoPanel.GetComponent<FuhuoPanel>().resurrection);
        var success = luc.successPanel.GetComponent<SuccessPanel>();
        // btnNext and btnAgain are SuccessPanel fields that Kit.Panel's fill created, so they are
        // bound in place rather than made through the local Bind.
        Engine.Bind(success.btnNext, luc.goToNextLevel);
        Engine.Bind(success.btnAgain, luc.againLevel);
        Bind("btnAgain", luc.failurePanel.transform, luc.againLevel);
        // The option panel's btnAgain calls setAgainLevel, while the failure panel's btnAgain
        // calls againLevel.
        Bind("btnAgain", luc.optionPanel.transform, luc.setAgainLevel);
        foreach (var panel in new[] { luc.successPanel, luc.failurePanel, luc.optionPanel })
        {
            // Each of the three panels gets its own btnReturn child, and all three call
            // returnCastle.
            Bind("btnReturn", panel.transform, luc.returnCastle);
        }
        foreach (var panel in new[] { luc.optionPanel, luc.gemInfoPanel, luc.recipesModel })
        {
            var basePanel = panel.GetComponent<UIPanelBase>();
            // basePanel is declared inside the loop, so each closure keeps its own panel rather
            // than the last one.
            Bind("btnClose", panel.transform, () => basePanel.Hide(true));
        }
        return ui;
    }

    /// <summary>
    /// A prefab holding only a LineRenderer, used for both the lazer and the positionLine prefabs.
    /// </summary>
    static GameObject LinePrefab(string name)
    {
        var prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<LineRenderer>();
        return prefab;
    }

    /// <summary>
    /// A stone or tree: a sprite with its own menu whose button clears it.
    /// </summary>
    static GameObject Clearable<T>(string name, System.Func<T, UnityEngine.Events.UnityAction> clear) where T : MonoBehaviour
    {
        var prefab = Sprite(name);
        prefab.AddComponent<Animator>();
        var operationUI = Kit.Make("OperationUI", prefab.transform, null, false).transform;
        var clearable = prefab.AddComponent<T>();
        Bind("clearButton", operationUI, clear(clearable));
        // T is generic, so its operationUI field can only be reached by name; if T has no public
        // instance field called exactly operationUI, GetField returns null and SetValue throws.
        typeof(T).GetField("operationUI").SetValue(clearable, operationUI);
        return prefab;
    }

    static GameObject GemPrefab()
    {
        var prefab = Sprite("gem");
        prefab.AddComponent<Animator>();
        var gem = prefab.AddComponent<Gem>();
        // The gem plays its shoot clip from its own AudioSource; Kit.Clip loads it from
        // "Sounds/sound-shoot".
        gem.audioSource = prefab.AddComponent<AudioSource>();
        gem.bulletShootClip = Kit.Clip("sound-shoot");
        gem.operationUI = Kit.Make("OperationUI", prefab.transform, null, false).transform;
        foreach (var name in new[] { "combineButton", "keepButton", "downLevelButton", "levelUpTwoButton", "levelUpButton", "infoButton" })
        {
            // Each of the six names must match a public Gem field that holds the button's
            // Transform; a name with no such field makes GetField return null, and SetValue then
            // throws.
            typeof(Gem).GetField(name).SetValue(gem, Kit.ButtonWithText(name, gem.operationUI).transform);
        }
        // particle starts inactive. CritTextPrefabs and bulletPrefab below hang off the Gem
        // component, not the world controller.
        gem.particle = Kit.Make("particle", prefab.transform, null, false);
        gem.CritTextPrefabs = Engine.CreatePrefab("critText");
        gem.CritTextPrefabs.AddComponent<TextMesh>();
        gem.bulletPrefab = Sprite("bullet");
        gem.bulletPrefab.AddComponent<TrailRenderer>();
        gem.bulletPrefab.AddComponent<Bullet>();
        return prefab;
    }

    /// <summary>
    /// Builds one monster prefab; Level calls it four times, once for each name.
    /// </summary>
    static GameObject MonsterPrefab(string name)
    {
        var prefab = Engine.CreatePrefab(name);
        prefab.tag = "Monster";
        prefab.AddComponent<Collider2D>();
        var monster = prefab.AddComponent<Monster>();
        // The animated art lives on a child named sprite, apart from the root that carries the
        // Monster and its Collider2D; MonsterSprite on that child gets a reference back to the
        // root.
        monster.sprite = Kit.Make<SpriteRenderer>("sprite", prefab.transform).gameObject;
        monster.sprite.AddComponent<Animator>();
        // The die clips end with an event that removes the monster.
        monster.sprite.AddComponent<MonsterSprite>().monster = prefab;
        // Both die clip names map to the same event method, "destoryObj"; each of the four calls
        // writes the same values again.
        Engine.AnimationEvents["monster-die"] = Engine.AnimationEvents["flymonster-die"] = "destoryObj";
        monster.lifeBar = Kit.Make<LifeBar>("lifeBar", prefab.transform).gameObject;
        monster.lifeBar.AddComponent<Image>();
        // lifeBarBg and MonsterSel are children that no Monster field holds, and MonsterSel starts
        // hidden.
        Kit.Make("lifeBarBg", prefab.transform);
        Kit.Make("MonsterSel", prefab.transform, null, false);
        return prefab;
    }
}
