// The host's part that Unity plays for the scripts in src/: builds the menu (0) and game (1) scenes
// in code, runs frames of 0.1 s, turns typed commands into key presses, triggers, clicks and button
// presses, and prints what the screen would show. The README lists the commands.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Set only by Load, so a LoadScene request changes it at the end of that frame. Find's error
    /// message names it.
    /// </summary>
    public static int scene;
    /// <summary>
    /// Set by the Application.quitting handler. Run clears it at the start, so a later Run, as each
    /// test makes, does not end at once.
    /// </summary>
    static bool quit;
    /// <summary>
    /// The behaviours that Load built in the current scene. player and inventory are null in the
    /// menu, which is how State picks its short form.
    /// </summary>
    public static UICode ui;
    public static MoveChar player;
    public static InventorySystem inventory;

    /// <summary>
    /// Runs once per process, so the quitting handler is added only once. With 0.1 s frames,
    /// deltaTime is 0.1 times timeScale, so a timeScale of 0 stops game time and pending Invokes.
    /// </summary>
    static Host()
    {
        Application.quitting += () => quit = true;
        Time.unscaledDeltaTime = 0.1f;
    }

    public static void Main()
    {
        Run(Console.In);
    }

    // Starts the program at the menu and plays one command a line until the input ends or the game quits.
    public static void Run(TextReader input)
    {
        quit = false;
        // Held keys last across frames and are cleared only here, so keys left pressed by an
        // earlier run do not move the player. Frame clears down and up itself.
        Input.held.Clear();
        Load(0);
        State();
        string line;
        // quit is tested before each read, so no line after a quitting command is read.
        while (!quit && (line = input.ReadLine()) != null)
        {
            Command(line);
        }
    }

    // Applies one command's event, runs its frames, then prints the state.
    public static void Command(string line)
    {
        // Splits into at most two parts: the command word and everything after it. A blank line
        // gives no words, so the switch sees null and reports an unknown command.
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string name = words.Length > 1 ? words[1] : "";
        // frame n replaces this count. frame 0 or a negative n runs no frames but still prints the
        // state.
        int frames = 1;
        try
        {
            switch (words.FirstOrDefault())
            {
                case "press":
                    var key = Key(name);
                    // The key counts as down only in the first frame that runs, because Frame
                    // clears down after the Updates.
                    Input.held.Add(key);
                    Input.down.Add(key);
                    break;
                case "release":
                    key = Key(name);
                    Input.held.Remove(key);
                    Input.up.Add(key);
                    break;
                case "frame":
                    frames = int.Parse(name);
                    break;
                case "enter":
                case "exit":
                    // Only an active collider can be entered or left, so a point that the scripts
                    // have hidden gives an error.
                    var collider = Find(name, true).GetComponent<Collider2D>();
                    // Sent to the player's object with the collider as the argument, so MoveChar
                    // receives the trigger.
                    Script(() => player.gameObject.SendMessage(words[0] == "enter" ? "OnTriggerEnter2D" : "OnTriggerExit2D", collider));
                    break;
                case "click":
                    // Hidden objects can be clicked too. Among objects with the same name, such as
                    // the batteries, the first one left in the scene is taken.
                    var clicked = Find(name, false);
                    Script(() => clicked.SendMessage("OnMouseDown"));
                    break;
                case "button":
                    // SendMessage does nothing for a name no behaviour has. Checking the name
                    // against UICode's own public instance methods first turns a typo into an
                    // error that runs no frames.
                    if (typeof(UICode).GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) == null)
                    {
                        throw new ArgumentException("no button " + name);
                    }
                    Script(() => ui.gameObject.SendMessage(name));
                    break;
                default:
                    throw new ArgumentException("unknown command: " + line);
            }
        }
        catch (Exception e) when (e is ArgumentException or FormatException)
        {
            // A bad command is abandoned: no frames run and no state is printed. Unknown key names
            // reach here as ArgumentException from Enum.Parse.
            Console.WriteLine("error: " + e.Message);
            return;
        }
        // The frames come after the event, so the first frame's Updates see a pressed key as down.
        for (int i = 0; i < frames; i++)
        {
            Frame();
        }
        State();
    }

    // W, A, S, D, and Up, Down, Left and Right for the arrows.
    static KeyCode Key(string name)
    {
        // A single letter is the key's own name, as in D. Longer names get Arrow appended, so
        // Right becomes RightArrow, and anything else makes Enum.Parse throw.
        return Enum.Parse<KeyCode>(name.Length > 1 ? name + "Arrow" : name);
    }

    static GameObject Find(string name, bool active)
    {
        // With active set, hidden objects are skipped; otherwise any object of that name matches.
        // No match throws ArgumentException, which Command reports.
        return SceneManager.objects.FirstOrDefault(o => o.name == name && (o.activeSelf || !active))
            ?? throw new ArgumentException($"scene {scene} has no {(active ? "active " : "")}object named {name}");
    }

    // An exception that a script throws is printed, as Unity's console would, and the game goes on.
    static void Script(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Console.WriteLine($"{e.GetType().Name}: {e.Message}");
        }
    }

    static void Frame()
    {
        // Time moves before the Updates, and stands still while timeScale is 0.
        Time.time += Time.deltaTime;
        // A copy of the list is walked so Updates can add or destroy objects. The Contains check
        // skips anything destroyed earlier in this frame.
        foreach (var o in SceneManager.objects.ToList())
        {
            if (o.activeSelf && SceneManager.objects.Contains(o))
            {
                Script(() => o.SendMessage("Update"));
            }
        }
        // Invokes run after every Update of the frame, measured against the advanced time.
        Script(MonoBehaviour.RunInvokes);
        Input.down.Clear();
        Input.up.Clear();
        // A LoadScene requested in this frame is carried out only here, so the rest of the frame
        // still runs in the old scene.
        if (SceneManager.requested is int index)
        {
            Load(index);
        }
    }

    // Makes the scene's objects afresh and calls Start on each behaviour.
    static void Load(int index)
    {
        // The request is cleared first so the next frame does not load the scene again.
        SceneManager.requested = null;
        SceneManager.objects.Clear();
        scene = index;
        player = null;
        inventory = null;
        if (index == 0)
        {
            ui = Add<UICode>("Menu");
            ui.creditsPnl = Make("creditsPnl", false);
        }
        else
        {
            BuildGame();
        }
        // Start is sent only after every object is made and wired, so each Start can use the
        // fields set above. Objects made inside a Start are not in the copy and get no Start.
        foreach (var o in SceneManager.objects.ToList())
        {
            Script(() => o.SendMessage("Start"));
        }
    }

    static void BuildGame()
    {
        player = Add<MoveChar>("Player");
        player.animator = player.gameObject.AddComponent<Animator>();
        player.rb = player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<AudioSource>();
        player.sparkEffect = Make("sparkEffect", false);

        inventory = Add<InventorySystem>("Inventory");
        inventory.item1Txt = Add<Text>("item1Txt");
        inventory.item2Txt = Add<Text>("item2Txt");
        inventory.item3Txt = Add<Text>("item3Txt");
        inventory.item4Txt = Add<Text>("item4Txt");
        inventory.item5Txt = Add<Text>("item5Txt");
        inventory.item6Txt = Add<Text>("item6Txt");

        ui = Add<UICode>("UI");
        ui.GameStart = true;
        ui.moveCharScript = player;
        // The point panels are left shown in the scene: MoveChar's Start hides them.
        player.powerSupplyPnl = ui.powerSupplyPnl = Make("powerSupplyPnl", true);
        player.powerSwitchPnl = ui.powerSwitchPnl = Make("powerSwitchPnl", true);
        player.waterSupplyPnl = ui.waterSupplyPnl = Make("waterSupplyPnl", true);
        player.brokenPipePnl = ui.brokenPipePnl = Make("brokenPipePnl", true);
        // Each point panel is one object held by both MoveChar and UICode. Their field names
        // differ for the second and third pipes.
        player.brokenPipe2Pnl = ui.brokenPipePnl2 = Make("brokenPipePnl2", true);
        player.brokenPipe3Pnl = ui.brokenPipePnl3 = Make("brokenPipePnl3", true);
        ui.successPnl = Make("successPnl", false);
        ui.tryAgainPnl = Make("tryAgainPnl", false);
        ui.pausePnl = Make("pausePnl", false);
        ui.waterSpawn = Make("waterSpawn", false);
        ui.nature = Make("nature", false);
        ui.Wall = Make("Wall", true);
        ui.oldTree = Make("oldTree", true);
        ui.tilemapColor = Add<Renderer>("tilemapColor").gameObject;
        ui.Smoke1 = Effect("Smoke1");
        ui.Smoke2 = Effect("Smoke2");
        ui.WaterFlow1 = Effect("WaterFlow1");

        // The trigger names are the ones that MoveChar matches.
        ui.enterPowerSupply = Add<Collider2D>("EnterPowerSupply").gameObject;
        ui.enterPowerSwitch = Add<Collider2D>("EnterPowerSwitch").gameObject;
        ui.enterWaterSupply = Add<Collider2D>("EnterWaterSupply").gameObject;
        ui.brokenPipe = Add<Collider2D>("BrokenPipe").gameObject;
        ui.brokenPipe2 = Add<Collider2D>("BrokenPipe2").gameObject;
        ui.brokenPipe3 = Add<Collider2D>("BrokenPipe3").gameObject;

        // 5 batteries are needed for full power.
        for (int i = 0; i < 5; i++)
        {
            // All five share one name, so click Battery always takes the first one left.
            Add<BatteryCollect>("Battery");
        }
    }

    static GameObject Make(string name, bool active)
    {
        var o = new GameObject(name);
        o.SetActive(active);
        return o;
    }

    static T Add<T>(string name) where T : Component, new()
    {
        return Make(name, true).AddComponent<T>();
    }

    // Plays on awake, as Unity's particle systems do; UICode's Start stops them.
    static ParticleSystem Effect(string name)
    {
        var effect = Add<ParticleSystem>(name);
        effect.Play();
        return effect;
    }

    static void State()
    {
        // Any object whose name contains Pnl is listed, but Names keeps only the shown ones.
        string panels = "panels: " + Names(SceneManager.objects.Where(o => o.name.Contains("Pnl")));
        string line = $"scene {scene} | stage {UICode.currentStage} | timeScale {Time.timeScale}";
        if (player == null)
        {
            Console.WriteLine(line + "\n" + panels);
            return;
        }
        var labels = new[] { inventory.item1Txt, inventory.item2Txt, inventory.item3Txt, inventory.item4Txt, inventory.item5Txt, inventory.item6Txt };
        // A label that no script has written prints as a dash.
        Console.WriteLine($"{line} | items {string.Join(" ", labels.Select(t => t.text ?? "-"))}"
            + $" | status {UICode.btn1Status} {UICode.btn2Status} {UICode.btn3Status} {UICode.btn4Status} {UICode.btn5Status} {UICode.btn6Status}");
        var p = player.transform.position;
        Console.WriteLine($"{panels} | player ({p.x:0.##}, {p.y:0.##}) facing {player.transform.localScale.x}"
            + $" | animator: {string.Join(" ", player.animator.bools.Where(b => b.Value).Select(b => b.Key))}"
            + $" | footsteps {OnOff(player.GetComponent<AudioSource>().isPlaying)} | spark {OnOff(player.sparkEffect.activeSelf)}");
        // If no colour has been set, the tilemap prints as unchanged.
        var colors = ui.tilemapColor.GetComponent<Renderer>().material.colors.Values;
        Console.WriteLine($"playing: {Names(new[] { ui.Smoke1, ui.Smoke2, ui.WaterFlow1 }.Where(e => e.isPlaying).Select(e => e.gameObject))}"
            + $" | shown: {Names(new[] { ui.waterSpawn, ui.nature, ui.Wall, ui.oldTree })} | tilemap {(colors.Count == 0 ? "unchanged" : string.Join(" ", colors))}");
    }

    static string Names(IEnumerable<GameObject> objects)
    {
        return string.Join(" ", objects.Where(o => o.activeSelf).Select(o => o.name));
    }

    static string OnOff(bool on)
    {
        return on ? "on" : "off";
    }
}
