using rqo240H;

namespace App.QuickBooks.CreditCardCredit {
  /// <summary>
  /// Runs the SQL of the SQL operations through the driver's provider: the query input with its
  /// positional parameters (paramvalue, one value each).
  /// </summary>
  internal static class SqlOperations {
    /// <summary>Runs a SELECT and writes one row for each row it returns.</summary>
    internal static void RunQuery(ProcedureBase procedure, OperationContext context, string connectionString) {
      StatementResult result = Run(procedure, context, connectionString);
      foreach (object[] values in result.Rows) {
        for (int i = 0; i < result.Columns.Count; i++) {
          context.SetValue(result.Columns[i].Name, values[i] == null ? null : values[i].ToString());
        }
        context.EndRow();
      }
      // With no rows the columns are still written, in a row that is not ended.
      if (result.Rows.Count == 0) {
        foreach (ColumnInfo column in result.Columns) {
          context.SetValue(column.Name, null);
        }
      }
    }

    internal static StatementResult Run(ProcedureBase procedure, OperationContext context, string connectionString) {
      DataConnection connection = new DataConnection();
      connection.h(connectionString);
      procedure.Open(connection);
      if (!connection.In()) {
        connection.Open();
      }
      try {
        StatementCommand command = new StatementCommand(context.GetInput("query"));
        for (int i = 0; i < context.InputCount("paramvalue"); i++) {
          command.Content().Statement().BindParameter(i, context.GetInputAt("paramvalue", i));
        }
        return connection.Provider.Execute(command, new ParameterValues(), 0);
      } finally {
        connection.Close();
      }
    }
  }

  /// <summary>Runs the statements (INSERT, UPDATE, DELETE) of the SQL operations.</summary>
  internal static class ProviderCommands {
    /// <summary>Runs the statement and writes one row: the affected rows and any values it returns.</summary>
    internal static void e(ProcedureBase procedure, OperationContext context, string connectionString) {
      StatementResult result = SqlOperations.Run(procedure, context, connectionString);
      context.SetValue("rows", result.AffectedRows.ToString());
      if (result.Rows.Count > 0) {
        for (int i = 0; i < result.Columns.Count; i++) {
          object value = result.Rows[0][i];
          context.SetValue(result.Columns[i].Name, value == null ? null : value.ToString());
        }
      }
      if (result.Written != null) {
        foreach (string name in result.Written.Names()) {
          if (name.IndexOf('@') < 0) {
            context.SetValue(name, result.Written.Get(name));
          }
        }
      }
      context.EndRow();
    }
  }
}
