/*
 * Builds the game or the test scene as live objects: each Build method adds the shared prefabs and
 * the camera, then the scripts, and returns the object whose public methods the player calls.
 * AddScript adds any extra parts, then the script itself, then Wire fills each public GameObject
 * or Component field. Such a field takes a matching component on the script's own object, or else
 * a new child named after the field; Parts gives that child its extra components and Hidden its
 * starting active state. Scripts found among a child's parts are wired in turn, so nested
 * controllers get their fields too. Prefabs are registered with Resources under the paths the game
 * loads them by.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the engine would load from the game's scenes and prefabs. Each script's
/// public fields are wired to parts of its own object, else to a child named after the field.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The parts an object named after a field carries besides the field's own type.
    /// </summary>
    private static Dictionary<string, Type[]> Parts = new Dictionary<string, Type[]>()
    {
        { "SpriteLife", new[] { typeof(Image) } },
        { "SoundButton", new[] { typeof(Image) } },
        { "Button", new[] { typeof(Image) } },
        { "CountdownContinue", new[] { typeof(Text) } },
        { "PresentButton", new[] { typeof(Button), typeof(Animator) } },
        { "ResultPanel", new[] { typeof(Animator) } },
        { "MenuPanel", new[] { typeof(Animator) } },
        { "CustomizePanel", new[] { typeof(Animator) } },
        { "BuyStarsPanel", new[] { typeof(Animator) } },
        { "LevelBarGameObject", new[] { typeof(Animator) } },
        { "Watch", new[] { typeof(Image), typeof(Animator), typeof(WatchController) } },
        { "ContinuePanel", new[] { typeof(Image), typeof(Animator), typeof(WatchContinuePanelController) } },
        { "Shadow", new[] { typeof(SpriteRenderer) } },
        { "ImageAd", new[] { typeof(SpriteRenderer), typeof(Collider2D), typeof(ButtonClickCustomAd) } },
        { "ButtonClose", new[] { typeof(Collider2D), typeof(ButtonCloseCustomAd) } },
    };

    /// <summary>
    /// The objects that the scene holds hidden until the game shows them.
    /// </summary>
    private static HashSet<string> Hidden = new HashSet<string>() { "CountdownContinue", "StatsPanel", "NewElement", "ImageAd", "ButtonClose" };

    /// <summary>
    /// The game scene; returns the script that the UI buttons call.
    /// </summary>
    public static MonoBehaviour BuildGame()
    {
        // Prefabs are registered in Resources before any game script is added.
        AddPrefabs();
        AddCamera();
        new GameObject("DoOnMainThread").AddComponent<DoOnMainThread>();
        // The AudioSource is added before the script, so Wire finds it on the same object instead
        // of making an "AudioSource"-style child for the field.
        AddScript<AudioController>(new GameObject("AudioController"), typeof(AudioSource));
        AddScript<MachineController>(new GameObject("MachineController"), typeof(AudioSource));

        // Made before the canvas so that it wakes first, as the launch's "0000" score shows.
        var game = new GameObject("GameController");
        var canvas = new GameObject("Canvas");
        game.transform.parent = canvas.transform;
        game.AddComponent<GameController>();
        // Wiring CanvasController creates its children, such as Watch, ContinuePanel and
        // CustomizePanel, with their parts from Parts; the lines after this rely on those children
        // existing.
        CanvasController canvasController = AddScript<CanvasController>(canvas);
        // The watch dials start empty.
        canvasController.Watch.GetComponent<Image>().fillAmount = 0f;
        canvasController.ContinuePanel.GetComponent<Image>().fillAmount = 0f;

        foreach (Object item in GameData.Instance.ObjectList)
        {
            // One tile per entry, parented to CustomizePanel; item number 4 gives an object named
            // "ItemObject 4" tagged "ItemObject".
            AddTile<ItemObjectController>("ItemObject", item.Number, canvasController.CustomizePanel);
        }
        foreach (Machine item in GameData.Instance.MachineList)
        {
            AddTile<ItemMachineController>("ItemMachine", item.Number, canvasController.CustomizePanel);
        }

        // The trigger is centred at (0, -5.5) and sized 12 by 1, so it covers x from -6 to 6 and y
        // from -6 to -5.
        var conveyorBase = new GameObject("Base") { tag = "Base" };
        conveyorBase.transform.position = new Vector3(0f, -5.5f);
        Collider2D trigger = conveyorBase.AddComponent<Collider2D>();
        trigger.size = new Vector2(12f, 1f);
        trigger.isTrigger = true;

        // Player's click command invokes this script's methods.
        return AddScript<EventClickController>(new GameObject("EventClickController"));
    }

    /// <summary>
    /// The services test scene; returns the script that its buttons call.
    /// </summary>
    public static MonoBehaviour BuildTest()
    {
        AddPrefabs();
        AddCamera();
        new GameObject("DoOnMainThread").AddComponent<DoOnMainThread>();
        // TestController is added directly, not through AddScript, so its public fields are left
        // unwired.
        return new GameObject("TestController").AddComponent<TestController>();
    }

    private static void AddPrefabs()
    {
        foreach (Object item in GameData.Instance.AvailableObjectList())
        {
            // Built from AvailableObjectList rather than ObjectList, which the tiles use; each
            // prefab is tagged "Object".
            GameObject prefab = MovingPrefab("Object_" + item.Number, "Object");
            // Number is set after wiring, once the script is on the prefab.
            AddScript<ObjectController>(prefab).Number = item.Number;
            // Registered under PrefabObjectFolder followed by the number.
            Resources.Add(Parameters.PrefabObjectFolder + item.Number, prefab);
        }
        GameObject bomb = MovingPrefab("Bomb", "Bomb");
        // The Animator is added before the script, so Wire finds it on the bomb itself.
        AddScript<BombController>(bomb, typeof(Animator));
        Resources.Add("Prefab/Bomb", bomb);

        var customAds = new GameObject("CustomAds");
        CustomAdController ad = AddScript<CustomAdController>(customAds);
        // Wiring CustomAdController created the ImageAd and ButtonClose children, both hidden per
        // Hidden, with colliders from Parts. The image's 5 by 8 collider spans ±2.5 and ±4, so the
        // close button at (2.2, 3.7) sits inside its upper right corner.
        ad.ImageAd.GetComponent<Collider2D>().size = new Vector2(5f, 8f);
        ad.ButtonClose.transform.localPosition = new Vector3(2.2f, 3.7f, -1f);
        ad.ButtonClose.GetComponent<Collider2D>().size = new Vector2(0.8f, 0.8f);
        Resources.Add("Prefab/CustomAds", customAds);
    }

    /// <summary>
    /// A falling object or bomb, parked off the screen until the pool moves it.
    /// </summary>
    private static GameObject MovingPrefab(string name, string tag)
    {
        var prefab = new GameObject(name) { tag = tag };
        // x = -16 lies left of the -10 limit that Player.Show uses, so parked prefabs are not
        // listed.
        prefab.transform.position = new Vector3(-16f, 9f);
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<Collider2D>();
        return prefab;
    }

    private static void AddCamera()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        // An orthographic size of 9.6 is half the view height, so the camera shows 19.2 world
        // units top to bottom.
        camera.AddComponent<Camera>().orthographicSize = 9.6f;
    }

    private static void AddTile<T>(string tag, int number, GameObject panel) where T : MonoBehaviour
    {
        var tile = new GameObject(tag + " " + number) { tag = tag };
        tile.transform.parent = panel.transform;
        // T is only known to be a MonoBehaviour, so Number is set by reflection; T must have a
        // public Number field.
        typeof(T).GetField("Number").SetValue(AddScript<T>(tile), number);
    }

    /// <summary>
    /// Adds the parts, then the script, and wires the script's fields.
    /// </summary>
    private static T AddScript<T>(GameObject go, params Type[] parts) where T : Component
    {
        // Parts go on before the script so that Wire's own-object lookup finds them instead of
        // creating children.
        foreach (Type part in parts)
        {
            Add(go, part);
        }
        var script = (T)Add(go, typeof(T));
        Wire(script);
        return script;
    }

    private static Component Add(GameObject go, Type type)
    {
        // Calls the generic AddComponent with a type known only at run time.
        return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
    }

    private static void Wire(Component script)
    {
        // Only public instance fields are wired; anything else keeps its default.
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(AudioClip))
            {
                // Each AudioClip field gets its own new clip named after the field.
                field.SetValue(script, new AudioClip { name = field.Name });
            }
            else if (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType))
            {
                // A GameObject field always gets a new child; a component field first takes a
                // component of its type from the script's own object.
                object own = field.FieldType == typeof(GameObject) ? null : script.gameObject.GetComponent(field.FieldType);
                field.SetValue(script, own ?? Child(script.gameObject, field));
            }
        }
    }

    private static object Child(GameObject parent, FieldInfo field)
    {
        var child = new GameObject(field.Name);
        child.transform.parent = parent.transform;
        // Names in Hidden, such as CountdownContinue, start inactive; every other child starts
        // active.
        child.SetActive(!Hidden.Contains(field.Name));
        Type[] parts;
        // A name missing from Parts adds no extra parts.
        foreach (Type part in Parts.TryGetValue(field.Name, out parts) ? parts : new Type[0])
        {
            Component added = Add(child, part);
            // Game scripts among the parts, such as WatchController on Watch, get their own fields
            // wired under this child; built-in parts such as Image do not.
            if (added is MonoBehaviour)
            {
                Wire(added);
            }
        }
        // A component field reuses a part of its type already added from Parts, so a field typed
        // Image whose name lists Image gets that one Image, not a second.
        return field.FieldType == typeof(GameObject) ? child : (object)(child.GetComponent(field.FieldType) ?? Add(child, field.FieldType));
    }
}
