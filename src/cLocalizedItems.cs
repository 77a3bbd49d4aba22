/*
 * Keeps a static registry of localized components, filled in Awake and emptied in OnDestroy, so
 * that RefreshAll can reapply the current language to each one. cLocalizedText stores one string
 * per language and writes the entry for the current language through SetText; its Unity Text and
 * TextMeshPro subclasses supply the text component. Until initialised, a text component uses its
 * own current text as the localization id.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public abstract class cLocalizedItem : MonoBehaviour
{
    public abstract void Refresh();

    /// <summary>
    /// Static, so it outlives scene changes; only items whose Awake has run are listed.
    /// </summary>
    protected static List<cLocalizedItem> _items = new List<cLocalizedItem>();

    protected virtual void Awake ()
    {
        _items.Add(this);
    }

    public static void RefreshAll()
    {
        // A copy, since an item that a refresh activates for the first time registers in Awake.
        foreach (cLocalizedItem item in _items.ToArray())
        {
            item.Refresh();
        }
    }

    private void OnDestroy()
    {
        if (_items !=null)
        {
            _items.Remove(this);
        }
    }
}

public abstract class cLocalizedText : cLocalizedItem
{
    private string[] _strings;

    private bool _loaded = false;

    protected abstract void SetText(string text);
    protected abstract string GetText();

    /// <summary>
    /// Entries missing from the table fall back to the component's current text, and an unknown id
    /// gives that text for every language.
    /// </summary>
    public void Init(string id)
    {
        string[] strings = cLocalizationManager.main.GetStrings(id);
        if (strings != null)
        {
            _strings = strings;

            for (int i = 0; i < _strings.Length; i++)
            {
                if (string.IsNullOrEmpty(_strings[i]))
                {
                    _strings[i] = GetText();
                }
            }
        }
        else
        {
            _strings = new string[(int)GameLanguage.COUNT];
            for (int i = 0; i < _strings.Length; i++)
            {
                _strings[i] = GetText();
            }
        }
        Refresh();
        _loaded = true;
    }

    public void Init(string[] strings)
    {
        // Uses the given array as it is; its length need not match the language count, since
        // Refresh skips out-of-range languages.
        _strings = strings;
        Refresh();
        _loaded = true;
    }

    private void Update()
    {
		if (!_loaded)
		{
            // Lookup waits until the game is past LOADING, or runs at once when there is no game
            // manager.
            if(cGameManager.main == null || cGameManager.main.GameState > GameState.LOADING)
            {
                // An empty text never initialises, so Update keeps polling.
                if(!string.IsNullOrEmpty(GetText()))
                {
                    Init(GetText());
                }
            }

        }
    }

	public void Clear()
	{
        // Every entry becomes null, so the text is set to null for whichever language is current.
        _strings = new string[(int)GameLanguage.COUNT];
        Refresh();
    }

    public override void Refresh()
    {
        if (_strings == null)
        {
            return;
        }

        int id = (int)cLocalizationManager.Language;
        if (id >= 0 && id < _strings.Length)
        {
            SetText(_strings[id]);
        }
    }
}

[RequireComponent(typeof(TextMeshPro))]
public class cLocalizedTextTMPro : cLocalizedText
{
    private TextMeshPro _textComponent;

    /// <summary>
    /// Caches the component before the base Awake registers the item.
    /// </summary>
    protected override void Awake()
    {
        _textComponent = GetComponent<TextMeshPro>();
        base.Awake();
    }

    protected override void SetText(string text)
    {
        _textComponent.text = text;
    }

    protected override string GetText()
    {
        return _textComponent.text;
    }
}

[RequireComponent(typeof(Text))]
public class cLocalizedTextUI : cLocalizedText
{
    private Text _textComponent;

    protected override void Awake()
    {
        _textComponent = GetComponent<Text>();
        base.Awake();
    }

    protected override void SetText(string text)
    {
        _textComponent.text = text;
    }

    protected override string GetText()
    {
        return _textComponent.text;
    }
}
