/*
 * Credits screen whose back button returns to the previous game state.
 */
using UnityEngine;

public class cCredits : MonoBehaviour
{
    public void BackButton()
    {
        cGameManager.main.PreviousGameState();
    }
}
