/*
 * Keeps the party of spawned characters in a dictionary keyed by character id, built from
 * CharacterData that the base cDataManager loads. AddCharacter creates the object and seeds its
 * inventory, properties and resources. The layout code tweens everyone into a row, with the main
 * character (the first id in _charactersAtStart) at the end. The inventory helpers spread gives
 * and takes across the active character first and then the rest in dictionary order. Awake
 * publishes the single instance as main.
 */
using System.Collections.Generic;
using UnityEngine;

public class cCharacterManager : cDataManager<CharacterData>
{
    protected static cCharacterManager _instance;
    public cCharacter _characterPrefab;
    public string[] _charactersAtStart;
    public Transform _characterPosition;
    public float _characterDistance;
    public GameObject[] _characterModels;

    Dictionary<string, cCharacter> _activeCharacters = new Dictionary<string, cCharacter>();

    public static cCharacterManager main
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Hands the base class the loader it uses to fill _data.
    /// </summary>
    protected override void InitDataLoader()
    {
        _dataLoader = new cGSFUCharacterLoader();
    }

    /// <summary>
    /// Does nothing for an id without data or one already in the party. Null arguments fall back to
    /// the data's inventory and properties. Resources default to an empty list, so whether saved
    /// values are used depends only on resourceRates.
    /// </summary>
    public void AddCharacter(string id, IEnumerable<string> items = null, IEnumerable<string> properties = null,
                             IEnumerable<float> resources = null, IEnumerable<float> resourceRates = null)
    {
        CharacterData data = GetData(id);
        if (string.IsNullOrEmpty(data.id) || _activeCharacters.ContainsKey(id))
        {
            return;
        }

        cGlossary.main.UnlockCharacter(id);

        if (items == null)
        {
            items = cItemManager.main.GetItemList(data.inventory);
        }

        if (properties == null)
        {
            properties = data.properties;
        }

        if (resources == null)
        {
            resources = new List<float>();
        }

        //create character object
        cCharacter c = CreateCharacterObject(data);
        c.Inventory.ClearItems();
        c.ClearProperties();

        // When resourceRates is given, SetResources copies both sequences; with an empty resources
        // list only the rates are copied and the levels keep their defaults. Otherwise
        // ResetResources sets levels to 0 and rates to 100.
        if (resources != null && resourceRates != null)
        {
            c.SetResources(resources, resourceRates);
        }
        else
        {
            c.ResetResources();
        }

        //character has items
        foreach (string item in items)
        {
            c.Inventory.ReceiveItem(item);
        }

        //character has properties
        foreach (string property in properties)
        {
            c.ReceiveProperty(property);
        }

        // Enabled last so the starting items queue no floating notices.
        c._infoEnabled = true;
    }

    cCharacter CreateCharacterObject(CharacterData data)
    {
        cCharacter c = Instantiate(_characterPrefab, _characterPosition);
        c.Init(data, GetModel(data.id));
        // The character starts 20 units below its row and tweens up to 0 over one second. The x
        // set here is overridden by the tween that ReorderCharacters starts.
        c.transform.localPosition = Vector3.right * _characterDistance * (_activeCharacters.Count - 1) + Vector3.down * 20;

        LeanTween.moveLocalY(c.gameObject, 0, 1).setEaseInOutBack();

        // AddCharacter refuses an id already in the party, so Add never meets a duplicate.
        _activeCharacters.Add(data.id, c);
        ReorderCharacters();

        return c;
    }

    /// <summary>
    /// Models are matched by GameObject name equal to the character id. A null result leaves the
    /// character without a model.
    /// </summary>
    GameObject GetModel(string id)
    {
        foreach (var m in _characterModels)
        {
            if (m.name.Equals(id))
            {
                return m;
            }
        }

        return null;
    }

    public void RemoveCharacter(string id)
    {
        if (_activeCharacters.ContainsKey(id))
        {
            // The character slides down and is destroyed after two seconds, once the one-second
            // tween is over. It leaves the dictionary at once, so the others close the gap.
            LeanTween.moveLocalY(_activeCharacters[id].gameObject, -20, 1).setEaseInOutBack();
            Destroy(_activeCharacters[id].gameObject, 2);

            _activeCharacters.Remove(id);
            ReorderCharacters();
        }
    }

