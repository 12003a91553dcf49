/*
 * Keeps a static registry of named entries, each pairing a string map with a list of string
 * arrays, filled once by the static constructor. L looks a name up by its upper-cased form and
 * returns a WT holding that entry's map and list.
 */
using System;
using System.Collections.Generic;

namespace rqo240H {
internal partial class WT {
  private static ValueMap<string, ValueMap<string, string>> keywordMaps;

  private static ValueMap<string, List<string[]>> statementLists;

  private ValueMap<string, string> keywordMap;
  private List<string[]> statements;

  /// <summary>
  /// Upper-cases the key before lookup, so "abc" and "ABC" give the same value; a null, empty or
  /// absent key returns null.
  /// </summary>
  public string f(string messageKey) {
    string statement = null;
    if (string.IsNullOrEmpty(messageKey)) {
    } else {
      String upKey = messageKey.ToUpper();
      if (keywordMap.ContainsKey(upKey)) {
        statement = keywordMap.Get(upKey);
      }
    }
    return statement;
  }

  public List<string[]> i() {
    return statements;
  }


  public bool U(string messageKey) {
    return f(messageKey) != null;
  }

  /// <summary>
  /// Copies the map's keys into an array sized to the map's count, in walk order.
  /// </summary>
  public string[] g() {
    ItemWalker e = keywordMap.WalkKeys();
    String[] names = new String[keywordMap.Size()];
    int i = 0;
    while (e.HasNext()) {
      names[i++] = (String) e.Next();
    }
    return names;
  }

  public static WT S() {
    return L("QuickBooks");
  }

  public static bool R(string maprec) {
    return keywordMaps.ContainsKey(maprec.ToUpper());
  }

  /// <summary>
  /// For an unknown name, the returned WT has both fields left unset.
  /// </summary>
  public static WT L(string maprec) {
    string key = maprec.ToUpper();
    WT mRecord = new WT();
    if (keywordMaps.ContainsKey(key)) {
      mRecord.keywordMap = keywordMaps.Get(key);
      mRecord.statements = statementLists.Get(key);
    } 
    return mRecord;
  }


  /// <summary>
  /// Both registries must exist before initQuickBooks stores into them.
  /// </summary>
  static WT() {
    keywordMaps = new ValueMap<string, ValueMap<string, string>>();
    statementLists = new ValueMap<string, List<string[]>>();
    initQuickBooks();
  }

  private static void initQuickBooks() {
    List<string[]> ct = new WalkableList<string[]>();
    // Stored under the upper-cased name to match the upper-casing in L and R.
    statementLists.Set("QuickBooks".ToUpper(), ct);
    keywordMaps.Set("QuickBooks".ToUpper(), new ValueMap<string, string>());
    AddTables(ct);
  }

  }
}
