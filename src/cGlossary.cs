/*
 * Glossary screen with a list view and a details view for characters and items. The list methods
 * clear the list and add one button per entry known to the managers. Each button opens the details
 * only if its id is in the matching unlocked list. The detail methods clear the details container
 * and fill it with text and spacer prefabs. Unlock methods add ids without duplicates, and the
 * lists can also be replaced wholesale through their properties. Awake registers the instance as
 * main, and Reset returns to the character list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class cGlossary : MonoBehaviour
{
    public static cGlossary main
    {
        get { return _instance; }
    }

    public List<string> UnlockedItems
    {
        get { return _unlockedItems; }
        set { _unlockedItems = value; }
    }

    public List<string> UnlockedCharacters
    {
        get { return _unlockedCharacters; }
        set { _unlockedCharacters = value; }
    }

    private static cGlossary _instance;
    public Transform _listContent;
    public Transform _detailsContent;
    public Button _characterButton;
    public cLocalizedText _title;

    public GameObject _containerList;
    public GameObject _containerDetails;

    public Image _detailsImage;

    public Image _spacerPrefab;
    public cLocalizedText _textPrefab;

    /// <summary>
    /// Ids of entries whose details may be opened; each Contains check scans the list.
    /// </summary>
    private List<string> _unlockedItems = new List<string>();
    private List<string> _unlockedCharacters = new List<string>();

    private void Awake()
    {
        _instance = this;
    }

    public void Reset()
    {
        OpenCharacterList();
    }

    public void BackButton()
    {
        cGameManager.main.PreviousGameState();
    }

    public void OpenCharacterList()
    {
        _containerDetails.SetActive(false);
        _containerList.SetActive(true);

        // Destroy takes effect at the end of the frame, so the old buttons are still children
        // while the new ones are added.
        foreach (Transform t in _listContent)
        {
            Destroy(t.gameObject);
        }

        List<CharacterData> characters = cCharacterManager.main.GetAllData();
        foreach (var element in characters)
        {
            Button newButton = Instantiate(_characterButton, _listContent);
            cButtonCharacter buttonScript = newButton.GetComponent<cButtonCharacter>();

            // A locked character gets a button without an image whose only action is the fail
            // sound.
            if (_unlockedCharacters.Contains(element.id))
            {
                // Each foreach iteration has its own element variable, so each listener opens its
                // own character.
                newButton.onClick.AddListener(delegate
                {
                    OpenCharacter(element);
                });

                newButton.onClick.AddListener(delegate
                {
                    ClickSound();
                });

                buttonScript.Setup(element.image);
            }
            else
            {
                buttonScript.SetImageEnabled(false);
                newButton.onClick.AddListener(delegate
                {
                    FailSound();
                });
            }

        }

        _title.Init("_glossary_characters");
    }

    public void OpenCharacter(CharacterData data)
    {
        _containerDetails.SetActive(true);
        _containerList.SetActive(false);

        foreach (Transform t in _detailsContent)
        {
            Destroy(t.gameObject);
        }

        // A vertical normalized position of 0 opens the details scrolled to the bottom of the
        // ScrollRect.
        _containerDetails.GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 0;

        cImageManager.main.GetFile(data.image, _detailsImage);

        // A character currently in play shows its current properties; otherwise the properties
        // listed in its data are shown.
        cCharacter activeCharacter = cCharacterManager.main.GetCharacter(data.id);

        if (activeCharacter)
        {
            foreach (PropertyData element in activeCharacter.Properties)
            {
                ShowProperty(element);
            }
        }
        else
        {
            foreach (PropertyData element in cPropertyManager.main.GetPropertyData(data.properties))
            {
                ShowProperty(element);
            }
        }

        Instantiate(_textPrefab, _detailsContent).Init(data.longtext);

        // The title joins the name and short text per language, separated by a dash.
        _title.Init(cLocalizationManager.Format("{0} - {1}", data.name, data.shorttext));
    }

    private void ShowProperty(PropertyData property)
    {
        Instantiate(_textPrefab, _detailsContent).Init(cLocalizationManager.Format("<i>{0}</i> - {1}", property.name, property.shorttext));
        Instantiate(_spacerPrefab, _detailsContent);
    }

    public void UnlockCharacter(string id)
    {
        if (!_unlockedCharacters.Contains(id))
        {
            _unlockedCharacters.Add(id);
        }
    }

    public void OpenItemList()
    {
        _containerDetails.SetActive(false);
        _containerList.SetActive(true);

        foreach (Transform t in _listContent)
        {
            Destroy(t.gameObject);
        }

        // The true argument finds the ScrollRect even though the details container was just
        // deactivated.
        _containerDetails.GetComponentInChildren<ScrollRect>(true).verticalNormalizedPosition = 0;

        List<ItemData> items = cItemManager.main.GetAllData();
        foreach (var element in items)
        {
            // Items reuse the character button prefab. Locked items get no listener at all, so
            // clicking them does nothing and plays no sound.
            Button newButton = Instantiate(_characterButton, _listContent);
            cButtonCharacter buttonScript = newButton.GetComponent<cButtonCharacter>();

            if (_unlockedItems.Contains(element.id))
            {
                newButton.onClick.AddListener(delegate
                {
                    OpenItem(element);
                });
                buttonScript.Setup(element.image);
            }
            else
            {
                buttonScript.SetImageEnabled(false);
            }
        }

        _title.Init("_glossary_items");
    }

    public void OpenItem(ItemData data)
    {
        _containerDetails.SetActive(true);
        _containerList.SetActive(false);

        foreach (Transform t in _detailsContent)
        {
            Destroy(t.gameObject);
        }

        cImageManager.main.GetFile(data.image, _detailsImage);
        
        // Short and long text are each shown only when present; a spacer follows only the short
        // text.
        if (!cLocalizationManager.IsNullOrEmpty(data.shorttext))
        {
            Instantiate(_textPrefab, _detailsContent).Init(data.shorttext);
            Instantiate(_spacerPrefab, _detailsContent);
        }

        if (!cLocalizationManager.IsNullOrEmpty(data.longtext))
        {
            Instantiate(_textPrefab, _detailsContent).Init(data.longtext);
        }

        _title.Init(data.name);
    }

    public void UnlockItem(string id)
    {
        if (!_unlockedItems.Contains(id))
        {
            _unlockedItems.Add(id);
        }
    }

    private void ClickSound()
    {
        cSoundManager.main.PlayOneShot("menu_button01");
    }

    private void FailSound()
    {
        cSoundManager.main.PlayOneShot("menu_cancel02");
    }
}
