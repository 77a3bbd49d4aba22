/*
 * Flower catalog that spawns flower pickups as draggable items, chosen at weighted random.
 * FetchData caches the sum of all frequencies after the base class fills _data, and
 * CreateRandomItem draws against that sum. Each spawned item gets DragSuccess and DropItem as
 * callbacks: a successful drag destroys it, and a cancelled one tweens back to a new spawn point.
 * cItemManager also uses these two callbacks for its dropped items.
 */
using System.Collections.Generic;
using UnityEngine;

public class cFlowerPickingManager : cDataManager<FlowerPickingData>
{
    private static cFlowerPickingManager _instance;

    public static cFlowerPickingManager main
    {
        get { return _instance; }
    }

    float _probabilitySum;
    public GameObject _flowerPickingPrefab;

    List<cDraggableItem> _draggableItems = new List<cDraggableItem>();

    void Awake()
    {
        _instance = this;
    }

    protected override void InitDataLoader()
    {
        _dataLoader = new cGSFUFlowerPickingLoader();
    }

    protected override void FetchData()
    {
        // The base call must come first, because the sum is taken over the freshly filled _data.
        base.FetchData();

        // Calculate sum.
        _probabilitySum = 0;
        foreach (var pair in _data)
        {
            _probabilitySum += pair.Value.frequency;
        }
    }

    // Create a random flower item based on the flower frequencies.
    public void CreateRandomItem()
    {
        // The float overload of Random.Range includes both ends. Example: frequencies 2 and 3 give
        // a sum of 5. A draw of 1.5 leaves -0.5 after the first flower and picks it; a draw of 4
        // leaves 2, then -1, and picks the second.
        float random = Random.Range(0, _probabilitySum);

        // Loop all flowers one by one.
        foreach (var pair in _data)
        {
            random -= pair.Value.frequency;
            if (random <= 0.0f)
            {
                // Create draggable item.
                CreateFlowerpicking(pair.Value);
                break;
            }
        }
    }

    public Vector2 GetSpawnPoint()
    {
        // Returns a position at 80% of the screen width and randomly between 40% and 60% of the screen height.
        return new Vector2(Screen.width * 0.8f, Screen.height * Random.Range(0.4f, 0.6f));
    }

    void CreateFlowerpicking(FlowerPickingData data)
    {
        // The flower's items field holds one item id, and an unknown id spawns nothing.
        ItemData item = cItemManager.main.GetData(data.items);
        if (string.IsNullOrEmpty(item.id))
        {
            return;
        }

        cDraggableItem draggableItem = Instantiate(_flowerPickingPrefab).GetComponent<cDraggableItem>();

        // Get spawn position just beyond the right edge of the screen.
        Vector2 pos = GetSpawnPoint();
        // x is moved past the screen's right edge, while y keeps the random height from
        // GetSpawnPoint.
        pos.x = Screen.width + draggableItem.transform.lossyScale.x + 10;

        draggableItem.Setup(item, pos, DragSuccess, DropItem);

        _draggableItems.Add(draggableItem);
    }

    public void DropItem(cDraggableItem draggableItem)
    {
        draggableItem.SetScreenPosition(GetSpawnPoint());
    }

    public void DragSuccess(cDraggableItem draggableItem)
    {
        _draggableItems.Remove(draggableItem);
        Destroy(draggableItem.gameObject);
    }

    public override void CheckData()
    {
        foreach (var pair in _data)
        {
            if (!string.IsNullOrEmpty(pair.Value.items))
            {
                if (string.IsNullOrEmpty(cItemManager.main.GetData(pair.Value.items).id))
                {
                    Debug.Log("<color=red>Invalid item of flowerpicking " + pair.Value.id + ": " + pair.Value.items + "</color>");
                }
            }

            if (pair.Value.image.Length == 0)
            {
                Debug.Log("<color=red>Image link is missing for flower " + pair.Value.id + "</color>");
            }
        }
    }
}
