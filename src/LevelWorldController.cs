/*
 * Runs one tower-defence level: it builds the map grid, computes monster paths and drives each
 * wave through a state machine polled every frame. Start loads level and scene data, draws floor,
 * path-point and tree sprites, then records the first computed paths in startLines. Update calls
 * gameUpdate, monsterUpdate, releaseSkill and clickHideOperationUI in that order. gameUpdate moves
 * gameState through placing, keeping, spawning and finishing, and keepHandle is what ends the
 * keeping phase. levelRefresh puts the shared lists, grid categories, counters and UI back to
 * their wave-one values so the level can be replayed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;

public enum GameState {
    开始, 提示放置, 放置, 提示保留, 保留, 提示出怪, 出怪中, 出怪结束, 提示成功, 提示失败, 结束
}

public class LevelWorldController : MonoBehaviourBase {
    public GameObject UI;
    public LevelUIController luc;
    public BattleSkillPanel selectBattleSkillPanel;
    public GameObject lazerPerfabs;
    public GameObject positionLinePerfabs;
    public GameObject bg;
    public LevelData levelData;
    public GameObject stonePerfabs;
    public GameObject niuPerfabs;
    public GameObject[] monsterPerfabs;
    public GameObject[] flyMonsterPerfabs;
    public GameObject floorPerfabs;
    public GameObject gemPerfabs;
    public GameObject startPointPerfabs;
    public GameObject endPointPerfabs;
    public GameObject middlePointPerfabs;
    public GameObject shockWavePerfabs;
    public GameObject treePerfabs;
    public GameObject attackRangePerfabs;
    public GameObject numberPerfabs;

    /// <summary>
    /// Passed with sWidth to Element.initElement2 as the grid spacing; Start also multiplies it
    /// into the grid's starting Y.
    /// </summary>
    public float sHeight = 0.261f;
    public float sWidth = 0.379f;
    /// <summary>
    /// One cell list per level line, built by findLines; set to null when any leg of any line has
    /// no path.
    /// </summary>
    public List<List<Element>> lines = new List<List<Element>>();
    /// <summary>
    /// Holds the list object that findLines built first in Start; later findLines calls assign a
    /// fresh list to lines, so this one stays unchanged and levelRefresh restores it.
    /// </summary>
    public List<List<Element>> startLines = new List<List<Element>>();
    public List<GameObject> monsters = new List<GameObject>();
    public List<GameObject> gems = new List<GameObject>();
    public List<GameObject> gemStore = new List<GameObject>();
    public List<GameObject> stones = new List<GameObject>();
    /// <summary>
    /// Replaced in Start by levelData.StoneCount; stoneCount is reset to it at each new wave and on
    /// refresh.
    /// </summary>
    public int oneStoneCount = 5;
    /// <summary>
    /// Indexed [row, column], matching the Row/Column pairs read from levelData.
    /// </summary>
    public Element[,] elements;
    /// <summary>
    /// World position of the end cell of the last line in levelData.Lines, since renderElement
    /// overwrites it for each line.
    /// </summary>
    public Vector3 endPoint = new Vector3();
    public int stoneCount = 0;
    private int wave = 1;
    public GameObject currentSelectFloor;
    public GameObject currentSelectGem;
    public GameObject currentSelectMonster;
    /// <summary>
    /// Counts spawns in the current wave only; reset to zero before each new wave and on refresh,
    /// and also used to pick paths in turn.
    /// </summary>
    [NonSerialized]
    public int enemiesSpawned = 0;
    /// <summary>
    /// Reset from the wave's MonsterCount by showMonsterCount and lowered by one for each monster
    /// that dies or reaches the end.
    /// </summary>
    public int remainMonsterCount = 0;
    /// <summary>
    /// The whole wave flow keys off this value; see gameUpdate for the transitions.
    /// </summary>
    public GameState gameState = GameState.开始;
    public float gameSpeed = 1f;
    float lastSpawnTime;
    public bool isReleaseSkill = false;
    public int resurrectionCount = 4;
    /// <summary>
    /// Damage dealt to the 伤害测试 monster, later saved by getReward as the user's best Damage if
    /// higher.
    /// </summary>
    public int scoreHurt = 0;

    public List<RecipeData> userRecipeData = new List<RecipeData>();
    public CameraManager cameraManager;
    public GameObject shadow;
    public SceneData sceneData;
    /// <summary>
    /// Start sets this field directly, which skips the CastleLife setter and so leaves the life
    /// label and bar untouched until the next assignment.
    /// </summary>
    private int castleLife = 0;
    public int castleLifeBase;
    /// <summary>
    /// These four values are chosen once per wave (in 提示放置 and 提示出怪) and read by monsterSpawn and
    /// setMonsterIcon for every monster of that wave.
    /// </summary>
    int thisMonsterMoveSpeed = 0;
    int thisMonsterCount = 0;
    MonsterData thisMonsterData;
    int thisMonsterMoveCategory = 0;
    int thisMonsterBossCategory = 0;
    string deviceID = string.Empty;
    UserData userData = null;

    /// <summary>
    /// The setter does not clamp; with CastleLife 20 and value 15 the label reads "15/20" and the
    /// bar fill is 0.75.
    /// </summary>
    public int CastleLife
    {
        get
        {
            return castleLife;
        }
        set
        {
            castleLife = value;
            luc.labLifeValue.text = value + "/" + levelData.CastleLife;
            luc.lifeBar.GetComponent<Image>().fillAmount = (float)value / levelData.CastleLife;
        }
    }

    public int Wave
    {
        get
        {
            return wave;
        }
        set
        {
            wave = value;
            // Wave must stay between 1 and levelData.Waves.Count, because showMonsterCount indexes
            // Waves[Wave - 1].
            luc.txtWave.text = GameData.getText("37") + ":" + value.ToString() + "/" + levelData.Waves.Count;
            // Integer division groups waves by five: waves 1 to 5 give 1, waves 6 to 10 give 2.
            luc.showQualityValue((value - 1) / 5 + 1);
            showMonsterCount();
        }
    }

    /// <summary>
    /// The order matters: level data must load before the grid, renderElement must mark path cells
    /// before findLines searches, and lines must exist before renderRoadSign and showMazeLength
    /// read them.
    /// </summary>
    void Start()
    {
        monsterPerfabs = Resources.LoadAll<GameObject>("Prefabs/Monster");
        flyMonsterPerfabs = Resources.LoadAll<GameObject>("Prefabs/FlyMonster");
        luc = UI.GetComponent<LevelUIController>();
        cameraManager = Camera.main.GetComponent<CameraManager>();
        levelData = GameData.getSingleData<LevelData>(GlobalManager.selectLevel);
        sceneData = GameData.getSingleData<SceneData>(levelData.SceneID);
        oneStoneCount = levelData.StoneCount;

        var startX = 0;
        // For an 8-row by 10-column map this is (10 - 1) * 0.261 = 2.349.
        var startY = (Mathf.Max(levelData.MapRows, levelData.MapColumns) - 1) * sHeight;
        elements = Element.initElement2(levelData.MapRows, levelData.MapColumns, sWidth, sHeight, startX, startY);
        castleLife = levelData.CastleLife;
        castleLifeBase = levelData.CastleLife;
        renderElement();
        findLines();
        // Keeps this first result so flying monsters and levelRefresh can use the original paths
        // after the maze changes.
        startLines = lines;
        renderRoadSign();
        stoneCount = oneStoneCount;

        // A 10-row map gives 10 / 10 * 1.14 = 1.14 for this scale.
        float width = (float)levelData.MapRows / 10 * 1.14f;
        float height = (float)levelData.MapColumns / 10 * 1.14f;
        shadow.transform.localScale = new Vector2(width, height);

        int[] rgb = sceneData.BackgroundColor;
        // Each channel is divided by 256, so 128 gives 0.5.
        bg.GetComponent<SpriteRenderer>().color = new Color(rgb[0] / 256f, rgb[1] / 256f, rgb[2] / 256f);
        Time.timeScale = 1f;
        userData = GlobalManager.getUserData();
        initRecipeData();
        deviceID = userData.DeviceID;
        showMazeLength();
        showMonsterCount();
    }

    /// <summary>
    /// Also runs from the Wave setter, so every wave change reloads the remaining count; the luc
    /// check allows a call before the UI reference is set.
    /// </summary>
    public void showMonsterCount()
    {
        remainMonsterCount = levelData.Waves[Wave - 1].MonsterCount;
        if (luc != null)
        {
            luc.txtMonsterCount.text = "X" + remainMonsterCount.ToString();
        }
    }

    void showMazeLength()
    {
        luc.txtMazeLengthValue.text = string.Format(GameData.getText("50"), getMazeLength());
    }

    /// <summary>
    /// Counts every cell of every path, so a cell shared by two lines is counted once for each
    /// line.
    /// </summary>
    int getMazeLength()
    {
        var length = 0;
        foreach (var list in lines)
        {
            length += list.Count;
        }
        return length;
    }

    /// <summary>
    /// Recipe ids with no matching data are skipped instead of added as null.
    /// </summary>
    void initRecipeData()
    {
        userRecipeData = new List<RecipeData>();
        foreach (var recipeId in userData.Recipes)
        {
            var data = GameData.getSingleData<RecipeData>(recipeId);
            if (data != null)
            {
                userRecipeData.Add(data);
            }
        }
    }

    /// <summary>
    /// First puts a floor on every cell, then replaces the cells named in levelData.Lines with
    /// start, end or numbered middle markers and marks them not placeable.
    /// </summary>
    void renderElement()
    {
        var floorSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/" + sceneData.Sort + "/floor2");
        var middleSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/" + sceneData.Sort + "/middle");
        var startSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/" + sceneData.Sort + "/start");
        var endSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/" + sceneData.Sort + "/end");
        foreach (Element element in elements)
        {
            // Cells further right and down get a slightly lower z; row 2, column 3 gives -1 - 3 *
            // 4 * 0.0001 = -1.0012.
            var defaultZ = -1f - (element.row + 1) * (element.column + 1) * 0.0001f;
            var floor = GameObject.Instantiate(floorPerfabs, new Vector3(element.positionX, element.positionY, defaultZ), Quaternion.identity);
            floor.GetComponent<SpriteRenderer>().sprite = floorSprite;
            Floor floorController = floor.GetComponent<Floor>();
            floorController.element = element;
            element.body = floor;
            element.bodyCategory = BodyCategory.Floor;
        }

        foreach (var list in levelData.Lines)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var point = list[i];
                Element element = elements[point.Row, point.Column];
                element.isPlace = false;
                var defaultZ = -1f - (element.row + 1) * (element.column + 1) * 0.0001f;
                // Destroys the floor made in the first loop so each path cell keeps only one body.
                Destroy(element.body);
                // Index 0 is tested first, so a line holding a single point gets only a start
                // marker.
                if (i == 0)
                {
                    var startPoint = GameObject.Instantiate(startPointPerfabs, new Vector3(element.positionX, element.positionY, defaultZ), Quaternion.identity);
                    startPoint.GetComponent<SpriteRenderer>().sprite = startSprite;
                    element.body = startPoint;
                    element.bodyCategory = BodyCategory.Start;
                }
                else if (i == list.Count - 1)
                {
                    var endPoint = GameObject.Instantiate(endPointPerfabs, new Vector3(element.positionX, element.positionY, defaultZ), Quaternion.identity);
                    endPoint.GetComponent<SpriteRenderer>().sprite = endSprite;
                    element.body = endPoint;
                    element.bodyCategory = BodyCategory.End;
                    this.endPoint = endPoint.transform.position;
                }
                else
                {
                    var middlePoint = GameObject.Instantiate(middlePointPerfabs, new Vector3(element.positionX, element.positionY, defaultZ), Quaternion.identity);
                    middlePoint.GetComponent<SpriteRenderer>().sprite = middleSprite;
                    element.body = middlePoint;
                    element.bodyCategory = BodyCategory.Middle;

                    // The marker shows its index within the line: the second point of a line loads
                    // "num-1".
                    var numSprite = Resources.Load<Sprite>("Graphics/World/Map/num-" + i);
                    var numberTransform = middlePoint.transform.Find("NumberSprite");
                    numberTransform.GetComponent<SpriteRenderer>().sprite = numSprite;
                    numberTransform.transform.localPosition = new Vector3(numberTransform.transform.localPosition.x, numberTransform.transform.localPosition.y, -0.0001f);
                }
            }
        }
        initTrees();
    }

    /// <summary>
    /// Any object tagged "Tree" is destroyed first, so calling this again from levelRefresh does
    /// not leave duplicates.
    /// </summary>
    void initTrees()
    {
        GameObject[] rootTrees = GameObject.FindGameObjectsWithTag("Tree");
        if (rootTrees != null)
        {
            for(int i = 0; i < rootTrees.Length; i++)
            {
                Destroy(rootTrees[i]);
            }
        }
        var treeSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/" + sceneData.Sort + "/tree");
        var trees = levelData.Trees;
        foreach (var tree in trees)
        {
            // The extra -0.0001 gives a tree a z just below that of its cell's floor.
            var defaultZ = -1f - (tree.Row + 1) * (tree.Column + 1) * 0.0001f - 0.0001f;
            Element element = elements[tree.Row, tree.Column];
            var treeObject = GameObject.Instantiate(treePerfabs, new Vector3(element.positionX, element.positionY, defaultZ), Quaternion.identity);
            treeObject.GetComponent<SpriteRenderer>().sprite = treeSprite;
            // Marking the cell Body is what lets levelRefresh leave tree cells alone when it
            // clears the others.
            element.elementCategory = ElementCategory.Body;
            element.isPlace = false;
            Tree treeController = treeObject.GetComponent<Tree>();
            treeController.element = element;
        }
    }

    /// <summary>
    /// Resets every plain floor sprite, then shows an arrow on each floor cell of a path, pointing
    /// toward the next cell; start, middle and end markers keep their sprites.
    /// </summary>
    void renderRoadSign()
    {
        SceneData sceneData = GameData.getSingleData<SceneData>(levelData.SceneID);
        var floorSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/" + sceneData.Sort + "/floor2");
        foreach (Element element in elements)
        {
            if (element.bodyCategory == BodyCategory.Floor)
            {
                element.body.GetComponent<SpriteRenderer>().sprite = floorSprite;
            }
        }
        foreach (var list in lines)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // The last cell of a path has no next cell, so it never gets an arrow.
                if (i < list.Count - 1)
                {
                    Element curElement = list[i];
                    Element nextElement = list[i + 1];
                    if (curElement.bodyCategory == BodyCategory.Floor)
                    {
                        string direction = Element.getDirection(curElement, nextElement).ToString();
                        var sprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/" + sceneData.Sort + "/jt-" + direction);
                        curElement.body.GetComponent<SpriteRenderer>().sprite = sprite;
                    }
                }
            }
        }
    }

    void Update()
    {
        gameUpdate();
        monsterUpdate();
        releaseSkill();
        clickHideOperationUI();
    }

    void OnMouseDrag()
    {
        print("On Mouse Drag Event");
    }

    /// <summary>
    /// Runs every frame the left button is held; a press that lands outside any UI element closes
    /// both the floor and the gem menus.
    /// </summary>
    void clickHideOperationUI()
    {
        if (Input.GetMouseButton(0))
        {
            var isCancel = false;
            // Desktop builds, and any press with no touch, test the mouse pointer. Other platforms
            // test the first touch by its finger id.
            if (Input.touchCount == 0 || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                isCancel = !EventSystem.current.IsPointerOverGameObject();
            }
            else
            {
                isCancel = !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
            }
            if (isCancel)
            {
                hideFloorOperationUI();
                hideGemOperationUI();
            }
        }
    }

    /// <summary>
    /// Fires only on the press frame, only while a skill is armed, and only when the press is not
    /// over UI; a miss or a skill of another trigger target leaves it armed.
    /// </summary>
    public void releaseSkill()
    {
        if (isReleaseSkill && Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            if (selectBattleSkillPanel != null)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // Uses 3D physics, so only objects with 3D colliders can be hit.
                if (Physics.Raycast(ray, out hit))
                {
                    if (selectBattleSkillPanel.ability.AbilityCategory.TriggerTarget == TriggerTarget.位置)
                    {
                        selectBattleSkillPanel.ability.execute(hit.point);
                        // The release time is stored on the ability before skillReset clears
                        // selectBattleSkillPanel.
                        selectBattleSkillPanel.ability.ReleaseTime = Time.time;
                        skillReset();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Disarms the current skill, lets the panel restore itself, and allows camera movement again.
    /// </summary>
    public void skillReset()
    {
        isReleaseSkill = false;
        if (selectBattleSkillPanel != null)
        {
            selectBattleSkillPanel.returnOriginal();
        }
        selectBattleSkillPanel = null;
        cameraManager.NeedCameraMove = true;
    }

    /// <summary>
    /// Walks the list by index and steps i back after each removal so the next monster is not
    /// skipped.
    /// </summary>
    void monsterUpdate()
    {
        for (int i = 0; i < monsters.Count; i++)
        {
            GameObject enemy = monsters[i];
            Monster enemyController = enemy.GetComponent<Monster>();
            // A dead 伤害测试 monster records its full LifeBase as the damage score.
            if (enemyController.Life <= 0)
            {
                if (enemyController.MonsterCategory == MonsterCategory.伤害测试)
                {
                    scoreHurt = enemyController.LifeBase;
                }
                monsters.Remove(enemy);
                i--;
                // Killed monsters are passed to die() only; the arrival branch below also destroys
                // the object.
                enemyController.die();
                updateMonsterCount();
            }
            else
            {
                // Arrival is tested only while the monster's current waypoint is the second to
                // last, and by exact equality of X and Y with the last waypoint.
                var targetPoint = enemyController.waypoints[enemyController.waypoints.Count - 1];
                if (enemyController.currentWaypoint == (enemyController.waypoints.Count - 2))
                {
                    if (enemy.transform.position.x == targetPoint.positionX
                        && enemy.transform.position.y == targetPoint.positionY)
                    {
                        if (enemyController.MonsterCategory == MonsterCategory.伤害测试)
                        {
                            scoreHurt = enemyController.LifeBase - enemyController.Life;
                        }
                        // Goes through the CastleLife setter, so the label and bar update at once.
                        CastleLife -= enemyController.AttackForce;
                        monsters.Remove(enemy);
                        i--;
                        enemyController.die();
                        updateMonsterCount();
                        Destroy(enemy);

                        playSoundEffect("s-castle2");
                        // Life can fall below zero when AttackForce exceeds what is left, so it is
                        // clamped to 0 before the revive panel opens.
                        if (castleLife <= 0)
                        {
                            CastleLife = 0;
                            luc.showFuhuoPanel();
                            gameState = GameState.提示失败;
                        }
                    }
                }
                // Runs for living monsters each frame so the score text follows damage in real
                // time.
                if (enemyController.MonsterCategory == MonsterCategory.伤害测试)
                {
                    luc.txtHurtScore.text = string.Format(GameData.getText("70"), enemyController.LifeBase - enemyController.Life);
                }
            }
        }
    }

    /// <summary>
    /// Only the count and label change; the next Wave assignment resets the count.
    /// </summary>
    void updateMonsterCount()
    {
        remainMonsterCount -= 1;
        luc.txtMonsterCount.text = "X" + remainMonsterCount.ToString();
    }

    /// <summary>
    /// Joins Navigate.find legs from the start through each middle point to the end. For points A,
    /// B, C, D the legs are A to B, B to C and C to D. Callers treat a null result as a blocked
    /// route.
    /// </summary>
    public void findLines()
    {
        lines = new List<List<Element>>();
        foreach (var list in levelData.Lines)
        {
            List<Element> line = new List<Element>();
            var len = list.Count;
            Element start = elements[list[0].Row, list[0].Column];
            Element end = elements[list[len - 1].Row, list[len - 1].Column];
            List<Element> targetList = new List<Element>();
            for (int i = 1; i < list.Count - 1; i++)
            {
                targetList.Add(elements[list[i].Row, list[i].Column]);
            }
            // A line with only a start and an end is searched directly; no path there also makes
            // lines null.
            if (targetList.Count > 0)
            {
                var subLine = Navigate.find(start, targetList[0], elements);
                if (subLine != null && subLine.Count > 0)
                {
                    subLine.ForEach(a => line.Add(a));
                }
                else
                {
                    // Paths already added for earlier lines are dropped as well, since the whole
                    // result becomes null.
                    lines = null;
                    return;
                }

                for (int i = 0; i < targetList.Count - 1; i++)
                {
                    var subline = Navigate.find(targetList[i], targetList[i + 1], elements);
                    if (subline != null && subline.Count > 0)
                    {
                        // Each later leg, the last one too, starts on the cell the previous leg
                        // ended on, so that first cell is removed before appending to avoid
                        // listing it twice.
                        subline.Remove(subline[0]);
                        subline.ForEach(a => line.Add(a));
                    }
                    else
                    {
                        lines = null;
                        return;
                    }
                }

                var lastSubline = Navigate.find(targetList[targetList.Count - 1], end, elements);
                if (lastSubline != null && lastSubline.Count > 0)
                {
                    lastSubline.Remove(lastSubline[0]);
                    lastSubline.ForEach(a => line.Add(a));
                }
                else
                {
                    lines = null;
                    return;
                }
            }
            else
            {
                var subline = Navigate.find(start, end, elements);
                if (subline != null && subline.Count > 0)
                {
                    line = subline;
                }
                else
                {
                    lines = null;
                    return;
                }
            }
            // Each finished line goes in the same order as levelData.Lines.
            lines.Add(line);
        }
    }

    /// <summary>
    /// Spawns at most one monster per second of Time.time, sending monsters over the paths in turn
    /// by enemiesSpawned modulo the number of lines, so with two lines they alternate.
    /// </summary>
    void monsterSpawn()
    {
        var span = Time.time - lastSpawnTime;
        if (span > 1f)
        {
            List<Element> ways = null;
            GameObject monster = null;
            if (thisMonsterMoveCategory == 0)
            {
                // Ground monsters follow the current paths, which reflect placed stones.
                ways = lines[enemiesSpawned % lines.Count];
                // Counts ground waves by leaving out the flying waves: wave 3 gives kind 2, wave 5
                // gives 5 - 1 - 1 = 3, wrapped by the number of prefabs.
                var monsterKind = (wave - wave / 4 - 1) % monsterPerfabs.Length;
                monster = monsterPerfabs[monsterKind];
            }
            else
            {
                // Flying monsters follow the paths from Start, so placed stones do not change
                // their route.
                ways = startLines[enemiesSpawned % lines.Count];
                if (thisMonsterBossCategory == 0)
                {
                    // Flying waves are multiples of 4, so wave 4 gives kind 0 and wave 8 gives
                    // kind 1.
                    var monsterKind = (wave / 4 - 1) % flyMonsterPerfabs.Length;
                    monster = flyMonsterPerfabs[monsterKind];
                }
                else
                {
                    // Wave 15 gives 15 / 10 / 2 - 1 = -1 and wave 25 gives 0, so negative results
                    // are raised to 0 below.
                    var monsterKind = (wave / 10 / 2 - 1) % flyMonsterPerfabs.Length;
                    if (monsterKind <= 0)
                    {
                        monsterKind = 0;
                    }
                    monster = flyMonsterPerfabs[monsterKind];
                }
            }
            // Spawned on the first cell of the chosen path at z -1.1.
            var newMonster = Instantiate(monster, new Vector3(ways[0].positionX, ways[0].positionY, -1.1f), Quaternion.identity);
            var monsterController = newMonster.GetComponent<Monster>();
            if (ways != null && ways.Count > 0)
            {
                monsterController.waypoints = ways;
                getMonsterModel(thisMonsterCount, thisMonsterMoveCategory, thisMonsterBossCategory, thisMonsterMoveSpeed, monsterController);
            }
            monsters.Add(newMonster);
            // The counter grows after each spawn, so gameUpdate can end the wave once it reaches
            // MonsterCount.
            enemiesSpawned++;
            lastSpawnTime = Time.time;
        }
    }

    /// <summary>
    /// Picks the kind of this wave's monsters: move category 1 is flying, boss category 1 is a boss
    /// and 2 is the last-wave monster. Later checks override earlier ones.
    /// </summary>
    void getNextMonster(out int monsterMoveCategory, out int monsterBossCategory)
    {
        monsterMoveCategory = 0;
        monsterBossCategory = 0;
        // Waves 4, 8, 12 and so on are flying waves.
        if (wave >= 4 && wave % 4 == 0)
        {
            monsterMoveCategory = 1;
        }
        // Waves 15, 25, 35 and so on are boss waves; wave 5 is left out on purpose by the test.
        if (wave != 5 && (wave - 5) % 10 == 0)
        {
            // (wave - 5) / 10 is 1 for wave 15 (odd, a ground boss) and 2 for wave 25 (even, a
            // flying boss).
            if ((wave - 5) / 10 % 2 == 0)
            {
                monsterMoveCategory = 1;
                monsterBossCategory = 1;
            }
            else
            {
                monsterMoveCategory = 0;
                monsterBossCategory = 1;
            }
        }
        // The final wave always uses boss category 2 and shows the damage score, starting at 0.
        if (levelData.Waves.Count == wave)
        {
            monsterBossCategory = 2;
            luc.txtHurtScore.gameObject.SetActive(true);
            luc.txtHurtScore.text = string.Format(GameData.getText("70"), 0);
        }
    }

    /// <summary>
    /// Copies the current wave's stats onto a new monster; life is scaled by the scene Rate and
    /// truncated, so 95 * 1.25 = 118.75 becomes 118.
    /// </summary>
    void getMonsterModel(int monsterCount, int monsterMoveCategory, int monsterBossCategory, int monsterMoveSpeed, Monster model)
    {
        var levelWave = levelData.Waves[wave - 1];
        model.LifeBase = (int)(levelWave.MonsterLife * sceneData.Rate);
        model.Life = (int)(levelWave.MonsterLife * sceneData.Rate);
        model.Defense = levelWave.MonsterDefense;
        model.DefenseBase = levelWave.MonsterDefense;
        model.AttackForce = levelWave.MonsterForce;
        // Any boss category, 1 or 2, gets the larger 0.8 scale.
        if (monsterBossCategory == 0)
        {
            model.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        }
        else
        {
            model.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        }
        model.MoveSpeed = levelWave.MonsterSpeed;
        model.MoveSpeedBase = levelWave.MonsterSpeed;
        // The int categories are cast straight to the enums, so their numbers must match the enum
        // values.
        model.MoveCategory = (MoveCategory)monsterMoveCategory;
        model.MonsterCategory = (MonsterCategory)monsterBossCategory;
    }

    /// <summary>
    /// Each "提示" state does its one-time work and moves on in the same frame; 放置 and 保留 stay put,
    /// since nothing in this method leaves them.
    /// </summary>
    void gameUpdate()
    {
        switch (gameState)
        {
            case GameState.开始:
                break;
            case GameState.提示放置:
                {
                    skillReset();
                    Gem.clearCombineLevelUpStatus(gems);
                    luc.ShowTips(string.Format(GameData.getText("08"), oneStoneCount));
                    gameState = GameState.放置;
                    // The monster kind is picked here, before placing, so setMonsterIcon can show
                    // the coming wave.
                    getNextMonster(out thisMonsterMoveCategory, out thisMonsterBossCategory);
                    setMonsterIcon();
                }
                break;
            case GameState.放置:
                break;
            case GameState.提示保留:
                {
                    luc.ShowTips(GameData.getText("09"));

                    // Combine and level-up options are worked out only for the gems waiting in
                    // gemStore.
                    Gem.calculateCombine(gemStore);
                    Gem.calculateLevelUp(gemStore);

                    //每次必须保留一个
                    foreach (GameObject gem in gemStore)
                    {
                        Gem gemController = gem.GetComponent<Gem>();
                        gemController.keepEnabled = true;
                    }

                    // The keeping phase ends when keepHandle sets 提示出怪.
                    gameState = GameState.保留;
                }
                break;
            case GameState.提示出怪:
                {
                    gameState = GameState.出怪中;
                    // The int overload of Range excludes the upper bound, so the result is 50 to
                    // 300.
                    thisMonsterMoveSpeed = UnityEngine.Random.Range(50, 301);
                    thisMonsterCount = levelData.Waves[Wave - 1].MonsterCount;
                    thisMonsterData = GameData.getSingleData<MonsterData>(wave);
                    clearTotalHurt();
                }
                break;
            case GameState.出怪中:
                {
                    monsterSpawn();
                    // Spawning stops when the count for this wave is reached; living monsters are
                    // then handled in 出怪结束.
                    if (enemiesSpawned >= levelData.Waves[Wave - 1].MonsterCount)
                    {
                        gameState = GameState.出怪结束;
                    }
                }
                break;
            case GameState.出怪结束:
                {
                    if (monsters.Count == 0)
                    {
                        // The level is won only when the last wave is cleared, with no monster
                        // alive or unspawned.
                        if (levelData.Waves.Count == wave)
                        {
                            gameState = GameState.提示成功;
                        }
                        else
                        {
                            // The Wave setter refreshes the wave label, quality value and
                            // remaining count; stones and spawn count reset before placing starts
                            // again.
                            Wave++;
                            stoneCount = oneStoneCount;
                            enemiesSpawned = 0;
                            gameState = GameState.提示放置;
                        }
                    }
                }
                break;
            case GameState.提示成功:
                luc.showSuccessPanel();
                gameState = GameState.结束;
                break;
            // Moves to 结束 first, then cleans and destroys every living monster and empties the
            // list.
            case GameState.提示失败:
                gameState = GameState.结束;
                monsters.ForEach(a =>
                {
                    Monster monsterController = a.GetComponent<Monster>();
                    monsterController.Clean();
                    Destroy(a);
                });
                monsters.Clear();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets each placed gem's TotalHurt to zero at the start of every wave.
    /// </summary>
    void clearTotalHurt()
    {
        foreach (GameObject gem in gems)
        {
            Gem gemController = gem.GetComponent<Gem>();
            gemController.TotalHurt = 0;
        }
    }

    /// <summary>
    /// Ground monsters use a mirrored icon (X scale -1), flying ones an unmirrored one; the boss
    /// image shows for boss category 1 or 2.
    /// </summary>
    void setMonsterIcon()
    {
        if (thisMonsterMoveCategory == 0)
        {
            Sprite sprite = Resources.Load<Sprite>("Graphics/World/Monster/monster A/walk/frame-1");
            luc.imageMonsterIcon.sprite = sprite;
            luc.imageMonsterIcon.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            Sprite sprite = Resources.Load<Sprite>("Graphics/World/FlyMonster/08_bat_monster/frame-1");
            luc.imageMonsterIcon.sprite = sprite;
            luc.imageMonsterIcon.transform.localScale = new Vector3(1, 1, 1);
        }
        if (thisMonsterBossCategory == 0)
        {
            luc.imageBoss.gameObject.SetActive(false);
        }
        else
        {
            luc.imageBoss.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Adds gold and experience, keeps the user's best maze length and damage, then saves and
    /// records the data.
    /// </summary>
    public void getReward(int getGold, int getExp)
    {
        var userData = GlobalManager.getUserData();
        userData.Gold += getGold;

        var oldLevel = userData.Level;
        addLevelExperience(userData, getExp);

        var mazeLength = getMazeLength();
        if (mazeLength > userData.MazeLength)
        {
            userData.MazeLength = mazeLength;
        }
        if (scoreHurt > userData.Damage)
        {
            userData.Damage = scoreHurt;
        }

        GlobalManager.saveUserData(userData);
        GlobalManager.recordData();
    }

    /// <summary>
    /// Works recursively: for Level 1 with 50 Experience, a gain of 80 and a Level 1 threshold of
    /// 100, total 130 gives Level 2 with 30 left, then calls itself with 0 to check the Level 2
    /// threshold.
    /// </summary>
    public void addLevelExperience(UserData userData, int experience)
    {
        var totalExperience = userData.Experience + experience;
        var currentLevel = userData.Level;
        List<CastleData> castleDatas = GameData.getAllData<CastleData>();

        // The last CastleData entry's Level is taken as the cap; once at that level, experience is
        // set to 0.
        if (castleDatas[castleDatas.Count - 1].Level > userData.Level)
        {
            // First throws if no CastleData entry has the current level.
            var levelUpExperience = castleDatas.First(a => a.Level == currentLevel).Experience;
            if (totalExperience >= levelUpExperience)
            {
                userData.Level += 1;
                userData.Experience = totalExperience - levelUpExperience;
                addLevelExperience(userData, 0);
            }
            else
            {
                userData.Experience += experience;
            }
        }
        else
        {
            userData.Experience = 0;
        }
    }

    /// <summary>
    /// Same stepwise levelling as addLevelExperience, for the hero marked IsBattle; with no such
    /// hero, or at the last table level, nothing changes.
    /// </summary>
    public void addHeroExperience(UserData userData, int experience)
    {
        var battleHero = userData.Heros.FirstOrDefault(a => a.IsBattle == true);
        if (battleHero != null)
        {
            int totalExperience = battleHero.Experience + experience;
            List<HeroExperienceData> heroExperienceDatas = GameData.getAllData<HeroExperienceData>();

            if (heroExperienceDatas[heroExperienceDatas.Count - 1].Level != battleHero.Level)
            {
                var levelUpExperience = heroExperienceDatas.First(a => a.Level == battleHero.Level).Experience;
                if (totalExperience >= levelUpExperience)
                {
                    battleHero.Level += 1;
                    battleHero.Experience = totalExperience - levelUpExperience;
                    addHeroExperience(userData, 0);
                }
                else
                {
                    battleHero.Experience += experience;
                }
            }
        }
    }

    /// <summary>
    /// Restores wave one: destroys monsters, gems, stones and stored gems, clears non-tree cell
    /// categories, refills castle life and stones, restores the first paths and arrows, and resets
    /// skill, UI and the start countdown.
    /// </summary>
    public void levelRefresh()
    {
        gameSpeed = 1f;
        luc.onSpeedRefresh();
        // Set through the property so the wave label and remaining count refresh.
        Wave = 1;
        gameState = GameState.开始;

        monsters.ForEach(a =>
        {
            Destroy(a);
        });
        monsters.Clear();

        gems.ForEach(a =>
        {
            Destroy(a);
        });
        gems.Clear();

        stones.ForEach(a =>
        {
            Destroy(a);
        });
        stones.Clear();


        // Floor tints are reset through each gem's usedFloor before the gems are destroyed, since
        // that reference is lost after.
        foreach (GameObject gem in gemStore)
        {
            Gem gemController = gem.GetComponent<Gem>();
            SpriteRenderer spriteRenderer = gemController.usedFloor.GetComponent<SpriteRenderer>();
            spriteRenderer.color = Color.white;
        }

        gemStore.ForEach(a =>
        {
            Destroy(a);
        });
        gemStore.Clear();

        // Tree cells keep Body; every other cell goes back to Nothing, which clears stone marks.
        foreach (Element element in elements)
        {
            if (element.elementCategory != ElementCategory.Body)
            {
                element.elementCategory = ElementCategory.Nothing;
            }
        }

        CastleLife = levelData.CastleLife;
        stoneCount = oneStoneCount;

        skillReset();
        enemiesSpawned = 0;
        hideGemOperationUI();
        hideFloorOperationUI();
        // Returns to the paths from Start, as the stones that changed the maze are gone.
        lines = startLines;
        renderRoadSign();
        showMazeLength();
        luc.fuhuoPanel.GetComponent<FuhuoPanel>().resurrectionRefresh();

        luc.lastTime = Time.time;
        luc.LastSecond = 2;
        luc.startPanel.SetActive(true);

        luc.RemoveTips();

        // Resets the count to 4, the same value the field starts with.
        resurrectionCount = 4;

        initTrees();

        thisMonsterBossCategory = 0;
        thisMonsterMoveCategory = 0;
        setMonsterIcon();
        luc.txtHurtScore.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the selected gem through keepHandle; a gem above level 1 has levelUpCategory set to
    /// -1.
    /// </summary>
    public void keepGem()
    {
        if (currentSelectGem != null)
        {
            Gem gemController = currentSelectGem.GetComponent<Gem>();
            keepHandle(currentSelectGem);
            if (gemController.Level > 1)
            {
                gemController.levelUpCategory = -1;
            }
        }
    }

    /// <summary>
    /// The gem levels up by one before keepHandle keeps it and turns the rest into stones.
    /// </summary>
    public void levelUpOneGem()
    {
        if (currentSelectGem != null)
        {
            Gem gemController = currentSelectGem.GetComponent<Gem>();

            gemController.levelUp(1);
            keepHandle(currentSelectGem);
            gemController.levelUpCategory = -1;
        }
    }

    /// <summary>
    /// Same as levelUpOneGem but levels up by two.
    /// </summary>
    public void levelUpTwoGem()
    {
        if (currentSelectGem != null)
        {
            Gem gemController = currentSelectGem.GetComponent<Gem>();
            gemController.levelUp(2);
            keepHandle(currentSelectGem);
            gemController.levelUpCategory = -1;
        }
    }

    /// <summary>
    /// In 保留 this combines the selected stored gem and keeps it; in any other state combineOut is
    /// called on a placed gem and combine options over the placed gems are worked out again. The
    /// place sound plays even when no gem is selected.
    /// </summary>
    public void combineGem()
    {
        if (currentSelectGem != null)
        {
            Gem gemController = currentSelectGem.GetComponent<Gem>();
            if (gameState == GameState.保留)
            {
                gemController.combine();
                keepHandle(currentSelectGem);
            }
            else
            {
                gemController.combineOut();
                gemController.levelUpCategory = 0;
                Gem.clearCombineStatus(gems);
                Gem.calculateCombine(gems);
                hideGemOperationUI();
            }
        }
        playPlaceSoundEffect();
    }

    /// <summary>
    /// Ends the keeping phase: the chosen gem joins gems, every other stored gem becomes a stone on
    /// its floor, and the state moves to 提示出怪 so spawning begins on the next frame.
    /// </summary>
    public void keepHandle(GameObject gameObject)
    {
        var gemController = gameObject.GetComponent<Gem>();
        gems.Add(gameObject);
        Gem.clearLevelUpStatus(gems);
        Gem.clearCombineStatus(gems);
        gemController.keepEnabled = false;

        // The kept gem also stays in gemStore while this loop runs, so its floor tint is reset but
        // no stone is made for it.
        foreach (GameObject gem in gemStore)
        {
            Gem storeGemController = gem.GetComponent<Gem>();
            if (storeGemController != gemController)
            {
                Sprite stoneSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/" + sceneData.Sort + "/stone");
                // The sprite is set on the prefab itself before it is instantiated, so each new
                // stone copies it.
                stonePerfabs.GetComponent<SpriteRenderer>().sprite = stoneSprite;

                // The stone sits just below the gem's z.
                var stone = Instantiate(stonePerfabs, gem.transform.position - new Vector3(0, 0, 0.0001f), Quaternion.identity);
                stones.Add(stone);
                Stone stoneController = stone.GetComponent<Stone>();
                stoneController.usedFloor = storeGemController.usedFloor;
                // Marking the cell Stone is how the grid records the blocked cell.
                storeGemController.usedFloor.element.elementCategory = ElementCategory.Stone;
                Destroy(gem);
            }
            SpriteRenderer spriteRenderer = storeGemController.usedFloor.GetComponent<SpriteRenderer>();
            spriteRenderer.color = Color.white;
        }
        // hideGemOperationUI runs before currentSelectGem is cleared so it still acts on the
        // selected gem.
        gemStore.Clear();
        hideGemOperationUI();
        currentSelectGem = null;
        Gem.calculateCombine(gems);
        gameState = GameState.提示出怪;
        showMazeLength();
        playPlaceSoundEffect();
    }

    /// <summary>
    /// Hides the selected gem's OperationUI child, plays its "empty" animator state and hides the
    /// shared attack-range object; the selection itself stays set.
    /// </summary>
    public void hideGemOperationUI()
    {
        if (currentSelectGem != null)
        {
            Transform operationUI = currentSelectGem.transform.Find("OperationUI");
            if (operationUI != null)
            {
                operationUI.gameObject.SetActive(false);
            }

            Animator animation = currentSelectGem.GetComponent<Animator>();
            if (animation != null)
            {
                animation.Play("empty");
            }
            attackRangePerfabs.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the selected floor's menu and resets its tint; currentSelectFloor stays set.
    /// </summary>
    public void hideFloorOperationUI()
    {
        if (currentSelectFloor != null)
        {
            Floor floorController = currentSelectFloor.GetComponent<Floor>();
            floorController.operationUI.gameObject.SetActive(false);
            SpriteRenderer spriteRenderer = floorController.GetComponent<SpriteRenderer>();
            spriteRenderer.color = Color.white;
        }
    }

    /// <summary>
    /// Makes four shock waves at point, aimed 3 units up, right, down and left; point (1, 2) gives
    /// targets (1, 5), (4, 2), (1, -1) and (-2, 2).
    /// </summary>
    public void createShockWaveBody(Vector3 point, int hurt)
    {
        var position = new List<Vector3>();
        position.Add(new Vector3(0, 3));
        position.Add(new Vector3(3, 0));
        position.Add(new Vector3(0, -3));
        position.Add(new Vector3(-3, 0));
        for (int i = 0; i < 4; i++)
        {
            var shockWave = GameObject.Instantiate(shockWavePerfabs, new Vector3(point.x, point.y, -3), Quaternion.identity);
            ShockWaveBody shockWaveController = shockWave.GetComponent<ShockWaveBody>();
            shockWaveController.hurt = hurt;
            // Each wave's startPoint is the path end position, not the point it was created at.
            shockWaveController.startPoint = endPoint;
            Vector3 posi = position[i];
            shockWaveController.targetPoint = new Vector3(point.x + posi.x, point.y + posi.y, -3);
        }
    }

    /// <summary>
    /// These two helpers only pass a fixed clip name to playSoundEffect.
    /// </summary>
    public void playPlaceSoundEffect()
    {
        playSoundEffect("sound-place");
    }

    public void playDieSoundEffect()
    {
        playSoundEffect("sound-die");
    }
}
