/*
 * A map-editor tile on which trees and gems are placed by hand. A tap greys it, closes the other
 * floor menus, shows its own operation UI and records it as the editor's current selected floor.
 * The UI's actions then place a tree, place the gem chosen in the editor's dropdown, or clear what
 * was placed. Each action ends by hiding the menus and restoring the white tint. Spawned objects
 * are kept in tree and gem and are also added to the controller's mapTrees and gemStore lists.
 */
#pragma warning disable 0219
#pragma warning disable 0649
#pragma warning disable 0414
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;

public class FloorEdit : MonoBehaviour
{
    public Element element;
    private MapEditController mdc;
    private MapEditUIController meu;
    public Transform operationUI;
    public GameObject tree;
    public GameObject gem;

    // Use this for initialization
    void Start()
    {
        mdc = Camera.main.GetComponent<MapEditController>();
        meu = GameObject.Find("Canvas").GetComponent<MapEditUIController>();
    }


    public void DropTree()
    {
        if (element.elementCategory == ElementCategory.Nothing)
        {
            // Depth falls with the product of row and column, so later tiles sit nearer -∞ on z.
            // For example, row 2 and column 3 give -1 - 12×0.0001 - 0.0001 = -1.0013. Tiles with
            // an equal product share the same depth.
            float position_z = -1f - (element.row + 1) * (element.column + 1) * 0.0001f - 0.0001f;
            GameObject body = Instantiate(mdc.treePerfabs, new Vector3(element.positionX, element.positionY, position_z), Quaternion.identity);
            element.elementCategory = ElementCategory.Body;
            mdc.mapTrees.Add(body);
            tree = body;
        }

        mdc.hideFloorOperationUI();
        this.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }

    public void DropGem()
    {
        if (element.elementCategory == ElementCategory.Nothing)
        {
            List<GemData> gemDatas = GameData.getAllData<GemData>();
            // The gem is chosen by the selected option's text, which must equal a GemData Code. If
            // nothing matches, the method returns early without hiding the menu or resetting the
            // tint.
            string code = meu.gemCodeDropDown.options[meu.gemCodeDropDown.value].text;
            GemData gemData = gemDatas.FirstOrDefault(a => a.Code == code);

            if (gemData == null)
            {
                return;
            }

            float position_z = -1f - (element.row + 1) * (element.column + 1) * 0.0001f - 0.0001f;
            GameObject body = Instantiate(mdc.gemPerfabs, new Vector3(element.positionX, element.positionY, position_z), Quaternion.identity);
            GemEdit gemEdit = body.GetComponent<GemEdit>();
            gemEdit.Code = gemData.Code;
            gemEdit.ID = gemData.ID;

            mdc.gemStore.Add(body);
            // The back-link to this tile lets the placed gem find its floor again.
            gemEdit.usedFloor = this;
            element.elementCategory = ElementCategory.Gem;

            gem = body;
        }

        mdc.hideFloorOperationUI();
        this.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }

    /// <summary>
    /// This clears the tile only when element.body is set, destroying both a tree and a gem if
    /// either is held and removing each from its controller list.
    /// </summary>
    public void removeTree()
    {
        if (element.body != null)
        {
            element.elementCategory = ElementCategory.Nothing;

            if (tree != null)
            {
                mdc.mapTrees.Remove(tree);
                Destroy(tree);
            }


            if (gem != null)
            {
                mdc.gemStore.Remove(gem);
                Destroy(gem);
            }
        }

        mdc.hideFloorOperationUI();
        this.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }

    private void OnMouseUp()
    {
        bool isTap = false;
        // This uses the same tap test as the level tile: the mouse pointer on desktop, editor or
        // with no touches, otherwise the first touch's fingerId.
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
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            renderer.color = new Color(216 / 255f, 216 / 255f, 216 / 255f);

            mdc.hideFloorOperationUI();
            this.operationUI.gameObject.SetActive(true);
            mdc.currentSelectFloor = this.transform.gameObject;
        }
    }
}
