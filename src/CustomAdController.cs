using System.Collections;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Downloads the house ad image once and remembers show requests made before the download finishes.
/// </summary>
public class CustomAdController : MonoBehaviour {

    private string ImageUrl;

    public GameObject ImageAd;
    public GameObject ButtonClose;

    private bool ShowRequest;
    // Use this for initialization
    IEnumerator Start()
    {
        ShowRequest = false;

        ImageUrl = Constants.CustomAdsImageUrl;

        // An empty URL skips the download, leaving the default sprite in place.
        if (!ImageUrl.Equals(string.Empty))
        {
            using (WWW www = new WWW(ImageUrl))
            {
                // Waits for the download, so the sprite is replaced only after the request
                // completes, and only by an image that arrived.
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    ImageAd.GetComponent<SpriteRenderer>().sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 100.0f);
                }
                Debug.Log("GameLog - Finish Load Custom Ad ");

                // Repeats a show request made during the download so the new image is displayed.
                if (ShowRequest)
                {
                    Show(true);
                }
            }
        }

    }

    public void Show(bool show)
    {
        Debug.Log("GameLog - Request Show Custom Ad " + show);
        // Recorded so Start can reapply it once the image has loaded.
        ShowRequest = show;
        ImageAd.SetActive(show);
        ButtonClose.SetActive(show);
    }
}
