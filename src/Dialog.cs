/*
 * Groups dialog lines whose data lives in localization term strings, of the form shown on
 * SceneNumber below. DialogMessageData wraps one TermData and parses scene, object, percent or
 * index, message number, notifier flag and duration from its Term text on every read. Dialog holds
 * an array of these. Its name, scene and percent come from the first message, while Duration takes
 * the largest and Notifier is true if any message has it. Its setters pass the value to every
 * message. The name-based constructor and AddMessage create terms in the first loaded localization
 * source, and RemoveMessage deletes them from it.
 */
using System;
using System.Globalization;
using System.Linq;
using I2.Loc;
using UnityEngine;

[Serializable]
public class Dialog
{
    [HideInInspector]
    public Int32 CurrentIndex;
    [HideInInspector]
    public Boolean Ready;
    [HideInInspector]
    public Single TimeElapsed;
 
    [HideInInspector]
    public DialogMessageData[] Messages;

    /// <summary>
    /// Creates one new term, numbered 1 because Messages starts empty.
    /// </summary>
    public Dialog(string sceneNumber, string name, float percentOrIndex = 1f)
    {
        AddMessage(sceneNumber, name, percentOrIndex);
    }

    public Dialog(params TermData[] terms)
    {
        // With no terms, Messages stays null, so getters that read Messages[0] will fail.
        if(terms == null || terms.Length == 0)
        {
            Debug.LogError("Dialog created with no terms");
            return;
        }
        Array.ForEach(terms, AddMessage);
    }

    public String ObjectName { get { return Messages[0].ObjectName; } }
    public String SceneNumber { get { return Messages[0].SceneNumber; } }
    
    public Single PercentOrIndex
    {
        get { return Messages[0].PercentOrIndex; }
        set { Array.ForEach(Messages, (m) => { m.PercentOrIndex = value; }); }
    }

    /// <summary>
    /// -1 marks "not read yet"; the first CachedPercents read stores PercentOrIndex and later
    /// changes to it are not seen.
    /// </summary>
    private Single _cachedPercents = -1f;

    public Single CachedPercents
    {
        get
        {
            if (Mathf.Approximately(_cachedPercents, -1f))
            {
                _cachedPercents = PercentOrIndex;
            }
            return _cachedPercents; 
        }
    }

    public Int32 Duration
    {
        get { return Messages.Max(m => m.Duration); }
        set { Array.ForEach(Messages, (m) => { m.Duration = value; }); }
    }

    public Boolean Notifier
    {
        get { return Messages.Any(m => m.Notifier); }
        set { Array.ForEach(Messages, (m) => { m.Notifier = value; }); }
    }

    public void AddMessage(String sceneNumber, String objectName, Single percentOrIndex)
    {
        Messages = Messages ?? new DialogMessageData[0];

        // Numbers continue after the highest existing one rather than the count; e.g. messages
        // numbered 1 and 3 give the next one 4.
        var indexMessage = (Messages.Length == 0) ? 
            1 : Messages.Max(m => m.MessageNumber) + 1;

        var newMessage = new DialogMessageData(sceneNumber, objectName, percentOrIndex, indexMessage);

        Messages = Messages.Concat(new [] { newMessage }).ToArray();
    }

    /// <summary>
    /// Wraps an existing term as is; no number is assigned and the localization source is not
    /// touched.
    /// </summary>
    public void AddMessage(TermData term)
    {
        Messages = Messages ?? new DialogMessageData[0];
        var newMessage = new DialogMessageData(term);
        Messages = Messages.Concat(new[] { newMessage }).ToArray();
    }

    /// <summary>
    /// Deletes the term from the first localization source, then drops that message object from the
    /// array by reference.
    /// </summary>
    public void RemoveMessage(Int32 index)
    {
        var removedMessage = Messages[index];

        LocalizationManager.UpdateSources();
        var source = LocalizationManager.Sources[0];

        source.RemoveTerm(removedMessage.Term.Term);
        Messages = Messages.Except(new [] { removedMessage }).ToArray();
    }
}

[Serializable]
public class DialogMessageData
{
    public TermData Term { get; private set; }

