using System;
using System.Collections;
using System.Collections.Generic;

namespace rqo240H {
  /// <summary>
  /// The context an operation (Operation.Run) runs in. It holds the inputs (an AttributeBag), the objects the
  /// caller hands on by name (such as "connection"), and the row sink: SetValue/SetValueAt set values of the
  /// current row, EndRow ends it. Ended rows go to the RowReceiver given, else to the list Rows().
  /// </summary>
  internal class OperationContext {
    private readonly AttributeBag input;
    private readonly RowReceiver sink;
    private readonly List<AttributeBag> rows;
    private readonly Hashtable objects;
    private readonly List<string[]> messages;
    private AttributeBag row = RowFactory.NewRow();

    public OperationContext(AttributeBag input) : this(input, null, new List<AttributeBag>(), new Hashtable(), new List<string[]>()) {
    }

    private OperationContext(AttributeBag input, RowReceiver sink, List<AttributeBag> rows, Hashtable objects, List<string[]> messages) {
      this.input = input ?? new AttributeBag();
      this.sink = sink;
      this.rows = rows;
      this.objects = objects;
      this.messages = messages;
    }

    /// <summary>The first value of input name, or null.</summary>
    public string GetInput(string name) {
      return input.Get(name);
    }

    /// <summary>The value of input name at index, or null.</summary>
    public string GetInputAt(string name, int index) {
      return input.GetAt(name, index);
    }

    /// <summary>How many values input name holds.</summary>
    public int InputCount(string name) {
      return input.ValueCount(name);
    }

    /// <summary>The inputs.</summary>
    public AttributeBag Inputs() {
      return input;
    }

    /// <summary>The row being written.</summary>
    public AttributeBag CurrentRow() {
      return row;
    }

    /// <summary>A new, empty attribute bag for the input of a nested operation.</summary>
    public AttributeBag NewInput() {
      return new AttributeBag();
    }

    /// <summary>The object handed on under name ("connection", "stream:Content"...), or null.</summary>
    public object GetObject(string name) {
      return objects[name];
    }

    /// <summary>Hands an object on to the operation under name.</summary>
    public void SetObject(string name, object value) {
      objects[name] = value;
    }

    /// <summary>Sets a value of the current row.</summary>
    public void SetValue(string column, string value) {
      row.Set(column, value);
    }

    /// <summary>Sets the value at index of a column of the current row.</summary>
    public void SetValueAt(string column, string value, int index) {
      row.SetAt(column, value, index);
    }

    /// <summary>Ends the current row and starts a new one.</summary>
    public void EndRow() {
      AttributeBag done = row;
      row = RowFactory.NewRow();
      if (sink != null && parent != null) {
        // While target.aU handles the row, it is the current row of the context that ran RunNestedInto, so
        // the target can change it and end it there with EndRow.
        AttributeBag previous = parent.row;
        parent.row = done;
        sink.ReceiveRow(done);
        if (parent.row == done) {
          parent.row = previous;
        }
      } else if (sink != null) {
        sink.ReceiveRow(done);
      } else {
        rows.Add(done);
      }
    }

    /// <summary>Starts the current row afresh (values not ended by EndRow are dropped).</summary>
    public void RestartRow(object item) {
      row = RowFactory.NewRow();
    }

    /// <summary>Ends the current row (as EndRow) with an information message of the operation.</summary>
    public void EndRowWithMessage(string name, string message) {
      messages.Add(new string[] { name, message });
      EndRow();
    }

    /// <summary>Runs another operation with the input given; its rows join these.</summary>
    public void RunNested(Operation operation, AttributeBag input) {
      operation.Run(new OperationContext(input, sink, rows, objects, messages));
    }

    /// <summary>Runs another operation with the input given; its rows go to target.</summary>
    public void RunNestedInto(Operation operation, AttributeBag input, RowReceiver target) {
      OperationContext nested = new OperationContext(input, target, rows, objects, messages);
      nested.parent = this;
      operation.Run(nested);
    }

    private OperationContext parent;

    /// <summary>Runs another operation with the input given and returns its rows.</summary>
    public AttributeBag[] RunNestedForRows(Operation operation, AttributeBag input) {
      List<AttributeBag> found = new List<AttributeBag>();
      operation.Run(new OperationContext(input, null, found, objects, messages));
      return found.ToArray();
    }

    /// <summary>The rows ended so far (when no RowReceiver was given).</summary>
    public List<AttributeBag> Rows() {
      return rows;
    }

    /// <summary>The information messages: {name, message} each.</summary>
    public List<string[]> Messages() {
      return messages;
    }
  }
}
