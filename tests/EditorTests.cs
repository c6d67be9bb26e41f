/*
 * Drives the map editor and hero screen through the test host. Play.Start builds a scene after a
 * hook edits the loaded save, Engine.Tap, Engine.Click and Engine.Step feed input one frame at a
 * time, and Program.Execute runs host commands such as call and click. Helpers find tiles by row
 * and column, count objects by name, and read the JSON files the editor writes under
 * Application.dataPath. Each test acts step by step and then checks scene objects, UI text and the
 * saved files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The map editor (MapEdit) and the hero screen (MyHero).
/// </summary>
public class EditorTests : FailsOnLoggedException
{
    /// <summary>
    /// Matches exact names over everything the engine lists. Entries equal to null are skipped
    /// before their name is read.
    /// </summary>
    static int Count(string name)
    {
        return Engine.Objects().Count(o => o != null && o.name == name);
    }

    /// <summary>
    /// First throws when no tile has this row and column, so a bad coordinate fails the test here.
    /// </summary>
    static FloorEdit Floor(int row, int column)
    {
        return Engine.Objects().Where(o => o != null).Select(o => o.GetComponent<FloorEdit>())
            .First(f => f != null && f.element.row == row && f.element.column == column);
    }

    // A tap on a tile, as the host's click on a world object: a press at its place, then the release.
    static FloorEdit Tap(int row, int column)
    {
        var floor = Floor(row, column);
        Engine.Tap(floor.transform.position);
        // Input holds a tap for one frame, so each input gets its own Step. The press and the
        // click therefore fall in separate frames.
        Engine.Step();
        Engine.Click(floor.gameObject);
        Engine.Step();
        return floor;
    }

    // What a button bound to the scene's UI controller does in the inspector.
    static void Call(string method)
    {
        // The host command "call Canvas <method>" runs the named method on the object named
        // Canvas.
        Program.Execute(new[] { "call", "Canvas", method });
    }

    static string Saved<T>()
    {
        // The file is named by the type's ToString. For List<LevelPoint> that is
        // "System.Collections.Generic.List`1[LevelPoint].json".
        return File.ReadAllText(Path.Combine(Application.dataPath, typeof(T) + ".json"));
    }

    [Fact]
    public void EditorDrawsEditsSavesAndChangesLevel()
    {
        // Level 3: an 8 x 10 grid, two routes of three points, trees at (1,4), (3,8), (6,5).
        Play.Start("MapEdit", user => GlobalManager.selectLevel = 3);
        // The 8 x 10 grid has 80 cells; less the six points of the two routes, that leaves 74.
        Assert.Equal(74, Count("floor"));
        // Each of the two routes has one start, one middle and one end, which gives 2 of each,
        // plus the level's three trees.
        Assert.Equal(new[] { 2, 2, 2, 3 }, new[] { "start", "middle", "end", "tree" }.Select(Count));
        var ui = Play.Find<MapEditUIController>();

        var floor = Tap(0, 1);
        Assert.True(floor.operationUI.gameObject.activeSelf);
        floor.DropTree();
        Assert.False(floor.operationUI.gameObject.activeSelf);
        // The tree dropped on (0,1) joins the three trees the level already has.
        Assert.Equal(4, Count("tree"));

        floor = Tap(0, 2);
        // Dropdown index 3 drops nothing and leaves the tile's menu open. Index 1 gives a gem
        // whose code is S2.
        ui.gemCodeDropDown.value = 3;
        floor.DropGem();
        Assert.Equal(0, Count("gem"));
        Assert.True(floor.operationUI.gameObject.activeSelf);
        ui.gemCodeDropDown.value = 1;
        floor.DropGem();
        // The gem's sprite is checked one frame later.
        Play.Frames(1);
        Assert.Equal("gem-S2", floor.gem.GetComponent<SpriteRenderer>().sprite.name);

        Tap(1, 4).removeTree();
        Call("MapEditUIController.SaveLevel");
        Call("MapEditUIController.SaveGems");
        Assert.Equal(3, Count("tree"));
        // (1,4) lost its tree and (0,1) gained one, so the saved list is (0,1), (3,8) and (6,5).
        // PicName is null in every entry.
        Assert.Equal("[{\"Row\":0,\"Column\":1,\"PicName\":null},{\"Row\":3,\"Column\":8,\"PicName\":null},{\"Row\":6,\"Column\":5,\"PicName\":null}]", Saved<List<LevelPoint>>());
        Assert.Equal("[{\"Row\":0,\"Column\":2,\"Code\":\"S2\"}]", Saved<List<GemPoint>>());

        // Removing every tree leaves the gem on its tile: it is saved and its tile takes no other.
        Call("MapEditUIController.RemoveAllTree");
        Call("MapEditUIController.SaveLevel");
        Tap(0, 2).DropGem();
        Call("MapEditUIController.SaveGems");
        Assert.Equal(0, Count("tree"));
        Assert.Equal(1, Count("gem"));
        Assert.Equal("[]", Saved<List<LevelPoint>>());
        Assert.Equal("[{\"Row\":0,\"Column\":2,\"Code\":\"S2\"}]", Saved<List<GemPoint>>());

        // Level 2: one route of four points.
        ui.txtLevel.text = "2";
        // ChangeLevel passes through the Loading scene first. Until then allows up to 5 seconds
        // for MapEdit to come back.
        Call("MapEditUIController.ChangeLevel");
        Assert.Equal("Loading", Engine.SceneName);
        Play.Until(() => Engine.SceneName == "MapEdit", 5);
        // One more frame passes before the route points and trees of level 2 are counted.
        Play.Frames(1);
        Assert.Equal(new[] { 1, 2, 1, 3 }, new[] { "start", "middle", "end", "tree" }.Select(Count));
        Assert.Equal("2", Play.Find<MapEditUIController>().txtLevel.text);

        Call("MapEditUIController.GoToMain");
        Assert.Equal("Loading", Engine.SceneName);
        Play.Until(() => Engine.SceneName == "Level", 5);
        // Leaving for the main scene keeps the level that was typed in, here 2.
        Assert.Equal(2, GlobalManager.selectLevel);
    }

    [Fact]
    public void TileMenuOpensOnlyOnATapOffTheUiAndDropsOnlyOnEmptyTiles()
    {
        Play.Start("MapEdit");
        var controller = Play.Find<MapEditController>();
        // With the pointer over UI, a tap opens no tile menu. This is checked on both a desktop
        // and a mobile platform.
        EventSystem.current.pointerOverGameObject = true;
        foreach (var platform in new[] { RuntimePlatform.WindowsPlayer, RuntimePlatform.Android })
        {
            Application.platform = platform;
            Assert.False(Tap(0, 1).operationUI.gameObject.activeSelf);
        }
        EventSystem.current.pointerOverGameObject = false;

        // A second tap closes the first tile's menu and clears its tint.
        var first = Tap(0, 1);
        var second = Tap(0, 2);
        Assert.False(first.operationUI.gameObject.activeSelf);
        Assert.Equal(Color.white, first.GetComponent<SpriteRenderer>().color);
        Assert.True(second.operationUI.gameObject.activeSelf);
        // The controller's current selection follows the latest tapped tile.
        Assert.Equal(controller.currentSelectFloor, second.gameObject);

        // The level's tree at (2,2) fills its tile: no tree goes on it.
        Tap(2, 2).DropTree();
        Assert.Equal(3, Count("tree"));
    }

    /// <summary>
    /// Reads the avatars in child order, which the test treats as the order on screen.
    /// </summary>
    static List<HeroAvatar> Avatars(MyHeroUIController ui)
    {
        return Enumerable.Range(0, ui.allHeroAvatarPanel.transform.childCount)
            .Select(i => ui.allHeroAvatarPanel.transform.GetChild(i).GetComponent<HeroAvatar>()).ToList();
    }

    static void Click(GameObject go)
    {
        Engine.Click(go);
        Engine.Step();
    }

    [Fact]
    public void HeroScreenShowsHeroesAndPutsAnOwnedOneInBattle()
    {
        // Owned: Knight (1) and Druid (2, in battle); Warlord (3) locked.
        Play.Start("MyHero", user => user.Heros.ForEach(h => h.IsBattle = h.ID == 2));
        var ui = Play.Find<MyHeroUIController>();
        var avatars = Avatars(ui);
        // Druid (2) is in battle and comes first, then the owned Knight (1), then the locked
        // Warlord (3).
        Assert.Equal(new[] { 2, 1, 3 }, avatars.Select(a => a.Id));
        Assert.Equal(new[] { true, false, false }, avatars.Select(a => a.selectedImage.activeSelf));
        Assert.Equal(new[] { true, false, false }, avatars.Select(a => a.inBattleImage.activeSelf));
        Assert.Equal(new[] { false, false, true }, avatars.Select(a => a.lockImage.activeSelf));
        Assert.Equal("Druid", ui.heroTitleText.text);
        // For the selected hero that is already in battle, both the battle and the buy button stay
        // hidden.
        Assert.False(ui.battleButton.gameObject.activeSelf || ui.buyButton.gameObject.activeSelf);

        Click(avatars[2].gameObject);
        Assert.Equal("Warlord", ui.heroTitleText.text);
        Assert.True(ui.buyButton.gameObject.activeSelf && !ui.battleButton.gameObject.activeSelf);

        Click(avatars[1].gameObject);
        Assert.Equal(new[] { false, true, false }, avatars.Select(a => a.selectedImage.activeSelf));
        Assert.Equal("A steady defender of the castle.", ui.heroDescText.text);
        Assert.True(ui.battleButton.gameObject.activeSelf && !ui.buyButton.gameObject.activeSelf);
        Assert.Equal(5, ui.allSkillPanel.transform.childCount);
        Assert.Equal("Shock Wave", ui.skillNameText.text);
        // Splitting on "<b>Lv " gives one more part than there are matches. Nine parts therefore
        // means eight levels are listed.
        Assert.Equal(8, ui.skillDescText.text.Split(new[] { "<b>Lv " }, System.StringSplitOptions.None).Length - 1);

        Click(ui.skillToggleButton);
        Assert.True(ui.skillPanel.activeSelf && !ui.infoPanel.activeSelf);
        Click(ui.allSkillPanel.transform.GetChild(1).gameObject);
        Assert.Equal("Ice Blast", ui.skillNameText.text);
        Assert.Contains(HeroAbility.getSingle(18, 8).Description, ui.skillDescText.text);
        Click(ui.infoToggleButton);
        Assert.True(ui.infoPanel.activeSelf && !ui.skillPanel.activeSelf);

        // Choosing Knight for battle leaves him as the only hero in battle. The avatars are
        // rebuilt with him first: 1, 2, 3.
        Program.Execute(new[] { "click", "battleButton" });
        Assert.Equal(1, GameData.getData<UserData>().Heros.Single(h => h.IsBattle).ID);
        avatars = Avatars(ui);
        Assert.Equal(new[] { 1, 2, 3 }, avatars.Select(a => a.Id));
        Assert.True(avatars[0].inBattleImage.activeSelf && avatars[0].selectedImage.activeSelf);
        Assert.False(avatars[1].inBattleImage.activeSelf);
        Assert.False(ui.battleButton.gameObject.activeSelf);

        Call("MyHeroUIController.ReturnHome");
        Assert.Equal("Main", Engine.SceneName);
    }

    [Fact]
    public void HeroItemClickReachesThePanelUnlessScrolling()
    {
        Play.Start("MyHero");
        var item = Play.Find<HeroItem>();
        // A click that carries a scroll delta does not reach the panel, so the title stays empty.
        // A plain host click fills it with the hero's name and level.
        item.OnPointerClick(new PointerEventData(EventSystem.current) { scrollDelta = new Vector2(0, 1) });
        Assert.Equal("", Play.Text("txtTitle"));
        Program.Execute(new[] { "click", "HeroItem" });
        Assert.Equal("Knight", Play.Text("txtTitle"));
        Assert.Equal("Lv1", Play.Text("txtLevel"));
    }
}
