/*
 * Three player sorting layer choices, with Default between MiddleMinus and MiddlePlus.
 */
using UnityEngine;

public enum PlayerSortingLayer
{
    MiddleMinus,
    Default,
    MiddlePlus
}
