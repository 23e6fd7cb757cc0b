/*
 * Draws one entry in the object list for the object whose Number is set on the component.
 * SetGraphics reads that object and the current object from GameData, then shows it as selected,
 * unlocked with a play button, or locked at half opacity. It runs on Start and again whenever
 * GameController refreshes items tagged ItemObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemObjectController : MonoBehaviour {
    public int Number;
    public Image Panel;
    public Image Object;
    public GameObject Button_lock;
    public GameObject Button;
    public GameObject NewElement;
    public Object Element { get; set; }

    // Use this for initialization
    void Start () {
        SetGraphics();
    }

    public void SetGraphics() {
        // Read fresh on each call, so unlocks and IsNew changes made by GameController are shown.
        Element = GameData.Instance.GetObject(Number);

        Object CurrentObject = GameData.Instance.CurrentObject;

        // The selected state is checked first, ahead of the unlock check.
        if (CurrentObject.Number == Number) {
            Panel.sprite = Resources.Load<Sprite>("Images/CustomItemList/item_selected");
            Button_lock.SetActive(false);
            Button.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/CustomItemList/button_item_selected");
            Button.SetActive(true);
            Color c = Object.color;
            c.a = 1f;
            Object.color = c;
            NewElement.SetActive(Element.IsNew);
        } else if(Element != null && Element.Unlock) {
            Panel.sprite = Resources.Load<Sprite>("Images/CustomItemList/item_available");
            Button_lock.SetActive(false);
            Button.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/CustomItemList/button_item_play");
            Button.SetActive(true);
            Color c = Object.color;
            c.a = 1f;
            Object.color = c;
            NewElement.SetActive(Element.IsNew);
        } else {
            Panel.sprite = Resources.Load<Sprite>("Images/CustomItemList/item_lock");
            Button_lock.SetActive(true);
            Button.SetActive(false);
            Color c = Object.color;
            // Half alpha marks a locked object; the NEW marker is not changed here.
            c.a = 0.5f;
            Object.color = c;
        }
    }

}
