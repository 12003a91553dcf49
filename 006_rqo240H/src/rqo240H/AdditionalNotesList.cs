/*
 * Keeps an ordered list of AdditionalNote items, creating the list on first use, and turns the
 * modified ones into XML. AddItem and w both give new notes "12.0" through h and SetMinModVersion.
 * ToXml wraps each body in the add or modify tags chosen by renderMode.
 */
using System;
using System.Transactions;
using System.Xml.XPath;
using rqo240H;

namespace rqo240H {
  internal sealed class AdditionalNotesList : LineList {
    public AdditionalNotesList(object parent, string name, string groupName, string retName, string groupRetName, int access1, int access2, int access3) : base(parent, name, groupName, retName, groupRetName, access1, access2, access3) {
    }
    public override void AddItem(string source) {
      if (T == null) T = new ItemList();
      AdditionalNote note;
      note = new AdditionalNote();
      note.h("12.0");
      note.SetMinModVersion("12.0");
      note.SetText(source);
      T.Add(note);
    }
    internal override string ToXml() {
      string s;
      int i;
      AdditionalNote note;
      string s1;
      if (T == null) s1 = "";
      else {
        s = "";
        for (i = 0; i < T.Count; i++) {
          note = (AdditionalNote)T[i];
          // Unmodified notes produce no output at all, not even empty tags.
          if (!note.modified) continue;
          string s2 = note.ToXml();
          // In modify mode (renderMode == 1) the NoteID is put first when the body lacks it.
          if (renderMode == 1 && s2.IndexOf("<NoteID>", System.StringComparison.Ordinal) < 0) s2 = note.T() + s2;
          // A body that already starts with either open tag is kept as it is. Otherwise, with
          // renderMode 0, "<Note>x</Note>" becomes
          // "<AdditionalNotes><Note>x</Note></AdditionalNotes>".
          if (!s2.StartsWith(note.GetAddOpenTag(), System.StringComparison.Ordinal) &&
             !s2.StartsWith(note.GetModOpenTag(), System.StringComparison.Ordinal)) s2 = (renderMode == 0 ? note.GetAddOpenTag() : note.GetModOpenTag()) + s2
                                                                                                        + (renderMode == 0 ? note.GetAddCloseTag() : note.GetModCloseTag());
          s += s2;
        }// end For
        s1 = s;
      }
      return s1;
    }
    public int l() {
      int i = T == null ? 0 : T.Count;
      return i;
    }
    public void w(int count) {
      if (T == null) T = new ItemList();
      // This is the gap between the wanted and the current size. With 2 notes, w(5) appends 3
      // blank notes, w(1) truncates to 1, and w(2) changes nothing.
      int i = count - l();
      if (i < 0) {
        T.Truncate(count);
        return;
      }// else
      AdditionalNote note;
      while (i > 0) {
        note = new AdditionalNote();
        note.h("12.0");
        note.SetMinModVersion("12.0");
        T.Add(note);
        i--;
      }// end while
    }
  }// AdditionalNotesList
}
