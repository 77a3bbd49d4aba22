/*
 * A small value record that pairs an item's sprite and name with the character that holds it.
 */
using UnityEngine;

public struct cItem {
    public Sprite _img;
    public string _name;
    public cCharacter _owner;
}
