/*
 * Stands in for the engine around the game's scripts. Load clears the shared object list, builds
 * scene 0 (the menu), scene 1 (the game) or, for any other index, a lone Click object, and then
 * sends Start to each object it built. Frame sends Update to active objects, with any key held for
 * that one frame, and fires each registered animation event whose Animator bool has turned true.
 * Once the frame is over, it loads the scene that LoadScene requested. Settle repeats Frame until
 * Awaiting says the player must act, so callers alternate Settle with one player action. The
 * achievements object is made once per Host and handed to every scene, so unlocks outlive a scene
 * load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The deck file: the cards by Library index, the starting pile and the starting ratings.</summary>
public class Deck
{
    /// <summary>
    /// Card index to card; BuildGame gives each Library slot missing here a blank Choice.
    /// </summary>
    public Dictionary<int, Choice> Library;
    public List<int> currDeck;
    public int militaryPower, publicOpinion, economicPower, internationalOpinion;
}

/// <summary>
/// Plays the engine's part: builds the three scenes, calls Start and Update, fires the animation
/// events that the animator controllers would, and loads the scene that LoadScene asked for.
/// </summary>
public class Host
{
    public readonly achievments gallery = ScriptableObject.CreateInstance<achievments>();
    public readonly string deckPath;
    /// <summary>
    /// Log of scene loads and achievements; tests swap in a StringWriter to read it back.
    /// </summary>
    public TextWriter Out = Console.Out;
    public int scene;
    public OnClickMenu menu;
    public ChoicesManager manager;
    public onClick buttons;
    /// <summary>
    /// Each event fires once when its Animator bool turns true; fired holds those already fired
    /// until their bool goes false again.
    /// </summary>
    readonly List<(Animator animator, string name, Action fire)> events = new List<(Animator, string, Action)>();
    readonly HashSet<(Animator, string)> fired = new HashSet<(Animator, string)>();

    public Host(string deckPath = null)
    {
        this.deckPath = deckPath ?? Path.Combine(AppContext.BaseDirectory, "deck.json");
        // Nine flags, all false, one for each of the nine achievement objects and icons that
        // BuildGame makes.
        gallery.achievements = new List<bool>(new bool[9]);
        // Each frame counts as 1/60 s for any script that reads Time.deltaTime.
        Time.deltaTime = 1f / 60;
    }

    public void Load(int index)
    {
        // Events and fired point at the old scene's Animators, so they are dropped together with
        // its objects.
        GameObject.loaded.Clear();
        events.Clear();
        fired.Clear();
        (scene, menu, manager, buttons) = (index, null, null, null);
        Out.WriteLine($"[scene {index}]");
        if (index == 0) BuildMenu();
        else if (index == 1) BuildGame();
        else new GameObject("Click").AddComponent<Click>();
        // A snapshot, since Start may create objects; any made during Start get no Start call of
        // their own.
        foreach (var o in GameObject.loaded.ToArray()) o.SendMessage("Start");
        // The menu's fade-in has no animation here, so its end event is sent at once.
        menu?.fade.SendMessage("FadeInFinish");
        if (manager != null)
            Out.WriteLine("achievements: " + string.Join(", ", manager.achievementLib.Where(a => a.activeSelf).Select(a => a.name)));
    }

    public void Frame(KeyCode? key = null)
    {
        Input.pressed = key;
        // Only active objects get Update; the key is cleared afterwards, so GetKeyDown sees it in
        // this frame only.
        foreach (var o in GameObject.loaded.ToArray()) if (o.activeSelf) o.SendMessage("Update");
        Input.pressed = null;
        foreach (var e in events.ToArray())
        {
            // While the card is moving in or out, no event fires or re-arms; they are checked
            // again on a later frame.
            if (manager != null && (manager.MessageAppear || manager.MessageDisappear)) break;
            // A false bool re-arms its event, and a true one fires only on the frame Add first
            // succeeds: Move true on frames 5 to 9 fires once, at 5.
            if (!e.animator.GetBool(e.name)) fired.Remove((e.animator, e.name));
            else if (fired.Add((e.animator, e.name))) e.fire();
        }
        // The switch waits until the old scene's Updates and events for this frame have all run.
        if (SceneManager.requested is int next)
        {
            SceneManager.requested = null;
            Load(next);
        }
    }

    /// <summary>Whether the player is to answer: the menu before Play, a paused game, or a card at rest.</summary>
    public bool Awaiting() =>
        SceneManager.requested == null &&
        (scene == 0 ? !menu.fade.GetComponent<Animator>().GetBool("Fade")
        : scene == 1 && (manager.Pause.activeSelf || !manager.MessageAppear && manager.Message.transform.localPosition.y <= 310
            && manager.Message.transform.GetChild(1).GetComponent<Button>().interactable));

    /// <summary>The text that the Message's child shows: 0 the card, 1 and 2 the answers.</summary>
    public string Shown(int child) => manager.Message.transform.GetChild(child).GetComponentInChildren<TextMeshProUGUI>().text;

    /// <summary>Runs frames until the player is to answer or the program is told to quit.</summary>
    public void Settle()
    {
        // Awaiting is false in any scene but 0 and 1, so there frames run until a requested scene
        // loads or the cap is hit.
        for (int i = 0; i < 100000 && !Application.quitCalled && !Awaiting(); i++) Frame();
    }

    /// <summary>
    /// The object needs its Animator before this call, since the event keeps that Animator.
    /// </summary>
    void On(GameObject o, string boolName, Action fire) => events.Add((o.GetComponent<Animator>(), boolName, fire));

    static void Send(GameObject o, params string[] methods)
    {
        foreach (var m in methods) o.SendMessage(m);
    }

    static GameObject Make(string name, GameObject parent = null, params Type[] components)
    {
        var o = new GameObject(name);
        if (parent != null) o.transform.SetParent(parent.transform);
        // AddComponent is generic only, so each Type is added by reflection; order counts, because
        // GetComponent returns the first match.
        foreach (var t in components) typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(o, null);
        return o;
    }

    static T Named<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    void BuildMenu()
    {
        var panda = Make("Panda", null, typeof(Animator));
        var fade = Make("Fade", null, typeof(Animator), typeof(FadeOutMenu));
        fade.GetComponent<FadeOutMenu>().panda = panda;
        menu = Make("Menu", null, typeof(OnClickMenu)).GetComponent<OnClickMenu>();
        (menu.fade, menu.gallery) = (fade, gallery);
        On(fade, "Fade", () => fade.SendMessage("Fade", 1));
    }

    void BuildGame()
    {
        // IncludeFields is needed because Deck holds public fields, which System.Text.Json skips
        // by default.
        var deck = JsonSerializer.Deserialize<Deck>(File.ReadAllText(deckPath), new JsonSerializerOptions { IncludeFields = true });
        Make("Main Camera", null, typeof(Camera), typeof(AudioSource));
        var m = manager = Make("ChoicesManager", null, typeof(AudioSource), typeof(ChoicesManager)).GetComponent<ChoicesManager>();
        for (int i = 0; i < m.Library.Length; i++) m.Library[i] = deck.Library.GetValueOrDefault(i) ?? new Choice();
        m.currDeck = deck.currDeck;
        (m.militaryPower, m.publicOpinion, m.economicPower, m.internationalOpinion) =
            (deck.militaryPower, deck.publicOpinion, deck.economicPower, deck.internationalOpinion);

        m.Message = Make("Message");
        // The card starts at y 470; Awaiting counts it at rest only at 310 or lower.
        m.Message.transform.localPosition = new Vector3(0, 470, 0);
        Make("Text", m.Message, typeof(TextMeshProUGUI));
        // Children are made in the order Text, Answer1, Answer2, which gives Shown its indices 0,
        // 1 and 2; each answer's text sits on a Label under its Button.
        for (int i = 1; i <= 2; i++) Make("Label", Make("Answer" + i, m.Message, typeof(Button)), typeof(TextMeshProUGUI));

        var names = new[] { "Military", "PublicOpinion", "Economy", "InternationalOpinion" };
        var ratings = new[] { m.militaryPower, m.publicOpinion, m.economicPower, m.internationalOpinion };
        var sliders = names.Select(n => Make(n, null, typeof(Slider))).ToArray();
        for (int i = 0; i < 4; i++) sliders[i].GetComponent<Slider>().value = ratings[i];
        var fills = names.Select(n => Make(n + "Fill", null, typeof(Image))).ToArray();
        (m.Mil, m.Ppl, m.Eco, m.Inter) = (sliders[0], sliders[1], sliders[2], sliders[3]);
        (m.MilFil, m.PplFil, m.EcoFil, m.InterFil) = (fills[0], fills[1], fills[2], fills[3]);
        (m.yellow1, m.yellow2, m.yellow3, m.yellow4) =
            (new Color(1, 1, 0.6f), new Color(1, 1, 0.4f), new Color(1, 0.9f, 0.2f), new Color(1, 0.8f, 0));
        m.speed = 400;

        m.panda = Make("Panda", null, typeof(Animator), typeof(PandaStart));
        On(m.panda, "go", () => m.panda.SendMessage("Strt"));
        for (int i = 0; i < 5; i++)
        {
            // c is declared inside the loop, so each pair of handlers below acts on its own
            // character.
            var c = m.animatables[i] = Make("Character" + (i + 1), null, typeof(Animator), typeof(PandaStart));
            On(c, "Move", () => c.SendMessage("Strt"));
            // Clearing Move's fired mark lets a Move set again, without first going false, still
            // fire for the next card.
            On(c, "Return", () => { fired.Remove((c.GetComponent<Animator>(), "Move")); c.SendMessage("deSelect"); });
        }

        m.mob = Make("Mob", null, typeof(Animator), typeof(AudioSource), typeof(SceneSwitch));
        var sw = m.mob.GetComponent<SceneSwitch>();
        (sw.outside, sw.inside, sw.knock) = (Named<AudioClip>("outside"), Named<AudioClip>("inside"), Named<AudioClip>("knock"));
        sw.fade = Make("MobFade", null, typeof(Animator));
        // Two chained events: go on the mob sends three messages to it, and FadeOut on MobFade
        // sends two more back to the mob.
        On(m.mob, "go", () => Send(m.mob, "playAudioKnock", "playAudioIn", "FadeOut"));
        On(sw.fade, "FadeOut", () => Send(m.mob, "stopAudio", "swap"));

        m.chair = Make("Chair", null, typeof(Image));
        (m.prezChair, m.dictChair) = (Named<Sprite>("prezChair"), Named<Sprite>("dictChair"));
        m.achievPop = Make("AchievementPopup", null, typeof(Animator));
        var popImage = Make("Icon", m.achievPop, typeof(Image)).GetComponent<Image>();
        // The popup prints its icon's name and then clears Show, so the next unlock can fire it
        // again.
        On(m.achievPop, "Show", () =>
        {
            Out.WriteLine("achievement unlocked: " + popImage.sprite.name);
            m.achievPop.GetComponent<Animator>().SetBool("Show", false);
        });
        // Named Achievement 1 to 9, one per gallery flag; Load prints the names of the active
        // ones.
        m.achievementLib = Enumerable.Range(1, 9).Select(i => Make("Achievement " + i)).ToArray();
        m.icons = Enumerable.Range(1, 9).Select(i => Named<Sprite>("Achievement " + i)).ToList();
        m.gallery = gallery;
        m.suta = new List<int> { 0, 0, 0, 0 };
        m.audioClips = new List<AudioClip> { Named<AudioClip>("click") };
        m.Pause = Make("Pause");
        m.Pause.SetActive(false);
        buttons = Make("Buttons", null, typeof(onClick)).GetComponent<onClick>();
        buttons.PauseMenu = m.Pause;
    }
}
