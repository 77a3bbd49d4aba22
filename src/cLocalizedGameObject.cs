using UnityEngine;

/// <summary>
/// Shows only the child object whose index matches the language's enum value.
/// </summary>
public class cLocalizedGameObject : cLocalizedItem
{
    public GameObject[] _objects;

    private bool _loaded = false;

    public void Init ()
    {
        Refresh();
        _loaded = true;
    }

    /// <summary>
    /// The first frame runs Init so that the language set at startup is applied.
    /// </summary>
    private void Update ()
    {
        if (!_loaded)
        {
            Init();
        }
    }

    public override void Refresh()
    {
        if (_objects == null)
        {
            return;
        }

        int id = (int)cLocalizationManager.Language;

        // deactivate all objects (in case there are less objects than languages)
        foreach (GameObject go in _objects)
        {
            go.SetActive(false);
        }

        // activate the object of the current language
        if (id >= 0 && id < _objects.Length)
        {
            _objects[id].SetActive(true);
        }
    }
}
