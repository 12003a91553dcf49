/*
 * Plain holder for three strings. GetName returns the first constructor argument, GetDomain the
 * second and GetStatus the third. The default constructor sets all three to empty strings.
 */
using System;
using System.Transactions;
namespace rqo240H {
internal sealed class SubscribedService : System.ICloneable {
  public object Clone() {
    object o;
    o = MemberwiseClone();
    return o;
  }

  private string first = "";
  private string second = "";
  private string third = "";
  public string GetDomain() {
    string s;
    s = second;
    return s;
  }

  public string GetStatus() {
    string s;
    s = third;
    return s;
  }

  public string GetName() {
    string s;
    s = this.first;
    return s;
  }

  public SubscribedService() {
    this.first = "";
    second = "";
    third = "";
  }

  public SubscribedService(string firstValue, string secondValue, string thirdValue) {
    this.first = firstValue;
    second = secondValue;
    third = thirdValue;
  }
}
}
