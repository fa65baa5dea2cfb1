/*
 * Describes one mission's goals and rewards. IsSatisfiedMission checks a finished run against the
 * goals, and any goal left at 0 is ignored. Reward adds the rewards to the user's totals in
 * GameController and saves them, and the static Last counts sum the rewards across every mission
 * rewarded.
 */
using UnityEngine;

public class Mission
{
    /// <summary>
    /// Shared by all missions and only ever added to here, so they hold the total of every reward
    /// given until other code resets them.
    /// </summary>
    public static int LastDominoCount;
    public static int LastDiamondCount;

    private int _missionNumber;
    private string _title;
    private int _usedDominoBelow;
    private int _usedDominoOver;
    private int _collectedDiamond;
    private float _timeSpent;

    private int _rewardDomino;
    private int _rewardDiamond;

    public Mission()
    {
        _missionNumber = 0;
        _title = string.Empty;
        _usedDominoBelow = 0;
        _usedDominoOver = 0;
        _collectedDiamond = 0;
        _timeSpent = 0;

        _rewardDomino = 0;
        _rewardDiamond = 0;
    }

    /// <summary>
    /// Leaves both rewards at their default of 0.
    /// </summary>
    public Mission(int missionNumber, string title, int usedDominoBelow, int usedDominoOver, int collectedDiamond, float timeSpent)
    {
        _missionNumber = missionNumber;
        _title = title;
        _usedDominoBelow = usedDominoBelow;
        _usedDominoOver = usedDominoOver;
        _collectedDiamond = collectedDiamond;
        _timeSpent = timeSpent;
    }

    public Mission(int missionNumber, string title, int usedDominoBelow, int usedDominoOver, int collectedDiamond, float timeSpent, int rewardDomino, int rewardDiamond)
    {
        _missionNumber = missionNumber;
        _title = title;
        _usedDominoBelow = usedDominoBelow;
        _usedDominoOver = usedDominoOver;
        _collectedDiamond = collectedDiamond;
        _timeSpent = timeSpent;

        _rewardDomino = rewardDomino;
        _rewardDiamond = rewardDiamond;
    }

    public int MissionNumber
    {
        get
        {
            return _missionNumber;
        }

        set
        {
            _missionNumber = value;
        }
    }

    public string Title
    {
        get
        {
            return _title;
        }

        set
        {
            _title = value;
        }
    }

    public int UsedDominoBelow
    {
        get
        {
            return _usedDominoBelow;
        }

        set
        {
            _usedDominoBelow = value;
        }
    }

    public int UsedDominoOver
    {
        get
        {
            return _usedDominoOver;
        }

        set
        {
            _usedDominoOver = value;
        }
    }

    public int CollectedDiamond
    {
        get
        {
            return _collectedDiamond;
        }

        set
        {
            _collectedDiamond = value;
        }
    }

    public float TimeSpent
    {
        get
        {
            return _timeSpent;
        }

        set
        {
            _timeSpent = value;
        }
    }

    public int RewardDomino
    {
        get
        {
            return _rewardDomino;
        }

        set
        {
            _rewardDomino = value;
        }
    }

    public int RewardDiamond
    {
        get
        {
            return _rewardDiamond;
        }

        set
        {
            _rewardDiamond = value;
        }
    }

    /// <summary>
    /// UsedDominoBelow is an upper limit and UsedDominoOver a lower one; CollectedDiamond is a
    /// minimum and TimeSpent a maximum; 0 means no limit for each. Example: limits (20, 0, 3, 0)
    /// accept 18 dominoes with 3 diamonds in any time, but reject 21 dominoes or 2 diamonds.
    /// </summary>
    public bool IsSatisfiedMission(int usedDomino, int collectedDiamond, float timeSpent)
    {
        if (this._usedDominoBelow == 0 || usedDomino <= this._usedDominoBelow)
        {
            if (this._usedDominoOver == 0 || usedDomino >= this._usedDominoOver)
            {
                if (this._collectedDiamond == 0 || collectedDiamond >= this._collectedDiamond)
                {
                    // The time must be at most the limit, so a run that lands exactly on it
                    // passes.
                    if(this._timeSpent == 0 || timeSpent <= this._timeSpent)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Adds the rewards to the static Last counts and to GameController's user totals, then calls
    /// SetUserData. Calling it twice pays the reward twice.
    /// </summary>
    public void Reward()
    {
        LastDiamondCount += _rewardDiamond;
        LastDominoCount += _rewardDomino;
        Singleton<GameController>.Instance.UserDiamondCount += _rewardDiamond;
        Singleton<GameController>.Instance.UserDominoCount += _rewardDomino;

        Singleton<GameController>.Instance.SetUserData();
    }
}