    /// <summary>
    /// Others are placed at 0, d, 2d... in dictionary order; the main character, if spawned, always
    /// takes the last slot, (Count - 1) × d.
    /// </summary>
    public void ReorderCharacters()
    {
        int index = 0;
        foreach (cCharacter c in _activeCharacters.Values)
        {
            // Without a main character, GetMainCharacter returns null, so no one is skipped and
            // every character gets a slot counting from 0.
            if (c == GetMainCharacter())
            {
                continue;
            }

            LeanTween.moveLocalX(c.gameObject, _characterDistance * index, 1).setEaseInOutBack();
            ++index;
        }

        if (GetMainCharacter() != null)
        {
            LeanTween.moveLocalX(GetMainCharacter().gameObject, _characterDistance * (_activeCharacters.Count - 1), 1).setEaseInOutBack();
        }
    }

    /// <summary>
    /// Destroys every character at once, without the exit tween.
    /// </summary>
    public void Clear()
    {
        foreach (var c in _activeCharacters)
        {
            Destroy(c.Value.gameObject);
        }

        _activeCharacters.Clear();
    }

    /// <summary>
    /// Only the first start id counts as main, and only while it is in the party; otherwise the
    /// result is null.
    /// </summary>
    public cCharacter GetMainCharacter()
    {
        if (_charactersAtStart.Length > 0 && _activeCharacters.ContainsKey(_charactersAtStart[0]))
        {
            return _activeCharacters[_charactersAtStart[0]];
        }

        Debug.Log("Error: no main character found.");
        return null;
    }

    public List<cCharacter> GetCharacters()
    {
        List<cCharacter> list = new List<cCharacter>();
        list.AddRange(_activeCharacters.Values);
        return list;
    }

    public cCharacter GetActiveCharacter()
    {
        return cCharacterInfo.main.ActiveCharacter;
    }

    public cCharacter GetCharacter(string id)
    {
        if (_activeCharacters.ContainsKey(id))
        {
            return _activeCharacters[id];
        }

        return null;
    }

    /// <summary>
    /// Highest state over the whole party, or LOW when no one is present.
    /// </summary>
    public ResourceState GetMaxResourceState()
    {
        ResourceState maxState = ResourceState.LOW;
        foreach (var c in _activeCharacters)
        {
            var state = c.Value.GetMaxResourceState();
            if (state > maxState)
            {
                maxState = state;
            }
        }

        return maxState;
    }

    #region inventory

    public bool GiveToActiveOrAnyCharacter(string item, int amount = 1)
    {
        ItemData data = cItemManager.main.GetData(item);
        if (string.IsNullOrEmpty(data.id))
        {
            return false;
        }

        return GiveToActiveOrAnyCharacter(data, amount);
    }

    /// <summary>
    /// Tries the active character first. If it refuses, every character is tried in dictionary
    /// order, the active one included, and the first that accepts takes the whole amount.
    /// </summary>
    public bool GiveToActiveOrAnyCharacter(ItemData item, int amount = 1)
    {
        bool success = false;

        if (cCharacterInfo.main.ActiveCharacter.Inventory.ReceiveItem(item, amount))
        {
            success = true;
        }
        else
        {
            success = GiveToAnyCharacter(item, amount);
        }

        return success;
    }

    public bool GiveToAnyCharacter(ItemData item, int amount = 1)
    {
        bool success = false;
        foreach (var c in _activeCharacters)
        {
            if (c.Value.Inventory.ReceiveItem(item, amount))
            {
                success = true;
                break;
            }
        }

        return success;
    }

    public bool TakeFromActiveOrAnyCharacter(string item, int amount = 1)
    {
        ItemData data = cItemManager.main.GetData(item);
        if (string.IsNullOrEmpty(data.id))
        {
            return false;
        }

        return TakeFromActiveOrAnyCharacter(data, amount);
    }

