/*
 * Runs the game's screen flow as a singleton state machine. SetGameState records the requested
 * state and calls the matching SetTo method. That method switches NGUI panels, pauses or unpauses
 * the ball, cup and level singletons, and enables or disables them along with the score system.
 * Restart shuts the game systems down and then goes back through SetGameState to Game, so it ends
 * in the Game state. Continue resumes play without repeating SetToGame's setup. Game and Pause
 * share the timescale lerp coroutine handle, so either one can stop a lerp that is still running.
 */
using UnityEngine;
using System.Collections;

internal sealed class GameStateManager : MonoBehaviour
{
    #region Singleton Code
    static GameStateManager instance;
    /// <summary>
    /// Found lazily: the cached instance comes first, then a search of the scene, and only if both
    /// fail is a new GameObject with this component created.
    /// </summary>
    internal static GameStateManager Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof (GameStateManager)) as GameStateManager;
            if (instance != null)
                return instance;

            var go = new GameObject("GameStateManager");
            instance = go.AddComponent<GameStateManager>();

            return instance;
        }
    }
	
    /// <summary>
    /// Kept so that a later SetToGame or SetToPause can stop a lerp that is still running before
    /// the time scale changes again.
    /// </summary>
    IEnumerator timescaleLerpCoroutine;
    #endregion Singleton Code

    #region Properties
    /// <summary>
    /// SetGameState writes this before its switch runs, and Restart and Continue both leave it at
    /// Game.
    /// </summary>
    internal GameStates CurrentGameState { get; private set; }
    internal enum GameStates
    {
        Menu, Game, Pause, Continue, Restart, GameOver
    }
    // Access to certain UIPanels
    [SerializeField] UIPanel panelGame;
    internal UIPanel PanelGame { get { return panelGame; } }
    [SerializeField] UIPanel panelMenu;
    internal UIPanel PanelMenu { get { return panelMenu; } }
    [SerializeField] UIPanel panelPause;
    internal UIPanel PanelPause { get { return panelPause; } }
    [SerializeField] UIPanel panelGameOver;
    internal UIPanel PanelGameOver { get { return panelGameOver; } }
    #endregion Properties
    
    #region Input Events
    void Awake()
    {
        // Every start begins at the menu, including a component that Instance creates through
        // AddComponent.
        SetGameState(GameStates.Menu);	
    }
    #endregion Input Events
    
    #region Outputs
    internal void SetGameState( GameStates state )
    {
        CurrentGameState = state;
        switch( CurrentGameState )
        {
            case GameStates.Menu:
                SetToMenu();
                break;
            case GameStates.Game:
                SetToGame();
                break;
            case GameStates.Pause:
                SetToPause();
                break;
            case GameStates.Restart:
                SetToRestart();
                break;
            case GameStates.Continue:
                SetToContinue();
                break;
            case GameStates.GameOver:
                SetToGameOver();
                break;
        }
    }

    void SetToMenu()
    {
        // Un-paused as on restart, so play from the menu runs after a pause or a game over.
        BallActivator.Instance.Pause(false);
        CupActivator.Instance.Pause(false);
        LevelManager.Instance.Pause(false);
        DisableGameSystems();
        NGUITools.SetActive( PanelGame.gameObject, false );
        NGUITools.SetActive( PanelMenu.gameObject, true );
    }
    
    void SetToGame()
    {
        NGUITools.SetActive(PanelMenu.gameObject, false);
        NGUITools.SetActive(PanelGameOver.gameObject, false);
        NGUITools.SetActive(PanelPause.gameObject, false);
        NGUITools.SetActive(PanelGame.gameObject, true);
        // The authored ball order is restored before BallActivator's OnEnable reads the drop
        // positions from it.
        BallActivator.Instance.InitializeOriginalBallList();
        EnableGameSystems();
        // Lerp down the timescale
        if(timescaleLerpCoroutine != null)
            StopCoroutine(timescaleLerpCoroutine);
        timescaleLerpCoroutine = TimescaleLerper.Instance.Lerp(10,1,1.5f);
        StartCoroutine(timescaleLerpCoroutine);
    }

    void SetToRestart()
    {
        BallActivator.Instance.Pause(false);
        CupActivator.Instance.Pause(false);
        LevelManager.Instance.Pause(false);
        DisableGameSystems();
        // Goes back through SetGameState, so CurrentGameState becomes Game and the panels, ball
        // order, systems and lerp are set up as on a fresh start.
        SetGameState(GameStates.Game);
    }
    
    void SetToPause()
    {
        BallActivator.Instance.Pause(true);
        CupActivator.Instance.Pause(true);
        LevelManager.Instance.Pause(true);
        // Freezes time. The lerp is stopped as well so it cannot move timeScale off zero while
        // paused.
        Time.timeScale = 0;
        if(timescaleLerpCoroutine != null)
            StopCoroutine(timescaleLerpCoroutine);
        NGUITools.SetActive(PanelPause.gameObject, true);	
    }
    
    void SetToContinue()
    {
        NGUITools.SetActive(PanelPause.gameObject, false);
        Time.timeScale = 1;
        BallActivator.Instance.Pause(false);
        CupActivator.Instance.Pause(false);
        LevelManager.Instance.Pause(false);
        // Set directly rather than through SetGameState, so the panels, ball list and enabled
        // systems stay as they were and time resumes at 1 without a lerp.
        CurrentGameState = GameStates.Game;
    }

    void SetToGameOver()
    {
        // Physics is switched on for the remaining cups before everything is paused.
        if(CupActivator.Instance.IsAnyCupsLeft())
            CupActivator.Instance.ActivateAllCupPhysics();
        BallActivator.Instance.Pause(true);
        CupActivator.Instance.Pause(true);
        LevelManager.Instance.Pause(true);
        NGUITools.SetActive(PanelGame.gameObject, false);
        NGUITools.SetActive(PanelGameOver.gameObject, true);
        AdmobManager.DisplayInterstitialIfReady();
        // The score is submitted on each entry to GameOver, after the panels switch and the
        // interstitial request.
        PlayGameServicesManager.SubmitScore(ScoreSystem.Instance.CurrentScore);
        LevelManager.Instance.OnLocalize();
    }

    /// <summary>
    /// Disabling these components stops their Unity per-frame callbacks. EnableGameSystems reverses
    /// this, and SetToGame calls it only after the ball list is restored.
    /// </summary>
    void DisableGameSystems()
    {
        BallActivator.Instance.enabled = false;
        CupActivator.Instance.enabled = false;
        LevelManager.Instance.enabled = false;
        ScoreSystem.Instance.enabled = false;
    }
    
    void EnableGameSystems()
    {
        BallActivator.Instance.enabled = true;
        CupActivator.Instance.enabled = true;
        LevelManager.Instance.enabled = true;
        ScoreSystem.Instance.enabled = true;
    }
    #endregion Outputs
}
