/*
 * Tests the castle menu, the Loading scene and level selection by sending text commands ("call",
 * "click", "key", "platform") through Program.Execute and stepping the engine with the Play and
 * Engine helpers. Each test starts a scene with Play.Start before reading controller fields or
 * label texts. The save (GameData), the user (GlobalManager), Application.systemLanguage and the
 * GAME_SERVER_URL variable carry state across steps. The ranking tests run their server work
 * inside WithServer and poll for results with WaitFor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The castle menu, the Loading scene and level selection, through the host's builders.
/// </summary>
public class MenuTests : FailsOnLoggedException
{
    /// <summary>
    /// Expected tint for the second world. The worlds-page and language tests compare it with the
    /// menu Image colour, and the loading test compares it with the camera background.
    /// </summary>
    static readonly Color World2 = new Color(150 / 256f, 196 / 256f, 232 / 256f);

    /// <summary>
    /// Builds the argument array as "call", object name, method, then any extra arguments, so
    /// Call("UI", "MainUIController.ChangeTextByLanguage", "Chinese") sends four strings.
    /// </summary>
    static void Call(string name, string method, params string[] args)
    {
        Program.Execute(new[] { "call", name, method }.Concat(args).ToArray());
    }

    static void Click(string name)
    {
        Program.Execute(new[] { "click", name });
    }

    /// <summary>
    /// Only useful after Play.Start has opened Main, because it looks the controller up in the
    /// running scene.
    /// </summary>
    static MainUIController Main()
    {
        return Play.Find<MainUIController>();
    }

    /// <summary>
    /// Looks the source up by its "Music" tag on every call, so the test sees the clip as it stands
    /// after the latest panel or world change.
    /// </summary>
    static AudioSource Music()
    {
        return GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>();
    }

    [Fact]
    public void MenuOpensOnANewSaveInTheDeviceLanguageTakenOnce()
    {
        Play.Start("Main", user =>
        {
            // The setup callback fills the new save before the menu opens, so both the device
            // language and 25 experience are present on first start.
            Application.systemLanguage = SystemLanguage.Chinese;
            user.Experience = 25;
        });
        var main = Main();
        var saved = GameData.getData<UserData>();
        Assert.Equal(1, saved.Language);
        Assert.Equal(1, saved.IsStart);
        Assert.Equal("设置", Play.Text("labSet"));
        Assert.Equal("1", Play.Text("labLevelValue"));
        // Experience 25 out of 100 gives the label "25/100" and the fill 25/100 = 0.25 checked
        // next.
        Assert.Equal("25/100", Play.Text("labDetailValue"));
        Assert.Equal(0.25f, main.filledImage.GetComponent<Image>().fillAmount);
        Assert.Equal("100", Play.Text("labGoldValue"));
        Assert.Equal("10", Play.Text("labGemValue"));
        Assert.Equal("ui-head-default", main.headImage.sprite.name);
        Assert.Equal(new[] { true, false }, main.scenes.Select(s => s.activeSelf));
        Assert.Equal("翠绿草原", main.scenes[0].GetComponent<ScenePanel>().txtTitle.text);
        Assert.Same(main.clips[0], Music().clip);

        // The next start keeps the saved language.
        Application.systemLanguage = SystemLanguage.English;
        // Clears the user and the data cache so the reloaded Main must take its language from the
        // save and not from objects kept in memory.
        GlobalManager.userData = null;
        GameData.dataCache.Clear();
        Engine.LoadScene("Main");
        // One step lets the new scene's start code set its labels before they are read.
        Engine.Step();
        Assert.Equal("设置", Play.Text("labSet"));
    }

    [Fact]
    public void WorldsPageWithColourAndMusicAndTheSubPanelLeadsToSelectLevel()
    {
        Play.Start("Main");
        var main = Main();
        Click("btnStart");
        var first = main.scenes[0].GetComponent<ScenePanel>();
        Assert.True(first.subPanel.activeSelf);

        Click("nextButton");
        Assert.Equal(new[] { false, true }, main.scenes.Select(s => s.activeSelf));
        Assert.Equal(World2, main.GetComponent<Image>().color);
        Assert.Same(main.clips[1], Music().clip);
        Assert.False(main.nextButton.activeSelf);
        Assert.True(main.preButton.activeSelf);

        // Going back a page also closes the first world's sub panel and shows btnStart again.
        Click("preButton");
        Assert.Same(main.clips[0], Music().clip);
        Assert.False(main.preButton.activeSelf);
        Assert.True(main.nextButton.activeSelf);
        Assert.False(first.subPanel.activeSelf);
        Assert.True(first.btnStart.activeSelf);

        Click("btnStart");
        Click("btnSelectLevel");
        // Selection passes through Loading first; Until then waits, bounded by 5, for SelectLevel.
        Assert.Equal("Loading", Engine.SceneName);
        Play.Until(() => Engine.SceneName == "SelectLevel", 5);
    }

    [Fact]
    public void ChangingLanguageSavesItAndReloadsTextsWorldsAndTablesOnTheSameWorld()
    {
        // Loading reads the level table before Main is open.
        Play.Start("Loading");
        Play.Until(() => Engine.SceneName == "Main", 5);
        // One frame lets Main finish starting before nextButton is clicked.
        Play.Frames(1);
        Click("nextButton");
        Call("UI", "MainUIController.ChangeTextByLanguage", "Chinese");
        var main = Main();
        Assert.Equal(new[] { false, true }, main.scenes.Select(s => s.activeSelf));
        Assert.Equal(World2, main.GetComponent<Image>().color);
        Assert.Equal(1, GameData.getData<UserData>().Language);
        Assert.Equal("等级:", Play.Text("labLevel"));
        Assert.Equal("排行", main.rankButton.transform.Find("Text").GetComponent<Text>().text);
        // Exactly two children shows the world pages were rebuilt for the new language and not
        // added a second time.
        Assert.Equal(2, main.sceneContent.transform.childCount);
        Assert.Equal("冰封山脉", main.scenes[1].GetComponent<ScenePanel>().txtTitle.text);

        Click("btnStart");
        Click("btnSelectLevel");
        Play.Until(() => Engine.SceneName == "SelectLevel", 5);
        Play.Frames(1);
        Assert.Equal("1-1 初出茅庐", Play.Text("labTitle"));
    }

    [Fact]
    public void MenuPanelsOpenAndTheAndroidBackKeyClosesThemAndOpensSettings()
    {
        Play.Start("Main");
        var main = Main();
        foreach (var button in new[] { "gemButton", "recipeButton", "explanationButton" })
        {
            Click(button);
        }
        foreach (var show in new[] { "btnScoreClick", "showGemBuyPanel", "showGoldBuyPanel", "showUserPanel", "showMakerPanel" })
        {
            Call("UI", "MainUIController." + show);
        }
        // The seven panels Escape must close; scorePanel and cloudPanel are checked open but are
        // not in this list.
        var closedByBack = new[] { main.gemPanel, main.recipePanel, main.explainPanel, main.gemBuyPanel, main.goldBuyPanel, main.userPanel, main.makerPanel };
        Assert.All(closedByBack, panel => Assert.True(panel.activeSelf, panel.name));
        Assert.True(main.scorePanel.activeSelf);
        Assert.True(main.cloudPanel.activeSelf);
        Assert.Equal("100", Play.Text("txtGold"));
        // makerPanel was opened last, so its clip is the one playing.
        Assert.Same(main.makerClip, Music().clip);

        // The desktop player ignores the key.
        Program.Execute(new[] { "key", "Escape" });
        Assert.False(main.setPanel.activeSelf);

        // After switching the platform to Android, Escape closes the panels, opens settings and
        // returns the music to the first world clip.
        Program.Execute(new[] { "platform", "Android" });
        Program.Execute(new[] { "key", "Escape" });
        Assert.All(closedByBack, panel => Assert.False(panel.activeSelf, panel.name));
        Assert.True(main.setPanel.activeSelf);
        Assert.Same(main.clips[0], Music().clip);
    }

    [Fact]
    public void RankingsAskForANameWithoutDeviceIdElseShowTheServersRanking()
    {
        Play.Start("Main");
        var main = Main();
        Click("rankButton");
        Assert.True(main.setNamePanel.activeSelf);
        Assert.False(main.rankPanel.activeSelf);

        var user = GlobalManager.getUserData();
        // A DeviceID and 500 damage, once saved, let recordData report this player.
        user.DeviceID = "tester";
        user.Damage = 500;
        GlobalManager.saveUserData(user);
        WithServer(() =>
        {
            // A second player at 900 is posted directly, so the ranking holds two rows, listed by
            // damage as 900 then 500.
            ApiManager.Update("other", 3, 40, 0, 900);
            GlobalManager.recordData();
            // Polls until both entries are on the server before opening the panel.
            WaitFor(() => ApiManager.GetDamageRank().Count == 2);
            Click("rankButton");
            Assert.True(main.rankPanel.activeSelf);
            Assert.Equal("1. other  900\n2. tester  500\n", Play.Text("txtRank"));
        });

        // WithServer has stopped the server by now, so the panel shows the unreachable message.
        Call("UI", "MainUIController.showRankPanel");
        Assert.Equal("Cannot reach the server", Play.Text("txtRank"));
    }

    [Fact]
    public void GoldAndGemsAreSavedAndShownAndNothingIsReportedWithoutDeviceId()
    {
        Play.Start("Main");
        // Starting from 100 gold and 10 gems, adding 50 and 5 gives 150 and 15, both on screen and
        // in the save.
        GlobalManager.AddGold(50);
        GlobalManager.AddCurrencyGem(5);
        Assert.Equal("150", Play.Text("labGoldValue"));
        Assert.Equal("15", Play.Text("labGemValue"));
        var saved = GameData.getData<UserData>();
        Assert.Equal(150, saved.Gold);
        Assert.Equal(15, saved.CurrencyGem);

        WithServer(() =>
        {
            GlobalManager.recordData();
            // Nothing is expected to arrive, so a fixed wait stands in for polling; an empty
            // ranking shows no report was sent without a DeviceID.
            Thread.Sleep(1000);
            Assert.Empty(ApiManager.GetDamageRank());
        });
    }

    [Fact]
    public void LoadingClimbsTo100TintedToTheSelectedLevelsWorldThenOpensTheTarget()
    {
        Play.Start("Main");
        GlobalManager.selectLevel = 3;
        Click("btnStart");
        Click("btnMyHero");
        Assert.Equal("Loading", Engine.SceneName);

        var shown = new List<string>();
        // The 300-step cap keeps the loop finite if Loading never hands over.
        while (Engine.SceneName == "Loading" && shown.Count < 300)
        {
            Engine.Step();
            // Stops before reading txtProcess, because that label belongs to Loading and is gone
            // once the target scene replaces it.
            if (Engine.SceneName != "Loading") break;
            Assert.Equal(World2, Camera.main.backgroundColor);
            shown.Add(Play.Text("txtProcess"));
        }
        // The frame that reaches 100% lets the target scene replace Loading.
        Assert.Equal(Enumerable.Range(0, 100).Select(p => p + "%"), shown.Distinct());
        Assert.Equal("MyHero", Engine.SceneName);
    }

    [Fact]
    public void SelectLevelMarksPassedOpenAndLockedLevelsAndLoadsAnOpenOne()
    {
        // The table is read out of Sort order.
        Play.Start("SelectLevel", user =>
        {
            user.PassLevel = 1;
            GameData.getAllData<LevelData>().Reverse();
        });
        var items = Engine.Objects().Select(o => o.GetComponent<LevelItem>()).Where(i => i != null).ToList();
        // The expected item order, taken from Sort and not from table order.
        var bySort = GameData.getAllData<LevelData>().OrderBy(l => l.Sort).ToList();
        Assert.Equal(bySort.Select(l => l.Title), items.Select(i => i.transform.Find("labTitle").GetComponent<Text>().text));
        // With PassLevel 1, the first level shows as passed, the second is open and the third and
        // fourth are locked.
        Assert.Equal(new[] { true, false, false, false }, items.Select(i => i.imagePass.activeSelf));
        Assert.Equal(new[] { false, false, true, true }, items.Select(i => i.imageLock.activeSelf));

        // Clicking a locked level must leave the scene unchanged.
        Engine.Click(items[2].gameObject);
        Engine.Step();
        Assert.Equal("SelectLevel", Engine.SceneName);

        Engine.Click(items[1].gameObject);
        Engine.Step();
        Assert.Equal("Loading", Engine.SceneName);
        // selectLevel takes the level's ID, not its position in the list.
        Assert.Equal(bySort[1].ID, GlobalManager.selectLevel);
        Play.Until(() => Engine.SceneName == "Level", 5);
    }

    /// <summary>
    /// Runs the action with the server stand-in listening on a free port; afterwards nothing listens there.
    /// </summary>
    static void WithServer(Action action)
    {
        // Binding to port 0 lets the OS choose a free port; the probe is stopped at once so
        // GameServer can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new GameServer(port);
        server.Start();
        // The variable is not reset afterwards, so later calls aim at a port where nothing
        // listens, which the ranking test relies on.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://localhost:" + port + "/");
        try
        {
            action();
        }
        finally
        {
            // Runs even when an assertion inside the action fails, so the port is released.
            server.Stop();
        }
    }

    static void WaitFor(Func<bool> condition)
    {
        // Polls every 50 ms and fails with "not reached in time" once 10 seconds have passed.
        var end = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "not reached in time");
            Thread.Sleep(50);
        }
    }
}
