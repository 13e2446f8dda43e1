using UnityEngine;

/// <summary>
/// Singleton keeping track of current score and highscore
/// </summary>
internal sealed class ScoreSystem : MonoBehaviour
{
    static private ScoreSystem instance;

    [SerializeField]
    UILabel[] scoreLabels;

    [SerializeField]
    UILabel[] highscoreLabels;

    /// <summary>
    /// Singleton accessor
    /// </summary>
    internal static ScoreSystem Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }

            // Prefers a ScoreSystem already in the scene, with its assigned labels, over creating
            // a new empty one.
            instance = FindObjectOfType(typeof(ScoreSystem)) as ScoreSystem;

            if (instance != null)
            {
                return instance;
            }

            GameObject instanceGameObject = new GameObject("ScoreSystem");
            // AddScore plays this object's audio source, so a new one needs its own.
            instanceGameObject.AddComponent<AudioSource>();
            instance = instanceGameObject.AddComponent<ScoreSystem>();
            return instance;
        }
    }

    /// <summary>
    /// Current score
    /// </summary>
    internal int CurrentScore
    {
        get;
        private set;
    }

    /// <summary>
    /// Highscore
    /// </summary>
    internal int HighScore
    {
        get;
        private set;
    }

    /// <summary>
    /// Loads highscore and refreshes highscore labels
    /// </summary>
    void Awake()
    {
        // Loading comes first so the highscore labels show the saved value rather than 0.
        LoadHighScore();
        RefreshHighscoreLabels();
    }

    /// <summary>
    /// Resets current score
    /// </summary>
    void OnDisable()
    {
        // Only the current score is cleared; the highscore is kept for later sessions.
        ResetCurrentScore();
        RefreshScoreLabels();
    }

    /// <summary>
    /// Adds score, checks if its highscore and updates highscore
    /// </summary>
    /// <param name="amount">Amount of score to be added</param>
    internal void AddScore(int amount)
    {
        CurrentScore += amount;
        RefreshScoreLabels();
        audio.Play();

        // A score equal to the highscore does not replace it, so nothing is saved on a tie; a
        // negative amount never lowers the highscore.
        if (IsScoreHighscore())
        {
            HighScore = CurrentScore;
            RefreshHighscoreLabels();
            SaveHighScore();
        }
    }

    /// <summary>
    /// Resets current score
    /// </summary>
    internal void ResetCurrentScore()
    {
        CurrentScore = 0;
    }

    /// <summary>
    /// Saves score
    /// </summary>
    void SaveHighScore()
    {
        // Must use the same key as LoadHighScore.
        PlayerPrefs.SetInt("highscore", HighScore);
    }

    /// <summary>
    /// Loads score
    /// </summary>
    void LoadHighScore()
    {
        // Gives 0 when no highscore has been saved yet.
        HighScore = PlayerPrefs.GetInt("highscore", 0);
    }

    /// <summary>
    /// Checks whether current score is higher than highscore
    /// </summary>
    bool IsScoreHighscore()
    {
        return CurrentScore > HighScore;
    }

    /// <summary>
    /// Updates score labels
    /// </summary>
    void RefreshScoreLabels()
    {
        foreach (UILabel label in scoreLabels)
        {
            label.text = CurrentScore.ToString();
        }
    }

    /// <summary>
    /// Updates highscore labels
    /// </summary>
    void RefreshHighscoreLabels()
    {
        foreach (UILabel label in highscoreLabels)
        {
            label.text = HighScore.ToString();
        }
    }
}
