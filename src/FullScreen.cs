/*
 * Slide-in full-screen panel. Show(true) activates the object, runs the Init hook, snaps the
 * background to its closed position and tweens it open while the overlay fades from alpha 0 to
 * 0.53 over 0.25 s. Show(false) tweens both back, then OnClosed re-lays out the adjuster and
 * deactivates the object. Both positions come from the FullScreenTransformAdjuster on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;


public class FullScreen : MonoBehaviour
{
    [SerializeField]
    private RectTransform background;

    [SerializeField]
    private RawImage fade;

    public void Show(bool show)
    {
        SoundsManager.Instance.PlaySound(Sound.CLICK_BUTTON);

        if (show)
        {
            gameObject.SetActive(true);

            Init();

            background.transform.localPosition = GetComponent<FullScreenTransformAdjuster>().BackgroundClosed;
            fade.color = new Color(fade.color.r, fade.color.g, fade.color.b, 0f);

            iTween.MoveTo(background.gameObject, iTween.Hash("position", GetComponent<FullScreenTransformAdjuster>().BackgroundOpened, "islocal", true, "time", 0.25f));
            iTween.FadeTo(fade.gameObject, iTween.Hash("alpha", 0.53f, "includechildren", false, "time", 0.25f));
        }
        else
        {
            // iTween calls OnClosed by name on this object when the slide ends, so renaming that
            // method stops the panel from ever deactivating.
            iTween.MoveTo(background.gameObject, iTween.Hash("position", GetComponent<FullScreenTransformAdjuster>().BackgroundClosed, "islocal", true, "time", 0.25f, "oncompletetarget", this.gameObject, "oncomplete", "OnClosed"));
            iTween.FadeTo(fade.gameObject, iTween.Hash("alpha", 0f, "includechildren", false, "time", 0.25f));
        }
    }

    public virtual void Init()
    {

    }

    public void OnClosed()
    {
        GetComponent<FullScreenTransformAdjuster>().ReInit();

        gameObject.SetActive(false);
    }
}
