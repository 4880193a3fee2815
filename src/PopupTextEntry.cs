/*
 * Plain value type carrying a popup's name, an integer value and a garbage flag.
 */
using UnityEngine;

public struct PopupTextEntry
{
    public string Name;
    public int Value;
    public bool IsGarbage;
}
