/*
 * Saved player state, written as UserData.json: progress, settings, currencies, owned heroes, gem
 * categories, recipes and props. UserHeroData flags the hero in battle through IsBattle, and
 * UserPropData counts a prop by ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserData
{
    public UserData()
    { }

    public int ID { get; set; }

    /// <summary>
    /// 设备ID
    /// </summary>
    public string DeviceID { get; set; }

    public string Name { get; set; }

    public string ImageName { get; set; }

    public int Language { get; set; }

    public int IsStart { get; set; }

    public bool IsScore { get; set; }

    public int IsMusic { get; set; }

    public int IsSound { get; set; }

    public int IsGuided { get; set; }

    /// <summary>
    /// 通关场景
    /// </summary>
    public int PassScene { get; set; }

    /// <summary>
    /// 通关最大关卡
    /// </summary>
    public int PassLevel { get; set; }

    /// <summary>
    /// 城堡防守角色战斗
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// 阵容长度
    /// </summary>
    public int MazeLength { get; set; }

    /// <summary>
    /// 阵容战斗力
    /// </summary>
    public int Damage { get; set; }

    /// <summary>
    /// 城堡的经验值
    /// </summary>
    public int Experience { get; set; }

    /// <summary>
    /// Changed through GlobalManager.AddGold, which saves and refreshes the gold label.
    /// </summary>
    public int Gold { get; set; }

    /// <summary>
    /// Changed through GlobalManager.AddCurrencyGem.
    /// </summary>
    public int CurrencyGem { get; set; }

    /// <summary>
    /// MyHeroUIController treats a hero as owned when its ID appears here and shows the rest as
    /// locked. putInBattle clears the current IsBattle hero before flagging a new one.
    /// </summary>
    public List<UserHeroData> Heros { get; set; }

    public List<int> GemCategorys { get; set; }

	public List<int> Recipes{ get; set; }

    public List<UserPropData> Props { get; set; }
}

public class UserHeroData
{
    public UserHeroData()
    {
    }

    public int ID { get; set; }

    /// <summary>
    /// 英雄等级
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// 英雄经验
    /// </summary>
    public int Experience { get; set; }

    /// <summary>
    /// 是否在战斗
    /// </summary>
    public bool IsBattle { get; set; }
}

public class UserPropData
{
    public UserPropData()
    {
    }

    public int ID { get; set; }

    public int Quantity { get; set; }
}
