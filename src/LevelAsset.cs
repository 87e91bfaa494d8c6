/*
 * An editor-made asset that holds one level's settings: ids, a time value, a music clip, and text
 * fields whose tooltips give their encoding. Nothing in this class parses or checks those strings.
 */
using UnityEngine;

/// <summary>
/// CreateAssetMenu adds a Levels/Data entry to the editor's Create menu, and new assets are named
/// LevelData by default.
/// </summary>
[CreateAssetMenu(fileName = "LevelData", menuName = "Levels/Data", order = 1)]
public class LevelAsset : ScriptableObject 
{
    public int mLevelId;
    public int mBackgroundId;
    public float mTime;
    public AudioClip mMusicClip;

    [Tooltip("comma deliminited list of symbols available to use on this world")]
    public string SymbolsUsed = string.Empty;
    [Tooltip("comma deliminited list of objectives (qty, sym, bool, bool, bool")]
    public string Objectives = string.Empty;

    [Tooltip("0 = no tile, 1 = tile exists, 2 = web")]
    [TextArea(13,15)]
    public string Tiles = string.Empty;

    [Tooltip("0 = random(if tile exists), any valud number = that symbol")]
    [TextArea(13, 15)]
    public string Symbols = string.Empty;

    [Tooltip("0 = regular tile if tile exists, 1 = gold tile")]
    [TextArea(13, 15)]
    public string GoldTiles = string.Empty;

    [Tooltip("0 = regular tile if tile exists, 1 = rock tile, 2 = rock tile 2")]
    [TextArea(13, 15)]
    public string RockTiles = string.Empty;
}
