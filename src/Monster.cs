/*
 * Enemy unit that walks a list of waypoints, runs its buffs each frame, and turns its sprite to
 * face where it moves. It also reacts to clicks, either by taking a pending enemy-targeted skill
 * or by becoming the focus target, and it plays its own death without destroying itself. It shares
 * the monster list, the current selection and skill release state with the LevelWorldController
 * found on the main camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Monster : Unit
{
	public Monster ()
	{}

	public GameObject lifeBar;

	/// <summary>
	/// Index of the waypoint last reached; movement always heads for currentWaypoint + 1.
	/// </summary>
	public int currentWaypoint;

	public List<Element> waypoints ;

	public LevelWorldController lwc;

	public GameObject sprite;

	public bool isDie = false;

	/// <summary>
	/// Arrow objects keyed by a string, destroyed through removeLine or Clean.
	/// </summary>
	public Dictionary<string,GameObject> lines = new Dictionary<string, GameObject>();


	public int Gold
	{
		get ;
		set ;
	}

	public MonsterCategory MonsterCategory
	{
		get ;
		set ;
	}

	#region 常规
	void Start () {
		// The controller is fetched here, so lwc is null until Start has run.
		this.lwc = Camera.main.gameObject.GetComponent<LevelWorldController>();
		this.currentWaypoint = 0;

		LifeBar lb = lifeBar.GetComponent<LifeBar> ();

		// The life bar is seeded from Life and LifeBase, so setData has to run before Start for
		// the bar to show the data values.
		lb.currentHealth = this.Life;
		lb.maxHealth = this.LifeBase;

	}
	


	void Update() {

		// Buffs update every frame, even when IsWalk is false.
		buffUpdate ();
		if (IsWalk) {
			// The path needs at least two waypoints, since the target is always the next one after
			// currentWaypoint.
			Vector3 target = new Vector3 (waypoints [currentWaypoint + 1].positionX, waypoints [currentWaypoint + 1].positionY, this.transform.position.z);
			// MoveSpeed is in hundredths of a unit per second: 150 gives 1.5 units per second, or
			// 0.03 in a 0.02 second frame.
			float step = Time.deltaTime * (MoveSpeed /100.0f);

			this.transform.position = Vector3.MoveTowards (this.transform.position, target, step);

			// Land monsters flip to x scale -1 when heading right and flying ones to 1, the
			// reverse when heading left; equal x keeps the current facing.
			if(this.transform.position.x - target.x < 0){
				if(MoveCategory == MoveCategory.Land){
					sprite.transform.localScale = new Vector3(-1,1);
				}else{
					sprite.transform.localScale = new Vector3(1,1);
				}
			}else if(this.transform.position.x - target.x > 0){
				if(MoveCategory == MoveCategory.Land){
					sprite.transform.localScale = new Vector3(1,1);
				}else{
					sprite.transform.localScale = new Vector3(-1,1);
				}
			}



			// MoveTowards lands exactly on the target once the step reaches it, so the exact
			// Equals test works. The index stops at Count - 2, so at the last point the monster
			// stays there with IsWalk still on.
			if (this.gameObject.transform.position.Equals (target) && currentWaypoint < (waypoints.Count-2)) {
				currentWaypoint++;
			}

		}



	}
	
	
	/// <summary>
	/// Turns the object along the current path segment; the minus 90 makes an upward sprite face
	/// travel, so a segment going right gives -90 degrees.
	/// </summary>
	private void RotateIntoMoveDirection()
	{
		Vector3 position = new Vector3 (waypoints [currentWaypoint].positionX, waypoints [currentWaypoint].positionY, -4.0f);
		Vector3 nextPosition= new Vector3 (waypoints [currentWaypoint+1].positionX, waypoints [currentWaypoint+1].positionY, -4.0f);


		Vector3 direction = nextPosition - position;
		
		float x = direction.x;
		float y = direction.y;
		// The degree conversion divides by a literal approximation of pi rather than Mathf.PI.
		float rotateAngle = Mathf.Atan2 (y, x) *180 / 3.14159265F- 90 ;
		this.transform.rotation = Quaternion.AngleAxis(rotateAngle, Vector3.forward);
	}


	/// <summary>
	/// The data record is looked up by this.ID, so ID must be set first. Each base and live value
	/// starts out equal.
	/// </summary>
	public void setData(){
		MonsterData monsterData = GameData.getSingleData<MonsterData>(this.ID);
		this.MoveSpeedBase = monsterData.MoveSpeed;
		this.MoveSpeed = monsterData.MoveSpeed;
		this.DefenseBase = monsterData.Defense;
		this.Defense = monsterData.Defense;
		this.Life = monsterData.Life;
		this.LifeBase = monsterData.Life;
		this.AttackForce = monsterData.AttackForce;
	}

	/// <summary>
	/// Desktop players, or a click with no touch, check the mouse pointer; else the first touch.
	/// Clicks over UI are ignored. While a skill aimed at an enemy target is being released, it is
	/// cast on this monster; otherwise the monster gets focus fire.
	/// </summary>
	void OnMouseUp() {
		bool res = false;
		if(Input.touchCount == 0 || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor
			|| Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			res =  !EventSystem.current.IsPointerOverGameObject() ;
		}
		else
		{
			res =  !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) ;
		}
		if (res)
		{
			// Only a skill whose target category is TargetCategory.敌军 fires here; any other
			// category does nothing and leaves release mode on.
			if (lwc.isReleaseSkill)
			{
				HeroAbility ability = lwc.selectBattleSkillPanel.ability;
				if (ability.AbilityCategory.TargetCategory == TargetCategory.敌军)
				{
					ability.execute(new object[] { this.gameObject });
					// The cast time is stored on the ability before the controller resets its
					// skill state.
					ability.ReleaseTime = Time.time;
					lwc.skillReset();
				}
			}
			else
			{
				focusFire(this.gameObject);
			}
		}
	}

	/// <summary>
	/// Moves the clicked monster to the front of lwc.monsters, keeping the rest in order: with [A,
	/// B, C], clicking C gives [C, A, B]. Clicking the already selected monster does nothing.
	/// </summary>
	void focusFire(GameObject monster){
		if (monster == lwc.currentSelectMonster) {
			return;
		}
		if (lwc.currentSelectMonster != null) {
			// The old target's MonsterSel child is hidden before the new one is shown, so at most
			// one marker is on.
			lwc.currentSelectMonster.transform.Find ("MonsterSel").gameObject.SetActive (false);
		}
		monster.transform.Find ("MonsterSel").gameObject.SetActive (true);
		List<GameObject> ms = new List<GameObject> ();
		ms.Add (monster);
		lwc.monsters.Remove (monster);
		foreach (GameObject m in lwc.monsters) {
			ms.Add(m);
		}
		// A new list is assigned instead of reordering the old one in place.
		lwc.monsters = ms;
		lwc.currentSelectMonster = monster;
		lwc.playPlaceSoundEffect ();
	}

	/// <summary>
	/// 移除一个指定的箭头
	/// </summary>
	/// <param name="key">Key.</param>
	public void removeLine(string key){

		if (lines.ContainsKey(key)) {
			GameObject temp = lines[key];
			lines.Remove(key);
			// DestroyImmediate removes the object at once rather than at the end of the frame.
			GameObject.DestroyImmediate (temp);
		}
	}

	/// <summary>
	/// 清除所有附着的debug箭头
	/// </summary>
	public void Clean(){
		
		foreach (GameObject line in lines.Values) {
			print ("destroy line");
			GameObject.DestroyImmediate(line);
		}
	}
	
	/// <summary>
	/// Marks the monster dead and strips its visuals, without destroying the object itself.
	/// </summary>
	public void die(){
		isDie = true;
		removeBuffEffect ();
		Animator anim = sprite.GetComponent<Animator> ();
		if (MoveCategory == MoveCategory.Land) {
			// Which death clip plays depends on MoveCategory, with one for land monsters and one
			// for flying ones.
			anim.Play("monster-die");
		}
		else {
			anim.Play("flymonster-die");
		}

		Clean ();
		transform.Find("MonsterSel").gameObject.SetActive(false);
		gameObject.transform.Find ("lifeBar").gameObject.SetActive (false);
		gameObject.transform.Find ("lifeBarBg").gameObject.SetActive (false);
		// Walking stops here, so Update no longer moves the body during the death animation.
		IsWalk = false;
		lwc.playDieSoundEffect ();

		// Animator speed goes back to 1 so that a slowdown left over at 0.4 does not stretch the
		// death clip.
		resetAnimationSpeed ();
	}

	public void slowdown(){
		Animator anim = sprite.GetComponent<Animator> ();
		// Only the animation slows here; MoveSpeed is not changed.
		anim.speed = 0.4f;
	}

	public void resetAnimationSpeed(){
		Animator anim = sprite.GetComponent<Animator> ();
		anim.speed = 1f;
	}

	public void addBuffEffect(Color color){
		sprite.GetComponent<SpriteRenderer> ().color = color;
	}

	public void removeBuffEffect(){
		// White is the SpriteRenderer's untinted color, so this undoes addBuffEffect.
		sprite.GetComponent<SpriteRenderer> ().color = Color.white;
	}
	#endregion
}
