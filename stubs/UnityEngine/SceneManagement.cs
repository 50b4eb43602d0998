// Stand-in for the Unity engine: scene loading, from the scenes that the host registers.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    static Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();

    /// <summary>
    /// The host registers the code that builds a scene, as the editor's scene list would.
    /// </summary>
    public static void AddScene(string sceneName, System.Action build) { scenes[sceneName] = build; }

    public static void LoadScene(string sceneName)
    {
        Engine.Clear();
        scenes[sceneName]();
    }
}
