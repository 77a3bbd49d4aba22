/*
 * Fades the Image and/or Text on its object in, holds it, and fades it out again, optionally after
 * a delay, and restarts each time the object is enabled. A single timer counts down from the sum
 * of all phase lengths, and Update picks the phase from the time that remains. Alphas are scaled
 * against the colours' authored alphas, which are captured in Awake. At the end, the object can be
 * deactivated or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class cFadeImage : MonoBehaviour
{
    public float m_delayTime = 0f;
    public float m_fadeInTime;
    public float m_stayTime;
    public float m_fadeOutTime;
    public bool m_useUnscaledTime = false;
    public bool m_deactivateAfterUse = false;
    public bool m_destroyAfterUse = false;

    /// <summary>
    /// Counts down. The delay phase is the part of the timer above fadeIn + stay + fadeOut.
    /// </summary>
    private float m_fTimer = 0f;

    private Image m_Image;
    private Text m_Text;

    private float m_fGoalAlphaImage;
    private float m_fGoalAlphaText;

    void Awake()
    {
        m_Image = GetComponent<Image>();
        if (m_Image)
        {
            Color col = m_Image.color;
            m_fGoalAlphaImage = col.a;
        }

        m_Text = GetComponent<Text>();
        if (m_Text)
        {
            var col = m_Text.color;
            m_fGoalAlphaText = col.a;
        }
    }

    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        if (m_fadeInTime > 0)
        {
            SetAlpha(0f);
        }
        else
        {
            SetAlpha(1f);
        }

        // Example: delay 1, in 2, stay 3 and out 2 start the timer at 8. At 6 the alpha is 1 - (6
        // - 2 - 3) / 2 = 0.5; from 5 down to 2 it is 1; and at 1 it is 0.5 again.
        m_fTimer = m_delayTime + m_fadeInTime + m_stayTime + m_fadeOutTime;
    }

    private void SetAlpha(float a)
    {
        if (m_Image)
        {
            Color col = m_Image.color;
            col.a = a * m_fGoalAlphaImage;
            m_Image.color = col;
        }

        if (m_Text)
        {
            var col = m_Text.color;
            col.a = a * m_fGoalAlphaText;
            m_Text.color = col;
        }
    }

    void Update()
    {
        if (m_useUnscaledTime)
        {
            m_fTimer -= Time.unscaledDeltaTime;
        }
        else
        {
            m_fTimer -= Time.deltaTime;
        }

        if (m_fTimer > m_fadeInTime + m_stayTime + m_fadeOutTime)
        {
            return;
        }
        else if (m_fTimer > m_stayTime + m_fadeOutTime)
        {
            // This branch cannot be reached when the fade-in time is zero, since its range is then
            // empty, so no division by zero occurs. The fade-out branch below works the same way.
            SetAlpha(1f - (m_fTimer - m_fadeOutTime - m_stayTime) / m_fadeInTime);
        }
        else if (m_fTimer > m_fadeOutTime)
        {
            SetAlpha(1f);
        }
        else if (m_fTimer > 0f)
        {
            SetAlpha(m_fTimer / m_fadeOutTime);
        }
        else if (m_fadeOutTime > 0)
        {
            // After a fade-out the object ends invisible; with no fade-out it ends fully visible.
            // Without deactivate or destroy, this final alpha is set again on every frame.
            SetAlpha(0f);
            if (m_deactivateAfterUse)
            {
                gameObject.SetActive(false);
            }
            if (m_destroyAfterUse)
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            SetAlpha(1f);
            if (m_deactivateAfterUse)
            {
                gameObject.SetActive(false);
            }
            if (m_destroyAfterUse)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
