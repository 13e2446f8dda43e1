/*
 * Raises the game level on a timer, and each raise speeds up the cup animations, may recolour a
 * cup, awards balls and updates the level and best-level labels. OnEnable resets the level to 0
 * and the cup speed to its start value. Update then does nothing for the first 36 seconds or while
 * paused; after that it raises the level whenever the interval has passed since the last raise.
 * The best level reached is kept in PlayerPrefs under "highestLevel", and both label sets show the
 * zero-based level plus one.
 */
using System.Collections;
using UnityEngine;

internal sealed class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Seconds after OnEnable before any level increase can happen.
    /// </summary>
    private const float systemStartDelay = 36f;
    private static LevelManager instance;

    [SerializeField] private int ballAwardPerLevel;
    /// <summary>
    /// OnEnable sets this to 0, which the labels show as 1.
    /// </summary>
    private int currentLevel = 1;
    private bool isPaused;
    /// <summary>
    /// Starts at 0, so with an interval shorter than the start delay the first increase happens as
    /// soon as the delay ends.
    /// </summary>
    private float lastLevelIncreaseTime;
    private float gameStartTime;

    [SerializeField] private float levelIncreaseInterval;

    [SerializeField] private float cupStartSpeed;
    [SerializeField] private float cupsSpeedIncreasePerLevel;

    [SerializeField] private UILabel[] levelLabels;
    [SerializeField] private UILabel[] highestLevelLabels;
    [SerializeField] private Animation[] cupAnimations;

    internal static LevelManager Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;

            if (instance != null)
                return instance;

            var go = new GameObject("LevelManager");
            instance = go.AddComponent<LevelManager>();

            return instance;
        }
    }

    internal float LevelIncreaseInterval
    {
        get { return levelIncreaseInterval; }
        set { levelIncreaseInterval = value; }
    }

    internal float CupStartSpeed
    {
        get { return cupStartSpeed; }
        set { cupStartSpeed = value; }
    }

    internal float CupsSpeedIncreasePerLevel
    {
        get { return cupsSpeedIncreasePerLevel; }
        set { cupsSpeedIncreasePerLevel = value; }
    }

    internal UILabel[] LevelLabels
    {
        get { return levelLabels; }
        private set { levelLabels = value; }
    }

    internal UILabel[] HighestLevelLabels
    {
        get { return highestLevelLabels; }
        private set { highestLevelLabels = value; }
    }

    internal Animation[] CupAnimations
    {
        get { return cupAnimations; }
        set { cupAnimations = value; }
    }

    private void Awake()
    {
    }

    private void OnEnable()
    {
        gameStartTime = Time.time;
        currentLevel = 0;
        SetCupsAnimationSpeedTo(CupStartSpeed);
        OnLocalize();
    }

    private void Update()
    {
        if (isPaused)
            return;

        if (Time.time < gameStartTime + systemStartDelay)
            return;

        UpdateLevelIncreaseTimer();
    }

    private void UpdateLevelIncreaseTimer()
    {
        if (IsLevelIncreaseTime())
            IncreaseLevel();
    }

    private bool IsLevelIncreaseTime()
    {
        // Strictly greater: with an interval of 10 and the last raise at 40, the next raise comes
        // on the first frame after time 50.
        return Time.time > lastLevelIncreaseTime + levelIncreaseInterval;
    }

    private void IncreaseLevel()
    {
        // The level is bumped first because the speed, cup colour, labels and best-level save all
        // read it.
        currentLevel++;
        SetCupsAnimationSpeedTo(GetLevelSpeed(currentLevel));
        lastLevelIncreaseTime = Time.time;
        ColorACupOnLevels();
        RefreshLevelLabels(true);
        SetHighestLevel();
        RefreshHighestLevelLabels();
        // Each increase awards ballAwardPerLevel balls through BallActivator.
        BallActivator.Instance.InitializeNBalls(ballAwardPerLevel, true);
    }

    private void ColorACupOnLevels()
    {
        // Recolours at most one yellow cup on the screen, and only on the listed levels; without
        // one, nothing changes.
        CupBehaviour cup = CupActivator.Instance.GetFirstYellowCup();

        if (cup == null)
            return;

        // Levels not listed leave the cup unchanged.
        switch (currentLevel)
        {
            case 2:
                cup.SetCupTypeTo(BallBehaviour.ColorTypes.Green);
                break;
            case 6:
                cup.SetCupTypeTo(BallBehaviour.ColorTypes.Blue);
                break;
            case 11:
                cup.SetCupTypeTo(BallBehaviour.ColorTypes.Purple);
                break;
            case 17:
                cup.SetCupTypeTo(BallBehaviour.ColorTypes.Red);
                break;
            case 24:
                cup.SetCupTypeTo(BallBehaviour.ColorTypes.Orange);
                break;
            case 32:
                cup.SetCupTypeTo(BallBehaviour.ColorTypes.Black);
                break;
            case 41:
                cup.SetCupTypeTo(BallBehaviour.ColorTypes.Black);
                break;
        }
    }

    private void RefreshLevelLabels(bool doPulseAnim = false)
    {
        foreach (UILabel label in LevelLabels)
        {
            // Each label needs a UILocalize component; its key gives the localized prefix,
            // followed by the counter plus one, so level 0 shows as the prefix and 1.
            string localizedLevelTag = Localization.Get(label.GetComponent<UILocalize>().key);
            label.text = localizedLevelTag + " " + (currentLevel + 1);

            // Only labels that carry an Animation pulse, and only when called from IncreaseLevel.
            if (doPulseAnim && label.animation)
                label.animation.Play();
        }
    }

    private void RefreshHighestLevelLabels()
    {
        foreach (UILabel label in HighestLevelLabels)
        {
            string localizedHighestTag = Localization.Get(label.GetComponent<UILocalize>().key);
            label.text = localizedHighestTag + " " + (GetHighestLevel() + 1);
        }
    }

    private IEnumerator RefreshLabelsDelayed()
    {
        // Waits one frame, so the labels are written after the frame in which OnEnable or
        // OnLocalize asked for the refresh.
        yield return null;
        RefreshHighestLevelLabels();
        RefreshLevelLabels();
    }

    private float GetLevelSpeed(int levelNumber)
    {
        // Linear growth: with a start of 1 and 0.1 per level, level 3 gives 3 * 0.1 + 1 = 1.3.
        return levelNumber * CupsSpeedIncreasePerLevel + CupStartSpeed;
    }

    private void SetCupsAnimationSpeedTo(float speed)
    {
        foreach (Animation cupAnim in CupAnimations)
        {
            // Sets the playback speed of each Animation's default clip, so every entry needs a
            // clip assigned, because the clip's name looks up the state.
            cupAnim[cupAnim.clip.name].speed = speed;
        }
    }

    private static int GetHighestLevel()
    {
        return PlayerPrefs.GetInt("highestLevel", 0);
    }

    private void SetHighestLevel()
    {
        int currenthighestLevel = GetHighestLevel();
        // Only a new best is saved: with 5 stored, reaching 5 or lower leaves it, and reaching 6
        // stores 6.
        if (currentLevel <= currenthighestLevel)
            return;

        PlayerPrefs.SetInt("highestLevel", currentLevel);
    }

    internal void Pause(bool toggle)
    {
        // Pausing stops only the level increases. The interval clock keeps running, so a pause
        // longer than the interval leads to an increase on the first unpaused frame.
        isPaused = toggle;
    }

    internal void OnLocalize()
    {
        StartCoroutine(RefreshLabelsDelayed());
    }
}