    /// <summary>
    /// The shortfall is computed before removing. Needing 3 when the active character holds 1:
    /// RemoveItem takes that 1, amountLeft is 2, and the other characters cover the rest. An active
    /// character must be set.
    /// </summary>
    public bool TakeFromActiveOrAnyCharacter(ItemData item, int amount = 1)
    {
        int amountLeft = amount - cCharacterInfo.main.ActiveCharacter.Inventory.GetItemCount(item);
        cCharacterInfo.main.ActiveCharacter.Inventory.RemoveItem(item, amount);
        if (amountLeft <= 0)
        {
            return true;
        }
        else
        {
            return TakeFromAnyCharacter(item, amountLeft);
        }
    }

    /// <summary>
    /// Each holder gets a removal request for the whole remaining amount and gives up what it has,
    /// and the remainder carries on to the next. Returns false if the party runs out before the
    /// amount is covered.
    /// </summary>
    public bool TakeFromAnyCharacter(ItemData item, int amount = 1)
    {
        foreach (var c in _activeCharacters)
        {
            int value = c.Value.Inventory.GetItemCount(item);
            if (value <= 0)
            {
                continue;
            }

            int amountLeft = amount - value;
            c.Value.Inventory.RemoveItem(item, amount);
            if (amountLeft <= 0)
            {
                return true;
            }
            else
            {
                amount = amountLeft;
            }
        }

        return false;
    }

    /// <summary>
    /// Pools every unit from all inventories and picks a random set whose values fit within the
    /// budget. Each picked unit is then taken one at a time, from the active character first.
    /// </summary>
    public void RemoveItemValue(float value)
    {
        List<ItemData> totalInv = new List<ItemData>();
        foreach (var c in _activeCharacters)
        {
            totalInv.AddRange(c.Value.Inventory.List);
        }

        var dropItems = RemoveItemValue(totalInv, value);
        foreach (var i in dropItems)
        {
            TakeFromActiveOrAnyCharacter(i);
        }
    }

    /// <summary>
    /// Picks at random among units worth at most the remaining budget and recurses on what is left.
    /// The pick leaves the pool, so the recursion ends. With a budget of 10, picking a 4 leaves 6,
    /// and picking a 6 then matches exactly and stops. It stops early when nothing fits.
    /// </summary>
    List<ItemData> RemoveItemValue(List<ItemData> list, float value)
    {
        List<ItemData> removeItems = new List<ItemData>();

        var possibleItems = list.FindAll(item => item.value <= value);
        if (possibleItems.Count > 0)
        {
            int chosen = Random.Range(0, possibleItems.Count);
            var item = possibleItems[chosen];
            removeItems.Add(item);
            if (item.value < value)
            {
                possibleItems.RemoveAt(chosen);
                removeItems.AddRange(RemoveItemValue(possibleItems, value - item.value));
            }
        }

        return removeItems;
    }

    #endregion

    /// <summary>
    /// Logs, without throwing, three kinds of bad entry. These are start ids without data,
    /// inventory entries whose first part before a command separator names no item, and properties
    /// with no data.
    /// </summary>
    public override void CheckData()
    {
        foreach (var c in _charactersAtStart)
        {
            if (!string.IsNullOrEmpty(c))
            {
                if (string.IsNullOrEmpty(GetData(c).id))
                {
                    Debug.Log("<color=red>Invalid character at start: " + c + "</color>");
                }
            }
        }

        foreach (var c in _data)
        {
            foreach (var i in c.Value.inventory)
            {
                if (!string.IsNullOrEmpty(i))
                {
                    string[] command = i.Split(cGlobalVariables.main.CommandSeparators);
                    if (command.Length > 0)
                    {
                        if (string.IsNullOrEmpty(cItemManager.main.GetData(command[0]).id))
                        {
                            Debug.Log("<color=red>Invalid item of character " + c.Value.id + ": " + i + "</color>");
                        }
                    }
                }
            }

            foreach (var p in c.Value.properties)
            {
                if (!string.IsNullOrEmpty(p))
                {
                    if (string.IsNullOrEmpty(cPropertyManager.main.GetData(p).id))
                    {
                        Debug.Log("<color=red>Invalid property of character " + c.Value.id + ": " + p + "</color>");
                    }
                }
            }
        }
    }
}
