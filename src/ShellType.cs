/*
 * Shell kinds; Shotgun is the only member, so it is also the default.
 */
using UnityEngine;

public enum ShellType
{
    Shotgun,
}
