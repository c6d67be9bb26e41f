using UnityEngine;

/// <summary>
/// GameObject extensions.
/// </summary>
public static class GameObjectEx
{
    /// <summary>
    /// Destroys every child; they go at the end of the frame.
    /// </summary>
    public static void RemoveAllChildren(this GameObject gameObject)
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Object.Destroy(gameObject.transform.GetChild(i).gameObject);
        }
    }
}
