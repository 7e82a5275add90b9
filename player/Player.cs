// The player: it does the host's part for the game. It lays out the two scenes as the editor
// would, turns typed lines into clicks, runs the frames and prints what the screen shows.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    // The scene's manager, whose public methods the scene's buttons call.
    public static MonoBehaviour manager;

    public static void Main()
    {
        Console.Write(Start());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Step(line));
        }
    }

    // Starts the game in scene 0, with no language chosen.
    public static string Start()
    {
        // Engine.LoadScene has to be hooked before the level is requested, because LoadLevel only
        // records the index. Application.LoadPending then clears every object and calls LayOut at
        // the end of Run's first frame. On a repeated Start, that first frame still updates the
        // previous scene's behaviours before they are cleared.
        Engine.LoadScene = LayOut;
        // Clearing the static language lets a later Start behave like a fresh launch, even after
        // an earlier run chose one.
        GameController.languaje = null;
        Application.LoadLevel(0);
        return Run(null, null);
    }

    // "click" is a click on no button; "Method [argument]" is a click on the button that calls it.
    public static string Step(string line)
    {
        // Only Fire1 is released, with no OnClick, so only code that polls
        // Input.GetButtonUp("Fire1") reacts.
        if (line == "click")
            return Run("Fire1", null);
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Only public instance methods declared on the manager's own type are found, so inherited
        // members such as GetComponent can't be typed as commands.
        MethodInfo method = words.Length == 0 ? null : manager.GetType().GetMethod(words[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
        // The number of words after the method name must equal its parameter count: "TalkTo GATO"
        // matches a one-parameter method, and "TalkTo" alone is reported as unknown.
        if (method == null || method.GetParameters().Length != words.Length - 1)
            return "unknown: " + line + "\n";
        // Each word is converted to its parameter's type, so "PlaySong 2" passes the int 2 and
        // "SelectLang -es" passes the string "-es".
        object[] arguments = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType)).ToArray();
        // The Fire1 release and the button's method fall in the same frame, and Engine.Frame
        // invokes the method before any Update runs.
        return Run("Fire1", () => method.Invoke(manager, arguments));
    }

    // The frame with the click, then enough frames for an ending to be typed in full.
    private static string Run(string released, Action onClick)
    {
        Engine.Frame(released, onClick);
        // At 60 frames a second, 1000 frames move Engine.time on by about 16.7 seconds, so fades
        // reach their targets before the screen is read.
        for (int i = 0; i < 1000; i++)
            Engine.Frame(null, null);
        StringBuilder screen = new StringBuilder();
        Show(screen, null, "");
        return screen.ToString();
    }

    private static void Show(StringBuilder screen, Transform parent, string indent)
    {
        // Only activeSelf is checked, but the recursion descends only into objects it printed, so
        // a hidden object hides its whole subtree. Siblings print in creation order, each level
        // indented two more spaces.
        foreach (GameObject shown in Engine.Objects.Where(o => o.transform.parent == parent && o.activeSelf))
        {
            screen.Append(indent + shown.name);
            Text text = shown.GetComponent<Text>();
            // Text that is empty or only whitespace adds nothing, so a cleared dialogue line
            // prints only the object's name.
            if (text != null && text.text.Trim() != "")
                screen.Append(" \"" + text.text.Trim() + "\"");
            Image image = shown.GetComponent<Image>();
            if (image != null && image.sprite != null)
                screen.Append(" [" + image.sprite.name + "]");
            // Alpha is printed only when it isn't exactly 1, so a finished fade to 0 shows as
            // "alpha 0" and an untouched image shows nothing.
            if (image != null && image.alpha != 1)
                screen.Append(" alpha " + image.alpha);
            foreach (AudioSource source in shown.GetComponents<AudioSource>().Where(s => s.isPlaying))
                screen.Append(" playing " + source.clip.name);
            screen.AppendLine();
            Show(screen, shown.transform, indent + "  ");
        }
    }

    private static void LayOut(int level)
    {
        // LayOut runs after Engine.objects has been cleared. Level 0 builds the menu, and any
        // other index builds the campfire scene.
        GameObject host = new GameObject(level == 0 ? "MenuManager" : "UIManager");
        if (level == 0)
        {
            MenuManager menu = host.AddComponent<MenuManager>();
            Assign(menu);
            // The play button goes under mainCanvas, and that canvas starts hidden, so the first
            // screen lacks both.
            menu.playBtn.transform.SetParent(menu.mainCanvas.transform);
            menu.mainCanvas.SetActive(false);
            manager = menu;
            return;
        }
        UIManager ui = host.AddComponent<UIManager>();
        AudioSource music = host.AddComponent<AudioSource>();
        // A second AudioSource without a clip follows the music source, and Show lists playing
        // sources in the order they were added.
        host.AddComponent<AudioSource>();
        // The host's behaviours are added before Assign creates their field objects, so on each
        // frame they start and update before any behaviour on those objects.
        Assign(host.AddComponent<GameController>());
        Assign(ui);
        music.clip = ui.mainClip;
        music.Play();
        // otherCharacter gets an Image with no sprite, so no bracketed name prints for it until a
        // sprite is set.
        ui.otherCharacter.AddComponent<Image>();
        // Parenting these under groupOfPeople and UIDialog means hiding either parent drops its
        // children from the printed screen.
        foreach (Button button in new[] { ui.gatoBtn, ui.zorroBtn, ui.chanchoBtn, ui.conejoBtn, ui.ciervoBtn, ui.cabraBtn })
            button.transform.SetParent(ui.groupOfPeople.transform);
        foreach (Text text in new[] { ui.dialogText, ui.pjhablandoText, ui.song1, ui.song2, ui.song3 })
            text.transform.SetParent(ui.UIDialog.transform);
        foreach (string key in new[] { "CAMPFIRE", "LUTE" })
            new GameObject(key).transform.SetParent(ui.enviromentObjects.transform);
        foreach (Component hidden in new Component[] { ui.UIDialog.transform, ui.otherCharacter.transform, ui.playTime, ui.fadeINChar, ui.fadeOUTchar, ui.endingText })
            hidden.gameObject.SetActive(false);
        // Setting alpha fixes both ends of the fade at 0, so a later CrossFadeAlpha on fadeINChar
        // starts from invisible.
        ui.fadeINChar.alpha = 0;
        // The manager is replaced on every load, so Step looks up methods on the current scene's
        // behaviour.
        manager = ui;
    }

    // As the Inspector would: each public field gets an object, or a blank placeholder, of its name.
    private static void Assign(MonoBehaviour behaviour)
    {
        // Fields inherited from base types and fields of other types stay unset. Each new object
        // is a root until LayOut parents it.
        foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(Sprite))
                field.SetValue(behaviour, new Sprite { name = field.Name });
            else if (field.FieldType == typeof(AudioClip))
                field.SetValue(behaviour, new AudioClip { name = field.Name });
            else if (field.FieldType == typeof(GameObject))
                field.SetValue(behaviour, new GameObject(field.Name));
            else if (field.FieldType == typeof(Text))
                field.SetValue(behaviour, new GameObject(field.Name).AddComponent<Text>());
            else if (field.FieldType == typeof(Image))
                field.SetValue(behaviour, Art(new GameObject(field.Name), field.Name));
            else if (field.FieldType == typeof(Button))
            {
                GameObject button = new GameObject(field.Name);
                // The sprite drops "Btn" from the field name, so gatoBtn shows as [gato], while
                // Image fields keep the full name, as in [fadeOUTchar].
                Art(button, field.Name.Replace("Btn", ""));
                field.SetValue(behaviour, button.AddComponent<Button>());
            }
        }
    }

    private static Image Art(GameObject shown, string sprite)
    {
        Image image = shown.AddComponent<Image>();
        image.sprite = new Sprite { name = sprite };
        return image;
    }
}
