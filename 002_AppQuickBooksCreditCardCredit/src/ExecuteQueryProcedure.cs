/*
 * Exposes a SELECT operation: mj returns a fixed XML description of its inputs (connection, query,
 * parameters) and its output, and Run hands the procedure, the context and the connection input to
 * SqlOperations.RunQuery, which does the work.
 */
using rqo240H;

namespace App.QuickBooks.CreditCardCredit {
	internal class ExecuteQueryProcedure : ProcedureBase , Operation {
		public string mj() {
			string info="<rsb:info desc='Executes a SELECT query.'><input name='connection' desc='The connection string to connect to the data source. This syntax of the connection string is same as the SQL syntax.' req='true' source='provider_conn'/><input name='query' desc='The query to be executed.' req='true'/><input name='param:*' desc='The parameters for the Query. It is not recommended to use this style of input for Java editions.'/> \r\n<input name='paramname#'  desc='The name of the parameter.'/> \r\n<input name='paramvalue#' desc='The value of the parameter.'/> \r\n<input name='paramtype#'  desc='The type of the parameter.'/><output name='*:*' desc='The results of the query.'/></rsb:info>";
			return info;
		}
		public void Run(OperationContext context) {
			SqlOperations.RunQuery(this,context,context.GetInput("connection"));
		}
	}
	/// <summary>
	/// Adds no members, so it runs exactly as ExecuteQueryProcedure.
	/// </summary>
	internal class ExecuteQueryRunner : ExecuteQueryProcedure {
	}
}
