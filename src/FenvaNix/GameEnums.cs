/// <summary>
/// The games of the menu.
/// </summary>
public enum EGameType
{
    Line,
    Pipe,
    Tangram,
}

/// <summary>
/// Level difficulty; the level sheets' mode and difficulty columns hold these numbers.
/// </summary>
public enum EDifficulty
{
    Easy = 1,
    Medium,
    Advanced,
    Hard,
    Expert = 5,
}

namespace FenvaNix
{
    /// <summary>
    /// The colours of the line game; undetermined is an empty cell.
    /// </summary>
    public enum CellType
    {
        undetermined,
        bule1,
        ching,
        green,
        blue2,
        yellow,
        orange,
        pink,
        purple,
        brown1,
        brown2,
    }

    public enum PipeColorType
    {
        Red,
        Yellow,
        Blue,
        Orange,
        Purple,
        Green,
        White,
    }

    public enum PipeType
    {
        BeginPipe,
        EndPipe,
        NormalPipe,
    }

    /// <summary>
    /// The UI atlases; each name is its atlas view's name.
    /// </summary>
    public enum EAtlasType
    {
        widgets,
        pipe,
        line_entity,
    }

    public enum MyPlayerPrefsKey
    {
        level,
        exp,
        coin,
        game_level_info,
    }
}
