/*
 * Drives a built scene from text commands. The constructor builds the game or test scene through
 * Scenes, runs one frame, and keeps the returned script, whose public methods stand for the UI
 * buttons. Execute splits each line on spaces and acts on the first word: taps and waits advance
 * the engine by frames, clicks invoke a handler by reflection, and answers, dismissals and push
 * messages go to the popup and messaging stubs. Show walks every object found through its
 * Transform and prints tiles, falling objects and the remaining UI parts, using Describe to turn
 * one object's components into text.
 */
using Firebase.Messaging;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part of running the game: builds a scene, runs its frames and carries out the
/// user's commands, one a line.
/// </summary>
public class Player
{
    /// <summary>
    /// Set once in the constructor; Click looks up the handler methods among this script's public
    /// instance methods.
    /// </summary>
    private MonoBehaviour Handlers;

    /// <summary>
    /// The buttons whose onClick calls these handlers: a button that is not interactable takes no click.
    /// </summary>
    private static Dictionary<string, Func<CanvasController, Button>> Buttons = new Dictionary<string, Func<CanvasController, Button>>()
    {
        { "OnClickMenu", c => c.MenuButton },
        { "OnClickFreeStars", c => c.FreeStarsButton },
        { "OnClickPlayVideoForContinue", c => c.ContinueButton },
        { "OnClickPresent", c => c.PresentButton.GetComponent<Button>() },
    };

    /// <summary>
    /// Loads the scene ("game" or "test") and runs its first frame.
    /// </summary>
    public Player(string scene)
    {
        // Any scene name other than "test" builds the game scene, so "--scene menu" also gives the
        // game.
        Handlers = scene == "test" ? Scenes.BuildTest() : Scenes.BuildGame();
        Engine.Frame();
    }

    private static int FramesPerSecond
    {
        // A target rate of zero or below falls back to 60, so "wait 0.5" then runs 30 frames.
        get { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 60; }
    }

