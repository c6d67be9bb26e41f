/*
 * Component that attaches a Hero reference to its game object.
 */
using UnityEngine;

public class HeroItemData : MonoBehaviour
{
    public Hero data;
	
    void Start ()
    {
	}
	
	void Update ()
    {
	    
	}
}
