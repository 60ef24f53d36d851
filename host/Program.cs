/*
 * Runs the game without a screen, driven by console commands. Main launches scene 0 and prints a
 * status line. It then passes each input line to Run and prints the status again, until the host
 * or the game has quit. Run turns a command into held input, a key held for one frame, a contact
 * sent to the ball, or a press of a button that Scene registered under that command, and then
 * steps one frame so the result shows in the status. Status reads the objects that Scene keeps and
 * the saved PlayerPrefs values, so Launch must have built the scene before any other call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GoogleMobileAds;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start program: does the engine's part for the game's scripts. It loads scene 0, steps
/// frames of 1/60 s, and takes one command a line, each the user's touch, key or button press, or a
/// contact that the physics would report, printing a status line after each.
/// </summary>
public static class Host
{
    /// <summary>
    /// Only the help text; Run dispatches by its switch and by the keys of Scene.buttons, not by
    /// this list.
    /// </summary>
    public const string Commands = "play, touch X [Y], release, wait S, key P, pause, hit, pick, finish, continue, nothanks, restart, menu, quit, shop, close, preview N, buy, skin N, toggle Vibro|Destruct|Music, diamondad, nofill, ok, achievements, leaderboard";
    /// <summary>
    /// Set by quit when no quit button is on screen; Launch clears it again.
    /// </summary>
    static bool closed;

    public static void Main(string[] args)
    {
        // The word windows anywhere among the arguments selects the Windows player.
        Launch(args.Contains("windows"));
        Console.WriteLine(Status());
        string line;
        while (!Done && (line = Console.ReadLine()) != null)
        {
            Run(line);
            Console.WriteLine(Status());
        }
    }

    /// <summary>
    /// What the engine does at start: scene 0 loaded and its first frame run. Android unless the
    /// Windows platform is asked for, where the mouse stands for the finger.
    /// </summary>
    public static void Launch(bool windows = false)
    {
        closed = false;
        Application.platform = windows ? RuntimePlatform.WindowsPlayer : RuntimePlatform.Android;
        Scene.Register();
        SceneManager.LoadScene(0);
        Engine.Step();
    }

    /// <summary>
    /// Main stops when either the host closed itself or the game asked the application to quit.
    /// </summary>
    public static bool Done => closed || Application.quitting;

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length == 0 ? "" : words[0];
        // Reads word i as an invariant-culture float and gives the fallback when the word is
        // missing or not a number, so "touch 0.2" gives X 0.2 and Y 0.5.
        float Number(int i, float fallback) => words.Length > i && float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : fallback;
        switch (command)
        {
            case "touch":
                // X and Y are fractions of the screen: "touch 0.25 1" lands at a quarter of the
                // width on the top edge.
                Vector2 at = new Vector2(Number(1, 0.5f) * Screen.width, Number(2, 0.5f) * Screen.height);
                // The input stays held across later commands until release clears both kinds.
                if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    Input.mouseHeld = true;
                    Input.mousePosition = at;
                }
                else
                {
                    Input.heldTouch = at;
                }
                break;
            case "release":
                Input.heldTouch = null;
                Input.mouseHeld = false;
                break;
            case "wait":
                // Starts at 1 because the step after the switch adds the last frame: "wait 2"
                // steps 119 frames here and one more below, 120 frames of 1/60 s. "wait 0" still
                // steps one.
                for (int i = 1; i < Number(1, 1f) * 60f; i++)
                {
                    Engine.Step();
                }
                break;
            case "key":
                // Whatever follows key, the key is P. It is up for exactly this one frame and is
                // cleared before Run returns, which skips the shared step below.
                Input.keyUp = KeyCode.P;
                Engine.Step();
                Input.keyUp = null;
                return;
            case "hit":
                Contact("EndGame");
                break;
            case "pick":
                Contact("CollectableRed", "CollectableBlue");
                break;
            case "finish":
                Contact("Finish");
                break;
            case "preview":
            case "skin":
                // A missing or unreadable number gives -1 and is refused. The cast drops any
                // fraction, so "skin 3.7" names skin 3.
                int skin = (int)Number(1, -1f);
                if (!Scene.shop.activeInHierarchy || skin < 0 || skin > 11)
                {
                    Console.WriteLine("(open the shop and name a skin from 0 to 11)");
                }
                else if (command == "preview" && !Scene.locks[skin].gameObject.activeSelf)
                {
                    Console.WriteLine("(skin " + skin + " is open)");
                }
                else if (command == "preview")
                {
                    Scene.preview.previewSkin(skin);
                    // The price is read back from the preview after previewSkin has set it up; a
                    // hidden buy button is reported as a skin opened by level.
                    Console.WriteLine("skin " + skin + ": " + (Scene.preview.button.activeSelf ? "price " + Scene.preview.priceText.text + (Scene.preview.redDiamonds.activeSelf ? " red" : " blue") : "unlocked by level"));
                }
                else if (Scene.locks[skin].gameObject.activeSelf)
                {
                    Console.WriteLine("(skin " + skin + " is locked)");
                }
                else
                {
                    Scene.colors.ChangeSkin(skin);
                }
                break;
            case "toggle":
                // A bare toggle looks up "toggle " with a trailing space, which has no button, so
                // it only reports that.
                Press("toggle " + (words.Length > 1 ? words[1] : ""));
                break;
            case "nofill":
                // Every later ad load fails; no command here turns filling back on.
                AdNetwork.fills = false;
                break;
            case "ok":
                // Popups counts only active copies, since Engine.Active skips the inactive prefab
                // itself.
                List<SelfDisable> popups = Popups;
                if (popups.Count == 0)
                {
                    Console.WriteLine("(no ok button on this screen)");
                    return;
                }
                popups.ForEach(popup => popup.Suicide());
                break;
            case "quit":
                // Presses the pause menu's quit quietly; only when no such button is on screen
                // does the host close itself. Either way no frame is stepped.
                if (!Press("quit", false))
                {
                    closed = true;
                }
                return;
            default:
                // An empty line gives an empty command, which no button has, so it also prints the
                // help; no frame is stepped.
                if (!Scene.buttons.ContainsKey(command))
                {
                    Console.WriteLine("commands: " + Commands);
                    return;
                }
                Press(command);
                break;
        }
        // One frame after each command lets the click's effects, and the Start of anything it
        // showed, run before the status is printed.
        Engine.Step();
        // Checked only after the frame, so the buy click and the frame that follows it have both
        // run.
        if (command == "buy" && Scene.preview.notEnough.activeSelf)
        {
            Console.WriteLine("not enough diamonds");
        }
    }

    /// <summary>
    /// Presses the command's button that is on screen: down, up, then its click, after the Start of
    /// a button shown in the last frame. The end menu, once shown, covers the continue offer.
    /// </summary>
    static bool Press(string command, bool tell = true)
    {
        // A command without buttons, or with none passing the filter, yields the default tuple,
        // whose button is null. The filter skips buttons whose parent is the continue offer while
        // the end menu is shown.
        var found = Scene.buttons.TryGetValue(command, out var list)
            ? list.FirstOrDefault(b => b.button.activeInHierarchy && !(Scene.endMenu.activeSelf && b.button.transform.parent == Scene.continueOffer.transform))
            : default;
        if (found.button == null)
        {
            if (tell)
            {
                Console.WriteLine("(no " + command + " button on this screen)");
            }
            return false;
        }
        // A button activated in the last frame has not had its Start until the next Step, so Start
        // runs here first. The down and up messages reach the button's own scripts before the
        // click action runs.
        Engine.StartPending();
        found.button.SendMessage("OnMouseDown");
        found.button.SendMessage("OnMouseUp");
        found.click();
        return true;
    }

    /// <summary>
    /// The ball touches the nearest active collider with one of the tags ahead of it.
    /// </summary>
    static void Contact(params string[] tags)
    {
        // Only colliders at or ahead of the ball's z count, and the smallest z wins: with
        // colliders at z 5 and 12 and the ball at 3, the one at 5 is touched.
        float z = Scene.ball.transform.position.z;
        var target = tags.SelectMany(GameObject.FindGameObjectsWithTag)
            .Select(o => o.GetComponent<Collider>())
            .Where(c => c != null && c.enabled && c.transform.position.z >= z)
            .OrderBy(c => c.transform.position.z)
            .FirstOrDefault();
        // FindGameObjectsWithTag sees only active objects, so inactive prefabs and hidden diamonds
        // are never chosen. A hidden ball gets no contact.
        if (target == null || !Scene.ball.activeInHierarchy)
        {
            Console.WriteLine("(nothing of that kind ahead)");
            return;
        }
        Scene.ball.SendMessage("OnTriggerEnter", target);
    }

    /// <summary>
    /// The "thanks" popups up, each a copy of the prefab that the ads manager keeps.
    /// </summary>
    static List<SelfDisable> Popups => Engine.Active().Select(o => o.GetComponent<SelfDisable>()).Where(p => p != null).ToList();

    public static string Status()
    {
        // The order decides. A popup outranks every screen, then come the shop and the start
        // screen. With the shadow hidden the run is in play; otherwise the end menu, then the
        // continue offer, and with neither shown the shadow means paused.
        string screen = Popups.Count > 0 ? "thanks"
            : Scene.shop.activeInHierarchy ? "shop"
            : Scene.startScreen.activeInHierarchy ? "start"
            : !Scene.shadow.activeInHierarchy ? "game"
            : Scene.endMenu.activeSelf ? "end menu"
            : Scene.continueOffer.activeSelf ? "continue offer" : "paused";
        // Before the score script has written its best text, the saved HighScore is shown instead.
        string best = Scene.score.highScoreText.text;
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:0.00} screen={1} level={2} score={3} best={4} speed={5:0.#} x={6:0.00} red={7} blue={8} obstacles={9} trail={10} skin={11}",
            Time.time, screen, PlayerPrefs.GetInt("maxLevel"), Scene.score.getScore(), best == "" ? PlayerPrefs.GetInt("HighScore").ToString() : best,
            Scene.variables.speedOfObstacles, Scene.ball.transform.position.x, PlayerPrefs.GetInt("redDiamonds"), PlayerPrefs.GetInt("blueDiamonds"),
            Engine.Active().Count(o => o.GetComponent<Obstacle>() != null), Scene.trail.positionCount, PlayerPrefs.GetInt("currentSkin"));
    }
}
