using System.Text;

namespace rqo240H {
  /// <summary>A text builder: cP appends and returns itself.</summary>
  internal class TextAppender {
    private readonly StringBuilder sb;

    public TextAppender() {
      sb = new StringBuilder();
    }

    public TextAppender(string s) {
      sb = new StringBuilder(s);
    }

    public TextAppender Append(string s) {
      sb.Append(s);
      return this;
    }

    public TextAppender Append(object o) {
      sb.Append(o);
      return this;
    }

    /// <summary>Appends the text of s from start up to (not including) end.</summary>
    public TextAppender Append(string s, int start, int end) {
      sb.Append(s, start, end - start);
      return this;
    }

    /// <summary>The length.</summary>
    public int IndexOf(string s) {
      return sb.ToString().IndexOf(s);
    }

    public int Length() {
      return sb.Length;
    }

    /// <summary>Sets the length.</summary>
    public void SetLength(int length) {
      sb.Length = length;
    }

    public override string ToString() {
      return sb.ToString();
    }
  }
}
