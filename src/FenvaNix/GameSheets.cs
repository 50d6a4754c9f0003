using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaNix
{
    [Serializable]
    public class BaseIntList
    {
        public List<int> list = new List<int>();
    }

    /// <summary>
    /// Exp needed to reach a player level, and the coins it awards.
    /// </summary>
    [Serializable]
    public class PlayerLevelRowData : WRowData
    {
        public int level;
        public int reqExp;
        public int award;
    }

    public class PlayerLevelSheetData : WSheetData<PlayerLevelRowData> { }

    /// <summary>
    /// A pipe level: mode is its difficulty, level its number within it, and the board size.
    /// </summary>
    [Serializable]
    public class Pipe_levelRowData : WRowData
    {
        public int mode;
        public int level;
        public int mapWidth;
        public int mapLength;
        public int exp;
    }

    public class Pipe_levelSheetData : WSheetData<Pipe_levelRowData> { }

    /// <summary>
    /// One pipe of a pipe level (level is the level's key): its cell, start and solved angles,
    /// config colour and type (the pipe_&lt;type&gt; view).
    /// </summary>
    [Serializable]
    public class Pipe_mapRowData : WRowData
    {
        public int level;
        public Vector2 pos;
        public float rotZ;
        public float rotTip;
        public Color color;
        public string type;
    }

    public class Pipe_mapSheetData : WSheetData<Pipe_mapRowData> { }

    /// <summary>
    /// A line level: rows by columns, a cell's size, and each line as flat cell indices from one
    /// endpoint to the other.
    /// </summary>
    [Serializable]
    public class LineLevelRowData : WRowData
    {
        public int difficulty;
        public int index;
        public Vector2 row2column;
        public Vector2 width2height;
        public List<BaseIntList> lines = new List<BaseIntList>();
        public int exp;
    }

    public class LineLevelSheetData : WSheetData<LineLevelRowData> { }

    /// <summary>
    /// A colour-fill piece: its outline points and the triangles that fill it.
    /// </summary>
    [Serializable]
    public class ColorfillRowData : WRowData
    {
        public List<BaseIntList> jigsaw_coordinates = new List<BaseIntList>();
        public List<int> render_information = new List<int>();
    }

    public class ColorfillSheetData : WSheetData<ColorfillRowData> { }
}
