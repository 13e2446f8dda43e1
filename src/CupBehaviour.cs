using UnityEngine;
using System.Collections;
using System.Collections.Generic;

sealed class CupBehaviour : MonoBehaviour
{
    #region Fields

	// Detects when ball enters cup
    [SerializeField] EdgeCollider2D cupBallTrigger;
	// Plays a sound when the cup changes color;
    [SerializeField] AudioSource cupChangeColorAudioSource;
	// Plays sound if the cup is lost
    [SerializeField] AudioSource cupLostAudioSource;
	// Renders the cup
    [SerializeField] SpriteRenderer cupRenderer;
	// The cup color type
    [SerializeField] BallBehaviour.ColorTypes cupType;

    #endregion

    #region Properties

    internal bool IsEmpty { get; set; }

    internal bool IsLost { get; set; }

    internal Vector3 InitialPosition { get; private set; }

    internal SpriteRenderer CupRenderer
    {
        get
        {
            return cupRenderer;
        }
    }

    internal BallBehaviour.ColorTypes CupType
    {
        get
        {
            return cupType;
        }

        private set
        {
            cupType = value;
        }
    }

    #endregion

    #region Unity Event Functions

	// Called when the cup is created
    void Awake()
    {
        SetInitialPosition();
    }

    #endregion

    #region Methods

	// Set initial position 
    void SetInitialPosition()
    {
        InitialPosition = transform.position;
    }

	// Put a cup back at original position
    internal void InitializePosition()
    {
        transform.position = InitialPosition;
    }

	// Mark the cup as empty or not
    internal void ToggleEmpty(bool toggle)
    {
        IsEmpty = toggle;
    }

    #endregion

	// Set cup colors based on the given type
    internal void SetCupTypeTo(BallBehaviour.ColorTypes type)
    {
        CupType = type;

        switch (type)
        {
            case BallBehaviour.ColorTypes.Yellow:
                // Yellow is drawn as white, set at once with no fade or sound.
                CupRenderer.color = Color.white;
                break;
            case BallBehaviour.ColorTypes.Green:
                StartCoroutine(ChangeColorInTime(CupRenderer, Color.green, 0.5f));
                break;
            case BallBehaviour.ColorTypes.Blue:
                StartCoroutine(ChangeColorInTime(CupRenderer, Color.blue, 0.5f));
                break;
            case BallBehaviour.ColorTypes.Purple:
                StartCoroutine(ChangeColorInTime(CupRenderer, Color.magenta, 0.5f));
                break;
            case BallBehaviour.ColorTypes.Red:
                StartCoroutine(ChangeColorInTime(CupRenderer, Color.red, 0.5f));
                // Red is set at once as well, so the fade ends straight away.
                CupRenderer.color = Color.red;
                break;
            case BallBehaviour.ColorTypes.Orange:
                StartCoroutine(ChangeColorInTime(CupRenderer, 
                    new Color32(255, 165, 0, 255), 0.5f)); // Orange
                break;
            case BallBehaviour.ColorTypes.Black:
                StartCoroutine(ChangeColorInTime(CupRenderer, Color.black, 0.5f));
                break;
        }

        // Sound plays for every non-yellow type, even if the cup was already that colour.
        if (CupType != BallBehaviour.ColorTypes.Yellow)
            cupChangeColorAudioSource.Play();
    }
        
	// Handle cup if it has triggered an event
    void OnTriggerEnter2D(Collider2D col)
    {
        // Tags are compared in lower case, so their case in the editor does not matter.
        string tag = col.tag.ToLower();
        switch (tag)
        {
			// Empty cup events
            case "emptycup":
                HandleEmptyCupTrigger();
                break;
            case "checkempty":
                HandleCheckEmptyTrigger();
                break;
			// Ball events
            case "ball":
                // Any ball entering marks the cup as not empty before the later check-empty
                // trigger.
                ToggleEmpty(false);
                HandleBallTrigger(col.GetComponent<BallBehaviour>());
                break;
        }
    }

	// Sets as an empty cup
    void HandleEmptyCupTrigger()
    {
        cupBallTrigger.enabled = true;
        ToggleEmpty(true);
    }

	// Check for loss game state
    void HandleCheckEmptyTrigger()
    {
        // The ball trigger works only between the emptycup and checkempty triggers.
        cupBallTrigger.enabled = false;
        if (!IsEmpty)
            return;

        // A cup that passed with no ball in it falls out and counts as lost.
        ActivatePhysics();

        IsLost = true;
        cupLostAudioSource.Play();

        // Game over once every cup is lost.
        if (!CupActivator.Instance.IsAnyCupsLeft())
            GameStateManager.Instance.SetGameState(GameStateManager.GameStates.GameOver);
    }

	// Score the ball that entered and give it the cup's color
    void HandleBallTrigger(BallBehaviour ballBehaviour)
    {
        // Scored with the ball's current colour first, then recoloured, so a cup's colour pays off
        // on a later cup.
        ballBehaviour.AddBallScore();
        
        if (CupType == BallBehaviour.ColorTypes.Yellow)
            return;
        
        ballBehaviour.SetBallTypeTo(CupType);
    }

	// Fade the cup to the given color over a certain amount of time
    IEnumerator ChangeColorInTime(SpriteRenderer renderer, Color32 color, float duration)
    {
        Color32 startColor = renderer.color;
        float time = 0;
        // Example: duration 0.5 gives step 2, so lerp time goes from 0 to 1 in about half a
        // second.
        float step = 1 / duration;
        // Stops when the colour matches; Color32.Lerp clamps time at 1, so the target is reached.
        while (renderer.color != color)
        {
            renderer.color = Color32.Lerp(startColor, color, time);
            time += step * Time.deltaTime;
            yield return null;
        }
        renderer.color = color;
    }

	// Allow the cups to fall and be a part of the physics world
    internal void ActivatePhysics()
    {
        animation.enabled = false;
        rigidbody2D.isKinematic = false;
        // Random.Range with ints excludes 3, so it picks 1 or 2: an even chance of spin direction.
        float dir = Random.Range(1, 3) == 1 ? 1 : -1;
        rigidbody2D.angularVelocity = dir * 50;
    }

	// Make cups not fall anymore
    internal void DisablePhysics()
    {
        animation.enabled = true;
        rigidbody2D.isKinematic = true;
    }
}
