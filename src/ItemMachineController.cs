/*
 * Draws one entry in the machine list for the machine whose Number is set on the component.
 * SetGraphics reads that machine and the current machine from GameData, then shows one of three
 * states: selected, unlocked with a play button, or locked and faded. It runs on Start and again
 * whenever GameController refreshes items tagged ItemMachine.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemMachineController : MonoBehaviour
{
    public int Number;
    public Image Panel;
    public Image MachineImage;
    public GameObject Button_lock;
    public GameObject Button;
    public GameObject NewElement;
    public Machine Element { get; set; }

    // Use this for initialization
    void Start()
    {
        SetGraphics();
    }

    public void SetGraphics()
    {
        // Read fresh on each call, so the entry reflects the latest unlock and IsNew values.
        Element = GameData.Instance.GetMachine(Number);

        Machine CurrentMachine = GameData.Instance.CurrentMachine;

        // The selected state is checked first, so the current machine is shown as selected even
        // before its Unlock is checked.
        if (CurrentMachine.Number == Number)
        {
            Panel.sprite = Resources.Load<Sprite>("Images/CustomItemList/item_machine_selected");
            Button_lock.SetActive(false);
            Button.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/CustomItemList/button_item_selected");
            Button.SetActive(true);
            Color c = MachineImage.color;
            c.a = 1f;
            MachineImage.color = c;
            NewElement.SetActive(Element.IsNew);
        }
        else if (Element != null && Element.Unlock)
        {
            Panel.sprite = Resources.Load<Sprite>("Images/CustomItemList/item_machine_available");
            Button_lock.SetActive(false);
            Button.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/CustomItemList/button_item_play");
            Button.SetActive(true);
            Color c = MachineImage.color;
            c.a = 1f;
            MachineImage.color = c;
            NewElement.SetActive(Element.IsNew);
        }
        else
        {
            Panel.sprite = Resources.Load<Sprite>("Images/CustomItemList/item_machine_lock");
            Button_lock.SetActive(true);
            Button.SetActive(false);
            Color c = MachineImage.color;
            // Locked entries are drawn at half opacity; the NEW marker is left as it was.
            c.a = 0.5f;
            MachineImage.color = c;
        }
    }
}
