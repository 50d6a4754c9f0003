/*
 * Serializable record of one level's best pass time, keyed by game type, difficulty and level key.
 */
using UnityEngine;

[System.Serializable]
public class LevelInfoData
{
    /// <summary>
    /// Enums are stored as ints so JsonUtility writes plain numbers.
    /// </summary>
    public int eGameType;
    public int eDifficulty;
    public int levelKey;
    public float passTimes = 100;

    public LevelInfoData(EGameType eGameType, EDifficulty eDiff, int levelKey, float passTimes)
    {
        this.eGameType = (int)eGameType;
        this.eDifficulty = (int)eDiff;
        this.levelKey = levelKey;
        // The constructor truncates the time to a whole number.
        this.passTimes = (int)passTimes;
    }
}
