using System.Text;

namespace rqo240H {
  /// <summary>A text builder: cP appends and returns itself.</summary>
  internal class lVn {
    private readonly StringBuilder sb;

    public lVn() {
      sb = new StringBuilder();
    }

    public lVn(string s) {
      sb = new StringBuilder(s);
    }

    public lVn cP(string s) {
      sb.Append(s);
      return this;
    }

    public lVn cP(object o) {
      sb.Append(o);
      return this;
    }

    /// <summary>Appends the text of s from start up to (not including) end.</summary>
    public lVn jZ(string s, int start, int end) {
      sb.Append(s, start, end - start);
      return this;
    }

    /// <summary>The length.</summary>
    public int Y(string s) {
      return sb.ToString().IndexOf(s);
    }

    public int l() {
      return sb.Length;
    }

    /// <summary>Sets the length.</summary>
    public void T(int length) {
      sb.Length = length;
    }

    public override string ToString() {
      return sb.ToString();
    }
  }
}
