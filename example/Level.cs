using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for the one level: builds it from the game's classes as its scene would
/// hold them, fills their serialized fields as loading the scene would, and runs it frame by frame.
/// </summary>
public class Level
{
    public const float FrameLength = 0.05f;

    public LevelLoop Loop;
    public PlayerController Player;
    public WrapUI Overlay;
    public WrappingQTE Qte;
    public readonly List<ArtefactBase> Artefacts = new();
    /// <summary>The colliders the avatar can walk to, by name.</summary>
    public readonly Dictionary<string, Collider> Places = new();
    private Collider avatar;
    private Collider at;

    /// <summary>
    /// Replaces whatever level was loaded with a new one, and runs its first frame.
    /// </summary>
    public static Level Build()
    {
        Engine.Clear();
        var level = new Level();

        var canvas = new GameObject("Canvas");
        var timer = Text("timer", canvas);
        timer.gameObject.SetActive(false);
        var gameOver = Child("GameOver", canvas, false);
        Add<UIController>(canvas, ("countdownText", Text("countdown", canvas, "3")), ("clock", timer.gameObject),
            ("gameOverScreen", gameOver), ("intactText", Text("intact", gameOver)), ("partlyDestroyedText", Text("partly destroyed", gameOver)),
            ("destroyedText", Text("destroyed", gameOver)), ("scoreText", Text("final score", gameOver)));

        var camera = new GameObject("Camera");
        Add<Camera>(camera);
        var follower = Add<CameraFollower>(camera, ("offset", new Vector3(0, 8, -6)));

        var avatar = new GameObject("avatar") { layer = (int) Layers.Avatar };
        level.avatar = Add<Collider>(avatar);
        level.Player = Add<PlayerController>(avatar, ("BubbleWrapSpeed", 2f), ("CurrenBubbleWrap", 10), ("MaxBubbleWrap", 20));

        var wrapCounter = Child("WrapCounter", canvas);
        Add<BubbleWrapUI>(wrapCounter, ("textMeshPro", Text("wrap", wrapCounter, level.Player.CurrenBubbleWrap.ToString())), ("slider", Add<Image>(wrapCounter)));

        var overlay = Child("WrapOverlay", canvas);
        var qte = Child("QTE", overlay);
        Add<Slider>(qte);
        level.Overlay = Add<WrapUI>(overlay, ("WrapProgressImage", Add<Image>(Child("progress", overlay))));
        level.Qte = Add<WrappingQTE>(qte, ("parent", level.Overlay), ("MinHitValue", 0.4f), ("MaxHitValue", 0.6f), ("Speed", 0.5f),
            ("ActiveZone", Child("zone", qte)), ("Handle", Child("handle", qte)));

        var sound = new GameObject("Sound");
        Add<SoundManager>(sound, ("audioSource", Add<AudioSource>(sound)), ("tremor", Clip("tremor")),
            ("crashes", new[] { Clip("crash"), Clip("shatter") }), ("nonBreakCrashes", new[] { Clip("thud") }));

        Add<ArtefactSettingsSmall>(new GameObject("SmallSettings"), ("Score", 100), ("TotalBubbleWrapNeeded", 3), ("QuicktimeEventReduceAmount", 1));
        Add<ArtefactSettingsMedium>(new GameObject("MediumSettings"), ("Score", 300), ("TotalBubbleWrapNeeded", 5), ("QuicktimeEventReduceAmount", 2));
        Add<ArtefactSettingsLarge>(new GameObject("LargeSettings"), ("Score", 600), ("TotalBubbleWrapNeeded", 9), ("QuicktimeEventReduceAmount", 3));
        level.Artefact<ArtefactSmall>("vase", -4);
        level.Artefact<ArtefactMedium>("bust", 0);
        level.Artefact<ArtefactLarge>("statue", 4);

        var station = new GameObject("station");
        level.Places["station"] = Add<Collider>(station);
        Add<WrapRefiller>(station, ("amountToRefill", 5), ("outline", Add<Outline>(station)));

        var exit = new GameObject("exit");
        exit.transform.position = new Vector3(0, 0, -8);
        level.Places["exit"] = Add<Collider>(exit);
        Add<Exit>(exit, ("center", exit.transform));

        var scorePanel = Child("ScorePanel", canvas);
        level.Loop = Add<LevelLoop>(new GameObject("LevelLoop"), ("LevelTimer", 60), ("timer", timer), ("follower", follower),
            ("scoreText", Text("score", scorePanel)), ("endTremor", Tremor(1)),
            ("tremors", new List<Tremor> { Tremor(0.15f), Tremor(0.35f), Tremor(0.55f), Tremor(0.75f) }));
        // The level designer's click on the inspector's "Assign Artifacts" button.
        level.Loop.gameObject.SendMessage("AssignArtifacts");

        Engine.Frame(FrameLength);
        return level;
    }

