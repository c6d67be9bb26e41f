/*
 * Plays the battle scene through the test host. Open builds the scene with a save hook and runs
 * the countdown into the placing phase; after that, the helpers act through host commands (click
 * by list index, tap, sec, key, platform, call) or by setting fields on the level's controller.
 * Force rigs the gem rolls by rewriting the loaded user and quality tables, DropFive and Keep take
 * a level from placing to its wave, Hold pins the first monsters in place, and Arm gives a gem one
 * ability and fresh monsters. Tests then check grid cells, stats, UI text and the saved user data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The battle (scene Level) through the host's scene builder and command path, then the rules it
/// rests on. A script that throws fails the test.
/// </summary>
public class LevelTests : FailsOnLoggedException
{
    /// <summary>
    /// Set by each Open, or directly in the first test. Floor, Drop and the other helpers that read
    /// the grid need it set first.
    /// </summary>
    LevelWorldController lwc;

    /// <summary>
    /// Opens the level with the guide already seen and runs the countdown into the placing phase.
    /// </summary>
    void Open(int level = 1, Action<UserData> save = null, int wave = 1)
    {
        Play.Start("Level", user =>
        {
            // The hook picks the level to build and marks the guide as seen, so the guide panel
            // does not hold up the countdown (see the first test). The caller's own edits run
            // after that.
            GlobalManager.selectLevel = level;
            user.IsGuided = 1;
            save?.Invoke(user);
        });
        lwc = Play.Find<LevelWorldController>();
        // The wave is set before the countdown runs out, ahead of the placing phase.
        lwc.Wave = wave;
        // Ready!, Go!, then the placing phase, where the player acts at once.
        Play.Until(() => lwc.gameState == GameState.放置, 2.1f);
    }

    /// <summary>
    /// The next drops give gems of this category and level.
    /// </summary>
    static void Force(int category, int level)
    {
        // Only this category can be rolled.
        GlobalManager.getUserData().GemCategorys = new List<int> { category };
        foreach (var row in GameData.getAllData<QualityData>())
            row.Probabilitys = new double[5].Select((p, i) => i == level - 1 ? 1.0 : 0).ToArray();
    }

    static string Run(params string[] command)
    {
        return Program.Execute(command);
    }

    /// <summary>
    /// The host's "click N" on a world object, N from its "ls".
    /// </summary>
    static void Click(GameObject go)
    {
        // The host's click takes the index that Index works out.
        Run("click", Index(go).ToString());
    }

    static int Index(GameObject go)
    {
        // Runs "ls" first, then counts only objects that are active in the hierarchy, in
        // Engine.Objects order. That order is taken to match the numbering "ls" printed. An
        // inactive object gives -1.
        Run("ls");
        return Engine.Objects().Where(o => o.activeInHierarchy).ToList().IndexOf(go);
    }

    GameObject Floor(int row, int column)
    {
        // The grid cell's body object, which is what the player taps.
        return lwc.elements[row, column].body;
    }

    Gem Drop(int row, int column)
    {
        // Tapping the floor opens its menu, and dropButton places the gem.
        Click(Floor(row, column));
        Run("click", "dropButton");
        // The new gem is the last one in gemStore. If the drop is refused, this returns the
        // previous gem instead, or throws when the store is empty.
        return lwc.gemStore.Last().GetComponent<Gem>();
    }

    /// <summary>
    /// Drops five gems of the category and level off the route, on row 7 from column 0 or in
    /// column 9 from row 1, and waits for the keep phase.
    /// </summary>
    List<Gem> DropFive(int category = 1, int level = 1, bool column9 = false)
    {
        Force(category, level);
        // Five drops along row 7 at columns 0 to 4, or down column 9 at rows 1 to 5.
        var store = Enumerable.Range(0, 5).Select(i => column9 ? Drop(i + 1, 9) : Drop(7, i)).ToList();
        // One frame after the fifth drop, the level moves to the keep phase (see the keep test).
        Play.Frames(1);
        return store;
    }

    /// <summary>
    /// Drops five gems and keeps the first: the wave starts.
    /// </summary>
    Gem Keep(int category = 1, int level = 1, bool column9 = false)
    {
        var gem = DropFive(category, level, column9)[0];
        // Tapping the gem's floor opens its menu, and keepButton keeps it, which starts the wave.
        Click(gem.usedFloor.gameObject);
        Run("click", "keepButton");
        return gem;
    }

    /// <summary>
    /// The wave's first monsters, stopped where the test puts them.
    /// </summary>
    List<Monster> Hold(params Vector3[] places)
    {
        // Waits up to one second more than the number of monsters wanted, which allows for the
        // spawn gap.
        Play.Until(() => lwc.monsters.Count >= places.Length, places.Length + 1);
        var held = lwc.monsters.Take(places.Length).Select(m => m.GetComponent<Monster>()).ToList();
        for (int i = 0; i < places.Length; i++)
        {
            // With IsWalk off, a monster stays where it is put instead of following the route.
            held[i].IsWalk = false;
            held[i].transform.position = places[i];
        }
        return held;
    }

    static bool Flying()
    {
        // A live Bullet means a volley is in the air.
        return Engine.Objects().Any(o => o.GetComponent<Bullet>() != null);
    }

    /// <summary>
    /// Runs until the gem's next volley has landed.
    /// </summary>
    static void Volley()
    {
        // Waits up to 2 s for a shot to leave and up to 1 s for every bullet to land. The extra
        // frame lets the hits take effect before the checks.
        Play.Until(Flying, 2);
        Play.Until(() => !Flying(), 1);
        Play.Frames(1);
    }

    static BattleSkillPanel Skill<T>() where T : HeroAbility
    {
        // The first panel whose ability is a T. First throws if no hero skill of that type is
        // shown.
        return Engine.Objects().Select(o => o.GetComponent<BattleSkillPanel>()).First(s => s != null && s.ability is T);
    }

    /// <summary>
    /// Clicks the skill's button, then taps the point or clicks the gem's floor or the monster.
    /// </summary>
    static void Release(BattleSkillPanel skill, object target = null)
    {
        Click(skill.gameObject);
        // Formatting with "R" makes the float's text read back as the same value, so the tap lands
        // exactly on the point.
        if (target is Vector3 point) Run("tap", point.x.ToString("R"), point.y.ToString("R"));
        if (target is Gem gem) Click(gem.usedFloor.gameObject);
        if (target is Monster monster) Click(monster.gameObject);
    }

    [Fact]
    public void LevelStartsWithTheGuideThenReadyGoAndThePlacingPhase()
    {
        Play.Start("Level");
        lwc = Play.Find<LevelWorldController>();
        var luc = Play.Find<LevelUIController>();

        // Grid of 8 x 10: floors, the route's start, waypoint and end, trees; arrows on the route.
        Assert.Equal(80 - 3, Engine.Objects().Count(o => o.GetComponent<Floor>() != null));
        Assert.Equal("num-1", Play.Named("NumberSprite").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(3, Engine.Objects().Count(o => o.GetComponent<Tree>() != null));
        // Every plain floor cell on route 0 shows an arrow sprite, named with the jt- prefix.
        Assert.All(lwc.lines[0].Where(e => e.bodyCategory == BodyCategory.Floor), e => Assert.StartsWith("jt-", e.body.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal("20/20", Play.Text("labLifeValue"));
        Assert.Equal("Wave:1/3", luc.txtWave.text);
        Assert.Equal("X3", Play.Text("txtMonsterCount"));
        Assert.Equal("L1 70% L2 20% L3 10% L4 0% L5 0%", Play.Text("txtQualityValue"));
        // The route's 12 cells, each once.
        Assert.Equal("Maze: 12", Play.Text("txtMazeLengthValue"));
        // Distinct confirms that the 12 cells are all different.
        Assert.Equal(12, lwc.lines[0].Distinct().Count());
        var skills = Engine.Objects().Select(o => o.GetComponent<BattleSkillPanel>()).Where(s => s != null && s.transform.parent == luc.bottomBattlePanel.transform);
        // The default hero's five skills, in panel order.
        Assert.Equal(new[] { "ShockWave", "IceBlast", "Attentively", "HeavyArrows", "DivineLight" }, skills.Select(s => s.ability.GetType().Name));

        // First time: the guide is shown and the countdown waits.
        Assert.True(luc.guidePanel.activeSelf);
        // While the guide is open, 3 seconds pass and the state stays 开始.
        Run("sec", "3");
        Assert.Equal(GameState.开始, lwc.gameState);

        // Finishing the guide saves IsGuided = 1 and starts the countdown: Ready!, then Go! 1.1 s
        // later, then the placing phase after 2 s more.
        Run("click", "btnFinish");
        Assert.False(luc.guidePanel.activeSelf);
        Assert.Equal(1, GameData.getData<UserData>().IsGuided);
        Assert.Equal("Ready!", Play.Text("lastText"));
        Run("sec", "1.1");
        Assert.Equal("Go!", Play.Text("lastText"));
        Run("sec", "2");
        Assert.False(luc.startPanel.activeSelf);
        Assert.Equal(GameState.放置, lwc.gameState);
        Assert.Equal("Place 5 stones on the map", GameObject.FindGameObjectWithTag("Tips").GetComponent<Text>().text);
    }

    [Fact]
    public void TapAFloorAndDropAGemUnlessItBlocksTheRoute()
    {
        Open();
        // Category 3 at level 2 gives the code E2.
        Force(3, 2);
        var floor = Floor(7, 0);
        Click(floor);
        var operationUI = floor.GetComponent<Floor>().operationUI.gameObject;
        Assert.True(operationUI.activeSelf);

        Run("click", "dropButton");
        var gem = lwc.gemStore.Single().GetComponent<Gem>();
        Assert.Equal("E2", gem.Code);
        Assert.Equal(floor.transform.position.x, gem.transform.position.x);
        Assert.Equal(ElementCategory.Gem, lwc.elements[7, 0].elementCategory);
        // One drop uses one of the five stones: 5 - 1 = 4.
        Assert.Equal(4, lwc.stoneCount);
        Assert.False(operationUI.activeSelf);

        // Walls on two of the start's three neighbours: a gem on the third would shut the route.
        lwc.elements[0, 1].elementCategory = lwc.elements[1, 0].elementCategory = ElementCategory.Stone;
        Click(Floor(1, 1));
        Run("click", "dropButton");
        Assert.Single(lwc.gemStore);
        // The refused drop leaves the cell empty and the stone count unchanged at 4, and shows the
        // tip.
        Assert.Equal(ElementCategory.Nothing, lwc.elements[1, 1].elementCategory);
        Assert.Equal("You cannot block the road", GameObject.FindGameObjectWithTag("Tips").GetComponent<Text>().text);
        Assert.Equal(4, lwc.stoneCount);
    }

    [Fact]
    public void KeepACombinedGemTheRestTurnToStoneAndStonesAndTreesClear()
    {
        Open();
        foreach (var category in new[] { 1, 2, 3, 1, 1 })
        {
            Force(category, 1);
            // Each drop goes to the column equal to the store's count at that moment, so the five
            // gems fill row 7 from column 0 to column 4.
            Drop(7, lwc.gemStore.Count);
        }
        Play.Frames(1);
        Assert.Equal(GameState.保留, lwc.gameState);
        Assert.Equal("Keep one gem: keep, level up or combine", GameObject.FindGameObjectWithTag("Tips").GetComponent<Text>().text);

        // R1, S1, E1 make D1 (the save's recipe); three R1 allow one level up.
        var gem = lwc.gemStore[0].GetComponent<Gem>();
        Click(Floor(7, 0));
        Assert.True(gem.operationUI.gameObject.activeSelf);
        // In order: keep, combine, downLevel, levelUp, levelUpTwo.
        Assert.Equal(new[] { true, true, false, true, false }, new[] { gem.keepButton, gem.combineButton, gem.downLevelButton, gem.levelUpButton, gem.levelUpTwoButton }.Select(b => b.gameObject.activeSelf));

        // Combining turns the first gem into D1, and it becomes the only gem. The other four
        // become stones on columns 1 to 4. One frame later the state is 出怪中, spawning the wave.
        Run("click", "combineButton");
        Assert.Equal("D1", gem.Code);
        Assert.Equal(new[] { gem.gameObject }, lwc.gems);
        Assert.Empty(lwc.gemStore);
        Assert.Equal(4, lwc.stones.Count);
        Assert.All(Enumerable.Range(1, 4), column => Assert.Equal(ElementCategory.Stone, lwc.elements[7, column].elementCategory));
        Play.Frames(1);
        Assert.Equal(GameState.出怪中, lwc.gameState);

        var stone = lwc.stones[0];
        Click(stone);
        Assert.True(stone.GetComponent<Stone>().operationUI.gameObject.activeSelf);
        // Clearing a stone frees its cell and removes the stone, which then compares equal to
        // null.
        Run("click", "clearButton");
        Assert.Equal(3, lwc.stones.Count);
        Assert.Equal(ElementCategory.Nothing, lwc.elements[7, 1].elementCategory);
        Assert.True(stone == null);

        Click(Play.Named("tree"));
        // The tree at (2,2) is cleared: the cell becomes Nothing and can take a gem again.
        Run("click", "clearButton");
        Assert.Equal(ElementCategory.Nothing, lwc.elements[2, 2].elementCategory);
        Assert.True(lwc.elements[2, 2].isPlace);
        Assert.Equal(2, Engine.Objects().Count(o => o.GetComponent<Tree>() != null));
    }

    [Fact]
    public void AWaveWalksTheRouteCostsCastleLifeAndTheNextWaveFollows()
    {
        Open();
        Keep();
        var start = lwc.lines[0][0];

        Play.Until(() => lwc.monsters.Count == 1, 2);
        var monster = lwc.monsters[0].GetComponent<Monster>();
        Assert.Equal("monster-1", monster.name);
        // The first monster spawns on the route's first cell.
        Assert.Equal(new Vector2(start.positionX, start.positionY), (Vector2)monster.transform.position);
        Assert.Equal(MoveCategory.Land, monster.MoveCategory);
        Assert.Equal(20, monster.Life);
        Run("sec", "1");
        Assert.NotEqual(new Vector2(start.positionX, start.positionY), (Vector2)monster.transform.position);

        // Allows up to 30 s for the first monster to reach the castle: 20 - 1 = 19 life, and two
        // monsters left.
        Play.Until(() => lwc.CastleLife < 20, 30);
        Assert.Equal("19/20", Play.Text("labLifeValue"));
        Assert.Equal("X2", Play.Text("txtMonsterCount"));
        Assert.DoesNotContain(monster.gameObject, lwc.monsters);

        Play.Until(() => lwc.gameState == GameState.放置, 10);
        // All three monsters of the wave reach the castle: 20 - 3 = 17. The next wave starts with
        // a full five stones again.
        Assert.Equal(17, lwc.CastleLife);
        Assert.Equal("Wave:2/3", Play.Find<LevelUIController>().txtWave.text);
        Assert.Equal("X3", Play.Text("txtMonsterCount"));
        Assert.Equal(5, lwc.stoneCount);
    }

    [Fact]
    public void GemsShootMonstersInTheirEllipseByGroundAndAirRulesAndFocusOnATappedOne()
    {
        Open();
        var gem = Keep();
        var at = gem.transform.position;
        // Range 150: 1.5 across, 1.5 * 0.261 / 0.379 = 1.03 up and down; the marker is twice that.
        Click(gem.usedFloor.gameObject);
        // The marker's scale is twice the 1.5 reach: 3.
        Assert.Equal(3, lwc.attackRangePerfabs.transform.localScale.x);
        // The first monster is 1.4 across, inside the 1.5 reach. The second is 1.2 up, past the
        // 1.03 reach, so it is never shot.
        var held = Hold(at + new Vector3(1.4f, 0), at + new Vector3(0, 1.2f));
        held[0].Defense = 4;
        Volley();
        // With the gem's attack of 10 (see the gem info check) and a defense of 4, the hit takes
        // 6, leaving 20 - 6 = 14.
        Assert.Equal(20 - 6, held[0].Life);
        Assert.Equal(20, held[1].Life);
        Assert.Equal(6, gem.TotalHurt);

        // Ground-only gems leave flyers alone; air gems leave walkers alone.
        held[0].MoveCategory = MoveCategory.Fly;
        gem.AttackCategory = AttackCategory.OnlyGround;
        // A ground-only gem ignores the flyer for 1.1 s, so its life stays at 14.
        Run("sec", "1.1");
        Assert.Equal(14, held[0].Life);
        gem.AttackCategory = AttackCategory.AttackFly;
        // The walker is moved onto the air gem and stays at 20. The flyer, down to 5 life, falls
        // to the volley.
        held[1].transform.position = at;
        held[0].Life = 5;
        Volley();
        Assert.Equal(20, held[1].Life);
        Assert.True(held[0].isDie);
        Assert.DoesNotContain(held[0].gameObject, lwc.monsters);
        // Its die clip's event removes the body.
        Assert.True(held[0] == null);
        Assert.Equal("X2", Play.Text("txtMonsterCount"));

        // A tapped monster is shot first and its stats are shown.
        Play.Until(() => lwc.monsters.Count == 2, 2);
        // After the first monster falls, index 1 holds the wave's third monster.
        var third = lwc.monsters[1];
        Click(third);
        // The tapped monster moves to the front of the list, so it is the first target.
        Assert.Same(third, lwc.monsters[0]);
        Assert.True(third.transform.Find("MonsterSel").gameObject.activeSelf);
        var luc = Play.Find<LevelUIController>();
        Assert.Equal("20/20", luc.txtMonsterLife.text);
        Assert.Equal("100", luc.txtMonsterSpeed.text);

        // Two monsters that fall in one frame both leave the field in it.
        lwc.monsters.ForEach(o => o.GetComponent<Monster>().Life = 0);
        // Both monsters set to 0 life are gone after a single frame.
        Play.Frames(1);
        Assert.Empty(lwc.monsters);
    }

    /// <summary>
    /// Arms the gem with one ability (level 1, or these parameters) and puts the held monsters back
    /// on the gem, fresh, with 1000 life.
    /// </summary>
    static void Arm(Gem gem, List<Monster> held, int category, params object[] parameters)
    {
        // Reloads the gem's data by its own ID, so the stats changed by the previous ability start
        // from their base values again.
        gem.setData(gem.ID);
        // Level 1 of the ability category. Parameters passed in replace its own, for example (1.0,
        // 2.0) for CritsAttack.
        var ability = Ability.getSingle(category, 1);
        ability.ReleaseUnit = gem;
        if (parameters.Length > 0) ability.Params = parameters;
        gem.Abilitys = new List<Ability> { ability };
        foreach (var m in held)
        {
            // Clears buffs, leftover effects and lines, and restores life, speed and defense, so
            // each ability is measured alone.
            m.Buffs.Clear();
            m.Clean();
            m.lines.Clear();
            m.Life = m.LifeBase = 1000;
            m.MoveSpeed = m.MoveSpeedBase;
            m.Defense = m.DefenseBase;
            m.IsWalk = false;
            // Every held monster is put on the gem, which puts it in range.
            m.transform.position = gem.transform.position;
        }
    }

    [Fact]
    public void GemPassiveAbilitiesWorkOnGemsAndMonstersInRange()
    {
        Open();
        var gem = Keep();
        var held = Hold(Vector3.zero, Vector3.zero);
        var m = held[0];
        Action<int, float> arm = (category, seconds) =>
        {
            Arm(gem, held, category);
            // The gem holds its fire: only the ability acts.
            gem.AttackCategory = AttackCategory.AttackFly;
            // The invariant culture keeps the decimal point, so the host reads "0.1" and not
            // "0,1".
            Run("sec", seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        };

        arm(1, 0.1f); // Bloodthirsty: +100% speed for the one gem in range
        // The base speed of 1, plus 100%, gives 2.0.
        Assert.Equal(2.0, gem.AttackSpeed, 3);
        arm(2, 0.1f); // DecelerateAura: 20% slower
        // 100 speed less 20% gives 80.
        Assert.All(held, x => Assert.Equal(80, x.MoveSpeed));
        Assert.Equal(0.4f, m.sprite.GetComponent<Animator>().speed);
        arm(3, 1.1f); // FireBurn: 2 at once and 2 a second, with a lightning line
        // 2 at once plus 2 after one second: 1000 - 4 = 996.
        Assert.All(held, x => Assert.Equal(996, x.Life));
        Assert.NotNull(m.lines[gem.UID].GetComponent<LineRenderer>());
        arm(4, 0.1f); // IncreaseAttackForceAura: +20%
        // The base attack of 10, plus 20%, gives 12.
        Assert.Equal(12, gem.AttackForce);
        arm(5, 0.1f); // IncreaseAttackSpeedAura: +20%
        Assert.Equal(1.2, gem.AttackSpeed, 3);
        arm(7, 0.1f); // MultipleSwoon: 30 magic damage and a stun
        Assert.All(held, x => Assert.Equal(970, x.Life));
        Assert.All(held, x => Assert.IsType<SwoonBuff>(x.Buffs.Single()));
        // 30 damage on each of the two monsters: 60 in all.
        Assert.Equal(60, gem.TotalHurt);
        arm(8, 1.1f); // MutiplePoison: 4 at once and 4 a second, 20% slower, a line
        // 4 at once plus 4 after one second: 1000 - 8 = 992.
        Assert.All(held, x => Assert.Equal(992, x.Life));
        Assert.All(held, x => Assert.Equal(80, x.MoveSpeed));
        Assert.NotNull(m.lines[gem.UID].GetComponent<LineRenderer>());
        arm(9, 0.1f); // ReduceDefenseAura: 3 less defense while in range, back 5 s after leaving
        Click(m.gameObject);
        var luc = Play.Find<LevelUIController>();
        // The base defense of 0, with the -3 shown in colour.
        Assert.Equal("0<color=#d71345>-3</color>", luc.txtMonsterDefense.text);
        m.transform.position = new Vector3(5, 5);
        // Once the monster is out of range, its defense returns after 5 s; the test allows 5.2.
        Run("sec", "5.2");
        Assert.Equal("0", luc.txtMonsterDefense.text);
        arm(10, 0.1f); // Splash: 20 physical damage, 30% slower
        Assert.All(held, x => Assert.Equal(980, x.Life));
        Assert.All(held, x => Assert.Equal(70, x.MoveSpeed));

        // MultipleAttacks: both monsters in one volley.
        Arm(gem, held, 6);
        Volley();
        // One volley takes 10 from each monster.
        Assert.All(held, x => Assert.Equal(990, x.Life));
    }

    [Fact]
    public void GemShotAndHitAbilitiesWorkOnTheMonsterShot()
    {
        Open();
        var gem = Keep();
        var held = Hold(Vector3.zero);
        var m = held[0];

        Arm(gem, held, 11); // ControlAir: +50% against flyers only
        Volley();
        // A walker takes the plain 10. Made a flyer, it takes 10 + 50% = 15, so 1000 - 15 = 985.
        Assert.Equal(990, m.Life);
        Arm(gem, held, 11);
        m.MoveCategory = MoveCategory.Fly;
        Volley();
        Assert.Equal(985, m.Life);
        m.MoveCategory = MoveCategory.Land;

        Arm(gem, held, 12, 1.0, 2.0); // CritsAttack, sure to hit: double damage and its text
        Volley();
        // A chance of 1.0 with a 2.0 multiplier turns 10 into 20. The newest TextMesh shows "20".
        Assert.Equal(980, m.Life);
        Assert.Equal("20", Engine.Objects().Select(o => o.GetComponent<TextMesh>()).Last(t => t != null).text);

        Arm(gem, held, 13); // SingleDecelerate: 30% slower
        Volley();
        Assert.Equal(70, m.MoveSpeed);
        Arm(gem, held, 14); // SinglePoison: 3 at once, 20% slower
        Volley();
        Assert.Equal(1000 - 10 - 3, m.Life);
        Assert.Equal(80, m.MoveSpeed);
        Arm(gem, held, 15); // SingleReduceDefense: 2 less defense
        Volley();
        // The base defense of 0, less 2, gives -2.
        Assert.Equal(-2, m.Defense);
        Arm(gem, held, 16, 1.0, 1.0); // SingleSwoon, sure to hit
        Volley();
        // The chance of 1.0 makes the stun certain, and the stunned monster stops walking.
        Assert.IsType<SwoonBuff>(m.Buffs.Single());
        Assert.False(m.IsWalk);
    }

    [Fact]
    public void HeroSkillsReleaseAtAPointOnAGemOnAMonsterOrAtOnceAfterCooling()
    {
        Open();
        var gem = Keep();
        var held = Hold(new Vector3(-1, -1, -1.1f), new Vector3(2.5f, 1, -1.1f));
        held.ForEach(m => m.Life = 1000);
        // DivineLight (at once, 3 life, not past the full 20) is not ready before its 15 s.
        lwc.CastleLife = 10;
        Release(Skill<DivineLight>());
        Assert.Equal(10, lwc.CastleLife);
        Play.Until(() => Time.time >= 15, 15);
        lwc.CastleLife = 16;
        Release(Skill<DivineLight>());
        // 16 + 3 = 19. A second release at once is still cooling and changes nothing.
        Assert.Equal(19, lwc.CastleLife);
        Release(Skill<DivineLight>());
        Assert.Equal(19, lwc.CastleLife);
        // Moving ReleaseTime back 15 s makes the skill ready again. 19 + 3 is held at the full 20.
        Skill<DivineLight>().ability.ReleaseTime = -15;
        Release(Skill<DivineLight>());
        Assert.Equal(20, lwc.CastleLife);

        // IceBlast at a point: 60 magic damage within 2.
        var iceBlast = Skill<IceBlast>();
        Click(iceBlast.gameObject);
        // Selecting the skill marks it, puts the level in release mode and stops the camera from
        // moving.
        Assert.True(iceBlast.selectedImage.activeSelf && lwc.isReleaseSkill && !lwc.cameraManager.NeedCameraMove);
        Run("tap", "-1", "-1");
        // The blast at (-1,-1) takes 1000 - 60 = 940 from the monster there. The other monster is
        // about 4 away, past the radius of 2.
        Assert.Equal(940, held[0].Life);
        Assert.Equal(1000, held[1].Life);
        Assert.False(iceBlast.selectedImage.activeSelf || lwc.isReleaseSkill);
        // A second blast while cooling leaves life at 940.
        Release(iceBlast, new Vector3(-1, -1));
        Assert.Equal(940, held[0].Life);

        // ShockWave: four waves from the point; the one going right passes the second monster.
        Release(Skill<ShockWave>(), new Vector3(1, 1));
        Run("sec", "0.5");
        // The wave going right from (1,1) crosses (2.5, 1): 1000 - 40 = 960. After 0.5 s no wave
        // body is left.
        Assert.Equal(960, held[1].Life);
        Assert.Equal(940, held[0].Life);
        Assert.DoesNotContain(Engine.Objects(), o => o.GetComponent<ShockWaveBody>() != null);

        Release(Skill<Attentively>(), gem); // +50% attack on the gem
        // 10 + 50% = 15.
        Assert.Equal(15, gem.AttackForce);
        Release(Skill<HeavyArrows>(), held[0]); // 80 physical damage
        // 940 - 80 = 860.
        Assert.Equal(860, held[0].Life);

        Run("click", "btnSkillInfo");
        var rows = Engine.Objects().Select(o => o.GetComponent<BattleSkillItemInfoPanel>()).Where(r => r != null && r.gameObject.activeInHierarchy).ToList();
        // One info row per skill; the first row is ShockWave's.
        Assert.Equal(5, rows.Count);
        Assert.Equal("Lv1", rows[0].txtLevel.text);
        Assert.Equal(Skill<ShockWave>().ability.Description, rows[0].txtDes.text);
        Run("click", "btnClose");
        Assert.False(Play.Find<LevelUIController>().skillInfoPanel.activeSelf);
    }

    [Fact]
    public void TheOtherHerosSkillsTakeEffect()
    {
        Vector3 point = new Vector3(1, -1, -1.1f);
        Gem gem = null;
        List<Monster> held = null;
        Action<int> hero = id =>
        {
            Open(1, user =>
            {
                // Only the given hero is in battle. Each call opens the level afresh and waits
                // until 15 s, when the skills are ready.
                user.Heros.ForEach(h => h.IsBattle = false);
                user.Heros.Add(new UserHeroData { ID = id, Level = 1, IsBattle = true });
            });
            gem = Keep();
            held = Hold(point, point + new Vector3(0.5f, 0), point + new Vector3(0.5f, 0.5f));
            held.ForEach(m => m.Life = 1000);
            Play.Until(() => Time.time >= 15, 15);
        };

        hero(2);
        Release(Skill<Plague>(), point); // 5 a second, 20% slower
        // 5 after one second, and 100 - 20% = 80 speed.
        Assert.All(held, m => Assert.Equal(995, m.Life));
        Assert.All(held, m => Assert.Equal(80, m.MoveSpeed));
        Release(Skill<Snowstorm>(), point); // 30 magic damage, slowed to the floor, 20% of 100
        Assert.All(held, m => Assert.Equal(965, m.Life));
        // 995 - 30 = 965. Speed is slowed to 20% of the base 100, which gives 20.
        Assert.All(held, m => Assert.Equal(20, m.MoveSpeed));
        // A chain of two passes over a monster out of its reach to the next within 1.
        held[0].transform.position = point + new Vector3(3, 0);
        Skill<LightChain>().ability.Params[0] = 2;
        Release(Skill<LightChain>(), held[1]); // 60, then 20% less
        // held[0], moved 3 away, keeps 965. held[1] takes 60 (905), and held[2], 0.5 from it,
        // takes 20% less, 48: 965 - 48 = 917.
        Assert.Equal(new[] { 965, 905, 917 }, held.Select(m => m.Life));
        Release(Skill<HeroBloodthirsty>(), gem); // +50% attack speed
        Assert.Equal(1.5, gem.AttackSpeed, 3);
        Release(Skill<SummonSecludedWolf>(), new Vector3(-1, 2));
        Play.Frames(1);
        // The wolf arrives as a second gem with the code Q1, placed at the tapped point.
        var wolf = lwc.gems.Last().GetComponent<Gem>();
        Assert.Equal(2, lwc.gems.Count);
        Assert.Equal("Q1", wolf.Code);
        Assert.Equal(new Vector2(-1, 2), (Vector2)wolf.transform.position);
        Run("sec", "2.1"); // the snowstorm ends: back to the plague's 20% slower
        Assert.All(held, m => Assert.Equal(80, m.MoveSpeed));

        hero(3);
        Release(Skill<ComeDown>(), point); // 50 magic damage and a stun
        // 1000 - 50 = 950. The stun is the only buff.
        Assert.All(held, m => Assert.Equal(950, m.Life));
        Assert.All(held, m => Assert.IsType<SwoonBuff>(m.Buffs.Single()));
        Release(Skill<Indignant>(), gem.transform.position); // gems within 2: +20% speed
        Assert.Equal(1.2, gem.AttackSpeed, 3);
        Release(Skill<Inspiration>(), gem.transform.position); // +20% attack
        Assert.Equal(12, gem.AttackForce);
        Release(Skill<Marking>(), held[0]); // 3 less defense
        Assert.Equal(-3, held[0].Defense);
        Release(Skill<ShieldBash>(), held[1]); // 40 physical damage and a stun
        // 950 - 40 = 910. ComeDown's stun and ShieldBash's stun make two SwoonBuffs.
        Assert.Equal(910, held[1].Life);
        Assert.Equal(2, held[1].Buffs.Count(b => b is SwoonBuff));
    }

    [Fact]
    public void SuccessGivesTheRewardsAndLeadsToTheNextLevelOrPlayAgainOnTheLast()
    {
        Open(1, user =>
        {
            user.Experience = 80;
            user.Heros[0].Experience = 90;
        }, 3);
        Keep();
        // The last wave is the damage test: its score is the damage the last monster took.
        Play.Until(() => lwc.enemiesSpawned == 3, 4);
        var monsters = lwc.monsters.Select(m => m.GetComponent<Monster>()).ToList();
        Assert.All(monsters, m => Assert.Equal(MonsterCategory.伤害测试, m.MonsterCategory));
        Assert.All(monsters, m => Assert.Equal(0.8f, m.transform.localScale.x));
        // Each loses 7, which becomes the saved Damage score.
        monsters.ForEach(m => m.Life -= 7);
        Play.Until(() => lwc.gameState == GameState.结束, 30);

        var success = Play.Find<SuccessPanel>();
        Assert.True(success.gameObject.activeSelf);
        Assert.Equal(new[] { "Gold +20", "Experience +50", "Hero experience +30" }, new[] { success.txtGold, success.txtExperience, success.txtHeroExperience }.Select(t => t.text));
        var user = GameData.getData<UserData>();
        // Experience 80 + 50 = 130 passes the 100 needed for level 2 and leaves 30. PassLevel 1
        // and the route length are saved as well.
        Assert.Equal(new[] { 1, 120, 2, 30, 7, lwc.lines[0].Count }, new[] { user.PassLevel, user.Gold, user.Level, user.Experience, user.Damage, user.MazeLength });
        // Hero experience 90 + 30 = 120 reaches level 2 with 20 left.
        Assert.Equal(new[] { 2, 20 }, new[] { user.Heros[0].Level, user.Heros[0].Experience });
        // There is a next level, so play again is not offered.
        Assert.False(success.btnAgain.gameObject.activeSelf);

        Run("click", "btnNext");
        Play.Until(() => Engine.SceneName == "Level", 5);
        Play.Frames(1);
        Assert.Equal(2, Play.Find<LevelWorldController>().levelData.ID);

        // The last level offers the same level again.
        Open(4, null, 26);
        Keep(1, 1, true);
        // Forcing the success prompt on the last level shows the panel with no next button.
        lwc.gameState = GameState.提示成功;
        Play.Frames(1);
        Assert.False(Play.Find<SuccessPanel>().btnNext.gameObject.activeSelf);
        Run("click", "btnAgain");
        // Play again restarts at wave 1 with no gems, in 开始.
        Assert.Equal(1, lwc.Wave);
        Assert.Empty(lwc.gems);
        Assert.Equal(GameState.开始, lwc.gameState);
    }

    [Fact]
    public void TheFallenCastleRevivesWhileRevivesRemainThenTheLevelFails()
    {
        // The last wave breaks the castle.
        Open(1, null, 3);
        lwc.CastleLife = 1;
        Keep();
        Play.Until(() => lwc.gameState == GameState.结束, 20);
        var fuhuo = Play.Find<FuhuoPanel>();
        Assert.True(fuhuo.gameObject.activeSelf);
        // One revive is shown as used on this fall: 4 remain, and the field is emptied.
        Assert.Equal("Revives left: 4", fuhuo.txtCount.text);
        Assert.Empty(lwc.monsters);

        // The revive plays that wave again from its start; it is not won.
        Run("click", "btnResurrection");
        Assert.False(fuhuo.gameObject.activeSelf);
        // The revive leaves 3, restores 20 life and replays the wave's three monsters.
        Assert.Equal(3, lwc.resurrectionCount);
        Assert.Equal("20/20", Play.Text("labLifeValue"));
        Assert.Equal("X3", Play.Text("txtMonsterCount"));
        Play.Until(() => lwc.monsters.Count == 1, 2);
        Assert.Equal(3, lwc.Wave);
        Assert.False(Play.Find<SuccessPanel>().gameObject.activeSelf);

        // With no revives left, the fall shows the failure panel and not the revive panel.
        lwc.resurrectionCount = 0;
        lwc.CastleLife = 1;
        Play.Until(() => lwc.gameState == GameState.结束, 20);
        Assert.False(fuhuo.gameObject.activeSelf);
        Assert.False(Play.Find<SuccessPanel>().gameObject.activeSelf);
        var failure = Play.Find<FailurePanel>();
        Assert.True(failure.gameObject.activeSelf);
        Assert.Equal("Reached wave 3", failure.txtWave.text);
    }

    [Fact]
    public void PauseSpeedZoomPanelsEscapePlayAgainAndReturnToTheCastle()
    {
        Open();
        var luc = Play.Find<LevelUIController>();
        Func<GameObject, string> sprite = go => go.GetComponent<Image>().sprite.name;
        Run("click", "btnPause");
        var time = Time.time;
        Run("sec", "1");
        // While paused, a second on the host's clock does not move Time.time.
        Assert.Equal(time, Time.time);
        Assert.Equal("ui-btn-pause", sprite(luc.btnPause));
        Run("click", "btnSpeed");
        // Pressing speed while paused keeps timeScale at 0. Unpausing then applies the chosen 2.
        Assert.Equal(0, Time.timeScale);
        Run("click", "btnPause");
        Assert.Equal(2, Time.timeScale);
        Run("click", "btnSpeed");
        Assert.Equal(4, Time.timeScale);
        Assert.Equal("ui-btn-speed-x4", sprite(luc.btnSpeed));
        Run("click", "btnSpeed");
        // Speed cycles 2, 4, then back to 1.
        Assert.Equal(1, Time.timeScale);

        var camera = Camera.main;
        Run("click", "btnView2");
        Assert.Equal(3, camera.orthographicSize);
        Run("click", "btnView1");
        Assert.Equal(5, camera.orthographicSize);

        Run("click", "btnRecipe");
        // The √ marks the recipe in the save, D1.
        Assert.Equal("√ D1 = R1 + S1 + E1\n  A1 = R2 + S1 + E2\n  T1 = R1 + S2 + E2\n", Play.Find<RecipeModelPanel>().txtRecipes.text);
        // The first call hides the battle panel; the second shows it again.
        Run("call", "UI", "LevelUIController.showBottomPanel", "卡牌界面");
        Assert.False(luc.bottomBattlePanel.activeSelf);
        Run("call", "UI", "LevelUIController.showBottomPanel", "战斗界面");
        Assert.True(luc.bottomBattlePanel.activeSelf);

        Force(1, 1);
        var gem = Drop(7, 0);
        Click(Floor(7, 0));
        Run("click", "infoButton");
        var info = Play.Find<GemInfoPanel>();
        Assert.True(info.gameObject.activeSelf);
        // Title, level, attack, speed and range of a level-1 gem of category 1.
        Assert.Equal(new[] { "Chipped Ruby", "Lv1", "10", "1", "150" }, new[] { info.txtTitle, info.txtLevel, info.txtAttack, info.txtSpeed, info.txtRange }.Select(t => t.text));

        // Escape opens the options on the desktop player only.
        Run("key", "Escape");
        Assert.False(info.gameObject.activeSelf);
        // Escape closes the gem info and opens the options on the desktop player. On Android the
        // same key opens nothing.
        Assert.True(luc.optionPanel.activeSelf);
        Run("click", "btnClose");
        Run("platform", "Android");
        Run("key", "Escape");
        Assert.False(luc.optionPanel.activeSelf);
        Run("platform", "WindowsPlayer");

        Click(Play.Named("tree"));
        Run("click", "clearButton");
        Run("click", "btnSpeed");
        Run("click", "btnSet");
        Run("click", "btnAgain");
        // Play again removes the dropped gem and puts the cleared tree back on (2,2). It resets
        // the wave to 1, the stones to 5 and the speed to 1, and shows Ready! again.
        Assert.True(gem == null);
        Assert.Empty(lwc.gemStore);
        Assert.Equal(ElementCategory.Nothing, lwc.elements[7, 0].elementCategory);
        Assert.Equal(3, Engine.Objects().Count(o => o.GetComponent<Tree>() != null));
        Assert.Equal(ElementCategory.Body, lwc.elements[2, 2].elementCategory);
        Assert.Equal(new object[] { 1, 5, 1f, "Ready!" }, new object[] { lwc.Wave, lwc.stoneCount, Time.timeScale, Play.Text("lastText") });
        Run("sec", "3.1");
        Assert.Equal(GameState.放置, lwc.gameState);

        Run("click", "btnSet");
        Run("click", "btnReturn");
        // btnReturn leads to Main within 5 s.
        Play.Until(() => Engine.SceneName == "Main", 5);
    }

    [Fact]
    public void AddLifeAddsTenCastleLife()
    {
        Open();
        new AddLife().execute();
        Assert.Equal(30, lwc.CastleLife);
        // 20 + 10 = 30, shown even though it is past the full 20.
        Assert.Equal("30/20", Play.Text("labLifeValue"));
    }

    [Fact]
    public void TheGemLevelIsRolledFromTheWavesQualityRowPastTheTableFromTheLast()
    {
        Open(4);
        GlobalManager.getUserData().GemCategorys = new List<int> { 2 };
        // Row n always gives level n.
        foreach (var row in GameData.getAllData<QualityData>())
            row.Probabilitys = new double[5].Select((p, i) => i == row.Level - 1 ? 1.0 : 0).ToArray();
        var levels = new[] { 1, 5, 6, 11, 26 }.Select((wave, i) =>
        {
            lwc.Wave = wave;
            return Drop(i + 1, 9);
        }).ToList();
        // Waves 1 and 5 give level 1, wave 6 gives 2 and wave 11 gives 3. Wave 26 is past the
        // table and uses the last row, level 5.
        Assert.Equal(new[] { 1, 1, 2, 3, 5 }, levels.Select(g => g.Level));
        Assert.All(levels, g => Assert.Equal(2, g.GemCategory.ID));
        Assert.Equal("L1 0% L2 0% L3 0% L4 0% L5 100%", Play.Text("txtQualityValue"));
    }

    [Fact]
    public void LevelUpCountsTheCopiesAndACombineNeedsEveryIngredientOfAnOwnedRecipe()
    {
        Open();
        var store = DropFive();
        var all = store.Select(g => g.gameObject).ToList();
        // Five identical gems: each one can level up by two.
        Assert.All(store, g => Assert.Equal(2, g.levelUpCategory));
        Func<int[], IEnumerable<int>> levelUp = ids =>
        {
            for (int i = 0; i < 5; i++) store[i].setData(ids[i]);
            Gem.clearLevelUpStatus(all);
            Gem.calculateLevelUp(all);
            return store.Select(g => g.levelUpCategory);
        };
        Func<int[], IEnumerable<int>> combines = ids =>
        {
            for (int i = 0; i < 5; i++) store[i].setData(ids[i]);
            Gem.clearCombineStatus(all);
            Gem.calculateCombine(all);
            return store.Select(g => g.combines.Count);
        };
        const int R1 = 1, R2 = 2, S1 = 7, S2 = 8, E1 = 13, E2 = 14;
        // Four R1: each R1 can level up by two and S1 by none. Two R1 and three S1: every gem can
        // level up by one.
        Assert.Equal(new[] { 2, 2, 2, 2, 0 }, levelUp(new[] { R1, R1, R1, R1, S1 }));
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, levelUp(new[] { R1, R1, S1, S1, S1 }));

        // D1 = R1 + S1 + E1 is the save's recipe; A1 = R2 + S1 + E2 is not.
        Assert.Equal(new[] { 1, 1, 1, 0, 0 }, combines(new[] { R1, S1, E1, R2, E2 }));
        Assert.Equal(new[] { all[0], all[1], all[2] }, store[0].combines[0].CombineObjects);
        // A gem with a combine shows its particle, and the particle goes off once nothing can be
        // combined.
        Assert.True(store[0].particle.activeSelf);
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, combines(new[] { R1, S1, S1, R2, S1 }));
        Assert.False(store[0].particle.activeSelf);
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, combines(new[] { R1, S2, E2, R1, R1 }));
        lwc.userRecipeData.Add(GameData.getSingleData<RecipeData>(3));
        // With recipe 3 owned, R1 + S2 + E2 make T1. Each extra R1 can stand in for the R1, so all
        // five gems are marked.
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, combines(new[] { R1, S2, E2, R1, R1 }));
        Assert.Equal("T1", store[3].combines[0].CombineTarget);
        // An ingredient listed twice takes two gems: another of this gem's code, or two others.
        GameData.getSingleData<RecipeData>(3).CombineRecipes = new[] { "R1", "R1", "S2" };
        // With R1 listed twice, two R1 and one S2 cover the recipe. A single R1 does not.
        Assert.Equal(new[] { 1, 1, 1, 0, 0 }, combines(new[] { R1, R1, S2, E2, E2 }));
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, combines(new[] { R1, S2, E2, E2, E2 }));
    }

    [Fact]
    public void EveryFourthWaveFliesWaves15And25BringBossesAndTheLastTheDamageTest()
    {
        Open(4);
        var luc = Play.Find<LevelUIController>();
        var kinds = string.Concat(Enumerable.Range(1, 26).Select(wave =>
        {
            lwc.Wave = wave;
            lwc.gameState = GameState.提示放置;
            Play.Frames(1);
            var kind = luc.imageMonsterIcon.transform.localScale.x > 0 ? "f" : "w";
            // Per wave: D for the damage test, an upper-case letter for a boss, f when the monster
            // icon's x scale is positive and w otherwise.
            return luc.txtHurtScore.gameObject.activeSelf ? "D" : luc.imageBoss.gameObject.activeSelf ? kind.ToUpper() : kind;
        }));
        // Flyers come on waves 4, 8, 12, 16, 20 and 24, with bosses on 15 (walking) and 25
        // (flying). The damage test is on 26.
        Assert.Equal("wwwfwwwfwwwfwwWfwwwfwwwfFD", kinds);
        Assert.Equal("Damage: 0", luc.txtHurtScore.text);

        // Wave 25's flying boss follows the route as it was before any stone.
        lwc.Wave = 25;
        lwc.gameState = GameState.提示放置;
        Play.Frames(1);
        Keep(1, 1, true);
        Play.Until(() => lwc.monsters.Count > 0, 2);
        var boss = lwc.monsters[0].GetComponent<Monster>();
        Assert.Equal("flymonster-1", boss.name);
        Assert.Equal(new object[] { MoveCategory.Fly, MonsterCategory.首领, 0.8f }, new object[] { boss.MoveCategory, boss.MonsterCategory, boss.transform.localScale.x });
        // The flying boss follows the same list as the level's starting route.
        Assert.Same(lwc.startLines[0], boss.waypoints);
    }

    [Fact]
    public void ExperienceCarriesThroughSeveralLevelsAndStopsAtTheLast()
    {
        Open();
        var hero = new UserHeroData { ID = 1, Level = 1, IsBattle = true };
        var user = new UserData { Level = 1, Heros = new List<UserHeroData> { hero } };
        lwc.addLevelExperience(user, 350); // 100 to level 2, 200 to level 3
        lwc.addHeroExperience(user, 350);
        // 350 - 100 - 200 = 50 left, at level 3, for both the castle and the hero.
        Assert.Equal(new[] { 3, 50, 3, 50 }, new[] { user.Level, user.Experience, hero.Level, hero.Experience });

        user.Level = 4;
        user.Experience = 700;
        hero.Level = 7;
        hero.Experience = 600;
        lwc.addLevelExperience(user, 300); // 800 to level 5, the last castle level: held at 0
        lwc.addHeroExperience(user, 200); // 700 to level 8, the last hero level: kept as it is
        // Castle: 700 + 300 reaches level 5 and is held at 0. Hero: 600 + 200 - 700 = 100, kept at
        // level 8.
        Assert.Equal(new[] { 5, 0, 8, 100 }, new[] { user.Level, user.Experience, hero.Level, hero.Experience });
        lwc.addLevelExperience(user, 100);
        lwc.addHeroExperience(user, 100);
        // At the last levels, more experience changes nothing.
        Assert.Equal(new[] { 5, 0, 8, 100 }, new[] { user.Level, user.Experience, hero.Level, hero.Experience });
    }
}
