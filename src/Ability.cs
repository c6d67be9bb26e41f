/*
 * Creates ability objects from game data by reflection. getSingle finds the ability record, reads
 * its category's Library string as a type name, creates that type and calls its public loadData
 * with the ID, which copies the record's fields onto the new object. The level-based overload
 * first picks the record, then takes the same path. Both execute overloads are empty virtual
 * methods.
 */
using System;
using System.Linq;

public class Ability
{
    public Ability() { }

    public int ID{ get; set;}

    public string Description{ get; set;}

    public AbilityCategory AbilityCategory{ get; set;}

    public int Level{ get; set;}

    public Unit ReleaseUnit{ get; set;}

    public object[] Params{ get; set;}

    public float ReleaseTime { get; set; }

    public virtual void execute()
    {
        return;
    }

    public virtual void execute(params object[] targets)
    {
        return;
    }

    public static Ability getSingle(int ID)
    {
        var data = GameData.getSingleData<AbilityData>(ID);
        var library = GameData.getSingleData<AbilityCategoryData>(data.AbilityCategoryID).Library;
        Type type = Type.GetType(library);

        object obj = Activator.CreateInstance(type);
        System.Reflection.MethodInfo nameInfo = type.GetMethod("loadData");
        nameInfo.Invoke(obj, new object[] { ID });

        return (Ability)obj;
    }

    public static Ability getSingle(int categoryID, int level)
    {
        var abilitys = GameData.getAllData<AbilityData>();
        // First throws when no record matches both the category and the level.
        var data = abilitys.Where(a => a.AbilityCategoryID == categoryID && a.Level == level).First();

        return getSingle(data.ID);
    }

    public virtual void loadData(int ID)
    {
        var abilityData = GameData.getSingleData<AbilityData>(ID);

        this.ID = abilityData.ID;
        this.Description = abilityData.Description;
        this.Level = abilityData.Level;
        this.AbilityCategory = AbilityCategory.getSingle(abilityData.AbilityCategoryID);
        this.Params = abilityData.Params;
    }    
}
