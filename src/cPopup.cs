/*
 * Base popup with a localized title and text, an optional sound and image, and buttons added at
 * runtime. The static openPopups counter rises in Awake and falls in OnDestroy, so it tracks how
 * many popups exist.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class cPopup : MonoBehaviour {

    public static int openPopups = 0;

    [SerializeField] cLocalizedText _name;
    [SerializeField] cLocalizedText _flavour;
    [SerializeField] Image _image;
    [SerializeField] GameObject _buttonPanel;
    [SerializeField] Button _button;
    AudioSource _audioSource;



    public void Awake () {
        openPopups++;
        _audioSource = GetComponent<AudioSource>();
    }


    public void Close()
    {
        Destroy(gameObject);
    }


    public void GiveContent(string[] title, string[] text, string sound, string image)
    {
        _name.Init(title);
        _flavour.Init(text);
        // Sound and image are fetched only when their managers exist.
        if (cSoundManager.main)
        {
            cSoundManager.main.GetFile(sound, _audioSource);
        }
        if (cImageManager.main)
        {
            cImageManager.main.GetFile(image, _image);
        }
    }


    public Button AddButton(string[] text, UnityAction callback, Sprite swapSprite = null, bool doNotClose = false, string[] hintText = null, Sprite hintImage = null)
    {
        Button button = Instantiate(_button, _buttonPanel.transform);
        cButtonEvent buttonEvent = button.GetComponent<cButtonEvent>();
        buttonEvent.Setup(text, hintText, hintImage);

        // Close is registered before the callback; Destroy takes effect at the end of the frame,
        // so the callback still runs on a closing popup.
        if (!doNotClose)
        {
            button.onClick.AddListener(Close);
        }

        if (callback != null)
        {
            button.onClick.AddListener(callback.Invoke);
        }

        // swapSprite replaces the sprite on the cloned button's image.
        if (swapSprite)
        {
            button.image.sprite = swapSprite;
        }

        return button;
    }


    private void OnDestroy()
    {
        openPopups--;
    }
}
