using UnityEngine;

sealed class BallBehaviour : MonoBehaviour
{
	// The frame interval at which to check if ball is visible or not
    const int visibilityCheckFrameInterval = 5;

    #region Fields

	// Color variables
    Color colorYellow;
    Color colorOrange;

	// Renders the ball on the screen in a color
    [SerializeField] SpriteRenderer ballRenderer;
	// Initial ball's type
    [SerializeField] ColorTypes ballType;
	// The magnitude at which the ball will play a sound when it hits an object
    [SerializeField] float collisionSoundSqrMagnitude;
	// Flag to see if ball is ready to be put into play 
    [SerializeField] bool isInitialized;

    #endregion

    #region Properties

    internal Vector3 InitialPosition { get; private set; }

    internal SpriteRenderer BallRenderer
    {
        get
        {
            return ballRenderer;
        }
    }

    internal ColorTypes BallType
    {
        get
        {
            return ballType;
        }
        private set
        {
            ballType = value;
        }
    }

    internal float CollisionSoundSqrMagnitude
    {
        get
        {
            return collisionSoundSqrMagnitude;
        }
        set
        {
            collisionSoundSqrMagnitude = value;
        }
    }

    internal bool IsInitialized
    {
        get
        {
            return isInitialized;
        }
        set
        {
            isInitialized = value;
        }
    }

    #endregion

    #region Unity Event Functions

    void Awake()
    {
        // Captured in Awake, before any Initialize call moves the ball.
        RegisterInitialPosition();

		// Sets yellow and orange colors
        colorYellow = new Color32(255, 255, 0, 255);
        colorOrange = new Color32(255, 165, 0, 255);
    }

	// Check to see if the ball is visible
    void Update()
    {
        DisableOnBecameInvisible();
    }

    #endregion

	// Set ball position 
    void RegisterInitialPosition()
    {
        InitialPosition = transform.position;
    }

    #region Methods

	// Prepare ball to be put back into play at its initial position
    internal void Initialize()
    {
        InitializePosition();
        // Kinematic while waiting, so the ball stays at its slot until Activate.
        TogglePhysics(false);
        // Every ball starts yellow again, whatever cup colour it last took.
        SetBallTypeTo(ColorTypes.Yellow);

        gameObject.SetActive(true);
        IsInitialized = true;
    }

	// Prepare ball with specified position to be put back into play
    internal void Initialize(Vector3 pos)
    {
        InitializePosition(pos);
        TogglePhysics(false);
        SetBallTypeTo(ColorTypes.Yellow);

        gameObject.SetActive(true);
        IsInitialized = true;
    }

	// Begin entering the main game area
    internal void Activate()
    {
        TogglePhysics(true);
        // Clearing the flag takes the ball out of the queue GetNextBall reads.
        IsInitialized = false;
    }

	// Inactivates the ball and waits to be re-initialized
    internal void Disable()
    {
        gameObject.SetActive(false);
    }

	// Return to initial position before falling into play
    void InitializePosition()
    {
        transform.position = InitialPosition;
    }

	// Initialize position at a specific x,y,z position
    void InitializePosition(Vector3 pos)
    {
        transform.position = pos;
    }

	// Make ball fall
    void TogglePhysics(bool toggle)
    {
        rigidbody2D.isKinematic = !toggle;
    }

	// Check to see if it's time to determine if the ball is visible or not
    bool IsVisibilityCheckTime()
    {
        // Example: Time.frameCount 10 % 5 = 0, so the check runs that frame.
        return (Time.frameCount % visibilityCheckFrameInterval) == 0;
    }

	// Check to see if the ball is visible in the main camera
    bool IsVisible()
    {
        // Viewport y at or below 0 means the ball centre is below the bottom edge; leaving by the
        // sides or top does not count.
        return Camera.main.WorldToViewportPoint(transform.position).y > 0;
    }

	// Disables a ball and decreases the number of balls active on the screen when it's not visible
    void DisableOnBecameInvisible()
    {
        if (!IsVisibilityCheckTime())
            return;
        if (IsVisible())
            return;

        // Disabling before the count drop stops a second pass for this ball, since Update no
        // longer runs on it.
        Disable();
        BallActivator.Instance.CurrentActiveBalls--;

        // Game over only once no ball is left waiting or falling.
        if (!BallActivator.Instance.AnyBallsLeft())
            GameStateManager.Instance.SetGameState(GameStateManager.GameStates.GameOver);
    }

	// Sets ball type and color
    internal void SetBallTypeTo(ColorTypes type)
    {
        BallType = type;

        switch (type)
        {
            case ColorTypes.Yellow:
                BallRenderer.color = colorYellow;
                break;
            case ColorTypes.Green:
                BallRenderer.color = Color.green;
                break;
            case ColorTypes.Blue:
                BallRenderer.color = Color.blue;
                break;
            case ColorTypes.Purple:
                BallRenderer.color = Color.magenta;
                break;
            case ColorTypes.Red:
                BallRenderer.color = Color.red;
                break;
            case ColorTypes.Orange:
                BallRenderer.color = colorOrange;
                break;
            case ColorTypes.Black:
                BallRenderer.color = Color.black;
                break;
        }
    }

    #endregion

    // Adds score to the ScoreSystem
    internal void AddBallScore()
    {
        // Points follow colour order: yellow 1 up to black 7.
        switch (BallType)
        {
            case ColorTypes.Yellow:
                ScoreSystem.Instance.AddScore(1);
                break;
            case ColorTypes.Green:
                ScoreSystem.Instance.AddScore(2);
                break;
            case ColorTypes.Blue:
                ScoreSystem.Instance.AddScore(3);
                break;
            case ColorTypes.Purple:
                ScoreSystem.Instance.AddScore(4);
                break;
            case ColorTypes.Red:
                ScoreSystem.Instance.AddScore(5);
                break;
            case ColorTypes.Orange:
                ScoreSystem.Instance.AddScore(6);
                break;
            case ColorTypes.Black:
                ScoreSystem.Instance.AddScore(7);       
                break;
        }
    }

	// Play sound when the ball hits an object
    void OnCollisionEnter2D(Collision2D col)
    {
        // Compared as squared lengths, so the threshold must be set as a squared speed.
        if (col.relativeVelocity.sqrMagnitude > CollisionSoundSqrMagnitude)
            PlayCollisionSound();
    }

	// PLay a sound over a random pitch range
    void PlayCollisionSound()
    {
        // Random pitch between 0.8 and 1 keeps repeated hits from sounding the same.
        audio.pitch = Random.Range(0.8f, 1f);
        audio.Play();
    }

    internal enum ColorTypes
    {
        Yellow,
        Green,
        Blue,
        Purple,
        Red,
        Orange,
        Black
    }
}
