using System.Collections.Generic;

/// <summary>
/// A* path search over the grid's walkable cells.
/// </summary>
public class Navigate
{
    /// <summary>
    /// Returns the cells from start to end inclusive, or null when end cannot be reached.
    /// Element.getChild overwrites G on shared cells, so the best G of each cell is kept here.
    /// </summary>
    public static List<Element> find(Element start, Element end, Element[,] elements)
    {
        foreach (Element element in elements)
        {
            element.G = 0;
            element.H = 0;
            element.F = 0;
            element.parent = null;
        }

        List<Element> open = new List<Element>() { start };
        HashSet<Element> closed = new HashSet<Element>();
        Dictionary<Element, float> bestG = new Dictionary<Element, float>() { { start, 0 } };

        while (open.Count > 0)
        {
            Element current = open[0];
            foreach (Element element in open)
            {
                if (element.F < current.F)
                {
                    current = element;
                }
            }

            if (current == end)
            {
                List<Element> path = new List<Element>();
                for (Element e = end; e != null; e = e.parent)
                {
                    path.Insert(0, e);
                }
                return path;
            }

            open.Remove(current);
            closed.Add(current);
            current.G = bestG[current];

            foreach (Element child in current.getChild(elements, end))
            {
                float g;
                if (closed.Contains(child) || (bestG.TryGetValue(child, out g) && g <= child.G))
                {
                    child.G = bestG[child];
                    continue;
                }
                bestG[child] = child.G;
                child.F = child.G + child.H;
                child.parent = current;
                if (!open.Contains(child))
                {
                    open.Add(child);
                }
            }
        }
        return null;
    }
}
