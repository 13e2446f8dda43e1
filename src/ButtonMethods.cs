/*
 * Public handlers for UI buttons. Most turn a tap into a GameStateManager state change; others
 * start the remove-ads purchase, show leaderboards or open external pages. Text is localized when
 * the component is enabled and again after pausing.
 */
using UnityEngine;

sealed class ButtonMethods : MonoBehaviour
{
    #region Unity Event Functions

    void OnEnable()
    {
        LevelManager.Instance.OnLocalize();
    }

    #endregion

    #region Methods

    public void ButtonMenu()
    {
        GameStateManager.Instance.SetGameState(GameStateManager.GameStates.Menu);
    }

    public void ButtonGame()
    {
        GameStateManager.Instance.SetGameState(GameStateManager.GameStates.Game);
    }

    public void ButtonPause()
    {
        GameStateManager.Instance.SetGameState(GameStateManager.GameStates.Pause);
        // Localization runs after the switch to Pause, not before it.
        LevelManager.Instance.OnLocalize();
    }

    public void ButtonContinue()
    {
        GameStateManager.Instance.SetGameState(GameStateManager.GameStates.Continue);
    }

    public void ButtonRestart()
    {
        GameStateManager.Instance.SetGameState(GameStateManager.GameStates.Restart);
    }

    public void ButtonLeaderboards()
    {
		// A tap while signed out only starts authentication, and the leaderboards open on a later
		// tap.
		if (PlayGameServices.isSignedIn()) {
       		PlayGameServicesManager.ShowLeaderboards();
		} else {
			PlayGameServices.authenticate ();
		}
    }

    public void ButtonRemoveAds()
    {
        IAPManager.Instance.PurchaseRemoveAds();
    }

    public void ButtonFacebook()
    {
        Application.OpenURL("http://www.facebook.com/examplegamestudio");
    }

    public void ButtonTwitter()
    {
        Application.OpenURL("http://www.twitter.com/ExampleGameStudio");
    }

    public void ButtonWebsite()
    {
        Application.OpenURL("http://www.gamestudio.example");
    }

    #endregion
}
