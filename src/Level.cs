using UnityEngine;

/// <summary>
/// Holds only the ID, sort order, title and description of a level.
/// </summary>
public class Level : MonoBehaviour 
{
	public Level ()
	{}

	public int ID {
		get;
		set;
	}
	public int Sort {
		get;
		set;
	}
	public string Title{
		get;
		set;
	}
	public string Description{
		get;
		set;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
