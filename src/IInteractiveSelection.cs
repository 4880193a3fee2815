/*
 * Contract for selectable objects, with select and unselect callbacks and whether they are the
 * active selection.
 */
using UnityEngine;

public interface IInteractiveSelection
{
    bool IsActiveSelection
    {
        get;
    }

    void OnSelected();

    void OnUnselected();
}
