/*
 * Projectile that moves at 8 units per second to targetPoint and is destroyed on arrival. Each
 * Monster-tagged trigger it enters loses hurt life.
 */
using UnityEngine;

public class ShockWaveBody : MonoBehaviour 
{
	public Vector3 targetPoint;

	public Vector3 startPoint;

	public int hurt;

	public Vector3 v;

	private LevelWorldController lwc;

	private float speed = 8f;

	public float range = 1f;

	void Start () {
	
	}

	void Update () {
		// The step is capped by the distance left, so the position ends exactly on targetPoint and
		// the equality test below fires.
		gameObject.transform.position = Vector3.MoveTowards (gameObject.transform.position, targetPoint, Time.deltaTime * speed);

		if (gameObject.transform.position == targetPoint) {
			Destroy (gameObject);
		}
	}

	void OnCollisionEnter2D(Collision2D collision){
		print (123);
	}

	void OnTriggerEnter2D(Collider2D collider){
		if (collider.gameObject.tag == "Monster") {
			Monster monster = collider.gameObject.GetComponent<Monster> ();
			// Life is cut directly, without going through magicAttack or physicsAttack.
			monster.Life -= hurt;
		}
	}
}
