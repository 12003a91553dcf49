/*
 * Lists the columns of one table for a connection id and writes each column descriptor out as a
 * context row. Inputs are checked and the connection opened and queried inside a try, so every
 * failure inside it, the missing-input checks included, is rethrown as an adoGetTableColumns
 * error. The connection is closed in finally before any row is emitted.
 */
using rqo240H;
using TableDescriptor = rqo240H.AttributeBag;

namespace App.QuickBooks.CreditCardCredit {
	internal class GetTableColumnsProcedure : Operation {
		public string mj() {
			string info="";
			return info;
		}
		public void Run(OperationContext context) {
			DataConnection connection=new DataConnection();
			ResultSet<TableDescriptor> columns=null;
			try {
				bool listPseudoColumns=false;
				bool systemResults=true;
				string connectionId=context.GetInput(DataConnection.ConnectionInput);
				string table=context.GetInput("query:table");
				if(connectionId==null) {
					throw new System.Exception("Connection ID must be specified to get table columns.");
				}
				if(table==null) {
					throw new System.Exception("The table must be specified to get table columns.");
				}
				connection.h(connectionId);
				// Open is called only when In() returns false after h has been given the
				// connection id.
				if(!connection.In()) {
					connection.Open();
				}
				if(context.GetInput("listpseudocolumns")!=null) {
					listPseudoColumns=TextHelper.ToBoolean(context.GetInput("listpseudocolumns"),false);
				}
				if(listPseudoColumns) {
					columns=connection.GetPseudoColumns(table);
				}
				else {
					if(context.GetInput("sysresults")!=null) {
						systemResults=TextHelper.ToBoolean(context.GetInput("sysresults"),false);
					}
					if(!systemResults) {
						// With listpseudocolumns off, sysresults set to false is rejected, while
						// an absent or true value leads to the system listing.
						throw CodedErrors.Create("getTableColumns","The sysresults input is deprecated.");
					}
					columns=connection.GetColumns(table,ListingOptions.ListingMode.System,true,false);
				}
			}
			catch(System.Exception ex) {
				throw CodedErrors.Create("adoGetTableColumns","Unable to get table columns. {0}",new object[] { TextHelper.ErrorMessage(ex) });
			}
			finally {
				try {
					connection.Close();
				}
				catch(System.Exception closeError) {
					throw CodedErrors.Create("adoGetTableColumns",closeError.Message);
				}
			}
			if(columns!=null) {
				using(ResultEnumerator<TableDescriptor> rows=columns.j()) {
					while(rows.MoveNext()) {
						TextHelper.CopyAttributes(rows.Current,context.CurrentRow(),false);
						context.EndRow();
					}
				}
			}
		}
	}
}
