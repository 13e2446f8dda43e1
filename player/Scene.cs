// The game's one scene, built in code as the engine's loader builds it from the scene file:
// objects are made inactive, their serialized fields are filled, then they are activated in order.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Every object is made inactive by Make, so no Awake or OnEnable runs while the constructor fills
/// fields; the order of Make calls is the order Load activates them in.
/// </summary>
internal sealed class Scene
{
    // In activation order; what `show` lists.
    internal readonly List<GameObject> Objects = new List<GameObject>();

    internal Scene()
    {
        // With the camera's orthographic size 5 the view is 10 units tall and 10 × 480 / 800 = 6
        // units wide.
        Engine.SetScreen(480, 800);
        GameObject camera = Make("Main Camera", 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 5;

        // Ball1 is the lowest of the waiting column and drops first.
        var balls = new List<BallBehaviour>();
        for (int i = 1; i <= 5; i++)
        {
            // Ball1 sits at y 3 and Ball5 at y 5, the top edge of the view, each 0.5 above the
            // last.
            GameObject go = Make("Ball" + i, 0, 2.5f + 0.5f * i);
            go.tag = "Ball";
            var ball = go.AddComponent<BallBehaviour>();
            Set(ball, "ballRenderer", go.AddComponent<SpriteRenderer>());
            // Kinematic keeps the ball held in the column; `show` prints it as held and `fall`
            // refuses to move it.
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<AudioSource>();
            go.AddComponent<Animation>().clip = new AnimationClip { name = "Flicker" };
            go.AddComponent<Collider2D>();
            Set(ball, "ballType", BallBehaviour.ColorTypes.Yellow);
            Set(ball, "collisionSoundSqrMagnitude", 4f);
            balls.Add(ball);
        }

        var cups = new List<GameObject>();
        for (int i = 1; i <= 4; i++)
        {
            // Cups sit 1.5 apart at x -2.25, -0.75, 0.75 and 2.25, centred in the 6-unit-wide
            // view, at y -2.
            GameObject go = Make("Cup" + i, 1.5f * i - 3.75f, -2);
            var cup = go.AddComponent<CupBehaviour>();
            Set(cup, "cupRenderer", go.AddComponent<SpriteRenderer>());
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<Animation>().clip = new AnimationClip { name = "CupMove" };
            var trigger = go.AddComponent<EdgeCollider2D>();
            // Off at the start, so a ball entering a cup is reported as passing until the trigger
            // is enabled.
            trigger.enabled = false;
            Set(cup, "cupBallTrigger", trigger);
            // Sounds come from Sound rather than Make, so they are active at once, outside
            // Objects, and untouched by Load.
            Set(cup, "cupChangeColorAudioSource", Sound(go.name + "ColourSound"));
            Set(cup, "cupLostAudioSource", Sound(go.name + "LostSound"));
            cups.Add(go);
        }
        foreach (string zone in new[] { "EmptyCup", "CheckEmpty" })
        {
            GameObject go = Make(zone);
            // Each zone's tag is its name; the Collider2D is what Enter hands to a cup.
            go.tag = zone;
            go.AddComponent<Collider2D>();
        }
        GameObject lidOpen = Make("LidOpen");
        GameObject lidClosed = Make("LidClosed");

        UILabel score = Label("ScoreLabel");
        UILabel highscore = Label("HighscoreLabel");
        // Only the level labels get a UILocalize key; the score labels carry none.
        UILabel level = Label("LevelLabel", "Level");
        level.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "Pulse" };
        UILabel highestLevel = Label("HighestLevelLabel", "HighestLevel");
        var panels = new Dictionary<string, UIPanel>();
        foreach (string panel in new[] { "PanelMenu", "PanelGame", "PanelPause", "PanelGameOver" })
            panels[panel] = Make(panel).AddComponent<UIPanel>();

        // Each System call makes one object named after the type, so systems activate in the order
        // written here.
        System<LanguageChooser>();
        var ballActivator = System<BallActivator>();
        Set(ballActivator, "activeBallLimit", 2);
        Set(ballActivator, "ballActivationInterval", 1f);
        // ToList gives each field its own list, so reordering one does not change the other.
        Set(ballActivator, "allBalls", balls.ToList());
        Set(ballActivator, "initialBallOrder", balls.ToList());
        var cupActivator = System<CupActivator>();
        Set(cupActivator, "cupActivationInterval", 3f);
        Set(cupActivator, "cups", cups);
        var levelManager = System<LevelManager>();
        Set(levelManager, "levelIncreaseInterval", 10f);
        Set(levelManager, "cupStartSpeed", 1f);
        Set(levelManager, "cupsSpeedIncreasePerLevel", 0.1f);
        Set(levelManager, "ballAwardPerLevel", 1);
        Set(levelManager, "levelLabels", new[] { level });
        Set(levelManager, "highestLevelLabels", new[] { highestLevel });
        Set(levelManager, "cupAnimations", cups.Select(cup => cup.animation).ToArray());
        var scoreSystem = System<ScoreSystem>();
        scoreSystem.gameObject.AddComponent<AudioSource>();
        Set(scoreSystem, "scoreLabels", new[] { score });
        Set(scoreSystem, "highscoreLabels", new[] { highscore });
        var lid = System<LidControls>();
        Set(lid, "lidOpenGo", lidOpen);
        Set(lid, "lidClosedGo", lidClosed);
        var input = System<InputProcessor>();
        Set(input, "inputWidthMin", 0.1f);
        Set(input, "inputWidthMax", 0.9f);
        Set(input, "inputHeightMin", 0.1f);
        Set(input, "inputHeightMax", 0.9f);
        // IAPManager reads the saved purchase before AdmobManager decides on a banner.
        System<IAPManager>();
        System<AdmobManager>();
        Make("UI").AddComponent<ButtonMethods>();
        // Made last, after the UI and every other system; each panel fills the field named with a
        // lowered first letter, so PanelMenu fills panelMenu.
        var gameState = System<GameStateManager>();
        foreach (var panel in panels)
            Set(gameState, char.ToLower(panel.Key[0]) + panel.Key.Substring(1), panel.Value);
    }

    // Activates the scene, as loading it does; the pause and game-over panels start hidden.
    internal void Load()
    {
        foreach (GameObject go in Objects)
        {
            // Activated in list order, which is creation order, so the camera comes first and
            // GameStateManager last.
            if (go.name != "PanelPause" && go.name != "PanelGameOver")
                go.SetActive(true);
        }
    }

    internal GameObject Find(string name)
    {
        // The first object with that name, or null when none has it.
        return Objects.FirstOrDefault(go => go.name == name);
    }

    GameObject Make(string name, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // Inactive before any component is added, because AddComponent on an active object would
        // run Awake and OnEnable at once.
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, z);
        Objects.Add(go);
        return go;
    }

    T System<T>() where T : MonoBehaviour, new()
    {
        // The object takes the type's name, such as BallActivator.
        return Make(typeof(T).Name).AddComponent<T>();
    }

    // A sound of its own, named for what it plays; not listed by `show`.
    static AudioSource Sound(string name)
    {
        return new GameObject(name).AddComponent<AudioSource>();
    }

    UILabel Label(string name, string key = null)
    {
        GameObject go = Make(name);
        if (key != null)
            go.AddComponent<UILocalize>().key = key;
        return go.AddComponent<UILabel>();
    }

    // Fills a serialized field, as the loader does before Awake.
    static void Set(object component, string field, object value)
    {
        // GetField finds only non-public instance fields declared on the component's runtime type;
        // a wrong name gives null and the call then throws a NullReferenceException.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }
}
