/*
 * ScriptableObject listing levels, each a list of food ids with their positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelData : ScriptableObject
{
    public List<Level> Levels;
}

[System.Serializable]
public class Level
{
    [Header("关卡信息")]
    public List<FoodInfo> foodInfos;
}

[System.Serializable]
public class FoodInfo
{
    public int foodId;
    public Vector3 pos;
}
