/// <summary>
/// Random numbers through the engine's generator.
/// </summary>
public static class UnityRandom
{
    /// <summary>
    /// max is exclusive.
    /// </summary>
    public static int Range(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// max is inclusive.
    /// </summary>
    public static float Range(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
