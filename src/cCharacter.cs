/*
 * Drives one party member. It holds resource levels from 0 to 100 and per-character rate
 * percentages, drifts them each frame while the game runs, and turns their states into marker
 * colours, warning icons and the drunk, sick and hurt properties. Explicit changes go through
 * ChangeResource, which clamps the value, plays a sound and queues a floating number that
 * UpdateChangeInfo releases one at a time. Properties are kept as a list of PropertyData whose
 * results are applied on receipt and reversed on removal. Init must supply the CharacterData
 * before Start, which reads the id and portrait from it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(cInventory))]
public class cCharacter : MonoBehaviour
{
    [SerializeField]
    private cFloatingInfo _changeInfoPrefab;

    [SerializeField]
    private SpriteRenderer _activeMarker;

    [SerializeField]
    private SpriteRenderer _portraitContainer;

    [SerializeField]
    private SpriteRenderer _stateSpriteGeneral;

    /// <summary>
    /// Warning slots. UpdateStateSprite fills them from the front with the resources that are
    /// MEDIUM or HIGH.
    /// </summary>
    [SerializeField]
    private cResourceWarning[] _stateSpriteResources;

    /// <summary>
    /// Indexed by resource type. The same sprite serves as the warning icon and as the icon of the
    /// floating change number.
    /// </summary>
    [SerializeField]
    private Sprite[] _stateSprites;

    [SerializeField]
    private Transform _stateChangeStartPosition;

    [SerializeField]
    private ParticleSystem[] _useParticleSystems;

    [SerializeField]
    private Transform _modelContainer;

    /// <summary>
    /// Gates EnqueueInfo only. The character manager switches it on after a new character's
    /// starting items are in place, so their arrival queues no notices through it.
    /// </summary>
    public bool _infoEnabled = false;
    /// <summary>
    /// Seconds until the next queued notice may show. It keeps counting below zero while the queue
    /// is empty, so the first notice after a pause shows at once.
    /// </summary>
    float _infoTimer = 0;

    CharacterData _data;
    Queue<InfoText> _infoQueue = new Queue<InfoText>();
    float _timeBetweenInfos = 1;

    cInventory _inventory;
    List<PropertyData> _properties = new List<PropertyData>();
    /// <summary>
    /// Both arrays hold one slot per resource type. _resourceRates are percentages, where 100
    /// leaves the global drift speed unchanged.
    /// </summary>
    float[] _resources = new float[(int)ResourceType.COUNT_RESOURCES];
    float[] _resourceRates = new float[(int)ResourceType.COUNT_RESOURCES];

    bool _isSick = false;
    bool _isHurt = false;
    bool _isDrunk = false;

    public void EnqueueInfo(InfoText info)
    {
        if (_infoEnabled)
        {
            _infoQueue.Enqueue(info);
        }
    }

    public CharacterData Data
    {
        get
        {
            return _data;
        }
    }

    public cInventory Inventory
    {
        get
        {
            return _inventory;
        }
    }

    public List<PropertyData> Properties
    {
        get
        {
            return _properties;
        }
    }

    public float GetResource(ResourceType type)
    {
        return GetResource((int)type);
    }

    public float GetResource(int type)
    {
        return _resources[type];
    }

    public void SetResource(ResourceType type, float value)
    {
        SetResource((int)type, value);
    }

    public void SetResource(int type, float value)
    {
        ChangeResource(type, value);
    }

    public void IncrementResource(ResourceType type, float value, bool percent = false)
    {
        IncrementResource((int)type, value, percent);
    }

    /// <summary>
    /// With percent set, value is a relative change: 50 raised by 20 gives 50 × 1.2 = 60. Otherwise
    /// it is added, so 50 plus 20 gives 70. ChangeResource then clamps either result to 0..100.
    /// </summary>
    public void IncrementResource(int type, float value, bool percent = false)
    {
        SetResource(type, percent ? GetResource(type) * (1 + value / 100f) : GetResource(type) + value);
    }

    public float GetResourceRate(ResourceType type)
    {
        return GetResourceRate((int)type);
    }

    public float GetResourceRate(int type)
    {
        return _resourceRates[type];
    }

    public void SetResourceRate(ResourceType type, float value)
    {
        SetResourceRate((int)type, value);
    }

    public void SetResourceRate(int type, float value)
    {
        ChangeResourceRate(type, value);
    }

    public void IncrementResourceRate(ResourceType type, float value)
    {
        IncrementResourceRate((int)type, value);
    }

    public void IncrementResourceRate(int type, float value)
    {
        SetResourceRate(type, GetResourceRate(type) + value);
    }

    public ResourceState GetResourceState(ResourceType type)
    {
        return GetResourceState((int)type);
    }

    /// <summary>
    /// The thresholds come from the global settings and act as strict upper bounds: a value equal
    /// to LowResourceLimit is already MEDIUM, and one equal to MediumResourceLimit is HIGH.
    /// </summary>
    public ResourceState GetResourceState(int type)
    {
        if (GetResource(type) < cGlobalVariables.main.LowResourceLimit)
        {
            return ResourceState.LOW;
        }
        else if (GetResource(type) < cGlobalVariables.main.MediumResourceLimit)
        {
            return ResourceState.MEDIUM;
        }
        else
        {
            return ResourceState.HIGH;
        }
    }

    /// <summary>
    /// Compares states by their enum order, so the result is the highest state over every resource.
    /// It is LOW only if all resources are LOW.
    /// </summary>
    public ResourceState GetMaxResourceState()
    {
        ResourceState maxState = ResourceState.LOW;
        for (int i = 0; i < _resources.Length; ++i)
        {
            var state = GetResourceState(i);
            if (state > maxState)
            {
                maxState = state;
            }
        }

        return maxState;
    }

    /// <summary>
    /// Scans every slot except the last three. The strict comparison keeps the lowest index on
    /// ties, so values 5, 5, 9 give type 0. COUNT_RESOURCES remains the answer when no slot is
    /// scanned.
    /// </summary>
    public ResourceType GetMinResource()
    {
        float min = float.MaxValue;
        ResourceType minType = ResourceType.COUNT_RESOURCES;
        for (int i = 0; i < _resources.Length - 3; ++i)
        {
            if (_resources[i] < min)
            {
                min = _resources[i];
                minType = (ResourceType)i;
            }
        }

        return minType;
    }

    /// <summary>
    /// Mirrors GetMinResource over the same slots, and ties again keep the lowest index.
    /// </summary>
    public ResourceType GetMaxResource()
    {
        float max = float.MinValue;
        ResourceType maxType = ResourceType.COUNT_RESOURCES;
        for (int i = 0; i < _resources.Length - 3; ++i)
        {
            if (_resources[i] > max)
            {
                max = _resources[i];
                maxType = (ResourceType)i;
            }
        }

        return maxType;
    }

    /// <summary>
    /// Every explicit change funnels through here. Update's per-frame drift writes the array
    /// directly, so drift makes no sound or notice.
    /// </summary>
    void ChangeResource(int type, float value)
    {
        // The change is measured against the clamped target, so setting 150 from 90 reports +10
        // and a resource already at 100 reports nothing.
        var changeValue = Mathf.Clamp(value, 0, 100) - _resources[type];
        _resources[type] = Mathf.Clamp(value, 0, 100);
        if (!Mathf.Approximately(changeValue, 0))
        {
            PlaySoundChangeResource(type, changeValue);
            // The queued number is the change negated: lowering a resource from 80 to 70 queues
            // +10. This enqueue skips the _infoEnabled check that EnqueueInfo makes.
            _infoQueue.Enqueue(new InfoText(-Mathf.RoundToInt(changeValue), _stateSprites[type]));
        }
    }

    /// <summary>
    /// Stores the rate floored at zero. The difference is taken from the unfloored value, and no
    /// sound or notice follows either way.
    /// </summary>
    void ChangeResourceRate(int type, float value)
    {
        var changeValue = value - _resourceRates[type];
        _resourceRates[type] = Mathf.Max(value, 0);
        if (!Mathf.Approximately(changeValue, 0))
        {
        }
    }

    void ShowInfo(int value, Sprite icon)
    {
        // Each notice is a new instance parented to _stateChangeStartPosition and placed on its
        // origin; cFloatingInfo.Init receives the number and icon.
        cFloatingInfo info = Instantiate(_changeInfoPrefab, _stateChangeStartPosition);
        info.transform.localPosition = Vector3.zero;

        info.Init(value, icon);
    }

    /// <summary>
    /// Releases at most one notice per call and then waits _timeBetweenInfos seconds, so three
    /// changes made in one frame show at 0, 1 and 2 seconds.
    /// </summary>
    void UpdateChangeInfo()
    {
        if (_infoQueue.Count > 0 && _infoTimer <= 0)
        {
            InfoText info = _infoQueue.Dequeue();
            ShowInfo(info.value, info.icon);

            _infoTimer = _timeBetweenInfos;
        }

        _infoTimer -= Time.deltaTime;
    }

    /// <summary>
    /// The character manager calls this right after instantiation, which is before Start. The
    /// optional model is parented to _modelContainer at its origin.
    /// </summary>
    public void Init(CharacterData data, GameObject model)
    {
        _data = data;

        if (model != null)
        {
            var t = Instantiate(model, _modelContainer);
            t.transform.localPosition = Vector3.zero;
        }
    }

    void Awake()
    {

        // RequireComponent guarantees the cInventory is present. Its owner name starts empty, and
        // Start replaces it with the character id once _data is set.
        _inventory = GetComponent<cInventory>();
        _inventory.Init(string.Empty, cCharacterInfo.main._inventoryDisplay, this);
    }

    /// <summary>
    /// Reads _data, so Init must have run before the first frame.
    /// </summary>
    void Start()
    {
        _inventory.Owner = _data.id;

        cImageManager.main.GetFile(_data.image, _portraitContainer, 2.7f);
    }

    /// <summary>
    /// Starting point when no saved values are given: every level is 0 and every rate is 100
    /// percent.
    /// </summary>
    public void ResetResources()
    {
        for (int i = 0; i < (int)ResourceType.COUNT_RESOURCES; ++i)
        {
            _resources[i] = 0;
            _resourceRates[i] = 100;
        }
    }

    /// <summary>
    /// Copies values in order, with no clamping, sound or notices. Each sequence may hold at most
    /// COUNT_RESOURCES values, and a shorter one leaves the remaining slots as they were.
    /// </summary>
    public void SetResources(IEnumerable<float> resources, IEnumerable<float> resourceRates)
    {
        int i = 0;
        foreach (var value in resources)
        {
            _resources[i] = value;
            ++i;
        }

        i = 0;
        foreach (var value in resourceRates)
        {
            _resourceRates[i] = value;
            ++i;
        }
    }

    /// <summary>
    /// Colours the general state sprite and the active marker by GetMaxResourceState, then fills
    /// the warning slots.
    /// </summary>
    void UpdateStateSprite()
    {
        switch (GetMaxResourceState())
        {
            case ResourceState.LOW:
                _stateSpriteGeneral.color = cGlobalVariables.ResourceColorGreen;
                _activeMarker.color = cGlobalVariables.ResourceColorGreen;
                break;

            case ResourceState.MEDIUM:
                _stateSpriteGeneral.color = cGlobalVariables.ResourceColorYellow;
                _activeMarker.color = cGlobalVariables.ResourceColorYellow;
                break;

            case ResourceState.HIGH:
                _stateSpriteGeneral.color = cGlobalVariables.ResourceColorRed;
                _activeMarker.color = cGlobalVariables.ResourceColorRed;
                break;
        }

        int usedWarningSprites = 0;
        // A slot advances only after a MEDIUM or HIGH resource, so a LOW resource written into a
        // slot is overwritten by the next one. With states LOW, HIGH, LOW and two slots, slot 0
        // ends as HIGH, and slot 1 holds the LOW entry until the tail loop disables it. The loop
        // stops when slots, resource types or sprites run out.
        for (int i = 0; usedWarningSprites < _stateSpriteResources.Length && i < (int)ResourceType.COUNT_RESOURCES && i < _stateSprites.Length; ++i)
        {
            var state = GetResourceState(i);
            _stateSpriteResources[usedWarningSprites].EnableWarning((ResourceType)i, _stateSprites[i], state);

            switch (state)
            {
                case ResourceState.MEDIUM:
                case ResourceState.HIGH:
                    ++usedWarningSprites;
                    break;
            }
        }

        // Every slot from the first unfilled one onward is switched off, including a slot last
        // written by a LOW resource.
        while (usedWarningSprites < _stateSpriteResources.Length)
        {
            _stateSpriteResources[usedWarningSprites].DisableWarning();
            ++usedWarningSprites;
        }
    }

    void UpdateActiveMarker()
    {
        if (cCharacterInfo.main.ActiveCharacter == this)
        {
            _activeMarker.enabled = true;
        }
        else
        {
            _activeMarker.enabled = false;
        }
    }

    /// <summary>
    /// Each flag records whether this method granted the property. Properties are therefore
    /// received or removed only when a state crosses into or out of MEDIUM and above, not on every
    /// frame.
    /// </summary>
    void UpdatePropertyResources()
    {
        //drunk
        if (GetResourceState(ResourceType.DRUNKENNESS) >= ResourceState.MEDIUM)
        {
            if (!_isDrunk)
            {
                ReceiveProperty("_drunk");
            }

            _isDrunk = true;
        }
        else
        {
            if (_isDrunk)
            {
                RemoveProperty("_drunk");
            }

            _isDrunk = false;
        }

        //sick
        if (GetResourceState(ResourceType.SICKNESS) >= ResourceState.MEDIUM)
        {
            if (!_isSick)
            {
                ReceiveProperty("_sick");
            }

            _isSick = true;
        }
        else
        {
            if (_isSick)
            {
                RemoveProperty("_sick");
            }

            _isSick = false;
        }

        //hurt
        if (GetResourceState(ResourceType.INJURY) >= ResourceState.MEDIUM)
        {
            if (!_isHurt)
            {
                ReceiveProperty("_hurt");
            }

            _isHurt = true;
        }
        else
        {
            if (_isHurt)
            {
                RemoveProperty("_hurt");
            }

            _isHurt = false;
        }
    }

    void Update()
    {
        // Drift happens only while the game is running. Each second a resource moves by its base
        // rate × global multiplier/100 × personal rate/100, so a base of 2 with multiplier 50 and
        // personal rate 100 moves it 1 per second. Clamping here bypasses ChangeResource, so drift
        // makes no sound or notice.
        if (cGameManager.main.GameState == GameState.RUNNING)
        {
            for (int i = 0; i < _resources.Length; ++i)
            {
                _resources[i] += cGlobalVariables.main.ResourceRate(i) * cGameManager.main.GetGlobalResourceRate(i) * 0.01f * _resourceRates[i] * 0.01f * Time.deltaTime;
                _resources[i] = Mathf.Clamp(_resources[i], 0, 100);
            }
        }

        // Display and property upkeep run in every state except LOADING, so markers keep updating
        // while drift is stopped.
        if (cGameManager.main.GameState != GameState.LOADING)
        {
            UpdateChangeInfo();
            UpdateStateSprite();
            UpdateActiveMarker();
            UpdatePropertyResources();
        }
    }

    public void AnimateUseItem()
    {
        foreach (var ps in _useParticleSystems)
        {
            ps.Play();
        }
    }

    /// <summary>
    /// Makes this the active character in cCharacterInfo, then plays the selection sound.
    /// </summary>
    public void Clicked()
    {
        cCharacterInfo.main.SetCharacter(this);
        cSoundManager.main.PlayCharacterSound();
    }

    /// <summary>
    /// Chooses a clip by resource type and by the sign of the change. Types not listed in the
    /// switch play nothing.
    /// </summary>
    void PlaySoundChangeResource(int type, float difference)
    {
        switch ((ResourceType)type)
        {
            case ResourceType.DOUBT:
            case ResourceType.HUNGER:
            case ResourceType.THIRST:
            case ResourceType.TIREDNESS:
                if (difference > 0)
                {
                    cSoundManager.main.PlayOneShot("resource_any_up");
                }
                else
                {
                    cSoundManager.main.PlayOneShot("resource_any_up");
                }
                break;

            case ResourceType.DRUNKENNESS:
                if (difference > 0)
                {
                    cSoundManager.main.PlayOneShot("resource_drunkenness_up");
                }
                else
                {
                    cSoundManager.main.PlayOneShot("resource_any_up");
                }
                break;

            case ResourceType.INJURY:
                if (difference > 0)
                {
                    cSoundManager.main.PlayOneShot("resource_injury_up02");
                }
                else
                {
                    cSoundManager.main.PlayOneShot("resource_any_up");
                }
                break;

            case ResourceType.SICKNESS:
                if (difference > 0)
                {
                    cSoundManager.main.PlayOneShot("resource_sickness_up02");
                }
                else
                {
                    cSoundManager.main.PlayOneShot("resource_any_up");
                }
                break;
        }
    }

    #region properties

    /// <summary>
    /// Empties the list without calling ApplyResults, so the effects of earlier properties stay.
    /// The manager calls it on a freshly created character.
    /// </summary>
    public void ClearProperties()
    {
        _properties.Clear();
    }

    public bool ReceiveProperty(string property)
    {
        PropertyData data = cPropertyManager.main.GetData(property);

        return ReceiveProperty(data);
    }

    public bool RemoveProperty(string property)
    {
        PropertyData data = cPropertyManager.main.GetData(property);

        return RemoveProperty(data);
    }

    /// <summary>
    /// An empty id or an id already held is refused with false. Otherwise the property is added,
    /// its results are applied and the info panel is refreshed.
    /// </summary>
    public bool ReceiveProperty(PropertyData property)
    {
        if (string.IsNullOrEmpty(property.id))
        {
            return false;
        }

        int index = _properties.FindIndex(e => e.id.Equals(property.id));
        if (index >= 0)
        {
            return false;
        }

        _properties.Add(property);

        cResultManager.ApplyResults(property.results, this, false);
        cCharacterInfo.main.Refresh();

        return true;
    }

    /// <summary>
    /// Removes the first entry with the same id and calls ApplyResults with the flag set, the
    /// counterpart of receiving. Returns false if the id is empty or not held.
    /// </summary>
    public bool RemoveProperty(PropertyData property)
    {
        if (string.IsNullOrEmpty(property.id))
        {
            return false;
        }

        int index = _properties.FindIndex(e => e.id.Equals(property.id));
        if (index < 0)
        {
            return false;
        }

        _properties.RemoveAt(index);
        cResultManager.ApplyResults(property.results, this, true);

        cCharacterInfo.main.Refresh();

        return true;
    }

    /// <summary>
    /// Matches by the id string alone.
    /// </summary>
    public bool HasProperty(string property)
    {
        return _properties.FindIndex(e => e.id.Equals(property)) > -1;
    }

    #endregion

    /// <summary>
    /// One queued floating notice: the signed number to show and its icon.
    /// </summary>
    public struct InfoText
    {
        public int value;
        public Sprite icon;

        public InfoText(int value, Sprite icon)
        {
            this.value = value;
            this.icon = icon;
        }
    }
}
