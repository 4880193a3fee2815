// Stand-in for Easy Save 2 (a Unity plug-in, not available here): ES2, ES2Writer and ES2Reader
// keep tagged values in real files under Application.persistentDataPath (ES2's default folder).
// A file is a JSON object, tag -> value, encoded with System.Text.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
    public static bool Exists(string path)
    {
        return File.Exists(ES2Format.FullPath(path));
    }

    public static void Delete(string path)
    {
        var fullPath = ES2Format.FullPath(path);
        if (File.Exists(fullPath)) File.Delete(fullPath);
    }

    /// <summary>Deletes every save in the default folder. The engine stand-in keeps its
    /// PlayerPrefs file in the same folder (Unity keeps them elsewhere), so that file stays.</summary>
    public static void DeleteDefaultFolder()
    {
        var folder = Application.persistentDataPath;
        var prefs = Path.GetFullPath(PlayerPrefs.FilePath);
        foreach (var file in Directory.GetFiles(folder))
        {
            if (Path.GetFullPath(file) != prefs) File.Delete(file);
        }
        foreach (var directory in Directory.GetDirectories(folder))
        {
            Directory.Delete(directory, true);
        }
    }
}

/// <summary>Collects tagged values; Save writes them into the file, replacing tags that are
/// already there and keeping the others. Values not saved are dropped on Dispose.</summary>
public sealed class ES2Writer : IDisposable
{
    private readonly string _path;
    private readonly JsonObject _tags = new JsonObject();

    private ES2Writer(string path)
    {
        _path = ES2Format.FullPath(path);
    }

    public static ES2Writer Create(string path)
    {
        return new ES2Writer(path);
    }

    /// <summary>Writes a value under a tag; writing a tag again replaces it.</summary>
    public void Write<T>(T param, string tag)
    {
        _tags[tag] = JsonSerializer.SerializeToNode(param, ES2Format.Options);
    }

    public void Save()
    {
        var root = File.Exists(_path) ? ES2Format.Load(_path) : new JsonObject();
        foreach (var pair in _tags)
        {
            root[pair.Key] = pair.Value?.DeepClone();
        }
        var folder = Path.GetDirectoryName(_path);
        if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
        File.WriteAllText(_path, root.ToJsonString(ES2Format.Options));
    }

    public void Dispose()
    {
        _tags.Clear();
    }
}

/// <summary>Reads back the values of a file by the tags they were written under.</summary>
public sealed class ES2Reader : IDisposable
{
    private readonly string _path;
    private JsonObject _tags;

    private ES2Reader(string path)
    {
        _path = ES2Format.FullPath(path);
        if (!File.Exists(_path)) throw new FileNotFoundException("ES2: file not found: " + _path, _path);
        _tags = ES2Format.Load(_path);
    }

    public static ES2Reader Create(string path)
    {
        return new ES2Reader(path);
    }

    public T Read<T>(string tag)
    {
        return Node(tag).Deserialize<T>(ES2Format.Options);
    }

    public T[] ReadArray<T>(string tag)
    {
        return Node(tag).Deserialize<T[]>(ES2Format.Options);
    }

    public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string tag)
    {
        return Node(tag).Deserialize<Dictionary<TKey, TValue>>(ES2Format.Options);
    }

    public void Dispose()
    {
        _tags = null;
    }

    private JsonNode Node(string tag)
    {
        if (_tags == null) throw new ObjectDisposedException(nameof(ES2Reader));
        if (!_tags.TryGetPropertyValue(tag, out var node)) throw new KeyNotFoundException("ES2: tag '" + tag + "' not found in " + _path);
        return node;
    }
}

namespace ES2LoadSaveBox
{
    /// <summary>Easy Save 2's namespace of its load/save box example; the scripts import it and
    /// use nothing from it.</summary>
    internal static class ES2LoadSaveBoxNamespace
    {
    }
}
