namespace App.QuickBooks.CreditCardCredit {
	internal class GetTableColumnsProcedure : ICommand {
		public string GetInfoXml() {
			string info="";
			return info;
		}
		public void Execute(IRequestContext context) {
			DataConnection connection=new DataConnection();
			ResultSet<TableDescriptor> columns=null;
			try {
				bool listPseudoColumns=false;
				bool systemResults=true;
				// Both the connection id and the table name are required; a missing one fails
				// before any connection is opened.
				string connectionId=context.vH(DataConnection.bti);
				string table=context.vH("query:table");
				if(connectionId==null) {
					throw new System.Exception("Connection ID must be specified to get table columns.");
				}
				if(table==null) {
					throw new System.Exception("The table must be specified to get table columns.");
				}
				connection.h(connectionId);
				// The connection is opened only if it is not already open.
				if(!connection.In()) {
					connection.gx();
				}
				if(context.vH("listpseudocolumns")!=null) {
					listPseudoColumns=IntParser.N(context.vH("listpseudocolumns"));
				}
				// Pseudo-column listing takes priority and skips the sysresults check entirely.
				if(listPseudoColumns) {
					columns=connection.dS(table);
				}
				else {
					if(context.vH("sysresults")!=null) {
						systemResults=IntParser.N(context.vH("sysresults"));
					}
					// sysresults defaults to true; asking for false is rejected rather than
					// ignored.
					if(!systemResults) {
						throw new ServiceException("getTableColumns","The sysresults input is deprecated.");
					}
					columns=connection.R(table,ListingOptions.ListingMode.System,true,false);
				}
			}
			catch(System.Exception ex) {
				// Every failure, including the validation errors above, is rethrown wrapped with
				// the adoGetTableColumns code.
				throw ErrorFactory.d("adoGetTableColumns","Unable to get table columns. {0}",new object[] { ErrorFormatter.B(ex) });
			}
			finally {
				try {
					// The connection is closed before results are written, so the returned set
					// must not depend on an open connection.
					connection.Ik();
				}
				catch(System.Exception closeError) {
					throw new ServiceException("adoGetTableColumns",closeError.Message);
				}
			}
			if(columns!=null) {
				using(ResultEnumerator<TableDescriptor> rows=columns.j()) {
					while(rows.MoveNext()) {
						// Each descriptor is written and then committed as its own output row.
						context.vW().bE(rows.Current);
						context.vr();
					}
				}
			}
		}
	}
}
