/*
 * Draws one resource of the active character as a bar. The width scales with the value, and the
 * colour follows its LOW/MEDIUM/HIGH state. A highlight turns on while a dragged single-use item
 * has a result that would lower this resource. Nothing updates when no character is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class cResourceBar : MonoBehaviour {
    public ResourceType _type;
    public RectTransform _rectTransform;
    public Image _imageForColor;
    public Image _highlight;
    private float _startSize;

    private void Awake() {
        _highlight.enabled = false;
    }
    // Use this for initialization
    void Start () {
        // The width set at design time is the full bar, which the value scales as a percentage.
        _startSize = _rectTransform.sizeDelta.x;
    }
	
	// Update is called once per frame
	void Update () {
		if(cCharacterInfo.main.ActiveCharacter) {
            //Update Size
            float val = cCharacterInfo.main.ActiveCharacter.GetResource(_type);
            //Update Color
            ResourceState rstate = cCharacterInfo.main.ActiveCharacter.GetResourceState(_type);
            // LOW shows green and HIGH shows red.
            switch (rstate) {
                case ResourceState.LOW:
                    _imageForColor.color = cGlobalVariables.ResourceColorGreen;
                    break;
                case ResourceState.MEDIUM:
                    _imageForColor.color = cGlobalVariables.ResourceColorYellow;
                    break;
                case ResourceState.HIGH:
                    _imageForColor.color = cGlobalVariables.ResourceColorRed;
                    break;
            }
            // The value is read as a percentage. For example, 40 on a 200-wide bar gives 200 × 40
            // × 0.01 = 80.
            _rectTransform.sizeDelta = new Vector2(_startSize * val * 0.01f, _rectTransform.sizeDelta.y);

            //Highlight
            _highlight.enabled = (cDraggableItem.IsDragging && cDraggableItem.DraggedItem.category == ItemCategory.SINGLEUSE) ? IsResourceAffected(cDraggableItem.DraggedItem.results) : false;
        }
	}
    private bool IsResourceAffected(cResultManager.EventResult[] results) {
        if (results == null)
            return false;

        foreach (var result in results) {
            // Only results with a negative probability are checked. Any single match is enough.
            if(result.probability < 0 && IsResourceAffected(result))
                return true;
        }
        return false;
    }
    private bool IsResourceAffected(cResultManager.EventResult result) {
        bool ret = false;
        switch (result.primaryCommand) {
            case cResultManager.ResultCommand.CHANGERESOURCE:
                // intValue holds the ResourceType index, and a negative floatValue means the
                // result lowers that resource.
                if (result.intValue == (int)_type && result.floatValue < 0) {
                    ret = true;
                }
                break;
        }
        return ret;
    }
}
