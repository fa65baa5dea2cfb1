// Stand-in for the Unity engine's SceneManager (not Unity's code).
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // Asks the host for the scene at the end of the current frame, or at once outside a frame.
    public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }
}
