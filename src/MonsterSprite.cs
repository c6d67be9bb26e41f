/*
 * Component that destroys the object held in monster when destoryObj is called.
 */
using UnityEngine;

public class MonsterSprite : MonoBehaviour 
{
	public MonsterSprite()
	{}

	public GameObject monster;

	void Start () {
	
	}

	void Update () {
	
	}

	public void destoryObj(){
		Destroy (monster);
	}
}
