using System;
using System.Transactions;
namespace rqo240H {
/// <summary>
/// A plain triple of strings; Clone is shallow, which is enough because strings are immutable.
/// </summary>
internal sealed class GqP : System.ICloneable {
  public object Clone() {
    object o;
    o = MemberwiseClone();
    return o;
  }

  private string first = "";
  private string second = "";
  private string third = "";
  public string h() {
    string s;
    s = second;
    return s;
  }

  public string x() {
    string s;
    s = third;
    return s;
  }

  public string T() {
    string s;
    s = this.first;
    return s;
  }

  public GqP() {
    this.first = "";
    second = "";
    third = "";
  }

  /// <summary>
  /// No null checks, so callers that pass null get null back from the getters.
  /// </summary>
  public GqP(string firstValue, string secondValue, string thirdValue) {
    this.first = firstValue;
    second = secondValue;
    third = thirdValue;
  }
}
}
