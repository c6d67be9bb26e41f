/*
 * Tests the game's core rules directly against the engine: grid path search, buff stacking and
 * timing, physical versus magic damage, the data tables and text keys in both languages, and the
 * save round trip. Each test inherits FailsOnLoggedException, so any script exception logged while
 * it runs fails it. Tests that need no scene call Engine.Reset and build objects by hand, while
 * the save test starts the Loading scene through Play.Start.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the game rests on: path search, buffs, damage, the data tables and the save.
/// </summary>
public class RuleTests : FailsOnLoggedException
{
    [Fact]
    public void NavigateFindsTheShortestRouteAroundWallsAndNoneWhenClosed()
    {
        // 5 x 5 open grid; a wall down column 2 leaves a gap at row 4 only.
        var grid = Element.initElement(5, 5, 1, 1, 0, 0);
        for (int row = 0; row < 4; row++) grid[row, 2].elementCategory = ElementCategory.Stone;

        // A first search ends where the second starts, then a stone goes on the cell it came from.
        Assert.Equal(2, Navigate.find(grid[0, 1], grid[0, 0], grid).Count);
        // With (0,1) now stone, the route from (0,0) must go down and through the only gap at
        // (4,2).
        grid[0, 1].elementCategory = ElementCategory.Stone;
        var path = Navigate.find(grid[0, 0], grid[0, 4], grid);

        // Every move must change the row to get down to row 4 and back: 8 moves, 4 of them diagonal.
        Assert.Equal(9, path.Count);
        Assert.Same(grid[0, 0], path[0]);
        Assert.Same(grid[0, 4], path[8]);
        Assert.Contains(grid[4, 2], path);
        Assert.All(path, e => Assert.Equal(ElementCategory.Move, e.elementCategory));
        for (int i = 1; i < path.Count; i++)
        {
            // Each step is a distance of one in both row and column, so a diagonal counts as a
            // single move.
            Assert.Equal(1, Math.Max(Math.Abs(path[i].row - path[i - 1].row), Math.Abs(path[i].column - path[i - 1].column)));
        }

        // Closing the gap walls column 2 off completely, and find then returns null rather than an
        // empty list.
        grid[4, 2].elementCategory = ElementCategory.Stone;
        Assert.Null(Navigate.find(grid[0, 0], grid[0, 4], grid));
    }

    [Fact]
    public void BuffsRefreshFromTheSameAbilityTickAndAreUndoneAtTheirEnd()
    {
        Engine.Reset();
        Kit.Camera();
        var monster = Kit.Make<Monster>("monster");
        monster.IsWalk = false;
        monster.lifeBar = Kit.Make<LifeBar>("lifeBar", monster.transform).gameObject;
        monster.lifeBar.AddComponent<Image>();
        monster.sprite = Kit.Make<SpriteRenderer>("sprite", monster.transform).gameObject;
        monster.AttackForceBase = monster.AttackForce = 100;
        monster.Life = monster.LifeBase = 100;
        Engine.Step();

        var aura = new Ability();
        // Both buffs share one Ability, so the second refreshes the first: one buff ending at 3,
        // with force 150 and not 200.
        monster.addBuff(new IncreaseAttackForceBuff { value = 0.5f, EndTime = 1, Ability = aura });
        monster.addBuff(new IncreaseAttackForceBuff { value = 0.5f, EndTime = 3, Ability = aura });
        Assert.Equal(150, monster.AttackForce);
        Assert.Equal(3, monster.Buffs.Single().EndTime);
        // A buff from another ability stacks on the base: 100 + 50 + 50 = 200, not the compounded
        // 150 × 1.5 = 225.
        monster.addBuff(new IncreaseAttackForceBuff { value = 0.5f, EndTime = 3, Ability = new Ability() });
        Assert.Equal(200, monster.AttackForce);

        // Burns at once, then at 0.5, 1.0 and 1.5 s; gone at 1.9 s with the tint.
        monster.sprite.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0);
        monster.addBuff(new FireBurnBuff { value = 10, IntervalTime = 0.5, EndTime = Time.time + 1.9f, ExecuteCategory = ExecuteCategory.周期 });
        Assert.Equal(90, monster.Life);
        // At 0.6 s one tick at 0.5 has landed after the first burn: 100 → 90 → 80.
        Engine.Run(0.6f);
        Assert.Equal(80, monster.Life);
        // At about 2.1 s the ticks at 1.0 and 1.5 give 60, the burn has ended at 1.9 and the tint
        // is reset, leaving the two attack buffs.
        Engine.Run(1.5f);
        Assert.Equal(60, monster.Life);
        Assert.Equal(Color.white, monster.sprite.GetComponent<SpriteRenderer>().color);
        Assert.Equal(2, monster.Buffs.Count);

        // At about 3.1 s both attack buffs have passed their end time of 3, and removing them
        // gives the force back to 100.
        Engine.Run(1);
        Assert.Empty(monster.Buffs);
        Assert.Equal(100, monster.AttackForce);
    }

    [Fact]
    public void PhysicalDamageTakesDefenceOffAndMagicDamageDoesNot()
    {
        Engine.Reset();
        var gem = Kit.Make<Unit>("gem");
        var monster = Kit.Make<Unit>("monster");
        monster.Life = 100;
        monster.Defense = 10;

        // Defence is taken off: 30 − 10 = 20 damage.
        monster.physicsAttack(30, gem);
        Assert.Equal(80, monster.Life);
        // Damage below defence does nothing and does not heal.
        monster.physicsAttack(5, gem);
        Assert.Equal(80, monster.Life);
        monster.magicAttack(30, gem);
        Assert.Equal(50, monster.Life);
        // The attacker's TotalHurt sums 20 + 0 + 30.
        Assert.Equal(50, gem.TotalHurt);
    }

    [Fact]
    public void EveryTableAndEveryTextKeyReadsInBothLanguages()
    {
        // The source folder is found four levels above the test output directory.
        var src = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src"));
        // Only literal getText("key") calls are collected.
        var keys = Directory.GetFiles(src, "*.cs").SelectMany(f => Regex.Matches(File.ReadAllText(f), "getText\\(\"(\\w+)\"\\)").Cast<Match>())
            .Select(m => m.Groups[1].Value).Distinct().ToList();
        Assert.NotEmpty(keys);
        // Each table file name must also name a type in GameData's assembly.
        var tables = Directory.GetFiles(Path.Combine(Engine.ResourcesPath, "GameData/English"), "*.json").Select(Path.GetFileNameWithoutExtension).ToList();
        // The rows are indexed by the enum value, so English and Chinese must be 0 and 1.
        var rows = new string[2];
        foreach (var language in new[] { Language.English, Language.Chinese })
        {
            GlobalManager.language = language;
            GameData.dataCache.Clear();
            GameData.dicTextData = null;
            foreach (var key in keys)
            {
                var text = GameData.getText(key);
                Assert.False(string.IsNullOrWhiteSpace(text), language + " text " + key);
                Assert.Equal(text.Trim(), text);
            }
            foreach (var table in tables)
            {
                var type = typeof(GameData).Assembly.GetType(table);
                var list = (IList)typeof(GameData).GetMethod("getAllData").MakeGenericMethod(type).Invoke(null, null);
                Assert.True(list.Count > 0, language + " " + table);
                // The IDs are listed in order, so both languages must hold the same rows in the
                // same order.
                rows[(int)language] += table + ":" + string.Join(",", list.Cast<object>().Select(r => type.GetProperty("ID").GetValue(r))) + ";";
            }
        }
        // Same rows in both languages.
        Assert.Equal(rows[0], rows[1]);
        // The language is static and outlives the test, so it is set back.
        GlobalManager.language = Language.English;
    }

    [Fact]
    public void TheSaveRoundTripsInThePlatformsFolder()
    {
        Play.Start("Loading");
        // Switching to Android sends the save into the persistentDataPath subfolder that the file
        // check below expects.
        Application.platform = RuntimePlatform.Android;
        Application.persistentDataPath = Path.Combine(Application.dataPath, "device");
        GameData.initUserData();
        var user = GameData.getData<UserData>();
        user.DeviceID = "device-1";
        user.Heros[1].IsBattle = true;
        user.Props.Add(new UserPropData { ID = 1, Quantity = 2 });
        GameData.saveData(user);

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "UserData.json")));
        var read = GameData.getData<UserData>();
        // Comparing the JSON of both objects checks every saved field.
        Assert.Equal(LitJson.JsonMapper.ToJson(user), LitJson.JsonMapper.ToJson(read));
        Assert.Equal("device-1", read.DeviceID);
    }
}