    public DialogMessageData(TermData term)
    {
        Term = term;
    }

    public DialogMessageData(string sceneNumber, string objectName, float percentOrIndex, int messageNumber)
    {
        var termData = NewTermData(sceneNumber, objectName, percentOrIndex, messageNumber);

        // Sources are refreshed first so that Sources[0] reflects the currently loaded
        // localization data.
        LocalizationManager.UpdateSources();
        var source = LocalizationManager.Sources[0];

        Term = source.AddTerm(termData);
    }
    
    /// <summary>
    /// Terms look like
    /// "Dialog/&lt;scene&gt;/&lt;object&gt;_&lt;percent&gt;_&lt;number&gt;|N|&lt;duration&gt;". The
    /// percent and number are the last two '_' fields, so an object name may hold '_'.
    /// </summary>
    public String SceneNumber { get { return Term.Term.Split('/')[1]; } }
    /// <summary>
    /// For "Dialog/3/Old_Man_0.5_2|N|120" the third '/' field splits into Old, Man, 0.5, 2|N|120;
    /// dropping the last two gives "Old_Man".
    /// </summary>
    public String ObjectName { get { var f = Term.Term.Split('/')[2].Split('_'); return String.Join("_", f.Take(f.Length - 2)); } }

    public Single PercentOrIndex
    {
        get
        {  
            // Parsed with the invariant culture, as the index mark is written.
            var f = Term.Term.Split('/')[2].Split('_');
            return Single.Parse(f[f.Length - 2], CultureInfo.InvariantCulture); 
        }
        set
        {
            if (!Mathf.Approximately(PercentOrIndex, value))
                UpdateTerm(UpdatedTermData(value, Notifier, Duration));
        }
    }

    public Boolean Notifier
    {
        get
        {
            // True when any '|' separated option is exactly "N"; the leading term text never
            // matches.
            return Term.Term.Split('|').Any(t => t == "N");
        }
        set
        {
            if (Notifier != value)
                UpdateTerm(UpdatedTermData(PercentOrIndex, value, Duration));
        }
    }

    public Int32 Duration
    {
        get
        {
            // The option that parses as an integer is the duration; e.g. "...|N|120" gives 120,
            // and no numeric option gives 0.
            var durationString = Term.Term.Split('|').Where(opt => { var d = 0; return Int32.TryParse(opt, out d); }).SingleOrDefault();
            if (String.IsNullOrEmpty(durationString)) return 0;
            return int.Parse(durationString);
        }
        set
        {
            // Values above 600 become 0, and UpdatedTermData writes only 1 to 599, so 0 and 600
            // both leave no duration option.
            if(value > 600) value = 0;
            if (Duration != value)
                UpdateTerm(UpdatedTermData(PercentOrIndex, Notifier, value));
        }
    }

    /// <summary>
    /// The last '_' field still carries the options, so the text before the first '|' is parsed;
    /// "2|N|120" gives 2.
    /// </summary>
    public Int32 MessageNumber { get { return Int32.Parse((Term.Term.Split('/')[2].Split('_').Last()).Split('|')[0]); } }

    /// <summary>
    /// Rebuilds the term from the current scene, object name and message number with the given
    /// percent and options, writing "|N" before the duration.
    /// </summary>
    private string UpdatedTermData(Single indexMark, Boolean notifier, Int32 duration)
    {
        var options = String.Empty;
        if (notifier)
            options += "|N";
        if (duration > 0 && duration < 600)
            options += "|" + duration;

        // The index mark is formatted with the invariant culture, so a fraction such as 0.5 is
        // written "0.5" on every machine.
        return "Dialog/" + SceneNumber + "/" + ObjectName + "_" + indexMark.ToString(CultureInfo.InvariantCulture) + "_" + MessageNumber + options;
    }

    private string NewTermData(string stationNumber, string objectName, float indexMark, int messageNumber)
    {
        // The same layout with no options, so a new term has no notifier flag and a duration of 0.
        return "Dialog/" + stationNumber + "/" + objectName + "_" + indexMark.ToString(CultureInfo.InvariantCulture) + "_" + messageNumber;
    }

    private void UpdateTerm(String term)
    {
    }
}
