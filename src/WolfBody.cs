/*
 * Summoned gem that lasts until endTime. It loads like GemEdit, but also sizes its sprite and
 * collects the recipes that use its Code.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WolfBody : Gem 
{
	/// <summary>
	/// This is absolute game time. It defaults to 0, so it must be set before the first Update, or
	/// the body is removed straight away.
	/// </summary>
	public float endTime;

	void Start () {
	
	}

	void Update () {
		if (Time.time >= endTime) {
			// The body leaves the controller's gem list before it is destroyed, so gem loops stop
			// using it.
			lwc.gems.Remove(gameObject);
			Destroy (gameObject);
		}
	}

	public void setData(int ID){
		// Both lists are rebuilt, so a repeat call replaces the abilities and the combine targets.
		Abilitys=new List<Ability> ();
		combineTargets = new List<string> ();
		GemData dataItem = GameData.getSingleData<GemData>(ID);
		this.ID=ID;
		this.Code=dataItem.Code;
		this.Title=dataItem.Title;
		this.PicName=dataItem.PicName;
		// AttackForce and AttackCategory are not set here and keep whatever values they had.
		this.AttackSpeed=dataItem.AttackSpeed;
		this.AttackSpeedBase=dataItem.AttackSpeed;
		this.AttackRange=dataItem.AttackRange;
		this.Level=dataItem.Level;
		this.UnitCategory=(UnitCategory)dataItem.UnitCategory;
		this.AttackCountBase=1;

		foreach (UnitAbilityData uad in dataItem.Abilitys) {
			Ability a=Ability.getSingle(uad.ID,uad.Level);
			a.ReleaseUnit=this;
			Abilitys.Add(a);
		}

		Sprite sprite = Resources.Load<Sprite>("Graphics/World/Map/"+dataItem.PicName);
		GetComponent<SpriteRenderer>().sprite=sprite;

		float widthForX = GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		float widthForY = GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		// Both scale factors come from the sprite's width, so a sprite 2 units wide gets 0.25 on x
		// and y, about half a unit across.
		transform.localScale = new Vector3(0.5f / widthForX, 0.5f / widthForY, 1f);

		if (dataItem.Category > 0) {
			GemCategoryData gemCategoryData = GameData.getSingleData<GemCategoryData>(dataItem.Category);
			this.GemCategory = new GemCategory () {
				ID = gemCategoryData.ID,
				Title= gemCategoryData.Title,
			};
		}

		List<RecipeData> recipes = GameData.getAllData<RecipeData>();
		// Every recipe whose CombineRecipes contains this Code adds its CombineTarget, so a gem
		// used in two recipes gets two entries.
		foreach (RecipeData recipe in recipes) {
			if (recipe.CombineRecipes.Contains(Code)) {
				combineTargets.Add(recipe.CombineTarget);
			}
		}

		combines = null;
	}
}
