/// <summary>
/// The kinds of progress that achievements count.
/// </summary>
public enum AchievementType
{
    ToppleDomino,
    CollectSkin,
    GetDomino
}
