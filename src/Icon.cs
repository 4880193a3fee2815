/*
 * Icon kinds with None placed last, so the zero default is Dialogue.
 */
using UnityEngine;

public enum Icon
{
    Dialogue,
    Exclamation,
    Hunger,
    Illness,
    None
}
