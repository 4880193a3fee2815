/*
 * Stores the position and active state of each direct child of the given parents and later writes
 * them back. Bake fills Objects, but leaves its previous value untouched if any parent is inactive
 * in the hierarchy. Restore matches current children to stored entries by reference, sets
 * anchoredPosition for RectTransforms and position otherwise, then sets the active state. Children
 * without an entry are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Used for saving states for parent transforms and thier childs
/// </summary>
[System.Serializable]
public class TrainBakedState
{
	public TrainBakedObjectState[] Objects;

	public TrainBakedState(params Transform[] parents)
	{
		Debug.Log("So where it's coming?");
		Bake(parents);
	}

	/// <summary>
	/// Saves states for all childrens for transform
	/// </summary>
	public void Bake(params Transform[] parents)
	{
		var all = new List<TrainBakedObjectState>();

		bool anyInactive = parents.Any(p => !p.gameObject.activeInHierarchy);
		if (anyInactive)
		{
			Debug.LogError("Bake Failed!".Colored(Colors.Maroon) + " One of the baked transforms is disabled");
			return;
		}

		foreach (Transform parentTransform in parents)
		{
			if (!parentTransform.gameObject.activeInHierarchy)
			{
				continue;
			}
			foreach (Transform child in parentTransform)
			{
				all.Add(new TrainBakedObjectState(child));
			}
		}

		Objects = all.ToArray();
		Debug.Log("Baked".Colored(Colors.Green));
	}

	/// <summary>
	/// Restores states for all childrn for transform
	/// </summary>
	public void Restore(params Transform[] parents)
	{
		// Nothing is restored before a successful bake. If one child was stored twice, for example
		// because a parent was passed twice to Bake, SingleOrDefault throws on it.
		if (Objects == null)
		{
			return;
		}

		foreach (Transform parent in parents)
		{
			foreach (Transform child in parent)
			{
				Transform childObj = child;
				TrainBakedObjectState objState = Objects.SingleOrDefault(o => o.Object == childObj);
				if (objState == null)
				{
					continue;
				}
				var rectTransform = childObj as RectTransform;
				if (rectTransform != null)
				{
					rectTransform.anchoredPosition = objState.Position;
				}
				else
				{
					childObj.position = objState.Position;
				}
				child.gameObject.SetActive(objState.IsEnabled);
			}
		}
	}
}
