/*
 * Models one cell of a map grid and the helpers that work on a 2D array of cells. initElement and
 * initElement2 create the array and give each cell its row, column and center point. pointInFloor
 * and pointsInFloor map a world point back to one cell or to the 2x2 block around the nearest cell
 * corner. getSingleChild and getChild supply neighbours and step costs for a path search over
 * cells whose elementCategory is Move, and getDirection turns two adjacent path cells into a
 * compass direction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Element（地图元素）
/// </summary>
public class Element
{
    /// <summary>
    /// 地图元素的坐标中心点X
    /// </summary>
    [NonSerialized]
    public float positionX;
    /// <summary>
    /// 地图元素的坐标中心点Y
    /// </summary>
    [NonSerialized]
    public float positionY;
    /// <summary>
    /// 当前地图元素行标位置
    /// </summary>
    [NonSerialized]
    public int row;
    /// <summary>
    /// 当前元素列标位置
    /// </summary>
    [NonSerialized]
    public int column;
    /// <summary>
    /// Path search costs: G is the step cost to reach this cell and H the row-plus-column distance
    /// to the goal, both written by getChild on each neighbour it returns.
    /// </summary>
    [NonSerialized]
    public float G;
    [NonSerialized]
    public float H;
    [NonSerialized]
    public float F;
    [NonSerialized]
    public Element parent;
    [NonSerialized]
    public ElementCategory elementCategory;

    /// <summary>
    /// Unlike the fields above, body, isPlace and bodyCategory carry no NonSerialized attribute, so
    /// they take part in serialization.
    /// </summary>
    public GameObject body;//当前元素所处的造型组
    public bool isPlace = true;//是否可放置
    public BodyCategory bodyCategory;//当前元素所处的造型类型（根据具体造型资源确认）

    public Element()
    { 
    }

    /// <summary>
    /// Lays cells on a rectangle, with each center half a cell in from the offsets: with offsetX 0
    /// and sWidth 2, column 3 sits at x 7. Rows grow with y and columns with x, and an m or n of 0
    /// gives an empty array.
    /// </summary>
    public static Element[,] initElement(int m, int n, float sWidth, float sHeight, float offsetX, float offsetY)
    {
        Element[,] elements = new Element[m, n];
        for (int i = 0; i < m; i++)//行
        {
            for (int j = 0; j < n; j++)//列
            {
                float positionX = offsetX + sWidth / 2 + j * sWidth;
                float positionY = offsetY + sHeight / 2 + i * sHeight;
                Element element = new Element();
                element.positionX = positionX;
                element.positionY = positionY;
                element.row = i;
                element.column = j;
                elements[i, j] = element;
            }
        }
        return elements;
    }

    /// <summary>
    /// Lays cells on a diamond: each row step moves the center one sWidth toward lower x and one
    /// sHeight toward lower y, and each column step moves it one sWidth toward higher x and one
    /// sHeight toward lower y. Cell (0, 0) sits exactly on the offsets and cell (1, 0) at (offsetX
    /// - sWidth, offsetY - sHeight).
    /// </summary>
    public static Element[,] initElement2(int m, int n, float sWidth, float sHeight, float offsetX, float offsetY)
    {
        Element[,] elements = new Element[m, n];
        for (int i = 0; i < m; i++)//行
        {
            for (int j = 0; j < n; j++)//列
            {
                float positionX = offsetX - (i - j) * sWidth;
                float positionY = offsetY - (i + j) * sHeight;
                Element element = new Element();
                element.positionX = positionX;
                element.positionY = positionY;
                element.row = i;
                element.column = j;
                elements[i, j] = element;
            }
        }
        return elements;
    }

    /// <summary>
    /// Collects the walkable neighbours of this cell and overwrites each one's G with this cell's G
    /// plus 1 for a straight step or 1.4 for a diagonal, and its H with the row-plus-column
    /// distance to end. With G 3 and the east neighbour two rows and three columns from end, that
    /// neighbour gets G 4 and H 5. The same cell objects come back on every call, so earlier values
    /// are replaced.
    /// </summary>
    public List<Element> getChild(Element[,] elements, Element end)
    {
         List<Element> es = new List<Element>();
        Element n = getSingleChild(elements, DirType.North);
        Element s = getSingleChild(elements, DirType.South);
        Element w = getSingleChild(elements, DirType.West);
        Element e = getSingleChild(elements, DirType.East);
        Element wn = getSingleChild(elements, DirType.WestNorth);
        Element ws = getSingleChild(elements, DirType.WestSouth);
        Element en = getSingleChild(elements, DirType.EastNorth);
        Element es1 = getSingleChild(elements, DirType.EastSouth);
        if (n!=null&&n.elementCategory== ElementCategory.Move)//上面可行
        {
            n.G = G +1;
            n.H = Mathf.Abs(n.row - end.row) + Mathf.Abs(n.column - end.column);
            es.Add(n);
        }
        if (s != null && s.elementCategory == ElementCategory.Move)//下面可行
        {
            s.G = G + 1;
            s.H = Mathf.Abs(s.row - end.row) + Mathf.Abs(s.column - end.column);
            es.Add(s);
        }
        if (w != null && w.elementCategory == ElementCategory.Move)//左边可行
        {
            w.G = G + 1;
            w.H = Mathf.Abs(w.row - end.row) + Mathf.Abs(w.column - end.column);
            es.Add(w);
        }
        if (e != null && e.elementCategory == ElementCategory.Move)//右边可行
        {
            e.G = G + 1;
            e.H = Mathf.Abs(e.row - end.row) + Mathf.Abs(e.column - end.column);
            es.Add(e);
        }
        if (wn != null && wn.elementCategory == ElementCategory.Move)//左上可行
        {
            // A diagonal is accepted only when at least one of the two straight cells beside it is
            // walkable, so the path never slips between two blocked cells at a corner.
            if (w.elementCategory == ElementCategory.Move || n.elementCategory == ElementCategory.Move)
            {
                wn.G = G + 1.4f;
                wn.H = Mathf.Abs(wn.row - end.row) + Mathf.Abs(wn.column - end.column);
                es.Add(wn);
            }
        }
        if (ws != null && ws.elementCategory == ElementCategory.Move)//左下
        {
            if (w.elementCategory == ElementCategory.Move || s.elementCategory == ElementCategory.Move)
            {
                ws.G = G + 1.4f;
                ws.H = Mathf.Abs(ws.row - end.row) + Mathf.Abs(ws.column - end.column);
                es.Add(ws);
            }
        }
        if (en != null && en.elementCategory == ElementCategory.Move)//右上
        {
            if (e.elementCategory == ElementCategory.Move || n.elementCategory == ElementCategory.Move)
            {
                en.G = G + 1.4f;
                en.H = Mathf.Abs(en.row - end.row) + Mathf.Abs(en.column - end.column);
                es.Add(en);
            }
        }
        if (es1 != null && es1.elementCategory == ElementCategory.Move)//右下
        {
            if (e.elementCategory == ElementCategory.Move || s.elementCategory == ElementCategory.Move)
            {
                es1.G = G + 1.4f;
                es1.H = Mathf.Abs(es1.row - end.row) + Mathf.Abs(es1.column - end.column);
                es.Add(es1);
            }
        }
        return es;
    }
    /// <summary>
    /// 获取当前元素的周围元素
    /// </summary>
    /// <param name="elements"></param>
    /// <returns></returns>
    public Element getSingleChild(Element[,] elements,DirType dir)
    {
        int mlen = elements.GetLength(0);
        int nlen = elements.GetLength(1);

        // Rows grow southward and columns eastward, so South is row + 1 and East is column + 1; a
        // step that would leave the array returns null.
        switch (dir)
        {
            case DirType.South:
                if (row + 1 < mlen) { return elements[row + 1, column]; }
                break;
            case DirType.North:
                if (row - 1 >= 0) { return elements[row - 1, column]; }
                break;
            case DirType.West:
                if (column - 1 >= 0) { return elements[row, column - 1]; }
                break;
            case DirType.East:
                if (column + 1 < nlen) { return elements[row, column + 1]; }
                break;
            case DirType.WestNorth:
                if (row - 1 >= 0 && column - 1 >= 0) { return elements[row - 1, column - 1]; }
                break;
            case DirType.WestSouth:
                if (row + 1 < mlen && column - 1 >= 0) { return elements[row + 1, column - 1]; }
                break;
            case DirType.EastNorth:
                if (row - 1 >= 0 && column + 1 < nlen) { return elements[row - 1, column + 1]; }
                break;
            case DirType.EastSouth:
                if (row + 1 < mlen && column + 1 < nlen) { return elements[row + 1, column + 1]; }
                break;
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Scans every cell in row order and returns the first whose rectangle, edges included, holds
    /// the point, or null if none does; a point on a shared edge goes to the cell scanned first,
    /// and the cost grows with the number of cells.
    /// </summary>
    public static Element pointInFloor(float x, float y, Element[,] elements, float sWidth, float sHeight)
    {
        int m = elements.GetLength(0);//行数
        int n = elements.GetLength(1);//列数
        for (int i = 0; i < m; i++)
        {
            for (int j = 0; j < n; j++)
            {
                Element e = elements[i, j];
                if (x >= e.positionX - sWidth / 2 && x <= e.positionX + sWidth / 2 && y >= e.positionY - sHeight / 2 && y <= e.positionY + sHeight / 2)
                {
                    return e;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 通过坐标点获取对应的四块元素
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="elements"></param>
    /// <param name="sWidth"></param>
    /// <param name="sHeight"></param>
    /// <returns></returns>
    public static List<Element> pointsInFloor(float x, float y, Element[,] elements, float sWidth, float sHeight,out float positionX,out float positionY)
    {
        Element element = pointInFloor(x, y, elements, sWidth, sHeight);
        List<Element> es = new List<Element>();
        var row = element.row;
        var column = element.column;
        positionX = 0f;
        positionY = 0f;
        // Picks the quarter of the cell the point falls in and returns that cell plus the three
        // sharing its nearest corner, writing the corner to positionX and positionY. For a cell
        // centered at (3, 5) with size 2, the point (3.5, 4.6) lies right of and below center,
        // giving this cell, column + 1 and both cells of row - 1, with corner (4, 4). The four
        // conditions exclude each other; a point exactly on a center line, or a block that would
        // leave the grid, yields an empty list and corner (0, 0).
        if (x > element.positionX && y < element.positionY && element.row  != 0 && element.column != elements.GetLength(1) - 1)//右上
        {
            es.Add(element);
            es.Add(elements[row, column + 1]);
            es.Add(elements[row - 1, column + 1]);
            es.Add(elements[row - 1, column]);
            positionX = element.positionX + sWidth / 2;
            positionY = element.positionY - sHeight / 2;
        }
        if (x < element.positionX && y < element.positionY && element.row != 0 && element.column != 0)//左上
        {
            es.Add(element);
            es.Add(elements[row,column-1 ]);
            es.Add(elements[row-1,column-1 ]);
            es.Add(elements[row - 1, column]);
            positionX = element.positionX - sWidth / 2;
            positionY = element.positionY - sHeight / 2;
        }
        if (x < element.positionX && y > element.positionY && element.row  != elements.GetLength(0)-1 && element.column  !=0)//左下
        {
            es.Add(element);
            es.Add(elements[row + 1, column]);
            es.Add(elements[row + 1, column - 1]);
            es.Add(elements[row , column - 1]);
            positionX = element.positionX - sWidth / 2;
            positionY = element.positionY + sHeight/2;
        }
        if (x > element.positionX && y > element.positionY && element.row  != elements.GetLength(0)-1 && element.column  != elements.GetLength(1)-1)//右下
        {
            es.Add(element);
            es.Add(elements[row, column + 1]);
            es.Add(elements[row + 1, column + 1]);
            es.Add(elements[row + 1, column + 0]);
            positionX = element.positionX + sWidth / 2;
            positionY = element.positionY + sHeight / 2;
        }
        return es;
    }

    /// <summary>
    /// 通过两个两堤获取路径方向
    /// </summary>
    /// <param name="current"></param>
    /// <param name="next"></param>
    /// <returns></returns>
    public static DirType getDirection(Element current, Element next)
    {
        // Compares row and column differences in the same sense as getSingleChild, where row + 1
        // is South and column + 1 is East; equal or non-adjacent cells fall through to East.
        if (next.row - current.row == 0 && next.column - current.column == 1) { return DirType.East; }
        if (next.row - current.row == 1 && next.column - current.column == 0) { return DirType.South; }
        if (next.row - current.row == 0 && next.column - current.column == -1) { return DirType.West; }
        if (next.row - current.row == -1 && next.column - current.column == 0) { return DirType.North; }
        if (next.row - current.row == 1 && next.column - current.column == 1) { return DirType.EastSouth; }
        if (next.row - current.row == 1 && next.column - current.column == -1) { return DirType.WestSouth; }
        if (next.row - current.row == -1 && next.column - current.column == -1) { return DirType.WestNorth; }
        if (next.row - current.row == -1 && next.column - current.column == 1) { return DirType.EastNorth; }
        return DirType.East;
    }
}
