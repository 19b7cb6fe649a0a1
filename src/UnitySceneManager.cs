/*
 * A static facade over a private singleton that switches scenes with the legacy
 * Application.LoadLevel API. It records the previous scene and a loading flag, and raises
 * LoadSceneStarted and LoadSceneFinished. A load replaces the scene, then adds "common" and,
 * except for the game scene, "garage" additively. A request for the game scene becomes "game_"
 * plus the scenery name as the base, with "game" and "common" added on top. The finished event is
 * raised one frame later from a coroutine on CoroutineHost, which also clears IsLoading. Load
 * requests made meanwhile are ignored with a warning.
 */
using System;
using System.Collections;
using Settings;
using UnityEngine;

public class UnitySceneManager {
    private static readonly UnitySceneManager instance = new UnitySceneManager();

    private string _loadingSceneName = "loading";
    private string _menuSceneName = "menu";
    private string _gameSceneName = "game";
    private string _commonSceneName = "common";
    private string _garageSceneName = "garage";
    private string _emptySceneName = "empty";
    /// <summary>
    /// Name of the scene active when loadUnityScene last ran; null until the first such call.
    /// </summary>
    private string _lastLoadedScene;
    private bool _isLoading;

    public static string LoadingSceneName
    {
        get { return instance._loadingSceneName; }
    }

    public static string MenuSceneName
    {
        get { return instance._menuSceneName; }
    }

    public static string GameSceneName
    {
        get { return instance._gameSceneName; }
    }

    public static string LastLoadedScene
    {
        get
        {
            return instance._lastLoadedScene;
        }

        private set
        {
            instance._lastLoadedScene = value;
        }
    }

    public static bool IsLoading
    {
        get { return instance._isLoading; }
        private set { instance._isLoading = value; }
    }

    public static string CurrentSceneName {
        get
        {
            return Application.loadedLevelName;
        }
    }

    public string GarageSceneName
    {
        get { return instance._garageSceneName; }
    }

    public static void InitScenes()
    {
        instance.initScenes();
    }

    /// <summary>
    /// Unless the current scene is the loading scene, it adds "common" and, outside the game scene,
    /// "garage". It then raises the finished event at once with the current scene name.
    /// </summary>
    void initScenes()
    {
        if (IsLoading)
        {
            Debug.LogWarning("Loading already in progress");
            return;
        }

        if (!CurrentSceneEquals(_loadingSceneName))
        {
            loadCommonScene();

            if (!CurrentSceneEquals(_gameSceneName))
            {
                loadGarageScene();
            }
        }

        OnLoadSceneFinished(CurrentSceneName);
    }

    void loadCommonScene()
    {
        // Before any loadUnityScene call, this is skipped when the current name already contains
        // "common". After one, LastLoadedScene is non-null, so "common" is always added.
        if (!CurrentSceneEquals(_commonSceneName) || LastLoadedScene != null)
        {
            LoadUnitySceneAdditive(_commonSceneName);
        }
    }

    void loadGarageScene()
    {
        if (!CurrentSceneEquals(_garageSceneName) || LastLoadedScene != null)
        {
            LoadUnitySceneAdditive(_garageSceneName);
        }
    }

    /// <summary>
    /// Loads the unity scene by name
    /// </summary>
    /// <param name="sceneName">Scene name.</param>
    public static void LoadUnityScene(string sceneName)
    {
        instance.loadUnityScene(sceneName);
    }