    /// <summary>
    /// Carries out one command; false once the app has quit.
    /// </summary>
    public bool Execute(string line)
    {
        Console.WriteLine("> " + line);
        // Repeated spaces make no empty words. A blank line gives no words at all, so
        // FirstOrDefault is null and the null case does nothing.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Everything after the command word, rejoined with single spaces: "answer  Not   now"
        // gives "Not now". Only answer uses it.
        string argument = string.Join(" ", words.Skip(1));
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "tap":
                // The numbers are world coordinates; the main camera turns them into the screen
                // point that Engine.Tap takes.
                Vector3 point = new Vector3(Number(words[1]), Number(words[2]));
                Engine.Tap(Camera.main.WorldToScreenPoint(point));
                // One frame after the tap lets the tap be handled before the next command runs.
                Engine.Frame();
                break;
            case "click":
                // The remaining words are parsed as ints and boxed for MethodInfo.Invoke, so
                // "click OnClickBuy 3" passes 3; a word that is not an integer throws
                // FormatException.
                Click(words[1], words.Skip(2).Select(int.Parse).Cast<object>().ToArray());
                break;
            case "wait":
                // The frame count is rounded: "wait 1.5" at 60 fps runs 90 frames, while "wait
                // 0.004" rounds 0.24 down to 0 and runs none.
                for (int frames = (int)Math.Round(Number(words[1]) * FramesPerSecond); frames > 0; frames--)
                {
                    Engine.Frame();
                }
                break;
            case "show":
                Show();
                break;
            case "answer":
                if (!MNPopup.Press(argument))
                {
                    Console.WriteLine("No open popup has the button " + argument);
                }
                break;
            case "dismiss":
                if (!MNPopup.Dismiss())
                {
                    Console.WriteLine("No popup is open");
                }
                break;
            case "notify":
                // Builds the keys Game.Update reads: "notify rewarded 5" gives type "rewarded" and
                // stars "5". Game queues the message, so its event fires only on a later frame's
                // Update, for example after a wait.
                var data = new Dictionary<string, string> { { "type", words[1] } };
                if (words.Length > 2)
                {
                    data["stars"] = words[2];
                }
                FirebaseMessaging.Deliver(data);
                break;
            case "quit":
                // Returning false ends Program's read loop.
                Engine.Quit();
                return false;
            default:
                // Any unknown word prints this usage and still returns true, so reading goes on.
                Console.WriteLine("Commands: tap X Y | click NAME [N] | wait S | show | answer TEXT | dismiss | notify rewarded N | notify rateus | quit");
                break;
        }
        return true;
    }

    private static float Number(string text)
    {
        // InvariantCulture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private void Click(string name, object[] arguments)
    {
        MethodInfo handler = Handlers.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
        Func<CanvasController, Button> button;
        // Only the number of arguments is checked here; an int passed to a parameter of another
        // type fails inside Invoke.
        if (handler == null || handler.GetParameters().Length != arguments.Length)
        {
            Console.WriteLine("No button calls " + name + " with " + arguments.Length + " argument(s) here");
        }
        else if (Buttons.TryGetValue(name, out button) && !button(CanvasController.Instance).interactable)
        {
            Console.WriteLine("The button is not interactable");
        }
        else
        {
            handler.Invoke(Handlers, arguments);
        }
    }

    /// <summary>
    /// Prints what the screen shows: the UI's texts, sprites, fills and animator states, the tiles,
    /// the falling objects, the banner and the open popup.
    /// </summary>
    private static void Show()
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
        {
            // Both tile scripts expose public NewElement and Panel fields but share no type, so
            // those fields are read by name through reflection.
            Component tile = (Component)go.GetComponent<ItemObjectController>() ?? go.GetComponent<ItemMachineController>();
            MovingObject moving = go.GetComponent<MovingObject>();
            if (tile != null)
            {
                GameObject newElement = (GameObject)tile.GetType().GetField("NewElement").GetValue(tile);
                Image panel = (Image)tile.GetType().GetField("Panel").GetValue(tile);
                // Prints the part of the sprite name after its last '/', so "Items/Object_3" gives
                // "Object_3", followed by "new" while NewElement is active.
                Console.WriteLine("  " + go.name + ": " + panel.sprite.name.Split('/').Last() + (newElement.activeSelf ? " new" : ""));
            }
            else if (moving != null)
            {
                // Objects at x of -10 or less are skipped; Scenes parks the prefabs at x = -16, so
                // they stay out of the listing.
                if (moving.transform.position.x > -10f)
                {
                    ObjectController item = moving as ObjectController;
                    // Casting the position to Vector2 drops z from the printout.
                    Console.WriteLine("  " + go.tag + (item != null ? " " + item.Number : "") + " at " + (Vector2)go.transform.position + (moving.Destroyed ? " broken" : ""));
                }
            }
            else if (go.transform.GetComponentInParent<ItemObjectController>() == null && go.transform.GetComponentInParent<ItemMachineController>() == null && go.transform.GetComponentInParent<MovingObject>() == null)
            {
                string parts = string.Join(", ", Describe(go));
                // An object with nothing to describe prints no line.
                if (parts.Length > 0)
                {
                    Console.WriteLine("  " + go.name + ": " + parts);
                }
            }
        }
        // The banner line is always printed; the popup line only while one is open.
        Console.WriteLine("  banner: " + (BannerView.IsShowing ? "shown" : "none"));
        if (MNPopup.Current != null)
        {
            Console.WriteLine("  popup: " + MNPopup.Current);
        }
    }

    private static IEnumerable<string> Describe(GameObject go)
    {
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        Animator animator = go.GetComponent<Animator>();
        Button button = go.GetComponent<Button>();
        if (text != null)
        {
            // Newlines become " | " so each object stays on one output line.
            yield return "\"" + text.text.Replace("\n", " | ") + "\"";
        }
        if (image != null)
        {
            // Every Image prints its fill, with or without a sprite, at two decimals in invariant
            // form, so 0.5 prints as "0.50".
            yield return (image.sprite != null ? "sprite " + image.sprite.name + " " : "") + "fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        if (renderer != null && renderer.sprite != null)
        {
            yield return "sprite " + renderer.sprite.name;
        }
        // The animator's state is whatever its ToString gives; an empty string adds nothing.
        if (animator != null && animator.ToString().Length > 0)
        {
            yield return animator.ToString();
        }
        // Only buttons that are not interactable are noted; interactable ones add nothing.
        if (button != null && !button.interactable)
        {
            yield return "not interactable";
        }
    }
}
