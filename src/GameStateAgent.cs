/*
 * Maps local game phases onto the plugin manager's game states and pushes the matching one to
 * PluginManager as scenes load and menus open or close. Init must be called to subscribe the
 * singleton's handlers, and each call subscribes them again. Opening the shop selects Store and
 * opening the end-game menu selects MainMenu, while closing either menu, or a scene load, derives
 * the state from the scene name.
 */
using Settings;
using PluginAgents;

public class GameStateAgent
{
    private static readonly GameStateAgent instance = new GameStateAgent();

    enum GameState
    {
        MainMenu,
        Gameplay,
        Store
    }

    public GameStateAgent()
    {
        // Each of the three GameState values is added here, so SetGameState finds a mapping for
        // every value the enum defines.
        pluginManagerToLocalStateMap = new System.Collections.Generic.Dictionary<GameState, PMGameState>();
        pluginManagerToLocalStateMap.Add(GameState.MainMenu, PMGameState.MENU);
        pluginManagerToLocalStateMap.Add(GameState.Gameplay, PMGameState.GAMEPLAY);
        pluginManagerToLocalStateMap.Add(GameState.Store, PMGameState.STORE);
    }

    System.Collections.Generic.Dictionary<GameState, PMGameState> pluginManagerToLocalStateMap;

    public static void Init()
    {
        instance.init();
    }

    private void init()
    {
        //Subscribe.
        UnitySceneManager.LoadSceneStarted += HandleLoadSceneFinished;
        MenuManager.Instance.MenuOpened += HandleMenuOpened;
        MenuManager.Instance.MenuClosed += HandleMenuClosed;
    }


    private void HandleMenuOpened(MenuWindow menu)
    {
        if (menu.name == "Shop") SetGameState(GameState.Store);
        if (menu.name == "EndGameMenu") SetGameState(GameState.MainMenu);
    }

    private void HandleMenuClosed(MenuWindow menu)
    {
        if (menu.name == "Shop") SetGameStateAccordingToScene(UnitySceneManager.CurrentSceneName);
        // The end-game menu restores the scene-based state only once no other windows are counted
        // in the cycle.
        if (menu.name == "EndGameMenu" && MenuManager.Instance.WindowsInCycle == 0) SetGameStateAccordingToScene(UnitySceneManager.CurrentSceneName);
    }

    private void HandleLoadSceneFinished(string scene)
    {
        SetGameStateAccordingToScene(scene);
    }

    private void SetGameStateAccordingToScene(string sceneName)
    {
        // Scenes that are neither the menu scene nor the game scene leave the current plugin state
        // unchanged.
        if (UnitySceneManager.SceneEquals(sceneName, UnitySceneManager.MenuSceneName))
        {
            SetGameState(GameState.MainMenu);
        }
        else if (UnitySceneManager.SceneEquals(sceneName, UnitySceneManager.GameSceneName))
        {
            SetGameState(GameState.Gameplay);
        }
    }

    private void SetGameState(GameState gameState)
    {
        PMGameState pmGameState;

        if (pluginManagerToLocalStateMap.TryGetValue(gameState, out pmGameState))
        {
            UnityEngine.Debug.Log("SETTING PM GAME STATE TO : " + gameState + ":" + pmGameState);
            PluginManager.SetGameState(pmGameState);
        }
        else
        {
            UnityEngine.Debug.Log("State " + gameState + " is not configured");
        }
    }
}   
