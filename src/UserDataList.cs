using System.Collections.Generic;

/// <summary>
/// Saved progress of every stage, indexed by stage number; index 0 is unused.
/// </summary>
public class UserDataList
{
    public List<UserStageData> Stage = new List<UserStageData>();
}

/// <summary>
/// Saved progress of one stage.
/// </summary>
public class UserStageData
{
    public int StarRating;
    public bool[] _isMissionCleared = new bool[3];
}
