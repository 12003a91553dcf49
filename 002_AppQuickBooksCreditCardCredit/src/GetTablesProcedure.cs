/*
 * Lists table descriptors for a connection, optionally narrowed by table name, and writes each one
 * as a context row. mj describes the inputs; Run opens the connection if needed, fetches the
 * tables, closes the connection in finally and only then copies the rows out. Any failure while
 * fetching is rethrown as an adoGetTables error that carries the original message.
 */
using rqo240H;
using TableDescriptor = rqo240H.AttributeBag;

namespace App.QuickBooks.CreditCardCredit {
	internal class GetTablesProcedure : Operation {
		public string mj() {
			string info="<rsb:info desc='Gets the table descriptors. Uses the internal cache if applicable.'><ns prefix='ado' name='http://www.ns-host.example/ns?AdoOps/'/><input name='" + DataConnection.ConnectionInput + "' desc='The connection string used to initialize a connection.' req='true'/><input name='sysresults' desc='Should the listing be as exactly as it is from sys_tables scripts?' value='TRUE, FALSE' def='TRUE'/><input name='tablename' desc='The tablename used to narrow the results.'/><input name='includinghidden' desc='Determines whether to return the hidden tables.' def='true'/><output name='*:*' desc='The table descriptors.'/></rsb:info>";
			return info;
		}
		public void Run(OperationContext context) {
			DataConnection connection=new DataConnection();
			ResultSet<TableDescriptor> tables=null;
			try {
				connection.h(context.GetInput(DataConnection.ConnectionInput));
				// Open runs only when In() returns false after h receives the connection input.
				if(!connection.In()) {
					connection.Open();
				}
				// Both flags are parsed without a null check, unlike GetTableColumnsProcedure, so
				// their handling when absent rests on the fallback given to TextHelper.ToBoolean.
				bool systemResults=TextHelper.ToBoolean(context.GetInput("sysresults"),false);
				bool includeHidden=TextHelper.ToBoolean(context.GetInput("includinghidden"),false);
				// TableKind.Table limits the listing to tables, and the tablename input is passed
				// through as given, null included.
				tables=connection.GetTables(TableKind.Table,context.GetInput("tablename"),systemResults,includeHidden);
			}
			catch(System.Exception ex) {
				throw CodedErrors.Create("adoGetTables","Unable to get table metadata. Error: {0}",new object[] { TextHelper.ErrorMessage(ex) });
			}
			finally {
				try {
					connection.Close();
				}
				catch(System.Exception closeError) {
					throw CodedErrors.Create("adoGetTables",closeError.Message);
				}
			}
			// Each descriptor's attributes are copied into the current row and EndRow closes that
			// row, giving one output row per table.
			if(tables!=null) {
				using(ResultEnumerator<TableDescriptor> rows=tables.j()) {
					while(rows.MoveNext()) {
						TextHelper.CopyAttributes(rows.Current,context.CurrentRow(),false);
						context.EndRow();
					}
				}
			}
		}
	}
}
