using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace rqo240H {
  /// <summary>
  /// An ordered bag of named attributes; a name may hold several values (index 0, 1, ...). Names
  /// are matched ignoring case. Used for operation inputs and for the rows operations write.
  /// </summary>
  internal class AttributeBag {
    private readonly List<string> names = new List<string>();
    private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

    private List<string> Values(string name, bool create) {
      List<string> list;
      if (!values.TryGetValue(name ?? "", out list) && create) {
        list = new List<string>();
        values[name ?? ""] = list;
        names.Add(name ?? "");
      }
      return list;
    }

    /// <summary>The first value of name, or null when it is not set.</summary>
    public string Get(string name) {
      return GetAt(name, 0);
    }

    /// <summary>The value of name at index, or null.</summary>
    public string GetAt(string name, int index) {
      List<string> list = Values(name, false);
      return list == null || index < 0 || index >= list.Count ? null : list[index];
    }

    /// <summary>Sets name to the one value given; a name ending in "#" adds the value after those name holds.</summary>
    public void Set(string name, string value) {
      if (name != null && name.EndsWith("#")) {
        Values(name.Substring(0, name.Length - 1), true).Add(value);
        return;
      }
      List<string> list = Values(name, true);
      list.Clear();
      list.Add(value);
    }

    /// <summary>Sets the value of name at index, filling the gap with nulls.</summary>
    public void SetAt(string name, string value, int index) {
      List<string> list = Values(name, true);
      while (list.Count <= index) {
        list.Add(null);
      }
      list[index] = value;
    }

    /// <summary>How many values name holds.</summary>
    public int ValueCount(string name) {
      List<string> list = Values(name, false);
      return list == null ? 0 : list.Count;
    }

    /// <summary>The names that match a pattern with * and ? wildcards.</summary>
    public string[] FindNames(string pattern) {
      Regex regex = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
      return names.FindAll(n => regex.IsMatch(n)).ToArray();
    }

    /// <summary>Removes name and its values.</summary>
    public void Remove(string name) {
      if (values.Remove(name ?? "")) {
        names.RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
      }
    }

    /// <summary>The names, in the order they were first set.</summary>
    public string[] Names() {
      return names.ToArray();
    }

    private bool columnForm;
    private LookupTable columns;

    /// <summary>Marks the bag as a row given by a column map and a value list.</summary>
    public void SetColumnForm(bool value) {
      columnForm = value;
    }

    /// <summary>The column map: name to index in the value list.</summary>
    public void SetColumnMap(LookupTable map) {
      columns = map;
    }

    /// <summary>Sets each column of the map to its value in the list.</summary>
    public void SetColumnValues(ObjectList list) {
      foreach (System.Collections.DictionaryEntry entry in columns) {
        int index = (int)entry.Value;
        Set((string)entry.Key, index < list.Count ? (string)list[index] : null);
      }
    }
  }
}
