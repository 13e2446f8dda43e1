using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Brings cups onto the screen one at a time until all are shown.
/// </summary>
sealed class CupActivator : MonoBehaviour
{
    static CupActivator instance;

	// Pauses the cup activator if game is paused
    bool isPaused;
	// Tracks time at which last cup activation was
    float lastCupActivationTime;
	// Keeps track of number of cups on the screen
    int activatedCupCount;
	// Flag to see if cups are still being activated
    bool isGenerating = true;

	// Amount of time between cups on the screen
    [SerializeField] float cupActivationInterval;
	// List of all the cup game objects
    [SerializeField] List <GameObject> cups;

    #region Properties

    internal static CupActivator Instance
    {
        get
        {
            if (instance != null)
                return instance;
            instance = FindObjectOfType(typeof(CupActivator)) as CupActivator;
            if (instance != null)
                return instance;
            var managerObject = new GameObject("CupActivator");
            instance = managerObject.AddComponent<CupActivator>();

            return instance;
        }
    }

    internal float CupActivationInterval
    {
        get
        {
            return cupActivationInterval;
        }
        set
        {
            cupActivationInterval = value;
        }
    }

    internal List<GameObject> Cups
    {
        get
        {
            return cups;
        }
        set
        {
            cups = value;
        }
    }

    internal bool IsGenerating
    {
        get
        {
            return isGenerating;
        }
        set
        {
            isGenerating = value;
        }
    }

    #endregion

    #region Unity Event Functions

	// Check for cup activation time
    void Update()
    {
        if (isPaused)
            return;

        UpdateCupActivation();
    }

	// Reset all cups when disabled
    void OnDisable()
    {
        Reset();
    }

    #endregion

    #region Methods

	// Check if cup can be activated and place it on the screen
    void UpdateCupActivation()
    {
        if (!IsGenerating || !IsActivationTime())
            return;

        ActivateNextCup();
        ResetActivationTimer();
    }

	// Checks to see if it's time to have another cup on the screen
    bool IsActivationTime()
    {
        // The first cup appears straight away, without waiting an interval.
        if (activatedCupCount == 0)
            return true;
        return Time.time > lastCupActivationTime + CupActivationInterval;
    }

	// Resets the timer keeping track of the last cup
    void ResetActivationTimer()
    {
        lastCupActivationTime = Time.time;
    }

	// Disable all cups, give the player back the cups in a yellow color, and remove physics 
    void Reset()
    {
        StopAnimationOfAllCups();
        // Animations are stopped before the cups are disabled and reset.
        DisableAllCups();
        // Lets generation start again after a reset.
        IsGenerating = true;
    }

    #region Cup Helpers

	// Return the next cup in the list that's not on the screen
    GameObject GetNextCup()
    {
        foreach (GameObject cup in Cups)
        {
            if (!cup.activeSelf)
                return cup;
        }
        return null;
    }

	// Grab the first yellow on the screen
    internal CupBehaviour GetFirstYellowCup()
    {
        foreach (GameObject cup in Cups)
        {
            if (!cup.activeSelf)
                continue;

            CupBehaviour cupBehaviour = cup.GetComponent<CupBehaviour>();
            if (cupBehaviour.CupType == BallBehaviour.ColorTypes.Yellow)
                return cupBehaviour;
        }
        return null;
    }

	// Activate a cup on the screen at a specific location based on the cup's activation interval
    void ActivateNextCup()
    {
        GameObject cup = GetNextCup();

        // Unity's bool conversion on GameObject; null means every cup is already shown.
        if (!cup)
            return;

        cup.SetActive(true);
        // Moving the shown cup to the end keeps hidden cups at the front, so GetNextCup finds them
        // first.
        PutListItemToLast(Cups, cup);
        ResetActivationTimer();
        activatedCupCount++;

        // Stops generating once every cup has been shown; only Reset turns it back on.
        if (activatedCupCount == Cups.Count)
            IsGenerating = false;
    }

	// Disable cups and remove physics force, reset timer 
    void DisableAllCups()
    {
        foreach (GameObject cup in Cups)
        {
            CupBehaviour cupBehaviour = cup.GetComponent<CupBehaviour>();
            cupBehaviour.InitializePosition();
			// Make cups have a yellow color
            cupBehaviour.SetCupTypeTo(BallBehaviour.ColorTypes.Yellow); 
			// Jumbled cups during game
            cupBehaviour.DisablePhysics(); 
            // Lost flags are cleared here, so IsAnyCupsLeft counts every cup again after a reset.
            cupBehaviour.IsLost = false;
            cup.SetActive(false);
        }
        activatedCupCount = 0;
    }

	// Stop attracting attention to certain cups 
    void StopAnimationOfAllCups()
    {
        foreach (GameObject cup in Cups)
        {
            cup.animation.Stop();
        }
    }

    #endregion

	// Allows cup to look like it's falling and can be moved when tapped
    internal void ActivateAllCupPhysics()
    {
        foreach (GameObject cup in Cups)
        {
            cup.GetComponent<CupBehaviour>().ActivatePhysics();
        }
    }

	// Places cup at end of list
    void PutListItemToLast<T>(List<T> list, T item)
    {
        if (!list.Contains(item))
            return;
        list.Remove(item);
        list.Add(item);
    }

    internal void Pause(bool toggle)
    {
        isPaused = toggle;
    }

	// Check whether any cup has not been lost yet
    internal bool IsAnyCupsLeft()
    {
        foreach (GameObject cup in Cups)
        {
            // Counts hidden cups too, so the game cannot end before every cup has been shown and
            // lost.
            if (cup.GetComponent<CupBehaviour>().IsLost == false)
                return true;
        }
        return false;
    }
        
    #endregion
}
