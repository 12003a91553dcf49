/*
 * Models one additional-note entry as three fields, NoteID, Date and Note, and renders it to XML.
 * InitializeFields fills the field array in that order. GetXml emits only the fields that hold a
 * value. T yields the NoteID element alone, so a list can put it before a modify body.
 */
using System;
namespace rqo240H {
  internal sealed class AdditionalNote : QbRefAggregateField, System.ICloneable {
    public AdditionalNote() : this(null, "AdditionalNotes", "AdditionalNotes", 1, 1, 2) {
    }

    public AdditionalNote(object parent, string name, string retName, int access1, int access2, int access3) : base(parent, name, retName, access1, access2, access3) {
      V("AdditionalNotes", 1, 1, 2);
      SetBaseName("AdditionalNotes");
    }
    public object Clone() {
      object o;
      // MemberwiseClone gives a shallow copy, so the clone shares the three field objects with the
      // original.
      o = MemberwiseClone();
      return o;
    }
    protected override internal void InitializeFields() {
      noteId = new NumberField(null, -1, "NoteID", "NoteID", 2, 0, 2);
      date = new DateField(null, "", "Date", "Date", 2, 2, 0);
      note = new StringField(null, "", "Note", "Note", 0, 0, 2);
      fieldCount = 0;
      ((QbFieldGroup)this).o = new QbField[3];
      ((QbFieldGroup)this).o[fieldCount++] = noteId;
      ((QbFieldGroup)this).o[fieldCount++] = date;
      ((QbFieldGroup)this).o[fieldCount++] = note;
    }
    public override string GetAddOpenTag() {
      string s;
      s = "<AdditionalNotes>";
      return s;
    }

    public override string GetAddCloseTag() {
      string s;
      s = "</AdditionalNotes>";
      return s;
    }
    private NumberField noteId;
    private DateField date;
    private StringField note;
    public override string GetXml() {
      string s = "";
      // -1 is the NoteID default set in InitializeFields and means no id. For example, id 7, an
      // empty date and note "Hi" give the NoteID element followed by the Note element.
      if (noteId.GetValue() != -1) s += noteId.ToXml();
      if (date.GetText().Length != 0) s += date.ToXml();
      if (note.GetText().Length != 0) s += note.ToXml();
      string s1;
      s1 = s;
      return s1;
    }

    public string T() {
      string s;
      if (noteId.GetValue() != -1) s = noteId.ToXml();
      else s = "";
      return s;
    }
  }
}
