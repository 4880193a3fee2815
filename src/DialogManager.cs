using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityQuery;

public class DialogManager : MonoBehaviour
{
	public const string DefaultResourceFolder = "Assets/Scripts/Managers/Dialog System/Resources";
	
	[HideInInspector] public Dialog[] Dialogs;
	
	private void Awake()
	{
		Dialogs = LoadBase();
	}
	
	/// <summary>
	/// Returns all dialogs on current scene for dialog system
	/// </summary>
	public Dialog[] GetDialogs(string sceneNumber, string dName, bool forEditor = false)
	{
		// Dialogs are sorted by PercentOrIndex. For non-editor callers their runtime state is
		// reset, and these reset objects are the shared instances held in Dialogs.
		var dialogs = Dialogs
			.Where(d => d.SceneNumber == sceneNumber && d.ObjectName == dName)
			.OrderBy(d => d.PercentOrIndex)
			.ToArray();
		if(!forEditor)
		{
			Array.ForEach(dialogs, d =>
			{
				d.CurrentIndex = 0;
				d.Ready = false;
				d.TimeElapsed = 0;
			});
		}
		return dialogs.Length != 0 ? dialogs : new Dialog[0];
	}
	
	/// <summary>
	/// Creates empty dialog in source. Loads it to Dialogs array.
	/// </summary>
	public Dialog AddDialog(string sceneNumber, string dName)
	{
		Dialogs = LoadBase();
		Dialog[] dialogs = Dialogs.Where(d => d.SceneNumber == sceneNumber && d.ObjectName == dName).ToArray();
		// The new id is one past the highest existing PercentOrIndex for this scene and object, or
		// 1 if there are none. For example, ids 1 and 3 give 4.
		float id = dialogs.IsNullOrEmpty() ? 1f : dialogs.Max(d => d.PercentOrIndex) + 1f;
		var newDialog = new Dialog(sceneNumber, dName, id);
		Dialogs = LoadBase();
		return newDialog;
	}
	
	/// <summary>
	/// Removes dialog from source and its Dialog array
	/// </summary>
	public void RemoveDialog(Dialog dialog)
	{
		LocalizationManager.UpdateSources();
		LanguageSource source = LocalizationManager.Sources[0];
		
		// Removes only the dialog's message terms, and only from the first language source.
		// Dialogs is then rebuilt from that source.
		Array.ForEach(dialog.Messages, t => source.RemoveTerm(t.Term.Term));
		
		Dialogs = LoadBase();
	}

	/// <summary>
	/// Loads all phrases from dialog source and puts it into uniform dialogs
	/// </summary>
	private Dialog[] LoadBase()
	{
		LocalizationManager.UpdateSources();
		LanguageSource source = LocalizationManager.Sources[0];

		// Only terms under the "Dialog/" prefix are read. A name without '_' would make
		// Split('_')[1] throw.
		var terms = source.GetTermsList().Where(t => t.StartsWith("Dialog/"));
		var termsByScene = terms.GroupBy(t => t.Split('/')[1]);

		List<Dialog> result = new List<Dialog>();

		
		foreach (var sceneTerms in termsByScene)
		{
			var termsByObject = sceneTerms.GroupBy(t => t.Split('_')[0].Split('/').Last());
			foreach (var objectTerms in termsByObject)
			{
				var termsByDialog = objectTerms.GroupBy(t => t.Split('_')[1]);
				foreach (var dialogTerms in termsByDialog)
				{
					var dialogMessageDatas = dialogTerms.Select(message => source.GetTermData(message)).ToList();
					result.Add(new Dialog(dialogMessageDatas.ToArray()));
				}
			}
		}
		
		return result.ToArray();
	}

	/// <summary>
	/// Refreshes dialog base
	/// Called on dialog window closing
	/// </summary>
	public void ReloadBase()
	{
		Dialogs = LoadBase();
	}
}
