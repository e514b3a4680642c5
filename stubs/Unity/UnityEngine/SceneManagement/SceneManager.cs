// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are not written; loading one makes a new scene that
// the builder the host registered (Engine.RegisterScene) fills.
namespace UnityEngine.SceneManagement;

public struct Scene
{
    internal SceneData _data;

    public string name => _data?.name;

    // True once the scene's builder has run, false again once another scene replaces it.
    public bool isLoaded => _data != null && _data.loaded;
}

internal sealed class SceneData
{
    public string name;
    public bool loaded;
}

public static class SceneManager
{
    private static SceneData _active;

    static SceneManager() => Reset();

    public static Scene GetActiveScene() => new Scene { _data = _active };

    // Destroys every root object not kept by DontDestroyOnLoad, then runs the scene's builder, if any.
    // Inside a frame this happens at the end of the frame, as in Unity; between frames, at once.
    public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

    public static void LoadScene(int sceneBuildIndex)
    {
        var scenes = Engine.buildScenes ?? new string[0];
        if (sceneBuildIndex >= 0 && sceneBuildIndex < scenes.Length)
            Engine.LoadScene(scenes[sceneBuildIndex]);
        else
            Debug.LogError("Cannot load scene: invalid scene build index " + sceneBuildIndex);
    }

    internal static void Activate(string name)
    {
        _active.loaded = false;
        _active = new SceneData { name = name };
    }

    internal static void Loaded() => _active.loaded = true;

    // Before any load: an empty scene, loaded.
    internal static void Reset() => _active = new SceneData { name = "", loaded = true };
}
