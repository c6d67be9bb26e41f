using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the UI panels. Show opens and Hide closes the panel; with the flag true it also punches
/// its scale.
/// </summary>
public class UIPanelBase : MonoBehaviour
{
    public void Show(bool isTween)
    {
        gameObject.SetActive(true);
        if (isTween)
        {
            transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.3f, 10, 1);
        }
    }

    public void Hide(bool isTween)
    {
        if (isTween)
        {
            transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.3f, 10, 1);
        }
        gameObject.SetActive(false);
    }
}
