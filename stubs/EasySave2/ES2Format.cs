// Part of the Easy Save 2 stand-in (a Unity plug-in, not available here): the file encoding.
// Values go through System.Text.Json with public fields included and enums by name; Unity value
// types (Vector3, Quaternion, Color...) are written as their fields; a Transform is written by
// value (name, position, rotation, scale) and read back as the Transform of a new GameObject.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Options is built once, with the Transform converter ahead of the Unity value-type factory, and
/// every write and read in ES2Writer and ES2Reader goes through it, so a value must be read back
/// with these same options. Load is where both classes parse a file, and it throws when the
/// top-level JSON value is not an object.
/// </summary>
internal static class ES2Format
{
    public static readonly JsonSerializerOptions Options = CreateOptions();

    private static JsonSerializerOptions CreateOptions()
    {
        var options = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };
        options.Converters.Add(new JsonStringEnumConverter());
        options.Converters.Add(new TransformConverter());
        options.Converters.Add(new UnityValueConverterFactory());
        return options;
    }

    /// <summary>A relative path is taken from the default folder, Application.persistentDataPath.</summary>
    public static string FullPath(string path)
    {
        return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
    }

    public static JsonObject Load(string fullPath)
    {
        var root = JsonNode.Parse(File.ReadAllText(fullPath)) as JsonObject;
        if (root == null) throw new InvalidDataException("ES2: " + fullPath + " is not an Easy Save file");
        return root;
    }

    /// <summary>A Transform as text: "x,y,z;ex,ey,ez;sx,sy,sz;name" (world position and Euler
    /// angles, local scale), so that it can also be a dictionary key.</summary>
    private sealed class TransformConverter : JsonConverter<Transform>
    {
        public override Transform Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return reader.TokenType == JsonTokenType.Null ? null : FromText(reader.GetString());
        }

        public override void Write(Utf8JsonWriter writer, Transform value, JsonSerializerOptions options)
        {
            if (value == null) writer.WriteNullValue();
            else writer.WriteStringValue(ToText(value));
        }

        public override Transform ReadAsPropertyName(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return FromText(reader.GetString());
        }

        public override void WriteAsPropertyName(Utf8JsonWriter writer, Transform value, JsonSerializerOptions options)
        {
            writer.WritePropertyName(ToText(value));
        }

        private static string ToText(Transform t)
        {
            return Join(t.position) + ";" + Join(t.eulerAngles) + ";" + Join(t.localScale) + ";" + t.name;
        }

        private static Transform FromText(string text)
        {
            var parts = text.Split(new[] { ';' }, 4);
            if (parts.Length != 4) throw new JsonException("ES2: not a saved Transform: " + text);
            var t = new GameObject(parts[3]).transform;
            t.position = Split(parts[0]);
            t.eulerAngles = Split(parts[1]);
            t.localScale = Split(parts[2]);
            return t;
        }

        private static string Join(Vector3 v)
        {
            return string.Join(",", v.x.ToString("R", CultureInfo.InvariantCulture), v.y.ToString("R", CultureInfo.InvariantCulture), v.z.ToString("R", CultureInfo.InvariantCulture));
        }

        private static Vector3 Split(string text)
        {
            var c = text.Split(',');
            if (c.Length != 3) throw new JsonException("ES2: not a saved vector: " + text);
            return new Vector3(Parse(c[0]), Parse(c[1]), Parse(c[2]));
        }

        private static float Parse(string text)
        {
            return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Unity's value types (Vector2, Vector3, Quaternion, Color...) as an object of
    /// their public fields; their computed properties (normalized, eulerAngles...) are left out.</summary>
    private sealed class UnityValueConverterFactory : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert)
        {
            return typeToConvert.IsValueType && !typeToConvert.IsPrimitive && !typeToConvert.IsEnum
                && typeToConvert.Assembly == typeof(UnityEngine.Object).Assembly
                && typeToConvert.Namespace == "UnityEngine";
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            return (JsonConverter)Activator.CreateInstance(typeof(UnityValueConverter<>).MakeGenericType(typeToConvert));
        }
    }

    private sealed class UnityValueConverter<T> : JsonConverter<T> where T : struct
    {
        private static readonly FieldInfo[] Fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public);

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType != JsonTokenType.StartObject) throw new JsonException("ES2: expected an object for " + typeof(T).Name);
            object boxed = default(T);
            while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
            {
                var name = reader.GetString();
                reader.Read();
                var field = Array.Find(Fields, f => f.Name == name);
                if (field == null)
                {
                    reader.Skip();
                    continue;
                }
                field.SetValue(boxed, JsonSerializer.Deserialize(ref reader, field.FieldType, options));
            }
            return (T)boxed;
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            foreach (var field in Fields)
            {
                writer.WritePropertyName(field.Name);
                JsonSerializer.Serialize(writer, field.GetValue(value), field.FieldType, options);
            }
            writer.WriteEndObject();
        }
    }
}
