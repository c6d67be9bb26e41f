/*
 * Base for hero skills that reads its settings from HeroAbilityData and builds the concrete
 * subclass by reflection from the category's Library type name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class HeroAbility : Ability 
{

	/// <summary>
	/// Taken from the data record by loadData.
	/// </summary>
	public float CoolingTime{get;set;}

	/// <summary>
	/// Radius in world units that the area abilities use around the chosen point.
	/// </summary>
	public float ReleaseRange=2f;
	
	public override void loadData (int ID)
	{
		HeroAbilityData dataItem = GameData.getSingleData<HeroAbilityData>(ID);
		this.ID=dataItem.ID;
		this.Description=dataItem.Description;
		this.Level=dataItem.Level;
		this.AbilityCategory=AbilityCategory.getSingle(dataItem.AbilityCategoryID);
		this.Params=dataItem.Params;
		this.CoolingTime=dataItem.CoolingTime;
	}
	
	/// <summary>
	/// Library must be a type name Type.GetType can resolve, with a public parameterless
	/// constructor; otherwise CreateInstance or the final cast throws.
	/// </summary>
	public static HeroAbility getSingle(int ID){
		HeroAbilityData dataItem = GameData.getSingleData<HeroAbilityData>(ID);
		AbilityCategoryData categoryData = GameData.getSingleData<AbilityCategoryData>(dataItem.AbilityCategoryID);
		string libraryname = categoryData.Library;
		
		System.Type type = System.Type.GetType(libraryname);
		object plugin = System.Activator.CreateInstance(type);
		MethodInfo methodInfo = type.GetMethod("loadData");
		// loadData is invoked through reflection on the new instance, so its Params and
		// CoolingTime are filled before it is returned.
		methodInfo.Invoke(plugin, new object[]{ID});
		return (HeroAbility)plugin;
		
	}
	
	public static HeroAbility getSingle(int categoryID,int level){
		List<HeroAbilityData> datas = GameData.getAllData<HeroAbilityData>();
		// First throws if no record has that category and level pair; with several matches, the
		// first in list order wins.
		HeroAbilityData dataItem = datas.Where(a => a.AbilityCategoryID == categoryID && a.Level == level).First();
		return getSingle(dataItem.ID);
	}
}
