using System;
using System.Collections;
using System.Collections.Generic;

namespace rqo240H {
  /// <summary>
  /// The context an operation (MM.mU) runs in. It holds the inputs (a lua), the objects the
  /// caller hands on by name (such as "connection"), and the row sink: aZ/jW set values of the
  /// current row, SY ends it. Ended rows go to the Wol given, else to the list Rows().
  /// </summary>
  internal class llT {
    private readonly lua input;
    private readonly Wol sink;
    private readonly List<lua> rows;
    private readonly Hashtable objects;
    private readonly List<string[]> messages;
    private lua row = WVM.T();

    public llT(lua input) : this(input, null, new List<lua>(), new Hashtable(), new List<string[]>()) {
    }

    private llT(lua input, Wol sink, List<lua> rows, Hashtable objects, List<string[]> messages) {
      this.input = input ?? new lua();
      this.sink = sink;
      this.rows = rows;
      this.objects = objects;
      this.messages = messages;
    }

    /// <summary>The first value of input name, or null.</summary>
    public string Wo(string name) {
      return input.Wq(name);
    }

    /// <summary>The value of input name at index, or null.</summary>
    public string ag(string name, int index) {
      return input.oE(name, index);
    }

    /// <summary>How many values input name holds.</summary>
    public int Wa(string name) {
      return input.WX(name);
    }

    /// <summary>The inputs.</summary>
    public lua SR() {
      return input;
    }

    /// <summary>The row being written.</summary>
    public lua SL() {
      return row;
    }

    /// <summary>A new, empty attribute bag for the input of a nested operation.</summary>
    public lua SI() {
      return new lua();
    }

    /// <summary>The object handed on under name ("connection", "stream:Content"...), or null.</summary>
    public object Wk(string name) {
      return objects[name];
    }

    /// <summary>Hands an object on to the operation under name.</summary>
    public void Wk(string name, object value) {
      objects[name] = value;
    }

    /// <summary>Sets a value of the current row.</summary>
    public void aZ(string column, string value) {
      row.oq(column, value);
    }

    /// <summary>Sets the value at index of a column of the current row.</summary>
    public void jW(string column, string value, int index) {
      row.jX(column, value, index);
    }

    /// <summary>Ends the current row and starts a new one.</summary>
    public void SY() {
      lua done = row;
      row = WVM.T();
      if (sink != null && parent != null) {
        // While target.aU handles the row, it is the current row of the context that ran jc, so
        // the target can change it and end it there with SY.
        lua previous = parent.row;
        parent.row = done;
        sink.aU(done);
        if (parent.row == done) {
          parent.row = previous;
        }
      } else if (sink != null) {
        sink.aU(done);
      } else {
        rows.Add(done);
      }
    }

    /// <summary>Starts the current row afresh (values not ended by SY are dropped).</summary>
    public void Wt(object item) {
      row = WVM.T();
    }

    /// <summary>Ends the current row (as SY) with an information message of the operation.</summary>
    public void of(string name, string message) {
      messages.Add(new string[] { name, message });
      SY();
    }

    /// <summary>Runs another operation with the input given; its rows join these.</summary>
    public void oU(MM operation, lua input) {
      operation.mU(new llT(input, sink, rows, objects, messages));
    }

    /// <summary>Runs another operation with the input given; its rows go to target.</summary>
    public void jc(MM operation, lua input, Wol target) {
      llT nested = new llT(input, target, rows, objects, messages);
      nested.parent = this;
      operation.mU(nested);
    }

    private llT parent;

    /// <summary>Runs another operation with the input given and returns its rows.</summary>
    public lua[] ni(MM operation, lua input) {
      List<lua> found = new List<lua>();
      operation.mU(new llT(input, null, found, objects, messages));
      return found.ToArray();
    }

    /// <summary>The rows ended so far (when no Wol was given).</summary>
    public List<lua> Rows() {
      return rows;
    }

    /// <summary>The information messages: {name, message} each.</summary>
    public List<string[]> Messages() {
      return messages;
    }
  }
}
