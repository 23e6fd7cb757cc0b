/*
 * Draws the machine around the playfield and plays its sound. A static accessor exposes the
 * instance that ran Start. SetMachine loads background and score sprites by machine number and
 * picks the conveyor color. The background and gear position differ when NoAds is set. StartSound
 * and StopSound are called by GameController as runs start, pause and end.
 */
using UnityEngine;
using UnityEngine.UI;

public class MachineController : MonoBehaviour {
    private static MachineController _instance;

    public SpriteRenderer BackgroundImage;
    public Image Score;
    public SpriteRenderer ConveyorColor;
    public GameObject Gear;

    private AudioSource Audio;

    // Use this for initialization
    void Start () {
        // Set in Start, so Machine returns null until this component has started.
        _instance = this;
        Audio = GetComponent<AudioSource>();
    }

    public static MachineController Machine { get { return _instance; } }

    public void SetMachine(int number = -1) {

        Machine CurrentMachine = GameData.Instance.CurrentMachine;
        // -1 means the machine currently stored in GameData; any other value draws that machine
        // number.
        int machineNunber = number == -1 ? CurrentMachine.Number : number;

        if (!GameData.Instance.NoAds) {
            // Example: machine 4 with ads loads ImageMachineFolder + "machine_background_4"; with
            // NoAds, "machine_background_noads_4".
            BackgroundImage.sprite = Resources.Load<Sprite>(Parameters.ImageMachineFolder + "machine_background_" + machineNunber);
            // The noads layout uses a different background and moves the gear down by one unit.
            Gear.transform.position = new Vector3(0.2f, -4.36f);
        } else {
            BackgroundImage.sprite = Resources.Load<Sprite>(Parameters.ImageMachineFolder + "machine_background_noads_" + machineNunber);
            Gear.transform.position = new Vector3(0.02f, -5.36f);
        }

        Score.sprite = Resources.Load<Sprite>(Parameters.ImageMachineFolder + "machine_score_" + machineNunber);

        ConveyorColor.color = GetColor(machineNunber);
    }

    private Color GetColor(int machineNunber) {
        Color c = new Color();
        // Each machine number from 0 to 10 parses a fixed HTML color. Any other number matches no
        // case, so the default-constructed Color is returned.
        switch (machineNunber) {
            case 0:
                ColorUtility.TryParseHtmlString("#E0DFDDFF", out c);
                break;
            case 1:
                ColorUtility.TryParseHtmlString("#D8D0AB", out c);
                break;
            case 2:
                ColorUtility.TryParseHtmlString("#EAD3AC", out c);
                break;
            case 3:
                ColorUtility.TryParseHtmlString("#FCDAB9", out c);
                break;
            case 4:
                ColorUtility.TryParseHtmlString("#CCCCCC", out c);
                break;
            case 5:
                ColorUtility.TryParseHtmlString("#EAEAEA", out c);
                break;
            case 6:
                ColorUtility.TryParseHtmlString("#F9E1E1", out c);
                break;
            case 7:
                ColorUtility.TryParseHtmlString("#CCCCCC", out c);
                break;
            case 8:
                ColorUtility.TryParseHtmlString("#C5D4D8", out c);
                break;
            case 9:
                ColorUtility.TryParseHtmlString("#F7F1E2", out c);
                break;
            case 10:
                ColorUtility.TryParseHtmlString("#E1EFF4", out c);
                break;

        }
        return c;
    }

    public void StartSound() {
        Audio.Play();
    }

    public void StopSound() {
        Audio.Pause();
    }
}
