using System;
using System.Collections.Generic;
using System.Data.Common;
using rqo240H;

namespace App.QuickBooks.CreditCardCredit {
  /// <summary>
  /// The connection of the SQL operations: the driver's connection (ProviderConnection) and provider (ScriptProvider), opened from
  /// a connection string. Its listings are rows (AttributeBag) named after the driver's descriptor fields (a column's
  /// also with its ColumnName, DataType and script properties, ColumnInfo.Row).
  /// </summary>
  internal class DataConnection {
    /// <summary>The input that holds the connection string.</summary>
    internal static readonly string ConnectionInput = "connection";

    private string connectionString;
    internal ScriptProvider Provider;

    internal void h(string text) {
      connectionString = text;
    }

    internal bool In() {
      return Provider != null;
    }

    internal void Open() {
      DbConnectionStringBuilder parsed = new DbConnectionStringBuilder();
      parsed.ConnectionString = connectionString;
      Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      foreach (string key in parsed.Keys) {
        settings[key] = Convert.ToString(parsed[key]);
      }
      Provider = new ScriptProvider(new ProviderConnection(settings), null);
    }

    /// <summary>The tables named table (all when null); hidden ones only with includeHidden.</summary>
    internal ResultSet<AttributeBag> GetTables(TableKind kind, string table, bool systemResults, bool includeHidden) {
      ResultSet<AttributeBag> rows = new ResultSet<AttributeBag>();
      foreach (TableInfo descriptor in Provider.GetTables(null, null, table, new string[] { kind.ToString().ToUpper() })) {
        if (includeHidden || !descriptor.Hidden) {
          rows.Add(Row(descriptor));
        }
      }
      return rows;
    }

    /// <summary>The columns of table.</summary>
    internal ResultSet<AttributeBag> GetColumns(string table, ListingOptions.ListingMode mode, bool systemResults, bool includeHidden) {
      ResultSet<AttributeBag> rows = new ResultSet<AttributeBag>();
      foreach (ColumnInfo column in Provider.GetColumns(null, null, table, null)) {
        rows.Add(column.Row());
      }
      return rows;
    }

    /// <summary>The pseudo columns of table: the inputs its script declares (IsPseudoColumn).</summary>
    internal ResultSet<AttributeBag> GetPseudoColumns(string table) {
      ResultSet<AttributeBag> rows = new ResultSet<AttributeBag>();
      foreach (ColumnInfo column in Provider.GetColumns(null, null, table, null)) {
        if (column.IsPseudoColumn()) {
          rows.Add(column.Row());
        }
      }
      return rows;
    }

    internal void Close() {
      Provider = null;
    }

    /// <summary>A row holding each public field of a table descriptor under the field's name.</summary>
    private static AttributeBag Row(object descriptor) {
      AttributeBag row = new AttributeBag();
      foreach (System.Reflection.FieldInfo field in descriptor.GetType().GetFields()) {
        row.Set(field.Name, Convert.ToString(field.GetValue(descriptor)));
      }
      return row;
    }
  }

  /// <summary>The kinds of table a listing asks for.</summary>
  internal enum TableKind {
    Table
  }

  /// <summary>How a column listing is made.</summary>
  internal class ListingOptions {
    internal enum ListingMode {
      System
    }
  }

  /// <summary>The rows of a listing.</summary>
  internal class ResultSet<T> : List<T> {
    internal ResultEnumerator<T> j() {
      return new ResultEnumerator<T>(GetEnumerator());
    }
  }

  internal class ResultEnumerator<T> : IDisposable {
    private List<T>.Enumerator rows;

    internal ResultEnumerator(List<T>.Enumerator rows) {
      this.rows = rows;
    }

    public T Current {
      get { return rows.Current; }
    }

    public bool MoveNext() {
      return rows.MoveNext();
    }

    public void Dispose() {
      rows.Dispose();
    }
  }
}
