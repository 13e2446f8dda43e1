using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Feeds waiting balls into play one at a time, limited by an interval and a cap on balls in play.
/// </summary>
sealed class BallActivator : MonoBehaviour
{
    #region Fields

    static BallActivator instance;

	// Flag to pause the game
    bool isPaused;
	// The time at which the last ball was sent
    float lastBallActivationTime;
	// Dropping areas of gameobjects 
    Vector3[] activationPositions;

	// Maximum number of balls that can be on the screen at once
    [SerializeField] int activeBallLimit;
	// Time delay interval between balls being activated
    [SerializeField] float ballActivationInterval;
	// Holds indefinite list of all balls
    [SerializeField] List<BallBehaviour> allBalls;
	// Holds initial ball order
    [SerializeField] List<BallBehaviour> initialBallOrder;

    #endregion

    internal int ActiveBallLimit
    {
        get
        {
            return activeBallLimit;
        }
    }

    internal float BallActivationInterval
    {
        get
        {
            return ballActivationInterval;
        }
        set
        {
            ballActivationInterval = value;
        }
    }

    internal List<BallBehaviour> Balls
    {
        get
        {
            return allBalls;
        }
        set
        {
            allBalls = value;
        }
    }

    /// <summary>
    /// Balls currently falling in play; raised on activation, lowered by BallBehaviour when a ball
    /// leaves the screen, and zeroed by InitializeAllBalls.
    /// </summary>
    internal int CurrentActiveBalls { get; set; }

    #region Methods

    internal static BallActivator Instance
    {
        get
        {
            if (instance != null)
                return instance;
            instance = FindObjectOfType(typeof(BallActivator)) as BallActivator;
            if (instance != null)
                return instance;
            var activatorObject = new GameObject("BallActivator");
            instance = activatorObject.AddComponent<BallActivator>();

            return instance;
        }
    }

    #endregion

    #region Unity Event Functions

	// Populate activation positions for dropping balls
    void OnEnable()
    {
        // Positions are read from the ball list order at enable time; InitializeNBalls later
        // indexes into this array.
        PopulateActivationPositions();
    }

	// Initialize balls to original positions
    void OnDisable()
    {
        ResetBallActivator();
    }

	// Check if the game is paused and see if it's time to send a ball to the game
    void Update()
    {
        if (isPaused)
            return;

        if (IsActivationTime())
            ActivateNextBall();
    }

    #endregion

	// Populate an array with the dropping positions of each ball in the game
    void PopulateActivationPositions()
    {
        activationPositions = new Vector3[Balls.Count];
        for (int i = 0; i < Balls.Count; i++)
        {
            activationPositions[i] = Balls[i].InitialPosition;
        }
    }

    #region Activation

	// Take care of ball delay time
    bool IsActivationTime()
    {
        // Strictly greater, so with an interval of 0 a ball is still released at most once per
        // frame.
        return Time.time > lastBallActivationTime + ballActivationInterval;
    }

	// Retrieve the very first ball in the ball lists and activate it
    internal void ActivateNextBall()
    {
        // Both checks leave lastBallActivationTime untouched, so the next ball goes as soon as a
        // slot frees up.
        if (!AnyBallsLeftToActivate())
            return;
        if (IsActiveBallLimitReached())
            return;

		BallBehaviour ballBehaviour = GetNextBall();
        ballBehaviour.Activate();
        CurrentActiveBalls++;
        lastBallActivationTime = Time.time;
    }

    #endregion

    internal void ResetBallActivator()
    {
        InitializeAllBalls();
    }

    bool AnyBallsLeftToActivate()
    {
        // A ball counts as waiting only while IsInitialized is set; Activate clears it.
        return GetNextBall() != null;
    }

    internal bool AnyBallsLeft()
    {
        foreach (BallBehaviour ballBehaviour in Balls)
        {
            // Counts waiting and falling balls, since both stay active; only balls that left the
            // screen are inactive.
            if (ballBehaviour.gameObject.activeSelf)
                return true;
        }
        return false;
    }

    bool IsActiveBallLimitReached() 
    {
        return CurrentActiveBalls >= ActiveBallLimit;
    }

	// Retrieve next available ball
    BallBehaviour GetNextBall()
    {
        // Returns the first waiting ball in list order; InitializeNBalls moves revived balls to
        // the front, so they drop first.
        foreach (BallBehaviour ballBehaviour in Balls)
        {
            if (ballBehaviour.IsInitialized)
                return ballBehaviour;
        }
        return null;
    }

	// Bring up to n lost balls back into the waiting line
    internal void InitializeNBalls(int n, bool withFlickerAnim = false)
    {
		// Initializing count of balls
        int activated = 0; 
        // Waiting balls, counted once before the loop; "activated" then tracks how many are added
        // in this call.
        int count = WaitingBallCount();
        for (int i = 0; i < Balls.Count; i++)
        {
			// Get current ball
            BallBehaviour ball = Balls[i]; 
			// If ball is not used
            if (ball.IsInitialized == false && !ball.gameObject.activeSelf) 
            {
                // Guards the index below against going negative.
                if (activationPositions.Length <= count + activated)
                {
                    Debug.LogWarning("The position you want is beyond array limits");
                    return;
                }
				// Calculate index
                int index = activationPositions.Length - count - activated - 1; 

				// Move the ball to the front of the list
                Balls.Remove(ball);
                Balls.Insert(0, ball);

				// Will be the newest ball added
                ball.Initialize(activationPositions[index]);
                if (withFlickerAnim)
                    ball.animation.Play(); // Blink animation

                activated++;
                if (activated == n)
                    return;
            }
        }
        // Reached only when fewer than n balls were out of play.
        Debug.Log("All balls activated because there were less than " + n + " balls lost");
    }

	// Initialize all the balls
    void InitializeAllBalls()
    {
        foreach (BallBehaviour ballBehaviour in Balls)
        {
            ballBehaviour.Initialize();
        }
        // Every ball is back in the queue, so none are counted as falling.
        CurrentActiveBalls = 0;
    }

	// Internal method to count the number of active balls not in active list
    int WaitingBallCount()
    {
        int count = 0;
        for (int i = 0; i < Balls.Count; i++)
        {
            if (Balls[i].gameObject.activeSelf)
                count++;
        }
        // Active balls include falling ones, so falling ones are subtracted. Example: 5 active, 2
        // falling, gives 3 waiting.
        count -= CurrentActiveBalls;
        return count;
    }

    internal void InitializeOriginalBallList()
    {
        Balls.Clear();
        // Restores the authored order, undoing moves made by InitializeNBalls.
        Balls.AddRange(initialBallOrder);
    }

    internal void Pause(bool toggle)
    {
        isPaused = toggle;
    }
}
