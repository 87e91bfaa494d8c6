using System;

/// <summary>
/// One item of the store database (Databases/Powerups); BonusItemInfoList fills the fields.
/// </summary>
[Serializable]
public class BonusItemInfo
{
    public int mUuid;
    public int mParentUuid;
    public string mName;
    public int mMinLevel;
    public string mIcon;
    public string mDescription;
    public int mPrice;
    /// <summary>
    /// "Special" or "Powerup".
    /// </summary>
    public string mType;
}
