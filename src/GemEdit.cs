/*
 * Gem used on the edit floor that, on Start, fills its stats, abilities, sprite and category from
 * the gem data record matching its ID.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GemEdit : Unit 
{
	public FloorEdit usedFloor;
	// Use this for initialization
	void Start () {

		// ID must already be set on the unit when Start runs, because it is the key for the data
		// lookup.
		setData(ID);
	}

	public GemCategory GemCategory{get;set;}
	
	public void setData(int ID){
		// A new list is built on each call, so calling setData again replaces the abilities rather
		// than adding to them.
		Abilitys=new List<Ability> ();
		GemData dataItem = GameData.getSingleData<GemData>(ID);
		this.ID=ID;
		this.Code=dataItem.Code;
		this.Title=dataItem.Title;
		this.PicName=dataItem.PicName;
		this.AttackForce=dataItem.AttackForce;
		// Base values copy the record so that buffs can later change the live values and still be
		// measured against the originals.
		this.AttackForceBase=dataItem.AttackForce;
		this.AttackSpeed=dataItem.AttackSpeed;
		this.AttackSpeedBase=dataItem.AttackSpeed;
		this.AttackRange=dataItem.AttackRange;
		this.Level=dataItem.Level;
		this.UnitCategory=(UnitCategory)dataItem.UnitCategory;
		this.AttackCountBase=1;
		this.AttackCategory=(AttackCategory)dataItem.AttackCategory;

		foreach (UnitAbilityData uad in dataItem.Abilitys) {
			Ability a=Ability.getSingle(uad.ID,uad.Level);
			// Each ability is bound to this gem as its releaser.
			a.ReleaseUnit=this;
			Abilitys.Add(a);
		}


		Sprite sprite = Resources.Load<Sprite>("Graphics/World/Map/"+PicName);
		GetComponent<SpriteRenderer>().sprite=sprite;

		// A Category of zero or less leaves GemCategory as it was.
		if (dataItem.Category > 0) {
			GemCategoryData gemCategoryData = GameData.getSingleData<GemCategoryData>(dataItem.Category);
			this.GemCategory = new GemCategory () {
				ID = gemCategoryData.ID,
				Title= gemCategoryData.Title,
			};
		}

	}
}
