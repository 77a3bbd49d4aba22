/*
 * Warning indicator for one resource on a character. EnableWarning sets its icon and tints it by
 * resource state. Update shows a highlight while the player drags a single-use item whose results
 * would lower this resource.
 */
using UnityEngine;

public class cResourceWarning : MonoBehaviour
{
    public ResourceType _type;
    public SpriteRenderer _imageForColor;
    public SpriteRenderer _icon;
    public SpriteRenderer _highlight;

    public cCharacter _character;

    void Awake()
    {
        ActivateImages(false);

        _character = GetComponentInParent<cCharacter>();

        // Its object starts inactive; the methods below still set its renderer state and color
        // while the object stays inactive.
        _imageForColor.gameObject.SetActive(false);
    }

    public void EnableWarning(ResourceType type, Sprite sprite, ResourceState state)
    {
        _icon.sprite = sprite;
        _type = type;

        ActivateImages(true);

        // LOW is green, MEDIUM yellow and HIGH red; any other state keeps the previous colors.
        switch (state)
        {
            case ResourceState.LOW:
                _icon.color = cGlobalVariables.ResourceColorGreen;
                _imageForColor.color = cGlobalVariables.ResourceColorGreen;
                break;
            case ResourceState.MEDIUM:
                _icon.color = cGlobalVariables.ResourceColorYellow;
                _imageForColor.color = cGlobalVariables.ResourceColorYellow;
                break;
            case ResourceState.HIGH:
                _icon.color = cGlobalVariables.ResourceColorRed;
                _imageForColor.color = cGlobalVariables.ResourceColorRed;
                break;
        }
    }

    public void DisableWarning()
    {
        ActivateImages(false);
    }

    void ActivateImages(bool value)
    {
        _highlight.enabled = value;
        _icon.enabled = value;
        _imageForColor.enabled = value;
    }

    void Update()
    {
        // The order of the && terms matters: DraggedItem is read only while a drag is on. The
        // highlight also needs its renderer enabled by EnableWarning to be seen.
        _highlight.gameObject.SetActive(cDraggableItem.IsDragging
                                        && cDraggableItem.DraggedItem.category == ItemCategory.SINGLEUSE
                                        && IsResourceAffected(cDraggableItem.DraggedItem.results));
    }

    private bool IsResourceAffected(cResultManager.EventResult[] results)
    {
        if (results == null)
        {
            return false;
        }

        foreach (cResultManager.EventResult result in results)
        {
            // Only results with a negative probability are considered.
            if (result.probability < 0
                && IsResourceAffected(result))
            {
                return true;
            }
        }

        return false;
    }

    private bool IsResourceAffected(cResultManager.EventResult result)
    {
        bool isAffected = false;

        switch (result.primaryCommand)
        {
            case cResultManager.ResultCommand.CHANGERESOURCE:

                // A result counts as affecting this resource when it is a CHANGERESOURCE result
                // naming this warning's resource type with a negative floatValue, for example
                // intValue equal to (int)_type and floatValue -0.2.
                if (result.intValue == (int)_type
                    && result.floatValue < 0.0f)
                {
                    isAffected = true;
                }
                break;
        }

        return isAffected;
    }
}
