/*
 * Exposes an INSERT, UPDATE or DELETE operation: mj returns a fixed XML description naming the
 * connection, statement and parameter inputs and the rows-affected output, and Run passes the
 * procedure, the context and the connection input on to ProviderCommands.e.
 */
using rqo240H;

namespace App.QuickBooks.CreditCardCredit {
	internal class ExecuteStatementProcedure : ProcedureBase , Operation {
		public string mj() {
			string info="<rsb:info desc='Execute a statement - INSERT, UPDATE or DELETE.'><input name='connection' desc='The connection string to connect to the data source. This syntax of the connection string is same as the SQL syntax.' req='true' source='provider_conn'/><input name='query' desc='The statement to be executed.' req='true'/><input name='param:*' desc='The parameters for the Query. It is not recommended to use this style of input for Java editions.'/> \r\n<input name='paramname#'  desc='The name of the parameter.'/> \r\n<input name='paramvalue#' desc='The value of the parameter.'/> \r\n<input name='paramtype#'  desc='The type of the parameter.'/><output name='rows' desc='The number of rows affected by the statement.'/><output name='*' desc='The other values returned by the statement. E.g. the Id in case of an insert.'/></rsb:info>";
			return info;
		}
		public void Run(OperationContext context) {
			ProviderCommands.e(this,context,context.GetInput("connection"));
		}
	}
	/// <summary>
	/// Adds no members, so it behaves exactly like ExecuteStatementProcedure.
	/// </summary>
	internal class ExecuteStatementRunner : ExecuteStatementProcedure {
	}
}
