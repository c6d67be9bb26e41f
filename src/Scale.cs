/*
 * On start, plays one DOTween punch-scale of 0.2 per axis that lasts durationTime seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Scale : MonoBehaviour
{
    public float durationTime = 1.5f;

    void Start ()
    {
        transform.DOPunchScale(new Vector3(.2f, .2f, .2f), durationTime, 10, 1);
    }
	
	void Update ()
    {
	    
	}
}
