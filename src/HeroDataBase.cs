using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Holds a private hero list that nothing here reads.
/// </summary>
public class HeroDataBase : MonoBehaviour
{
    // 存放角色的 Data

    // actual database of our items

    private List<Hero> database = new List<Hero>();

    void Start ()
    {
        
    }
	
	void Update ()
    {
	
	}
}
