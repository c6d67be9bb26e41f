/*
 * Plain level records loaded from JSON: grid size, tree and gem positions, lines of grid points,
 * monster waves and rewards, with LevelWave, LevelPoint and GemPoint as their entries.
 * SelectLevelUIController orders levels by Sort and compares Sort with UserData.PassLevel to mark
 * each level as passed, playable or locked.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelData
{
    public LevelData()
    {

    }

    public int ID { get; set; }

    public int SceneID { get; set; }

    /// <summary>
    /// 排序
    /// </summary>
    public int Sort { get; set; }

    public string Title{ get; set;}

    public string Description{ get; set;}

    public int CastleLife{ get; set;}

	public double LandRate{ get; set; }

    public double FlyRate { get; set; }

	public int MapColumns{ get; set; }

	public int MapRows{ get; set; }

    public int StoneCount { get; set; }

	public List<LevelPoint> Trees{ get; set;}

	public List<GemPoint> Gems { get; set;}

	/// <summary>
	/// Each inner list is one line of grid points.
	/// </summary>
	public List<List<LevelPoint>> Lines{ get; set;}

    public List<LevelWave> Waves { get; set; }

    public int Gold { get; set; }

    public int Experience { get; set; }

    public int HeroExperience { get; set; }
}

public class LevelWave
{
    public LevelWave()
    { }
    public int Sort { get; set; }

    public int MonsterCategory { get; set; }

    public int MonsterLife { get; set; }

    public int MonsterDefense { get; set; }

    public int MonsterSpeed { get; set; }

    public int MonsterForce { get; set; }

    public int MonsterCount { get; set; }

    public int MonsterID { get; set; }
}

public class LevelPoint
{
	public LevelPoint(){}

	public int Row{ get; set; }

	public int Column{ get; set; }

	public string PicName{ get; set; }

}
public class GemPoint
{
    public GemPoint() { }

    public int Row { get; set; }

    public int Column { get; set; }

    public string Code { get; set; }
}
