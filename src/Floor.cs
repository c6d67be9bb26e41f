/*
 * A level tile on which the player drops a gem during play. Tapping an empty, placeable tile while
 * stones remain greys it, opens its operation UI and records it as the level controller's current
 * selected floor. The drop button then marks the tile as blocked, asks the controller to recompute
 * its lines, and keeps a new random gem only if every line still exists. If a line is lost, the
 * tile reverts and a tip is shown. Tapping an occupied tile passes the tap to the gem whose
 * usedFloor is this tile.
 */
#pragma warning disable 0219
#pragma warning disable 0649
#pragma warning disable 0414
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Linq;

public class Floor : MonoBehaviour
{
    public Element element;
    private LevelWorldController lwc;
    public GameObject dropButton;
    public Transform operationUI;
    private CameraManager cm;

    // Use this for initialization
    void Start()
    {
        lwc = Camera.main.GetComponent<LevelWorldController>();
        cm = Camera.main.GetComponent<CameraManager>();

        // Drop is wired here, and lwc and cm are read by both Drop and OnMouseUp, so all three
        // depend on Start having run first.
        dropButton.GetComponent<Button>().onClick.AddListener(Drop);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Drop()
    {
        // Drop only places when stones remain and the tile is empty and placeable; whatever
        // happens, the UI is closed and the selection cleared at the end.
        if (lwc.stoneCount > 0 && element.elementCategory == ElementCategory.Nothing && element.isPlace)
        {
            bool isDropped = false;

            // The tile is set to Body before findLines, so the line search treats it as blocked;
            // this trial is how a placement that would cut off a route is detected.
            element.elementCategory = ElementCategory.Body;
            lwc.findLines();
            // The placement is accepted only when the same number of lines is found as the level
            // data defines and every found line is non-empty.
            if (lwc.lines != null && lwc.lines.Count > 0 && lwc.lines.Count == lwc.levelData.Lines.Count)
            {

                if (lwc.lines.All(a => a.Count > 0))
                {
                    // The 0.0001 z offset keeps the gem from sharing the tile's depth.
                    Vector3 gemPosition = this.transform.position - new Vector3(0, 0, 0.0001f);
                    GameObject gemGameObject = Instantiate(lwc.gemPerfabs, gemPosition, Quaternion.identity);
                    Gem gem = gemGameObject.GetComponent<Gem>();
                    gem.usedFloor = this;
                    GemIdentity gemIdentity = getRandomGem();
                    gem.Code = gemIdentity.Code;
                    gem.ID = gemIdentity.ID;
                    element.elementCategory = ElementCategory.Gem;
                    lwc.gemStore.Add(gemGameObject);
                    // This raises the gem by a twelfth of its sprite height; for example, a height
                    // of 1.2 lifts it by 0.1.
                    gemGameObject.transform.position += new Vector3(0f, gemGameObject.transform.GetComponent<SpriteRenderer>().bounds.size.y / 12);
                    lwc.stoneCount--;

                    // Using up the last stone moves the game to GameState.提示保留.
                    if (lwc.stoneCount == 0)
                    {
                        lwc.gameState = GameState.提示保留;
                    }
                    isDropped = true;
                }
            }

            // This rolls back the trial Body mark and clears the grey tint that OnMouseUp applied.
            if (!isDropped)
            {
                element.elementCategory = ElementCategory.Nothing;
                lwc.luc.ShowTips(GameData.getText("56"));
                this.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
            }
        }

        operationUI.gameObject.SetActive(false);
        lwc.playSoundEffect("sound-place");
        lwc.currentSelectFloor = null;
    }

    /// <summary>
    /// The category is drawn uniformly from the user's GemCategorys. The quality row is chosen by
    /// wave as (Wave-1)/5+1 in integer division, so waves 1–5 use level 1 and waves 6–10 use level
    /// 2; if no row matches, the last row is used. A roll from 1 to 1000 is then compared against
    /// the running sum of probability×1000. For example, with [0.6, 0.3, 0.1] and a roll of 750,
    /// the sum is 600 and then 900, so the level is 2. First throws if no GemData has that category
    /// and level.
    /// </summary>
    private GemIdentity getRandomGem()
    {
        UserData userData = GlobalManager.getUserData();
        List<int> categorys = userData.GemCategorys;
        int categoryIndex = UnityEngine.Random.Range(0, categorys.Count);
        int categoryID = categorys[categoryIndex];
        List<QualityData> qualityDatas = GameData.getAllData<QualityData>();

        QualityData currentQualityData = qualityDatas.FirstOrDefault(a => a.Level == ((lwc.Wave) - 1) / 5 + 1);
        if (currentQualityData == null)
        {
            currentQualityData = qualityDatas.Last();
        }


        int randomValue = Random.Range(1, 1001);
        double currentP = 0;
        int level = 0;
        foreach (double p in currentQualityData.Probabilitys)
        {
            currentP += p * 1000;
            level++;

            if (currentP >= randomValue)
            {
                break;
            }
        }

        List<GemData> gemDatas = GameData.getAllData<GemData>();
        GemData gemData = gemDatas.First(a => a.Category == categoryID && a.Level == level);

        return new GemIdentity(){ ID = gemData.ID, Code = gemData.Code };
    }



    /// <summary>
    /// A release counts as a tap only when the pointer or first touch is not over a UI element.
    /// Editor and desktop players, or releases with no touches, use the mouse pointer.
    /// </summary>
    private void OnMouseUp()
    {
        bool isTap = false;
        // Desktop and editor, or any click with no touch, read the mouse pointer; other platforms
        // read the first touch.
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
            lwc.hideGemOperationUI();
            lwc.hideFloorOperationUI();
            // Taps are ignored while the camera manager reports isMove, which keeps a drag from
            // selecting anything.
            if (!(cm.isMove))
            {
                if (lwc.stoneCount > 0 && element.isPlace && element.elementCategory == ElementCategory.Nothing)
                {
                    operationUI.gameObject.SetActive(true);
                    operationUI.DOShakeScale(0.5f, new Vector3(0.01f, 0, 0), 1, 0);
                    lwc.currentSelectFloor = this.transform.gameObject;
                    SpriteRenderer renderer = GetComponent<SpriteRenderer>();
                    renderer.color = new Color(216 / 255f, 216 / 255f, 216 / 255f);
                    lwc.playPlaceSoundEffect();
                }
                else
                {

                    #region   单项查找
                    // lwc.gems is searched before lwc.gemStore, and the first gem linked to this
                    // tile handles the tap.
                    foreach (GameObject gemGameObject in lwc.gems)
                    {
                        Gem gem = gemGameObject.GetComponent<Gem>();
                        if (gem.usedFloor == this)
                        {
                            gem.MouseUp();
                            return;
                        }
                    }

                    foreach (GameObject gemGameObject in lwc.gemStore)
                    {
                        Gem gem = gemGameObject.GetComponent<Gem>();
                        if (gem.usedFloor == this)
                        {
                            gem.MouseUp();
                            return;
                        }
                    }

                    #endregion
                }
            }
        }
    }
}

/// <summary>
/// Pairs the ID and Code that getRandomGem picks, so Drop can assign both to the new Gem.
/// </summary>
struct GemIdentity
{
    public int ID
    {
        get;
        set;
    }

    public string Code
    {
        get;
        set;
    }
}
