/*
 * A placed tower that shoots monsters and takes part in combining and levelling. setData loads its
 * stats, abilities, sprite, category and combine targets from GemData by ID. It runs at Start and
 * again whenever the gem changes identity. Each frame, buffs update, passive abilities run, and up
 * to AttackCountBase monsters inside an elliptical range are shot, gated by AttackSpeed. Static
 * helpers over a list of gem objects fill combines and levelUpCategory; MouseUp then shows only
 * the operation buttons those results allow, or applies a pending ally-targeted battle skill to
 * this gem.
 */
#pragma warning disable 0219
#pragma warning disable 0649
#pragma warning disable 0414
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Gem : Unit
{
    private LevelUIController luc;
    public AudioSource audioSource;
    public AudioClip bulletShootClip;

    #region 操作按钮
    public Transform operationUI;
    public Transform combineButton;
    public Transform keepButton;
    public Transform downLevelButton;
    public Transform levelUpTwoButton;
    public Transform levelUpButton;
    public Transform infoButton;
    #endregion

    public GameObject particle;
    public GemCategory GemCategory { get; set; }
    public Animator animator;
    public GameObject CritTextPrefabs;
    public int levelUpCategory;
    public bool keepEnabled;


    public List<GameObject> enemiesInRange;
    public GameObject bulletPrefab;
    private float lastShotTime;
    public List<Combine> combines;
    public List<string> combineTargets;
    public LevelWorldController lwc;
    private CameraManager cm;
    public Floor usedFloor;


    /// <summary>
    /// References are resolved in Awake so they exist before this and other components' Start; this
    /// requires a GameObject named "UI".
    /// </summary>
    private void Awake()
    {
        lwc = Camera.main.gameObject.GetComponent<LevelWorldController>();
        luc = GameObject.Find("UI").GetComponent<LevelUIController>();
        cm = Camera.main.gameObject.GetComponent<CameraManager>();
    }



    // Use this for initialization
    void Start()
    {

        animator = this.gameObject.GetComponent<Animator>();
        Abilitys = new List<Ability>();
        enemiesInRange = new List<GameObject>();
        // Starting lastShotTime at creation delays the first shot by one full attack interval.
        lastShotTime = Time.time;
        // ID must already be set here; Floor.Drop assigns it right after Instantiate, before Start
        // runs.
        setData(ID);

        infoButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            luc.showGemInfoPanel();
            showGemInfo();
            lwc.playPlaceSoundEffect();
        });


        // The combine, keep and level-up buttons call into the level controller; only level-down
        // is handled by this class.
        combineButton.GetComponent<Button>().onClick.AddListener(lwc.combineGem);
        downLevelButton.GetComponent<Button>().onClick.AddListener(levelDown);
        keepButton.GetComponent<Button>().onClick.AddListener(lwc.keepGem);
        levelUpButton.GetComponent<Button>().onClick.AddListener(lwc.levelUpOneGem);
        levelUpTwoButton.GetComponent<Button>().onClick.AddListener(lwc.levelUpTwoGem);
    }

    private void showGemInfo()
    {
        Sprite sprite = Resources.Load<Sprite>("Graphics/World/Map/" + PicName);
        luc.gemInfoPanel.GetComponent<GemInfoPanel>().SetData(this, sprite);
        lwc.hideGemOperationUI();
    }

    private void Update()
    {
        buffUpdate();
        attack();
    }

    public bool isInRange(float x, float y, float range)
    {


        // Semi-axes are range/100 horizontally and scaled by sHeight/sWidth vertically. For
        // example, with range 300 and a ratio of 0.5, a=3 and b=1.5; offset (2,1) gives 4/9 +
        // 1/2.25 ≈ 0.89, so it is in range. MouseUp draws the marker with these same axes.
        float standardA = range / 100;
        float standardB = range / 100 * lwc.sHeight / lwc.sWidth;

        Vector2 vectorPoint = new Vector2(x, y) - new Vector2(transform.position.x, transform.position.y);

        float value = Mathf.Pow(vectorPoint.x, 2) / Mathf.Pow(standardA, 2) + Mathf.Pow(vectorPoint.y, 2) / Mathf.Pow(standardB, 2);

        return value <= 1;
    }

    private void attack()
    {
        // Passive abilities run every frame, before any shots.
        this.executeAbility(TriggerScene.被动触发);

        this.AttackCount = 0;

        foreach (GameObject aGameObject in lwc.monsters)
        {
            Monster monster = aGameObject.GetComponent<Monster>();

            // An OnlyGround gem skips flyers and an AttackFly gem skips ground monsters; any other
            // pairing can be attacked.
            if ((this.AttackCategory == AttackCategory.OnlyGround && monster.MoveCategory == MoveCategory.Fly) ||
                (this.AttackCategory == AttackCategory.AttackFly && monster.MoveCategory == MoveCategory.Ground))
            {
                continue;
            }


            // All shots in one frame share a single cooldown check, because lastShotTime only
            // changes after the loop.
            if (isInRange(aGameObject.transform.position.x, aGameObject.transform.position.y, this.AttackRange) && Time.time - lastShotTime > (1 / AttackSpeed))
            {
                shoot(aGameObject);
                this.AttackCount++;
            }

            // This stops once AttackCountBase shots are fired; setData sets that base to 1.
            if (AttackCountBase == AttackCount)
            {
                break;
            }
        }

        // The cooldown restarts only when something was actually shot, so an idle gem fires as
        // soon as a target enters range.
        if (AttackCount > 0)
            lastShotTime = Time.time;
    }

    private void shoot(GameObject target)
    {
        Vector3 startPosition = gameObject.transform.position;
        Vector3 endPosition = target.transform.position;

        // Both ends use the bullet prefab's z, so the bullet travels in one depth plane.
        startPosition.z = bulletPrefab.transform.position.z;
        endPosition.z = bulletPrefab.transform.position.z;

        GameObject bulletObj = Instantiate(bulletPrefab);
        bulletObj.transform.position = startPosition;
        Bullet bullet = bulletObj.GetComponent<Bullet>();
        bullet.target = target.gameObject;
        bullet.startPosition = startPosition;
        bullet.targetPosition = endPosition;
        bullet.AttackForce = this.AttackForce;
        bullet.parent = this;

        Color color = getBulletColor();
        bulletObj.GetComponent<SpriteRenderer>().color = color;
        // The trail is tinted through its material's "_TintColor" property; Renderer.material
        // gives this renderer its own material instance.
        bulletObj.GetComponent<TrailRenderer>().material.SetColor("_TintColor", color);

        Monster monster = target.GetComponent<Monster>();
        object[] param = { monster, bullet };
        // Bullet-fire abilities receive the target monster and the new bullet, in that order.
        this.executeAbility(TriggerScene.发射子弹触发, param);
    }

    /// <summary>
    /// The first character of Code picks the colour, and unlisted letters keep the default, which
    /// equals the "R" colour. An empty Code makes Substring throw.
    /// </summary>
    private Color getBulletColor()
    {
        Color color = new Color(255 / 255f, 2 / 255f, 44 / 255f);
        string category = this.Code.Substring(0, 1);
        Debug.Log(category);
        switch (category)
        {
            case "A":
                color = new Color(203 / 255f, 3 / 255f, 253 / 255f);
                break;
            case "D":
                color = new Color(218 / 255f, 171 / 255f, 222 / 255f);
                break;
            case "E":
                color = new Color(12 / 255f, 255 / 255f, 18 / 255f);
                break;
            case "O":
                color = new Color(252 / 255f, 246 / 255f, 190 / 255f);
                break;
            case "Q":
                color = new Color(143 / 255f, 143 / 255f, 143 / 255f);
                break;
            case "R":
                color = new Color(255 / 255f, 2 / 255f, 44 / 255f);
                break;
            case "S":
                color = new Color(12 / 255f, 36 / 255f, 253 / 255f);
                break;
            case "T":
                color = new Color(248 / 255f, 250 / 255f, 2 / 255f);
                break;
        }
        return color;
    }

    public void showCritText(string number)
    {
        GameObject go = GameObject.Instantiate(CritTextPrefabs);
        // The text is parented to the gem, so it follows the gem.
        go.transform.SetParent(this.transform);
        TextMesh critCountText = go.GetComponent<TextMesh>();
        critCountText.text = number;
    }

    /// <summary>
    /// checkGemsForCombine only ever turns the particle on, so callers run clearCombineStatus first
    /// to drop stale highlights, as levelDown does.
    /// </summary>
    public static void calculateCombine(List<GameObject> store)
    {
        foreach (GameObject gameObject in store)
        {
            Gem gem = gameObject.GetComponent<Gem>();
            gem.checkGemsForCombine(store);
        }
    }

    public static void clearCombineLevelUpStatus(List<GameObject> gems)
    {
        clearCombineStatus(gems);
        clearLevelUpStatus(gems);
    }

    public static void clearCombineStatus(List<GameObject> gems)
    {
        foreach (GameObject gemGameObject in gems)
        {
            Gem gem = gemGameObject.GetComponent<Gem>();
            gem.combines = null;
            gem.particle.SetActive(false);
        }
    }

    public static void clearLevelUpStatus(List<GameObject> gems)
    {
        foreach (GameObject gemGameObject in gems)
        {
            Gem gem = gemGameObject.GetComponent<Gem>();
            gem.levelUpCategory = 0;
        }
    }


    /// <summary>
    /// Each gem counts every gem in the store with its Code, itself included. Two or three copies
    /// give 1, four or five give 2, and other counts leave the value untouched, which is why
    /// clearLevelUpStatus exists. For example, three matching gems each get 1.
    /// </summary>
    public static void calculateLevelUp(List<GameObject> store)
    {
        foreach (GameObject gameObject in store)
        {
            Gem gem = gameObject.GetComponent<Gem>();
            int sameGemCount = 0;

            foreach (GameObject temp in store)
            {
                Gem tempGem = temp.GetComponent<Gem>();
                if (gem.Code == tempGem.Code)
                {
                    sameGemCount++;
                    continue;
                }
            }


            if (sameGemCount == 2 || sameGemCount == 3)
            {
                gem.levelUpCategory = 1;
            }
            else if (sameGemCount == 4 || sameGemCount == 5)
            {
                gem.levelUpCategory = 2;
            }
        }
    }

    /// <summary>
    /// A target is listed once for each recipe whose ingredients include this gem's Code, whether
    /// or not the user owns that recipe; checkGemsForCombine filters by ownership.
    /// </summary>
    public void getGemCombineTarget()
    {
        combineTargets = new List<string>();

        List<RecipeData> recipeDatas = GameData.getAllData<RecipeData>();

        foreach (RecipeData recipeData in recipeDatas)
        {
            if (recipeData.CombineRecipes.Contains(this.Code))
            {
                combineTargets.Add(recipeData.CombineTarget);
            }
        }
    }


    /// <summary>
    /// Builds the combines this gem can make now: for each target whose recipe the user has, this
    /// gem for one ingredient of its code plus, for each other ingredient, the first gem of that
    /// code not yet taken.
    /// </summary>
    public void checkGemsForCombine(List<GameObject> gems)
    {
        this.combines = new List<Combine>();

        foreach (string target in combineTargets)
        {
            // Only recipes present in lwc.userRecipeData, matched by target, can produce a
            // combine.
            RecipeData hasRecipeData = lwc.userRecipeData.FirstOrDefault(a => a.CombineTarget == target);

            if (hasRecipeData != null)
            {
                string[] recipes = hasRecipeData.CombineRecipes;
                List<GameObject> gameObjects = new List<GameObject>();
                gameObjects.Add(this.transform.gameObject);
                bool selfTaken = false;

                foreach (string str in recipes)
                {
                    // The first ingredient equal to this gem's code is skipped, since this gem
                    // stands in for it.
                    if (str == this.Code && !selfTaken)
                    {
                        selfTaken = true;
                        continue;
                    }

                    foreach (GameObject gemGameObject in gems)
                    {
                        Gem aGem = gemGameObject.GetComponent<Gem>();


                        // Ingredients are chosen greedily: the first gem in list order with the
                        // code and not yet chosen. This gem is in the list from the start, so it
                        // is never reused.
                        if (aGem.Code == str && !gameObjects.Contains(gemGameObject))
                        {
                            gameObjects.Add(gemGameObject);
                            break;
                        }


                    }
                }

                // A combine is complete when every ingredient found a gem. For recipe [A, A, B]
                // from an A gem, that is itself, one other A and one B, giving 3 == 3.
                if (gameObjects.Count == recipes.Length)
                {
                    this.combines.Add(new Combine() { CombineTarget = target, CombineObjects = gameObjects });
                }
            }
        }

        if (this.combines.Count > 0)
        {
            this.particle.SetActive(true);
        }
    }

    /// <summary>
    /// Uses the first combine only. This gem becomes the target via setData, and every other
    /// ingredient is replaced by a stone on its tile. The tile is marked Stone, the gem is removed
    /// from lwc.gems, each monster drops its line for the gem's UID, and the gem is destroyed.
    /// </summary>
    public void combineOut()
    {
        if (combines != null && combines.Count > 0)
        {
            Combine combine = combines[0];

            #region 处理生成的宝石
            List<GemData> gemDatas = GameData.getAllData<GemData>();
            GemData gemData = gemDatas.Find(a => a.Code == combine.CombineTarget);
            setData(gemData.ID);
            #endregion

            #region 朝四周散开消失


            foreach (GameObject gameObject in combine.CombineObjects)
            {
                if (gameObject == this.transform.gameObject)
                    continue;

                Gem tempGem = gameObject.GetComponent<Gem>();

                Sprite stoneSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/" + lwc.sceneData.Sort + "/stone");
                // The scene's stone sprite is set on the prefab itself before Instantiate, so the
                // clone carries it.
                lwc.stonePerfabs.GetComponent<SpriteRenderer>().sprite = stoneSprite;
                GameObject stoneGameObject = Instantiate(lwc.stonePerfabs, gameObject.transform.position - new Vector3(0, 0, 0.0001f), Quaternion.identity);
                lwc.stones.Add(stoneGameObject);
                Stone stone = stoneGameObject.GetComponent<Stone>();

                
                stone.usedFloor = tempGem.usedFloor;
                stone.usedFloor.element.elementCategory = ElementCategory.Stone;

                lwc.gems.Remove(gameObject);


                foreach (GameObject monsterGameObject in lwc.monsters)
                {
                    Monster monster = monsterGameObject.GetComponent<Monster>();
                    monster.removeLine(tempGem.UID);
                }
            


                Destroy(gameObject);
            }

            #endregion
        }
    }

    /// <summary>
    /// This turns the gem into the combine target without touching the other ingredients.
    /// </summary>
    public void combine()
    {
        if (combines != null && combines.Count > 0)
        {
            Combine combine = combines[0];

            #region 处理生成的宝石
            List<GemData> gemDatas = GameData.getAllData<GemData>();
            GemData gemData = gemDatas.Find(a => a.Code == combine.CombineTarget);
            setData(gemData.ID);

            #endregion
        }
    }




    public void levelUp(int levelUpCategory)
    {
        // For example, Level 3 with levelUpCategory 2 gives 5. Level 7 takes the first GemData of
        // that level in any category; other levels keep this gem's category.
        int newLevel = this.Level + levelUpCategory;

        if (newLevel == 7)
        {
            int PID = GameData.getAllData<GemData>().First(a => a.Level == newLevel).ID;
            setData(PID);
        }
        else
        {
            int ID = GameData.getAllData<GemData>().First(a => a.Category == this.GemCategory.ID && a.Level == newLevel).ID;
            setData(ID);
        }
    }

    public void levelDown()
    {
        // The gem drops one level within its category. levelUpCategory is reset, and combines are
        // recomputed for every gem in lwc.gems.
        int ID = GameData.getAllData<GemData>().First(a => a.Category == this.GemCategory.ID && a.Level == this.Level - 1).ID;
        setData(ID);

        this.levelUpCategory = 0;
        lwc.hideGemOperationUI();
        clearCombineStatus(lwc.gems);
        calculateCombine(lwc.gems);
        lwc.playPlaceSoundEffect();
    }

    #region 策划数据赋予


    public void setData(int ID)
    {
        // Abilities are rebuilt and buffs cleared, so neither survives a change of identity. Each
        // base stat is reset to its GemData value.
        Abilitys = new List<Ability>();
        GemData gemData = GameData.getSingleData<GemData>(ID);
        this.ID = ID;
        this.Code = gemData.Code;
        this.Title = gemData.Title;
        this.PicName = gemData.PicName;
        this.AttackForce = gemData.AttackForce;
        this.AttackForceBase = gemData.AttackForce;
        this.AttackSpeed = gemData.AttackSpeed;
        this.AttackSpeedBase = gemData.AttackSpeed;
        this.AttackRange = gemData.AttackRange;
        this.Level = gemData.Level;
        this.UnitCategory = (UnitCategory)gemData.UnitCategory;
        this.AttackCountBase = 1;
        this.AttackCategory = (AttackCategory)gemData.AttackCategory;

        foreach (UnitAbilityData uad in gemData.Abilitys)
        {
            Ability ability = Ability.getSingle(uad.ID, uad.Level);
            ability.ReleaseUnit = this;
            Abilitys.Add(ability);
        }
       

        #region Buff的处理
        Buffs.Clear();
        #endregion

        Sprite sprite = Resources.Load<Sprite>("Graphics/World/Map/" + this.PicName);
        this.GetComponent<SpriteRenderer>().sprite = sprite;

        // For UnitCategory 1, the operation UI is shrunk and moved down 0.3. The move is relative,
        // so it repeats on each such call.
        if(gemData.UnitCategory == 1)
        {
            this.transform.localScale = new Vector3(1, 1, 1);


            operationUI.transform.localScale = new Vector3(0.03f, 0.03f, 0.15f);
            operationUI.transform.position = operationUI.transform.position - new Vector3(0, 0.3f, 0);
        }

        // A Category of 0 or below leaves the previous GemCategory in place.
        if (gemData.Category > 0)
        {
            GemCategoryData gemCategoryData = GameData.getSingleData<GemCategoryData>(gemData.Category);

            this.GemCategory = new GemCategory()
            {
                ID = gemCategoryData.ID,
                Title = gemCategoryData.Title
            };
        }

        // Combine targets follow the new Code and must be refreshed before the next
        // checkGemsForCombine.
        getGemCombineTarget();
    }

    #endregion

    /// <summary>
    /// Hides the five action buttons; the info button stays visible.
    /// </summary>
    private void hideOperationButton()
    {
        this.combineButton.gameObject.SetActive(false);
        this.downLevelButton.gameObject.SetActive(false);
        this.levelUpButton.gameObject.SetActive(false);
        this.levelUpTwoButton.gameObject.SetActive(false);
        this.keepButton.gameObject.SetActive(false);
    }

   


    /// <summary>
    /// Floor.OnMouseUp calls this when the tile under the gem is tapped. During skill release, only
    /// a skill whose TargetCategory is 友军 acts on this gem. It then ends skill mode, resets the
    /// panel and re-enables camera movement.
    /// </summary>
    public void MouseUp()
    {
        bool isTap = false;
        if (Input.touchCount == 0 || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            isTap = !EventSystem.current.IsPointerOverGameObject();
        }
        else
        {
            isTap = !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }

        if (isTap)
        {
            if (lwc.isReleaseSkill)
            {
                if (lwc.selectBattleSkillPanel.ability.AbilityCategory.TargetCategory == TargetCategory.友军)
                {
                    lwc.selectBattleSkillPanel.ability.execute(new object[] { this.gameObject });
                    lwc.selectBattleSkillPanel.ability.ReleaseTime = Time.time;
                    lwc.isReleaseSkill = false;
                    lwc.selectBattleSkillPanel.returnOriginal();
                    lwc.selectBattleSkillPanel = null;

                   lwc.cameraManager.NeedCameraMove = true;
                }
            }

            else
            {
                lwc.hideGemOperationUI();
                lwc.hideFloorOperationUI();
                hideOperationButton();

                if (!(cm.isMove))
                {
                    lwc.currentSelectGem = this.transform.gameObject;
                    Gem gem = lwc.currentSelectGem.GetComponent<Gem>();
                    operationUI.gameObject.SetActive(true);
                    operationUI.DOShakeScale(0.5f, new Vector3(0.01f, 0, 0), 1, 0);
                    if (gem.combines != null && gem.combines.Count > 0)
                    {
                        combineButton.gameObject.SetActive(true);
                    }

                    // A levelUpCategory of -1 shows level-down, 1 shows level-up, and 2 shows both
                    // level-up buttons.
                    if (levelUpCategory == -1)
                    {
                        downLevelButton.gameObject.SetActive(true);
                    }


                    if (keepEnabled)
                    {
                        keepButton.gameObject.SetActive(true);
                    }


                    if (levelUpCategory == 1)
                    {
                        levelUpButton.gameObject.SetActive(true);
                    }

                    if (levelUpCategory == 2)
                    {
                        levelUpButton.gameObject.SetActive(true);
                        levelUpTwoButton.gameObject.SetActive(true);
                    }

                    lwc.attackRangePerfabs.gameObject.SetActive(true);
                    lwc.attackRangePerfabs.transform.position = transform.position - new Vector3(0, 0, 0.1f);
                    // The marker's scale is the ellipse's full width and height, 2×range/100 by
                    // that scaled by sHeight/sWidth, matching isInRange.
                    lwc.attackRangePerfabs.transform.localScale = new Vector3(gem.AttackRange / 100f * 2, gem.AttackRange / 100f * 2 * lwc.sHeight / lwc.sWidth);
                    lwc.playPlaceSoundEffect();

                    animator.Play("twinkle");
                }
            }
        }
    }


    public void playShootSoundEffect()
    {
        audioSource.clip = bulletShootClip;
        audioSource.Play();
    }
}

/// <summary>
/// A recipe target paired with the gems it consumes; checkGemsForCombine puts the gem that found it
/// first in the list.
/// </summary>
public class Combine
{
    public string CombineTarget { get; set; }
    public List<GameObject> CombineObjects { get; set; }
}
/// <summary>
/// setData fills only ID and Title.
/// </summary>
public class GemCategory
{
    public int ID { get; set; }
    public string Title { get; set; }
    public string Tag { get; set; }
    public string Description { get; set; }
    public BuyCondition BuyCondition { get; set; }
}
