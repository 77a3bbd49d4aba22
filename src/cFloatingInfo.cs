/*
 * Floating marker with a green plus or red minus and an icon. It rises at a fixed speed and
 * destroys itself after its lifetime; both the movement and the lifetime stop while the game is
 * loading.
 */
using UnityEngine;
using TMPro;

public class cFloatingInfo : MonoBehaviour
{
    public TextMeshPro _label;
    public SpriteRenderer _image;
    public float _speedY;

    public float _lifetime;

    private const float ICON_SIZE = 2;



    public void Init(int value, Sprite icon)
    {
        // Zero counts as a gain. Only the sign is shown, never the amount.
        if (value >= 0)
        {
            _label.color = cGlobalVariables.ResourceColorGreen;
            _label.text = "+";
        }
        else
        {
            _label.color = cGlobalVariables.ResourceColorRed;
            _label.text = "-";
        }
        _image.sprite = icon;

        if (icon != null)
        {
            // Example: sprite bounds of 4 by 2 give a scale of 0.5, so the larger side becomes
            // ICON_SIZE units. The pivot offset then puts the icon's lower-left corner at (-1,
            // -1).
            float calculatedScale = ICON_SIZE / Mathf.Max(icon.bounds.size.x, icon.bounds.size.y);
            _image.transform.localPosition = new Vector3(-1, -1, 0) + (Vector3)icon.pivot / icon.pixelsPerUnit * calculatedScale;
            _image.transform.localScale = Vector3.one * calculatedScale;
        }
    }

    void Update()
    {
        if (cGameManager.main.GameState != GameState.LOADING)
        {
            transform.position = transform.position + Vector3.up * Time.deltaTime * _speedY;
            _lifetime -= Time.deltaTime;
            if (_lifetime <= 0)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
