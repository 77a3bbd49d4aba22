/*
 * A button handler that makes the next character in the manager's list active, or the previous one
 * when _reverse is set, wrapping around at either end.
 */
using System.Collections.Generic;
using UnityEngine;

public class cSwitchChar : MonoBehaviour {
    //Switch Active Character
    [SerializeField]
    private bool _reverse;
    //==== Code =======================================================================================================================

    #region Button Callback
    public void SwitchChar() {
        List<cCharacter> chars = cCharacterManager.main.GetCharacters();
        cCharacter currentChar = cCharacterManager.main.GetActiveCharacter();
        int currentIndex = chars.IndexOf(currentChar);

        if (!_reverse) {
            // With 3 characters, index 2 wraps to 0. An active character missing from the list
            // gives -1, so the result is the first character.
            int nextIndex = (currentIndex + 1) % chars.Count;
            cCharacter newChar = chars[nextIndex];
            cCharacterInfo.main.SetCharacter(newChar);
        } else {
            // Going back from index 0, or from -1 when the active character isn't listed, wraps to
            // the last character.
            int nextIndex = ((currentIndex - 1 >= 0) ? (currentIndex - 1) : (chars.Count - 1));
            cCharacter newChar = chars[nextIndex];
            cCharacterInfo.main.SetCharacter(newChar);
        }
    }
    #endregion
}
