using UnityEngine;

/// <summary>
/// One level of the level selection, with its passed and locked marks.
/// </summary>
public class LevelItem : MonoBehaviour
{
    public GameObject imagePass;

    public GameObject imageLock;
}