    void loadUnityScene(string sceneName)
    {
        if (IsLoading)
        {
            Debug.LogWarning("Loading already in progress");
            return;
        }

        IsLoading = true;
        LastLoadedScene = Application.loadedLevelName;

        // Listeners run before any scene changes; ScenerySegmentConnectorElement clears the
        // trigger state here.
        OnLoadSceneStarting(sceneName);

        if (sceneName == GameSceneName)
        {
            Application.LoadLevel(this._emptySceneName);
        }
        if (sceneName == GameSceneName)
        {
            // Example: scenery "city" turns the request "game" into the base scene "game_city".
            sceneName = GameSceneName + "_" + GameSettings.Instance.levelSettings.SceneryName;
          
            LoadGameSceneCycle(sceneName);
            return;
        }

        Application.LoadLevel(sceneName);

        // Non-game loads add "common" and then "garage" on top of the new base scene.
        loadCommonScene();

        if (sceneName != GameSceneName)
        {
            loadGarageScene();
        }

        CoroutineHost.Instance.StartCoroutine(WaitForSceneAndSignal(sceneName));
    }


    /// <summary>
    /// Waiting one frame lets the LoadLevel calls take effect before listeners hear of the new
    /// scene.
    /// </summary>
    IEnumerator WaitForSceneAndSignal(string sceneName)
    {
        yield return null;

        OnLoadSceneFinished(sceneName);
    }

    void LoadGameSceneCycle(string firstSceneName)
    {
        Application.LoadLevel(firstSceneName);
        // The gameplay scene "game" is layered over the scenery scene, and no garage is added.
        LoadUnitySceneAdditive(GameSceneName);
        loadCommonScene();

        CoroutineHost.Instance.StartCoroutine(WaitForSceneAndSignal(firstSceneName));
    }

    /// <summary>
    /// Loads the unity scene by name additive
    /// </summary>
    /// <param name="sceneName">Scene name.</param>
    public static void LoadUnitySceneAdditive(string sceneName)
    {
        instance.loadUnitySceneAdditive(sceneName);
    }

    void loadUnitySceneAdditive(string sceneName)
    {
        Application.LoadLevelAdditive(sceneName);
    }

    /// <summary>
    /// Checks the scene name of the previous loaded scene
    /// </summary>
    /// <returns><c>true</c>, if previous scene name matched, <c>false</c> otherwise.</returns>
    /// <param name="sceneName">Scene name.</param>
    public static bool PreviousSceneEquals(string sceneName)
    {
        return instance.sceneEquals(LastLoadedScene, sceneName);
    }

    /// <summary>
    /// Checks the current loaded scene
    /// </summary>
    /// <returns><c>true</c>, if current scene matched, <c>false</c> otherwise.</returns>
    /// <param name="sceneName">Scene name.</param>
    public static bool CurrentSceneEquals(string sceneName)
    {
        return instance.sceneEquals(CurrentSceneName, sceneName);
    }

    public static bool SceneEquals(string sceneNameA, string sceneNameB)
    {
        return instance.sceneEquals(sceneNameA, sceneNameB);
    }

    /// <summary>
    /// This is a substring test, not equality: "game_city" matches "game". A null or empty first
    /// name is never a match.
    /// </summary>
    bool sceneEquals(string sceneNameA, string sceneNameB)
    {
        return !string.IsNullOrEmpty(sceneNameA) && sceneNameA.Contains(sceneNameB);
    }

    /// <summary>
    /// Occurs when load scene started.
    /// </summary>
    public static event Action<string> LoadSceneStarted;
    /// <summary>
    /// Occurs when load scene finished.
    /// </summary>
    public static event Action<string> LoadSceneFinished;

    /// <summary>
    /// Raises the load scene started event.
    /// </summary>
    /// <param name="sceneName">Scene name.</param>
    static void OnLoadSceneStarting(string sceneName)
    {
        if (LoadSceneStarted != null)
        {
            LoadSceneStarted(sceneName);
        }
    }

    /// <summary>
    /// Raises the load scene finished event.
    /// </summary>
    /// <param name="sceneName">Scene name.</param>
    static void OnLoadSceneFinished(string sceneName)
    {
        // The flag is cleared before listeners run, so a handler may start the next load.
        IsLoading = false;

        if (LoadSceneFinished != null)
        {
            LoadSceneFinished(sceneName);
        }
    }
}
