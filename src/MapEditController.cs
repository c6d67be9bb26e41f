/*
 * Builds the map editor's grid for the selected level. Start gets the level's LevelData and an
 * Element grid from Element.initElement2, and renderElement places a floor object on every cell.
 * It then swaps path cells for start, middle or end markers and puts trees on the listed cells.
 * Each element keeps its placed object in body and its kind in bodyCategory and elementCategory.
 * MapEditUIController reads elements, mapTrees, gemStore and levelData to remove or save content,
 * and currentSelectFloor tracks the floor whose editing UI is open.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapEditController : MonoBehaviour
{

    public LevelData levelData;
    
    public Element[,] elements;

    /// <summary>
    /// Spacing of the cell grid, passed to Element.initElement2 to place each cell.
    /// </summary>
    private float sHeight = 0.255f;
    private float sWidth = 0.25f * 1.5f;
    
    public List<List<Element>> lines = new List<List<Element>>();

    public GameObject stonePerfabs;

    public GameObject floorPerfabs;

    public GameObject gemPerfabs;

    public GameObject startPointPerfabs;

    public GameObject endPointPerfabs;

    public GameObject middlePointPerfabs;

    public GameObject treePerfabs;


    /// <summary>
    /// Every tree placed by renderElement; MapEditUIController destroys these when clearing trees.
    /// </summary>
    public List<GameObject> mapTrees = new List<GameObject>();
    public List<GameObject> gemStore = new List<GameObject>();
    public GameObject currentSelectFloor;
    
    
    // Start is called before the first frame update
    void Start()
    {
        int selectLevel = GlobalManager.selectLevel;

        levelData = GameData.getSingleData<LevelData>(selectLevel);

        int x = 0;
        // The grid starts at x 0 and at a y that grows with the larger side: a 5 by 7 level gives
        // 6 * 0.255 = 1.53.
        float y = (Mathf.Max(levelData.MapRows, levelData.MapColumns) - 1) * sHeight;
        elements = Element.initElement2(levelData.MapRows, levelData.MapColumns, sWidth, sHeight, x, y);
        renderElement();
    }

    private void renderElement()
    {
        SceneData sceneData = GameData.getSingleData<SceneData>(levelData.SceneID);
        Sprite floorSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/"+sceneData.Sort+"/floor");
        
        Sprite middleSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/"+sceneData.Sort+"/middle");
        
        Sprite startSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/"+sceneData.Sort+"/start");
        
        Sprite endSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/"+sceneData.Sort+"/end");

        Sprite treeSprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/"+sceneData.Sort+"/tree");
        
        foreach (Element element in elements)
        {
            // Depth moves away from -1 as (row+1)*(column+1) grows, so overlapping sprites get
            // different z; row 2, column 3 gives -1 - 12 * 0.0001 = -1.0012.
            float z = -1f - (element.row + 1) * (element.column + 1) * 0.0001f;
            //基础
            GameObject floor = Instantiate(floorPerfabs, new Vector3(element.positionX, element.positionY, z), Quaternion.identity);
            floor.GetComponent<SpriteRenderer>().sprite = floorSprite;
            // The floor's FloorEdit gets its element, and the element gets the floor back, so
            // either side can reach the other.
            FloorEdit floorEdit = floor.GetComponent<FloorEdit>();
            floorEdit.element = element;
            element.body = floor;
            element.bodyCategory = BodyCategory.Floor;
        }
        
        //点
        foreach (List<LevelPoint> line in levelData.Lines)
        {
            for (int i = 0; i < line.Count; i++)
            {
                Element element = elements[line[i].Row,line[i].Column];
                // Path cells are marked as not placeable.
                element.isPlace = false;
                float z = -1f - (element.row + 1) * (element.column + 1) * 0.0001f;
                // The floor made above is removed and a path marker takes its place at the same
                // position and depth.
                Destroy(element.body);
                // The first point of a line is its start, the last its end, and any others are
                // middles; a one-point line gets only a start.
                if (i == 0)
                {
                    GameObject start = Instantiate(startPointPerfabs, new Vector3(element.positionX, element.positionY, z), Quaternion.identity);
                    start.GetComponent<SpriteRenderer>().sprite = startSprite;
                    element.body = start;
                    element.bodyCategory = BodyCategory.Start;
                }else if (i == line.Count - 1)
                {
                    GameObject end = Instantiate(endPointPerfabs, new Vector3(element.positionX, element.positionY, z), Quaternion.identity);
                    end.GetComponent<SpriteRenderer>().sprite = endSprite;
                    element.body = end;
                    element.bodyCategory = BodyCategory.End;
                }
                else
                {
                    GameObject middle = Instantiate(middlePointPerfabs, new Vector3(element.positionX, element.positionY, z), Quaternion.identity);
                    middle.GetComponent<SpriteRenderer>().sprite = middleSprite;
                    element.body = middle;
                    element.bodyCategory = BodyCategory.Middle;
                }
            }
        }

        //树
        List<LevelPoint> trees = levelData.Trees;
        foreach (LevelPoint point in trees)
        {
            // The extra -0.0001 gives a tree a slightly different z from the floor on its cell,
            // e.g. -1.0013 instead of -1.0012 at row 2, column 3.
            float z = -1f - (point.Row + 1) * (point.Column + 1) * 0.0001f - 0.0001f;
            Element element = elements[point.Row, point.Column];
            GameObject tree = Instantiate(treePerfabs, new Vector3(element.positionX, element.positionY, z), Quaternion.identity);
            tree.GetComponent<SpriteRenderer>().sprite = treeSprite;
            // Body is the tree marker that MapEditUIController's RemoveAllTree and SaveLevel look
            // for.
            element.elementCategory = ElementCategory.Body;
            element.isPlace = false;
            // The tree is linked to the FloorEdit on the cell's body, so the cell's editor can
            // reach it.
            FloorEdit floorEdit = element.body.GetComponent<FloorEdit>();
            floorEdit.tree = tree;
            mapTrees.Add(tree);
        }
        
    }

    /// <summary>
    /// Hides the operation UI of the selected floor and resets its tint to white; if no floor is
    /// selected, nothing happens.
    /// </summary>
    public void hideFloorOperationUI()
    {
        if (currentSelectFloor != null)
        {
            FloorEdit edit = currentSelectFloor.GetComponent<FloorEdit>();
            edit.operationUI.gameObject.SetActive(false);

            edit.GetComponent<SpriteRenderer>().color = Color.white;
        }
    }
}
