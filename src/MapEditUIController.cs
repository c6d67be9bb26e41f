/*
 * Button handlers for the map editor. In Start it finds the MapEditController on the main camera,
 * and every handler works on that controller's grid. Trees are removed by category and object, the
 * typed level number reloads the editor or opens the Level scene, and trees and gems are saved
 * from their cell categories.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapEditUIController : MonoBehaviour
{

    public InputField txtLevel;

    private MapEditController mdc;

    public Dropdown gemCodeDropDown;
    
    // Start is called before the first frame update
    void Start()
    {
        // The handlers use mdc, so they need Start to have run and a MapEditController on the main
        // camera.
        mdc = Camera.main.GetComponent<MapEditController>();
    }

    public void RemoveAllTree()
    {
        // Clears the Body marker from every cell and destroys each tree object, so a later
        // SaveLevel stores no trees.
        foreach (Element element in mdc.elements)
        {
            if (element.elementCategory == ElementCategory.Body)
                element.elementCategory = ElementCategory.Nothing;
        }

        foreach (GameObject tree in mdc.mapTrees)
        {
            Destroy(tree);
        }
    }

    public void ChangeLevel()
    {
        // Convert.ToInt32 throws FormatException on text that is not a number, and then no scene
        // is loaded.
        GlobalManager.selectLevel = Convert.ToInt32(this.txtLevel.text);
        GlobalManager.loadScene("MapEdit");
    }
    
    public void GoToMain()
    {
        GlobalManager.selectLevel = Convert.ToInt32(this.txtLevel.text);
        GlobalManager.loadScene("Level");
    }

    public void SaveLevel()
    {
        //要保存的树
        List<LevelPoint> points = new List<LevelPoint>();
        // Every cell still marked Body becomes one tree point, in the grid's enumeration order;
        // the list replaces levelData.Trees and is saved.
        foreach (Element element in mdc.elements)
        {
            if (element.elementCategory == ElementCategory.Body)
            {
                int row = element.row;
                int column = element.column;
                points.Add(new LevelPoint(){ Row = row, Column = column });
            }
        }
        mdc.levelData.Trees = points;
        GameData.saveData(points);
    }

    public void SaveGems()
    {
        //要保存的矿石
        List<GemPoint> points = new List<GemPoint>();
        foreach (GameObject gem in mdc.gemStore)
        {
            GemEdit edit = gem.GetComponent<GemEdit>();
            // A gem is stored only if the floor it was placed on is still marked Gem; its row,
            // column and Code are saved.
            if (edit.usedFloor.element.elementCategory == ElementCategory.Gem)
            {
                int row = edit.usedFloor.element.row;
                int column = edit.usedFloor.element.column;
                string code = edit.Code;
                points.Add(new GemPoint(){ Row = row, Column = column, Code = code });
            }
        }
        GameData.saveData(points);
    }
    
}
