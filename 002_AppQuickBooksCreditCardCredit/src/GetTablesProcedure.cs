namespace App.QuickBooks.CreditCardCredit {
	internal class GetTablesProcedure : ICommand {
		public string GetInfoXml() {
			// Describes the inputs: a required connection, sysresults defaulting to TRUE, an
			// optional table-name filter and includinghidden defaulting to true.
			string info="<rsb:info desc='Gets the table descriptors. Uses the internal cache if applicable.'><ns prefix='ado' name='http://www.ns-host.example/ns?AdoOps/'/><input name='" + DataConnection.bti + "' desc='The connection string used to initialize a connection.' req='true'/><input name=sysresults desc='Should the listing be as exactly as it is from sys_tables scripts?' value='TRUE, FALSE' def='TRUE'/><input name='tablename' desc='The tablename used to narrow the results.'/><input name='includinghidden' desc='Determines whether to return the hidden tables.' def='true'/><output name='*:*' desc='The table descriptors.'/></rsb:info>";
			return info;
		}
		public void Execute(IRequestContext context) {
			DataConnection connection=new DataConnection();
			ResultSet<TableDescriptor> tables=null;
			try {
				connection.h(context.vH(DataConnection.bti));
				if(!connection.In()) {
					connection.gx();
				}
				// Both flags are parsed without a null check, unlike GetTableColumnsProcedure, so
				// their handling when absent rests on IntParser.N.
				bool systemResults=IntParser.N(context.vH("sysresults"));
				bool includeHidden=IntParser.N(context.vH("includinghidden"));
				tables=connection.l(TableKind.Table,context.vH("tablename"),systemResults,includeHidden);
			}
			catch(System.Exception ex) {
				// Failures are wrapped with the adoGetTables code; a failure on close replaces any
				// earlier error.
				throw ErrorFactory.d("adoGetTables","Unable to get table metadata. Error: {0}",new object[] { ErrorFormatter.L(ex) });
			}
			finally {
				try {
					connection.Ik();
				}
				catch(System.Exception closeError) {
					throw new ServiceException("adoGetTables",closeError.Message);
				}
			}
			// Rows are emitted only after the connection has been closed.
			if(tables!=null) {
				using(ResultEnumerator<TableDescriptor> rows=tables.j()) {
					while(rows.MoveNext()) {
						context.vW().bE(rows.Current);
						context.vr();
					}
				}
			}
		}
	}
}
