/*
 * Serializable wrapper holding every saved level record, since JsonUtility cannot serialize a bare
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AllLevelInfoData
{
    public List<LevelInfoData> allList = new List<LevelInfoData>();
}