    private void Artefact<T>(string name, float x) where T : ArtefactBase, new()
    {
        var root = new GameObject(name);
        root.transform.position = new Vector3(x, 0, 4);
        var baseModel = Child("base", root);
        var gibs = Child("gibs", baseModel, false);
        Add<Rigidbody>(Child("piece", gibs));
        var body = Child("body", root);
        Add<Rigidbody>(body, ("isKinematic", true));
        Places[name] = Add<Collider>(body);
        var counter = Child("counter", root, false);
        Artefacts.Add(Add<T>(root, ("BaseModel", baseModel), ("WrappedModel", Child("wrapped", root)), ("outline", Add<Outline>(root)),
            ("swivelPoint", Child("swivel", root).transform), ("rotationSpeed", 40f), ("maxAngle", 8f), ("gibs", gibs),
            ("bubbleWrapNeededShowcase", counter), ("bubbleWrapNeededShowcaseText", Add<TextMeshPro>(counter))));
    }

    /// <summary>
    /// Runs frames of FrameLength for that much game time.
    /// </summary>
    public void Wait(float seconds)
    {
        for (float time = FrameLength / 2; time < seconds; time += FrameLength) Engine.Frame(FrameLength);
    }

    /// <summary>
    /// Walks the avatar to the named place: the trigger contacts that physics would send, to both
    /// colliders' objects. False for an unknown place.
    /// </summary>
    public bool Go(string place)
    {
        if (!Places.TryGetValue(place, out var collider)) return false;
        if (at != null) Touch("OnTriggerExit", at);
        at = collider;
        avatar.transform.position = collider.transform.position;
        Touch("OnTriggerEnter", collider);
        return true;
    }

    private void Touch(string message, Collider place)
    {
        avatar.gameObject.SendMessage(message, place);
        place.gameObject.SendMessage(message, avatar);
    }

    /// <summary>
    /// What the screen shows: the active texts, the wrap overlay and its QTE bar while open, and how
    /// each artefact looks.
    /// </summary>
    public string Screen()
    {
        var lines = new List<string> { string.Join(" | ", UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.text != "").Select(t => $"{t.name}: {t.text}")) };
        if (Overlay.gameObject.activeSelf)
            lines.Add($"wrapping {Overlay.WrapProgressImage.fillAmount:P0} | " + (Qte.Handle.activeSelf ? $"QTE bar at {Qte.Slider.value:0.00}, hit zone {Qte.MinHitValue:0.00} to {Qte.MaxHitValue:0.00}" : "QTE bar hidden"));
        foreach (var artefact in Artefacts)
        {
            var looks = new[] { artefact.WrappedModel.activeSelf ? "wrapped" : null, artefact.IsShaking ? "shaking" : null,
                artefact.GetComponentInChildren<Rigidbody>().isKinematic ? null : "fallen", artefact.BaseModel.activeSelf ? null : "in pieces" };
            lines.Add($"{artefact.name}: {string.Join(", ", looks.Where(l => l != null).DefaultIfEmpty("standing"))}");
        }
        return string.Join(Environment.NewLine, lines);
    }

    private static Tremor Tremor(float moment) => new() { Artefacts = new(), ActivationMoment = moment, TremorStrenght = 0.2f, Duration = 3 };

    private static AudioClip Clip(string name) => new() { name = name };

    private static GameObject Child(string name, GameObject parent, bool active = true)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.SetActive(active);
        return child;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent, string text = "") => Add<TextMeshProUGUI>(Child(name, parent), ("text", text));

    /// <summary>
    /// Adds a component and fills its fields by name, private ones too, as loading a scene does.
    /// </summary>
    private static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new()
    {
        var component = gameObject.AddComponent<T>();
        foreach (var (field, value) in fields) Field(typeof(T), field).SetValue(component, value);
        return component;
    }

    private static FieldInfo Field(Type type, string name) =>
        type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);
}
