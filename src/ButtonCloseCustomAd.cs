/*
 * On click, hides the custom ad through the CustomAdController on this object's parent.
 */
using UnityEngine;

public class ButtonCloseCustomAd : MonoBehaviour
{
    private void OnMouseDown()
    {
        this.gameObject.transform.parent.gameObject.GetComponent<CustomAdController>().Show(false);
    }
}
