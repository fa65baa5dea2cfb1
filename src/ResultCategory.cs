/// <summary>
/// Why a stage run ended.
/// </summary>
public enum ResultCategory
{
    InstallFail
}
