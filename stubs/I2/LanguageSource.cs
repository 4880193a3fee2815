// Stand-in for I2 Localization's LanguageSource and TermData (a Unity plug-in, not available
// here): a list of terms, each with one translation per language, loaded from a CSV file whose
// first row is "Key,<language>,<language>..." (RFC 4180 quoting).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// LoadCsv builds a fresh source from the file. The header's columns after the first become the
    /// languages, and each later row adds a term whose Languages array has one slot per language,
    /// filled by column position so that TryGetTranslation can index it. A row whose first field is
    /// empty is skipped, and a repeated term's later row overwrites its texts.
    /// </summary>
    [Serializable]
    public class TermData
    {
        public string Term = string.Empty;
        public string[] Languages = new string[0];
    }

    public class LanguageSource
    {
        private readonly List<string> _languages = new List<string>();
        private readonly List<TermData> _terms = new List<TermData>();
        private readonly Dictionary<string, TermData> _dictionary = new Dictionary<string, TermData>(StringComparer.Ordinal);

        internal List<string> GetLanguages()
        {
            return new List<string>(_languages);
        }

        /// <summary>
        /// This stub ignores Category and lists every term, unlike I2, where a category narrows the
        /// list to the terms in it.
        /// </summary>
        public List<string> GetTermsList(string Category = null)
        {
            var result = new List<string>(_terms.Count);
            foreach (var term in _terms) result.Add(term.Term);
            return result;
        }

        public TermData GetTermData(string term, bool allowCategoryMistmatch = false)
        {
            if (string.IsNullOrEmpty(term)) return null;
            return _dictionary.TryGetValue(term, out var data) ? data : null;
        }

        /// <summary>Returns the term's data, adding the term with no translations when it is
        /// new.</summary>
        public TermData AddTerm(string term)
        {
            var data = GetTermData(term);
            if (data != null) return data;
            data = new TermData { Term = term, Languages = new string[_languages.Count] };
            _terms.Add(data);
            _dictionary[term] = data;
            return data;
        }

        public void RemoveTerm(string term)
        {
            var data = GetTermData(term);
            if (data == null) return;
            _terms.Remove(data);
            _dictionary.Remove(term);
        }

        /// <summary>I2's rule: the text in the language asked for; "---" stands for a text that
        /// is meant to be empty; with no text there, the first other language that has one.</summary>
        internal bool TryGetTranslation(string term, string language, out string translation)
        {
            translation = null;
            var data = GetTermData(term);
            if (data == null || data.Languages == null) return false;
            var index = _languages.IndexOf(language);
            if (index >= 0 && index < data.Languages.Length && !string.IsNullOrEmpty(data.Languages[index]))
            {
                translation = data.Languages[index] == "---" ? string.Empty : data.Languages[index];
                return true;
            }
            foreach (var text in data.Languages)
            {
                if (string.IsNullOrEmpty(text)) continue;
                translation = text == "---" ? string.Empty : text;
                return true;
            }
            return false;
        }

        internal static LanguageSource LoadCsv(string path)
        {
            var source = new LanguageSource();
            if (!File.Exists(path))
            {
                Debug.LogError("I2 Localization: terms file not found: " + path);
                return source;
            }
            var rows = ParseCsv(File.ReadAllText(path));
            if (rows.Count == 0) return source;
            for (var i = 1; i < rows[0].Count; i++) source._languages.Add(rows[0][i].Trim());
            for (var r = 1; r < rows.Count; r++)
            {
                var row = rows[r];
                if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
                var data = source.AddTerm(row[0]);
                for (var i = 0; i < data.Languages.Length; i++)
                {
                    data.Languages[i] = i + 1 < row.Count ? row[i + 1] : null;
                }
            }
            return source;
        }

        /// <summary>Splits CSV text into rows of fields: fields in double quotes may hold commas,
        /// line breaks and doubled quotes.</summary>
        private static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            var quoted = false;
            var fieldStarted = false;
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else quoted = false;
                    continue;
                }
                switch (c)
                {
                    case '"':
                        quoted = true;
                        fieldStarted = true;
                        break;
                    case ',':
                        row.Add(field.ToString());
                        field.Clear();
                        fieldStarted = true;
                        break;
                    case '\r':
                        break;
                    case '\n':
                        if (fieldStarted || field.Length > 0 || row.Count > 0) row.Add(field.ToString());
                        if (row.Count > 0) rows.Add(row);
                        row = new List<string>();
                        field.Clear();
                        fieldStarted = false;
                        break;
                    default:
                        field.Append(c);
                        fieldStarted = true;
                        break;
                }
            }
            if (fieldStarted || field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
