/*
 * A trade popup built on three inventories: the merchant's stock, the units the player asks for
 * and the units the player offers. GiveContent fills the stock. The player's offer targets the
 * active character's inventory and is relinked when the active character changes. When either
 * offer changes size, UpdateHappiness compares their weighted values and shows a 0 to 100 score as
 * text and as bar width. TryTrade rolls against that score. Success hands the requested items to
 * the characters. Failure either ends the trade and returns the offer, or raises the score the
 * next attempt must beat.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class cMerchantPopup : cPopup {

    public cInventoryDisplay _merchantInventoryDisplay;
    public cInventoryDisplay _merchantOfferDisplay;
    public cInventoryDisplay _playerOfferDisplay;
    cInventory _merchantInventory;
    cInventory _merchantOffer;
    cInventory _playerOffer;
    /// <summary>
    /// Offer sizes at the last score update; -1 differs from any real count.
    /// </summary>
    int _merchantOfferCount = -1;
    int _playerOfferCount = -1;
    public Text _valueText01;
    public Text _valueText02;
    public RectTransform _valueImage;
    /// <summary>
    /// Bar width at 100%, read from the layout in Awake.
    /// </summary>
    float _valueImageOrigSize;

    string _id;
    string[] _highvalue;
    string[] _lowvalue;

    cCharacter _activeCharacter;
    public Sprite _acceptSprite;
    public Sprite _cancelSprite;
    float _happiness;
    /// <summary>
    /// Score of the last failed attempt; it starts at 0, and a later trade needs a score above it.
    /// </summary>
    float _minimalHappiness;

    private void Awake()
    {
        _merchantInventory = _merchantInventoryDisplay.GetComponentInParent<cInventory>();
        _merchantOffer = _merchantOfferDisplay.GetComponentInParent<cInventory>();
        _playerOffer = _playerOfferDisplay.GetComponentInParent<cInventory>();

        _merchantInventory.Init("Merchant", _merchantInventoryDisplay);
        _merchantOffer.Init("MerchantOffer", _merchantOfferDisplay);
        _playerOffer.Init("PlayerOffer", _playerOfferDisplay);
        _valueImageOrigSize = _valueImage.sizeDelta.x;

        // Unity calls only this Awake, so the base one is called explicitly to count the popup as
        // open and fetch its AudioSource.
        base.Awake();
    }


    void Start ()
    {
        // The trade button keeps the popup open because TryTrade decides whether to close, while
        // cancel closes it.
        AddButton(cLocalizationManager.main.GetStrings("_button_trade"), TryTrade, _acceptSprite, true);
        AddButton(cLocalizationManager.main.GetStrings("_button_cancel"), CancelTrade, _cancelSprite, false);
        _playerOffer.SetTarget(cCharacterManager.main.GetActiveCharacter().Inventory);
        _activeCharacter = cCharacterManager.main.GetActiveCharacter();

        // Points the character info inventory display at the player's offer; trade end sets it
        // back to null.
        cCharacterInfo.main._inventoryDisplay.SetTarget(_playerOffer);
        _merchantInventory.UpdateDisplay();
        _merchantOffer.UpdateDisplay();
        _playerOffer.UpdateDisplay();

        UpdateHappiness();
    }


    public bool OfferItem(ItemData item)
    {
        return _playerOffer.ReceiveItem(item, 1);
    }

    public void GiveContent(MerchantData merchant)
    {
        GiveContent(merchant.name, merchant.flavour, merchant.sound, merchant.image);
        _id = merchant.id;
        _highvalue = merchant.highvalue;
        _lowvalue = merchant.lowvalue;
        Dictionary<ItemData, int> itemDict = cItemManager.main.GetItemDictionary(merchant.inventory);
        foreach (KeyValuePair<ItemData, int> itemPair in itemDict)
        {
            _merchantInventory.ReceiveItem(itemPair.Key, itemPair.Value);
        }
    }


    void Update()
    {
        // Only list sizes are compared, so swapping items without changing a count does not
        // refresh the score.
        if (_merchantOfferCount != _merchantOffer.List.Count || _playerOfferCount != _playerOffer.List.Count)
        {
            UpdateHappiness();
        }

        if (_activeCharacter != cCharacterManager.main.GetActiveCharacter())
        {
            _playerOffer.SetTarget(cCharacterManager.main.GetActiveCharacter().Inventory);
            _activeCharacter = cCharacterManager.main.GetActiveCharacter();
        }
    }


    private void UpdateHappiness()
    {
        float value = 0, multiplier;

        foreach (ItemData item in _merchantOffer.List)
        {
            multiplier = 1;
            // Items the merchant values highly count double and low-value items count half; an id
            // in both lists counts as high.
            if (_highvalue.Contains(item.id))
            {
                multiplier = 2;
            } else if (_lowvalue.Contains(item.id))
            {
                multiplier = 0.5f;
            }
            value += item.value * multiplier;
        }

        float offer = 0;
        foreach (ItemData item in _playerOffer.List)
        {
            multiplier = 1;
            if (_highvalue.Contains(item.id))
            {
                multiplier = 2;
            }
            else if (_lowvalue.Contains(item.id))
            {
                multiplier = 0.5f;
            }
            offer += item.value * multiplier;
        }

        // The score is the offer as a percentage of the requested value. If nothing of value is
        // requested, any offer scores 200 and no offer scores 0.
        float percentage = value > 0 ? (offer / value) * 100 : (offer > 0 ? 200 : 0);
        // Maps 50% to 0 and 200% to 100, then clamps: an offer worth 80 for goods worth 100 gives
        // 80%, and (80 - 50) / 3 * 2 = 20.
        percentage = Mathf.Clamp(((percentage - 50) / 3) * 2, 0, 100);
        _valueText01.text = (int)percentage + "%";
        _valueText02.text = (int)percentage + "%";

        Vector2 size = _valueImage.sizeDelta;
        size.x = _valueImageOrigSize * percentage / 100;
        _valueImage.sizeDelta = size;

        _happiness = percentage;
        _merchantOfferCount = _merchantOffer.List.Count;
        _playerOfferCount = _playerOffer.List.Count;
    }


    private void TryTrade()
    {
        // Succeeds only above the last failed score and with a roll below the score, so a score of
        // 20 wins about one roll in five.
        if (_happiness > _minimalHappiness && Random.Range(0f, 100f) < _happiness)
        {
            cCharacterInfo.main._inventoryDisplay.SetTarget(null);
            Close();
            cEventManager.main.StartEvent("_merchantsuccess");
            TradeItems();
        }
        else
        {
            // MerchantFailProbability is a percentage; when this roll hits, the trade ends and the
            // offered items go back.
            if (Random.value < (cGlobalVariables.main.MerchantFailProbability / 100f))
            {
                cCharacterInfo.main._inventoryDisplay.SetTarget(null);
                Close();
                cEventManager.main.StartEvent("_merchantfail");
                ReturnItems();
            }
            else
            {
                // The popup stays open, and this score becomes the bar the next attempt has to
                // beat.
                _minimalHappiness = _happiness;
                cEventManager.main.StartEvent("_merchantfailonce");
            }
        }
    }


    private void CancelTrade()
    {
        cCharacterInfo.main._inventoryDisplay.SetTarget(null);
        cEventManager.main.StartEvent("_merchantcancel");
        ReturnItems();
    }


    private void ReturnItems()
    {
        // Each item goes one unit at a time to the active or any character and is dropped into the
        // world if none takes it.
        foreach (ItemData item in _playerOffer.List)
        {
            if (!cCharacterManager.main.GiveToActiveOrAnyCharacter(item, 1)) {
                cItemManager.main.DropItem(item, 1);
            }
        }
    }


    private void TradeItems()
    {
        // Requested items reach the characters the same way, with the same fallback to a world
        // drop.
        foreach (ItemData item in _merchantOffer.List)
        {
            if (!cCharacterManager.main.GiveToActiveOrAnyCharacter(item, 1))
            {
                cItemManager.main.DropItem(item, 1);
            }
        }
    }
}
