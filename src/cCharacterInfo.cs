/*
 * Side panel that shows one character's portrait, name, properties, short text and inventory, plus
 * an optional readout of resources and rates. Awake registers the instance as main and hides the
 * extra text and the highlight. Once the game is past loading, Update picks up the main character
 * if none is set and calls SetCharacter, which loads the name, sound and image and then calls
 * Refresh to fill the texts and inventory. While additional info is toggled on, the resource lines
 * are rebuilt every frame, and the portrait highlight is recomputed each frame as well.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class cCharacterInfo : MonoBehaviour
{
    public static cCharacterInfo main
    {
        get { return _instance; }
    }

    public cCharacter ActiveCharacter
    {
        get { return _currentCharacter; }
    }

    private static cCharacterInfo _instance;

    public Image _image;
    public cLocalizedText _nameText;
    public Text _additionalText;
    public cLocalizedText _propertiesText;
    public cLocalizedText _shortText;
    public cInventoryDisplay _inventoryDisplay;
    public Image _portraitHighlight;

    private bool _showAdditionalInfo;

    private cCharacter _currentCharacter;
    private AudioSource _audioSource;

    private void Awake()
    {
        _instance = this;

        _audioSource = GetComponent<AudioSource>();
        _additionalText.enabled = false;
        _portraitHighlight.enabled = false;
    }

    public void SetCharacter(cCharacter character)
    {
        _currentCharacter = character;

        _nameText.Init(character.Data.name);
        cSoundManager.main.GetFile(character.Data.sound, _audioSource);
        cImageManager.main.GetFile(character.Data.image, _image);

        _inventoryDisplay.ShowItemList(_currentCharacter.Inventory.List);

        Refresh();
    }

    public void Refresh()
    {
        // Nothing is refreshed until a character has been set.
        if (_currentCharacter)
        {
            _inventoryDisplay.ShowItemList(_currentCharacter.Inventory.List);

            // Holds one entry per language. Each property's name is passed to Format together with
            // the text built so far, so the names pile up line by line.
            string[] text = new string[(int)GameLanguage.COUNT];
            foreach (PropertyData p in _currentCharacter.Properties)
            {
                text = cLocalizationManager.Format("{0}{1}\n", text, p.name);
            }

            _propertiesText.Init(text);

            _shortText.Init(_currentCharacter.Data.shorttext);
        }
    }

    private void Update()
    {
        // The panel only works in states ordered after LOADING; before that no main character is
        // expected.
        if (cGameManager.main.GameState > GameState.LOADING)
        {
            if (_currentCharacter == null)
            {
                _currentCharacter = cCharacterManager.main.GetMainCharacter();
                // Without a main character, e.g. after it left the party, the panel waits.
                if (_currentCharacter == null) return;
                SetCharacter(_currentCharacter);
            }

            if (_showAdditionalInfo)
            {
                UpdateAdditionalInfo();
            }

            // Recomputed every frame, so the highlight goes off as soon as the drag ends or a
            // different kind of item is dragged.
            _portraitHighlight.enabled = cDraggableItem.IsDragging && cDraggableItem.DraggedItem.category == ItemCategory.SINGLEUSE;
        }
    }

    private void UpdateAdditionalInfo()
    {
        string text = string.Empty;

        // Each resource adds an amount line and a rate line.
        for (int i = 0; i < (int)ResourceType.COUNT_RESOURCES; i++)
        {
            text += cResource.GetName(i) + ": " + _currentCharacter.GetResource(i) + "\n";
            text += cResource.GetName(i) + " rate" +
            " - General: " + cGlobalVariables.main.ResourceRate(i) +
            " Global: " + cFloatToString.RoundTo(cGameManager.main.GetGlobalResourceRate(i), 1) +
            " Local: " + cFloatToString.RoundTo(_currentCharacter.GetResourceRate(i), 1) + "\n";
        }

        _additionalText.text = text;
    }

    public void ToggleAdditionalInfo()
    {
        // The text component is set from the old flag before the flag flips, so both end in the
        // same state. The text content itself is written only by Update.
        _additionalText.enabled = !_showAdditionalInfo;
        _showAdditionalInfo = !_showAdditionalInfo;
    }

    public void OpenGlossaryActiveCharacter()
    {
        // The state switches to the glossary before the page opens. The page shows the data of the
        // character this panel currently holds, read through the singleton.
        cGameManager.main.GameState = GameState.GLOSSARY;
        cGlossary.main.OpenCharacter(main.ActiveCharacter.Data);
    }
}
