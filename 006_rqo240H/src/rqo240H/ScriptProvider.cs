/*
 * Answers metadata and execution requests for a data connection by mixing script definitions with
 * an optional wrapped provider, here called the inner provider. .rsd scripts describe tables and
 * their columns, .rsb scripts describe stored procedures and their parameters, and results from
 * the inner provider are merged after the script results or used when no script matches. Most of
 * the remaining overrides simply forward to the inner provider when one exists. GetScriptFlags
 * turns connection settings into the set of script sources searched, and every lookup passes that
 * set to ScriptSeries.Find. Script header data read for a command is cached in the command's value
 * map under "@scriptinfo", so later calls for the same command skip parsing.
 */
using System;

namespace rqo240H {
	/// <summary>
	/// Wraps another provider, which may be null; each forwarding override checks innerProvider
	/// before calling it and falls back to a fixed value or an error when it is absent.
	/// </summary>
	class ScriptProvider : ScriptProviderBase, ProviderCache, TableKindSource, ScriptServingProvider {

		/// <summary>
		/// Column-info keys that AddColumns copies into dedicated ColumnInfo fields; the generic
		/// copy of info:* keys skips these. InitInfoKeys fills the array lazily, so IsInfoKey must
		/// not run before it.
		/// </summary>
		private static string[] infoKeys;

		/// <summary>
		/// Captured once in the constructor. GetScriptTables and GetBuiltInTables only use a
		/// requested catalog as a table's catalog when this is true; otherwise they fall back to
		/// the connection default.
		/// </summary>
		private bool useCatalog;
		/// <summary>
		/// Same role as useCatalog, but for schema names.
		/// </summary>
		private bool useSchema;

		/// <summary>
		/// Reads the catalog and schema capabilities once here, with false as the default, so later
		/// capability changes on the connection do not reach useCatalog and useSchema.
		/// </summary>
		public ScriptProvider (ProviderConnection connection, DataProvider inner) :
		base (connection, inner) {
			useCatalog = connection.Supports (ProviderCapability.SupportsCatalogs, false);
			useSchema = connection.Supports (ProviderCapability.SupportsSchemas, false);
		}
	
		/// <summary>
		/// With no inner provider this returns true; otherwise it returns whatever the inner
		/// provider returns.
		/// </summary>
		public override bool Rt () {
			return innerProvider == null ? true : innerProvider.Rt ();
		}
		
		public override void LL (bool flag) {
			if (innerProvider != null)
				innerProvider.LL (flag);
		}

		public override void Rn () {
			if (innerProvider != null)
				innerProvider.Rn ();
		}

		public override void RW () {
			if (innerProvider != null)
				innerProvider.RW ();
		}

		public override void Rc () {
			if (innerProvider != null)
				innerProvider.Rc ();
		}

		/// <summary>
		/// Returns -1 when there is no inner provider to ask.
		/// </summary>
		public override int Ro () {
			if (innerProvider != null)
				return innerProvider.Ro ();
			return -1;
		}

		public override void Lj (int i) {
			if (innerProvider != null)
				innerProvider.Lj (i);
		}

		/// <summary>
		/// Intentionally forwards nothing, unlike the neighbouring overrides.
		/// </summary>
		public override void Rk () {
		}

		/// <summary>
		/// Catalogs come only from the inner provider; without one, the exception built by Pn.M is
		/// thrown, naming "Catalog" as the invalid object.
		/// </summary>
		public override CatalogInfo[] GetCatalogs () {
			if (innerProvider != null)
				return innerProvider.GetCatalogs ();
			else
				throw Pn.M ("ConnectionException", "Invalid object name '{0}'.", new object[] { "Catalog" });
		}

		/// <summary>
		/// Same pattern as GetCatalogs, but for schemas; without an inner provider the error names
		/// "Schema".
		/// </summary>
		public override SchemaInfo[] GetSchemas (string name) {
			if (innerProvider != null)
				return innerProvider.GetSchemas (name);
			else
				throw Pn.M ("ConnectionException", "Invalid object name '{0}'.", new object[] { "Schema" });
		}

		/// <summary>
		/// When InnerProviderFirst is set and an inner provider exists, only the inner provider
		/// answers. In every other case GetScriptTables builds the list, and it appends the inner
		/// provider's tables itself.
		/// </summary>
		public override TableInfo[] GetTables (string catalog, 
				string schema, string tableName, string[] types) {
			return providerConnection.eb ().InnerProviderFirst () ? 
				(innerProvider == null) ? GetScriptTables (catalog, schema, tableName, types) : innerProvider.GetTables (catalog, schema, tableName, types) :
				GetScriptTables (catalog, schema, tableName, types);
		}

		/// <summary>
		/// Works in three phases: optional schema generation around the script read, reading
		/// columns from .rsd scripts, then merging in the inner provider's columns. A single named
		/// table that matches a script returns from inside the try, so the finally block still runs
		/// but the inner provider is never asked.
		/// </summary>
		public override ColumnInfo[] GetColumns (string catalog, 
				string schema, string tableName, string columnName) {
			// Driver columns come first only when providerConnection.eb().i() is set and a driver exists.
			// Otherwise columns come from the .rsd scripts, and the driver's columns are merged in
			// afterwards.
			if (providerConnection.eb ().InnerProviderFirst () && innerProvider != null)
				return innerProvider.GetColumns (catalog, schema, tableName, columnName);
				
			// An empty GenerateSchemaFiles setting, or the hidden _ignore_generateschemafiles
			// flag, both force "Never", which turns off the generator step below.
			string mode = providerConnection.GetSetting ("GenerateSchemaFiles");
			bool ignoreGenerate = providerConnection.GetBoolSetting ("_ignore_generateschemafiles", false);
			if (rqo240H.TextHelper.IsEmpty (mode) || ignoreGenerate)
				mode = "Never";

			bool generated = false;
			// Generator().T() is only called when the mode is not "Never" and Generator().y()
			// gives a value; the generated flag records this so the finally block pairs it with
			// Generator().e().
			if (!rqo240H.TextHelper.uH ("Never", mode) && Generator ().y () != null) {
				Generator ().T ();
				generated = true;
			}
			string catalog2 = null, schema2 = null;
			WalkableList<ColumnInfo> schemaCols = null;
			ValueMap<string, ColumnInfo> inDataModelCols = null;
			try {
				// Computed once here, so every Find in this call searches the same script sources.
				int flag = GetScriptFlags ();
				// With no table name, all scripts are read, but only when the connection's
				// GeneratedSchemaTypes capability lists "Columns". Otherwise schemaCols stays null
				// and the result comes from the inner provider alone.
				if (tableName == null) {
					if (rqo240H.TextHelper.IndexOf ((string[]) providerConnection.CapabilityValue (ProviderCapability.GeneratedSchemaTypes), "Columns") > -1) {
						ScriptSeries series = Scripts ();
						schemaCols = new WalkableList<ColumnInfo> ();
						WalkableList <AttributeBag> infos = series.AllScripts ();
						foreach (AttributeBag info in infos.Walk ()) {
							string name = info.Get ("rsb:filename");
							// Only .rsd scripts describe tables; .rsb procedure scripts are
							// skipped here. The comparison passes true, presumably ignoring case.
							if (!rqo240H.TextHelper.EndsWith (name, ".rsd", true))
								continue;
							ScriptFile fs = series.Find (name, flag);
							if (fs == null || IsInternal (fs))
								continue;
							WalkableList <AttributeBag> infos2 = series.InfoEntries (fs);
							if (infos2 == null || infos2.Size () <= 0)
								continue;
							AttributeBag info2 = infos2.Get (0);
							if (rqo240H.TextHelper.ToBoolean (info2.Get ("other:isinternal"), false))
								continue;
							catalog2 = info2.Get ("other:catalog");
							schema2 = info2.Get ("other:schema");
							string scriptTable = info2.Get ("info:name");
							// A requested catalog or schema only filters a script when both sides
							// are non-empty. For example, catalog "Sales" passes a script with no
							// other:catalog, and is rejected only when the script names a
							// different catalog.
							if ((!rqo240H.TextHelper.IsEmpty (catalog) && !rqo240H.TextHelper.IsEmpty (catalog2) && !rqo240H.TextHelper.EqualsIgnoreCase (catalog, catalog2)) ||
							    (!rqo240H.TextHelper.IsEmpty (schema) && !rqo240H.TextHelper.IsEmpty (schema2) && !rqo240H.TextHelper.EqualsIgnoreCase (schema, schema2)))
								continue;
							AddColumns (catalog2, schema2, scriptTable, infos2, schemaCols);
						}
						// Keys the script columns by ColumnKey, so the merge later can drop
						// inner-provider columns whose catalog.schema.table.column already came
						// from a script.
						if (schemaCols.Size () > 0) {
							inDataModelCols = new ValueMap<string, ColumnInfo> ();
							ListWalker<ColumnInfo> ide = schemaCols.Walk ();
							foreach (ColumnInfo col in ide)
								inDataModelCols.Set (ColumnKey (col), col);
						}
					}
				} else {
					// The script for a named table is looked up as "<tableName>.rsd"; for example,
					// "Orders" becomes "Orders.rsd".
					TextAppender scriptName = new TextAppender ();
					scriptName.Append (tableName).Append (".").Append ("rsd");
					ScriptSeries series = Scripts ();
					ScriptFile fs = series.Find (scriptName.ToString (), flag);
					if (fs != null && (!IsInternal (fs))) {
						WalkableList <AttributeBag> infos = series.InfoEntries (fs);
						if (infos != null && infos.Size () > 0) {
							AttributeBag info = infos.Get (0);
							if (!rqo240H.TextHelper.ToBoolean (info.Get ("other:isinternal"), false)) {
								catalog2 = info.Get ("other:catalog");
								schema2 = info.Get ("other:schema");
								// A script without its own schema takes the requested schema, so a
								// schema filter always passes when the script does not name a
								// schema.
								if (rqo240H.TextHelper.IsEmpty (schema2))
									schema2 = schema;
								if (!((!rqo240H.TextHelper.IsEmpty (catalog) && !rqo240H.TextHelper.IsEmpty (catalog2) && !rqo240H.TextHelper.EqualsIgnoreCase (catalog, catalog2)) ||
								    (!rqo240H.TextHelper.IsEmpty (schema) && !rqo240H.TextHelper.IsEmpty (schema2) && !rqo240H.TextHelper.EqualsIgnoreCase (schema, schema2)))) {
									WalkableList <ColumnInfo> cols = new WalkableList <ColumnInfo> ();
									AddColumns (catalog2, schema2, tableName, infos, cols);
									// Returns only the script's columns; the inner provider is not
									// consulted for a table that a script defines.
									return cols.p ();
								}
							}
						}
					}
				}
			} finally {
				// Releases the generator in finally, so Generator().e() still runs when script
				// parsing or AddColumns throws.
				if (generated)
					Generator ().e ();
			}
			ColumnInfo[] result = null;
			// Reached when no single-table script answered. The inner provider is asked with the
			// original arguments, including columnName, which the script path itself never filters
			// on.
			if (innerProvider != null)
				result = innerProvider.GetColumns (catalog, schema, tableName, columnName);
			// Script columns come first. Inner-provider columns are appended only when their key
			// is not already in inDataModelCols. For example, script column main.dbo.orders.id
			// hides an inner column with the same key, while main.dbo.orders.note is added.
			if (schemaCols != null && schemaCols.Size () > 0) {
				if (result != null && result.Length > 0) {	
					foreach (ColumnInfo col1 in result) {
						if (inDataModelCols != null) {
							if (!inDataModelCols.ContainsKey (ColumnKey (col1)))				
								schemaCols.Add (col1);
						} else {
							schemaCols.Add (col1);
						}
					}
				}
				return schemaCols.p ();
			}
			// Never returns null: without script columns or an inner result, an empty array is
			// returned.
			return result == null ? new ColumnInfo[0] : result;
		}
		
		/// <summary>
		/// Without an inner provider this returns null, whereas UL below returns an empty array.
		/// </summary>
		public override jlh[] UR (string catalog,
				string schema, string table) {
			if (innerProvider != null)
				return innerProvider.UR (catalog, schema, table);
			return null;
		}

		public override jjP[] B (string catalog,
				string schema, string table, int type) {
			if (innerProvider != null)
				return innerProvider.B (catalog, schema, table, type);
			return null;
		}

		public override jlj[] UL (string catalog,
				string schema, string table) {
			if (innerProvider != null)
				return innerProvider.UL (catalog, schema, table);
			return new jlj [0];
		}

		/// <summary>
		/// Builds procedure entries from .rsb scripts, sorts them by name, then appends the inner
		/// provider's procedures without checking for duplicates. The schema list is fetched
		/// lazily, at most once per call, and only when the requested-schema branch does not apply.
		/// </summary>
		public override ProcedureInfo[] GetProcedures (string catalog,
				string schema, string procName) {
			WalkableList <ProcedureInfo> procs;
			ProcedureSet procsSet = new ProcedureSet ();
			SchemaInfo [] cats = null;
			// Procedures from the .rsb scripts are skipped entirely when ScriptListing.Instance().y() is true. In
			// that case only the driver's procedures are listed.
			if (!ScriptListing.Instance ().SkipsProcedures ()) {
				// Get a list of all procedures in the schema.
				ScriptSeries series = this.Scripts();
				WalkableList <AttributeBag> infos = series.AllScripts ();
				// Both values depend only on the connection, so they are read once before looping
				// over the scripts.
				int flag = GetScriptFlags ();
				bool useRequested = providerConnection.Supports (ProviderCapability.ProceduresInRequestedSchema, false);
				foreach (AttributeBag info in infos.Walk ()) {
					string name = info.Get ("rsb:filename");
					if (!rqo240H.TextHelper.EndsWith (name, ".rsb", true))
						continue;
					ScriptFile fs = series.Find (name, flag);
					if (fs == null)
						continue;
					ParsedScript csb = series.ParseScript (fs);
					ScriptHead csd = csb.V.G ();
					if (csd == null)
						continue;
					string proName;
					// Built-in scripts are named by their title with spaces removed, for example
					// "Clear Cache" becomes "ClearCache". File-based scripts are named by their
					// file name without the extension.
					if (ScriptSeries.Resources == fs.Origin)
						proName = csd.Title.Replace (" ", "");
					else
						proName = GetName (name);
					bool isHidden = IsHidden (csd);
					WalkableList<string> properties = new WalkableList<string> ();
					// Every script procedure carries IsEvdeFenProvided=true, so callers can tell
					// it apart from procedures supplied by the inner provider.
					ScriptProviderBase.AddProperty (properties, "IsEvdeFenProvided", "true");
					string storedProcType = GetProperty (csd, "StoredProcedureType");
					if (!rqo240H.TextHelper.IsEmpty (storedProcType))
						ScriptProviderBase.AddProperty (properties, "StoredProcedureType", storedProcType);
					WalkableList <AttributeBag> infos2 = series.InfoEntries (fs);
					// Entries of type summary are ignored. The first entry named "*" marks the
					// procedure as having wildcard output, and the scan stops there.
					foreach (AttributeBag info2 in infos2.Walk ()) {
						string type2 = info2.Get ("info:type");
						if (type2 != null && StringParts.EqualsIgnoreCase (type2, "summary")) 
							continue;
						if ("*".Equals (info2.Get ("info:name"))) {
							ScriptProviderBase.AddProperty (properties, "WildcardOutput", "true");
							break;
						}
					}

					// The procName filter is applied in both branches. With
					// ProceduresInRequestedSchema set and both catalog and schema given, each
					// matching script procedure is added under that catalog and schema.
					bool match = true;
					if (procName != null && !rqo240H.TextHelper.EqualsIgnoreCase (procName, proName))
						match = false;
					// An empty description is stored as null rather than an empty string.
					string other = rqo240H.TextHelper.IsEmpty (csd.Description) ? null : csd.Description;
					if (useRequested && !rqo240H.TextHelper.IsEmpty (catalog) && !rqo240H.TextHelper.IsEmpty (schema)) {
						if (match)
							procsSet.Add (new ProcedureInfo (catalog, schema, proName, "PROCEDURE", isHidden, other, properties));
					} else {
						// The schemas are looked up with the caller's catalog and schema as
						// filters, then reused for every later script in this call.
						if (cats == null)
							cats = GetSchemas (catalog, schema);
						foreach (SchemaInfo ses in cats) {
							string catalog2 = ses.CatalogName ();
							string schema2 = ses.SchemaName ();
							if (match) {
								procsSet.Add (new ProcedureInfo (catalog2, schema2, proName, "PROCEDURE", isHidden, other, properties));
							}
						}
					}
				}
				// Only the script procedures are sorted; the inner provider's entries keep their
				// own order after them.
				procsSet.SortByName ();
			}
			procs = procsSet.ToList ();
			if (innerProvider != null) {
				ProcedureInfo[] result = innerProvider.GetProcedures (catalog, schema, procName);
				if (result != null) {
					foreach (ProcedureInfo p in result) {
						procs.Add (p);
					}
				}
			}
			ProcedureInfo[] pList = procs.ToArray (typeof(ProcedureInfo));
			return pList;
		}

		/// <summary>
		/// Searches three places in order: built-in scripts for names that ScriptDataTypes.D
		/// accepts, then all scripts or one named script, then the inner provider. A single named
		/// script that matches returns without the inner provider's parameters.
		/// </summary>
		public override ProcedureColumnInfo[] GetProcedureColumns (string catalog,
				string schema, string procName) {
			WalkableList <AttributeBag> spList = null;
			WalkableList <ProcedureColumnInfo> params_ = new WalkableList <ProcedureColumnInfo> ();
			ScriptSeries series = this.Scripts ();
			// Names that ScriptDataTypes.D accepts are looked up among the built-in scripts first. A match
			// returns at once, without the driver's parameters.
			if (ScriptDataTypes.D (procName)) {
				TextAppender scriptName = new TextAppender ();
				scriptName.Append (procName).Append (".").Append ("rsb");
				// Searches only the built-in resources, whatever EnabledScriptTypes says.
				ScriptFile fs = series.Find (scriptName.ToString (), ScriptSeries.Resources);
				if (fs != null) {
					spList = series.InfoEntries (fs);
					if (spList != null) {
						AddParameters (catalog, schema, procName, spList, params_);
						return params_.ToArray (typeof(ProcedureColumnInfo));
					}
				}
			}
			int flag = GetScriptFlags ();
			// With no procedure name, the parameters of every visible .rsb script are listed once
			// for each schema that GetSchemas returns. A script with no title falls back to an
			// empty name, but only for built-in scripts.
			if (procName == null) {
				WalkableList <AttributeBag> infos = series.AllScripts ();
				foreach (AttributeBag info in infos.Walk ()) {
					string name = info.Get ("rsb:filename");
					if (!rqo240H.TextHelper.EndsWith (name, ".rsb", true))
						continue;
					ScriptFile fs = series.Find (name, flag);
					if (fs == null)
						continue;
					ParsedScript csb = series.ParseScript (fs);
					ScriptHead csd = csb.V.G ();
					string proName = csd != null ? csd.Title : "";
					if (ScriptSeries.Resources == fs.Origin)
						proName = proName.Replace (" ", "");
					else
						proName = GetName (name);		
					// Hidden procedures contribute no parameters, which matches IsHidden in
					// GetProcedures.
					if (csd != null && IsHidden (csd))
						continue;
					spList = series.InfoEntries (fs);
					// Called once per script inside this loop, so a connection with many scripts
					// asks for the schema list again for each of them.
					SchemaInfo[] schemas = GetSchemas (catalog, schema);
					if (spList != null) {
						foreach (SchemaInfo ses in schemas) {
							string catalog2 = ses.CatalogName ();
							string schema2 = ses.SchemaName ();
							AddParameters (catalog2, schema2, proName, spList, params_);
						}
					}
				}
			} else {
				// Looks the named procedure up as "<procName>.rsb" in every enabled script source.
				TextAppender scriptName = new TextAppender ();
				scriptName.Append (procName).Append (".").Append ("rsb");
				ScriptFile fs = series.Find (scriptName.ToString (), flag);
				if (fs != null) {
					spList = series.InfoEntries (fs);
					if (spList != null) {
						AddParameters (catalog, schema, procName, spList, params_);
						return params_.p ();
					}
				}
			}
			// Reached when no named script matched, or after the listing for all procedures. The
			// inner provider's parameters are appended after any script parameters.
			ProcedureColumnInfo[] parentParams = null;
			if (innerProvider != null) {
				parentParams = innerProvider.GetProcedureColumns (catalog, schema, procName);
			}
			if (params_ != null && params_.Size () > 0) {
				if (parentParams != null && parentParams.Length > 0) {
					foreach (ProcedureColumnInfo ss in parentParams) {
						params_.Add (ss);
					}
				}
				return params_.ToArray (typeof(ProcedureColumnInfo));
			}
			// An empty array replaces a null inner result, so this method never returns null.
			return parentParams == null ? new ProcedureColumnInfo[0] : parentParams;
		}

		public override ProcedureInfo [] UY (string catalog,
				string schema, string procName) {
			
			if (innerProvider != null)
				return innerProvider.UY (catalog, schema, procName);
			return new ProcedureInfo [0];
		}

		public override ProcedureColumnInfo [] Um (string catalog,
				string schema, string procName) {
			if (innerProvider != null)
				return innerProvider.Um (catalog, schema, procName);
			return new ProcedureColumnInfo [0];
		}

	 	/// <summary>
	 	/// Runs the script that matches the command when there is one, otherwise hands the command
	 	/// to the inner provider. Without either, the failure depends on the command: an invalid
	 	/// stored procedure, an invalid or unnamed table, or a null result when script info exists
	 	/// but the script was not run.
	 	/// </summary>
	 	public override StatementResult Execute (StatementCommand command,
	 			ParameterValues args, int options) {
			CommandContent fy = command.Content ();
			ParsedStatement cs = fy.Statement ();
			// User variables are passed through qB.BindParameters only when ExecuteOptions.KeepsUserVariables(options) is false and
			// AllowUserVariables is off.
			if (!ExecuteOptions.KeepsUserVariables (options) && !providerConnection.GetBoolSetting ("AllowUserVariables", false))
				qB.BindParameters (cs, args, providerConnection.Io ());
			// Script info is cached on the command by GetScriptInfo, so repeated executions of the
			// same command parse the script only once.
			AttributeBag sb = GetScriptInfo (fy);
	 		if (sb != null) {
				int type = ScriptStatementType (sb);
				// The statement is checked against the type derived from the script info before
				// anything runs.
				CheckStatementFits (cs, type);
				string mtype = sb.Get ("info:scripttype");
				bool getDS = true;
				if (rqo240H.TextHelper.EqualsIgnoreCase ("rsd", mtype)) {
					// An .rsd script that declares no methods is not run. Instead, each set:*
					// attribute read from it is copied into the command's values; for example,
					// set:pagesize becomes pagesize. An attribute with several values is copied as
					// a string array.
					if (rqo240H.TextHelper.IsEmpty (sb.Get ("rsb:methods"))) {
						try {
							ValueMap<string, object> invokeVals = fy.Values ();
							foreach (string prop in sb.FindNames ("set:*")) {
								string propName = prop;
								int idx = prop.IndexOf (":");
								if (idx != -1)
									propName = StringParts.From (prop, idx + 1);
								object objPropVal = null;
								int mulcnt = sb.ValueCount (prop);
								if (mulcnt > 1) {
									string[] values = new string [mulcnt];
									for (int k = 0; k < mulcnt; k++)
										values [k] = sb.GetAt (prop, k);
									objPropVal = values;
								} else {
									objPropVal = sb.Get (prop);
								}
								invokeVals.Set (propName, objPropVal);
							}
						} catch (Exception) {
						}
						// Turning off getDS sends execution on to the inner provider, or to the
						// error checks that follow.
						getDS = false;
					}
				}
				if (getDS) {
					LookupTable result;
					// When qB.HasNoStatementValues holds and qB.IsProcedureCall does not, the script runs with an empty input set
					// instead of the command's arguments.
					if (qB.HasNoStatementValues (providerConnection, fy) && !qB.IsProcedureCall (fy, providerConnection)) {
						result = new LookupTable ();
					} else if (fy.Kind () == 4 || cs.IsProcedureCall ()) {
						NamedParameters parameters = null;
						if (command is ParameterizedCommand) {
							ParameterSource source = ((ParameterizedCommand) command).Source ();
							if (source != null && source is NamedParameterSource) {
								parameters = ((NamedParameterSource) source).Parameters ();
							}
						}
						result = ProcedureInputs (fy, args, parameters);
					} else {
						ScriptInputBuilder gm;
						// Both branches build the same input builder; SetPlain(true) is applied
						// only when the connection does not report the PlainExecution capability.
						if (providerConnection.Supports (ProviderCapability.PlainExecution, false)) {
							gm = new ScriptInputBuilder (providerConnection);
						} else {
							gm = new ScriptInputBuilder (providerConnection);
							gm.SetPlain (true);
						}
						result = gm.Inputs (fy, args);
					}
					// The script file name stored by GetScriptInfo, for example "Orders.rsd", is
					// the name passed to RunScript.
					return base.RunScript (command, fy, args, options, sb.Get ("info:scriptname"), result);
				}
			}
			if (innerProvider != null)
				return innerProvider.Execute (command, args, options);
			// ValidateStoredProcedureParameters is used as the default for the capability check,
			// so the setting only matters when the connection does not answer the capability
			// itself.
			if (qB.IsProcedureCall (fy, providerConnection) && providerConnection.Supports (ProviderCapability.ValidateStoredProcedureParameters, providerConnection.GetBoolSetting ("ValidateStoredProcedureParameters", false))) {
				int procType = fy.Kind ();
				string spName = ScriptProviderBase.TargetName (fy, procType);
				throw new OperationException ("CoreException",
						rqo240H.TextHelper.Format ("<{0}> is not a valid stored procedure.", spName));
			}
			// Only commands that matched no script get the "not a valid table" error; an empty
			// target name gives the shorter message.
			if (sb == null) {
				string spName = ScriptProviderBase.TargetName (fy, fy.Kind ());
				if (rqo240H.TextHelper.IsEmpty (spName)) {
					throw new OperationException ("CoreException", "The table is invalid.");
				}
				throw new OperationException ("CoreException",
						rqo240H.TextHelper.Format ("<{0}> is not a valid table.", spName));
			}
			return null;
		}
		
		public override void Rd () {
			if (innerProvider != null)
				innerProvider.Rd ();
		}

		public override void RB () {
			if (innerProvider != null)
				innerProvider.RB ();
		}

		public override void RP () {
			if (innerProvider != null)
				innerProvider.RP ();
		}
		
		/// <summary>
		/// For a command, a script flagged as a pseudo table wins. Every other command is answered
		/// by the connection's TableKinds source, which this overload calls without a null check.
		/// </summary>
		public StatementTableKind TableKindOf (StatementCommand command) {
			AttributeBag sb = GetScriptInfo (command.Content ());
			// Scripts marked as pseudo tables get the default table type without asking providerConnection.IB().
			if (sb != null && rqo240H.TextHelper.ToBoolean (sb.Get ("other:ispseudotable"), false))
				return new TableKindValue (TableKindCode.Default);
			TableKindSource myIC = providerConnection.TableKinds ();
			StatementTableKind table_type = myIC.TableKindOf (command);
			return table_type;
		}
		
		/// <summary>
		/// Unlike the command overload, this one does not look at script info, and it returns the
		/// default kind when the connection has no TableKinds source.
		/// </summary>
		public StatementTableKind TableKindOf (CommandContent fy) {
			TableKindSource myIC = providerConnection.TableKinds ();
			StatementTableKind table_type = myIC != null ? myIC.TableKindOf (fy) : new TableKindValue (TableKindCode.Default);
			return table_type;
		}
		
		/// <summary>
		/// Ym, Ya and Yo forward only when the inner provider also implements ProviderCache;
		/// otherwise the first two return null and Yo does nothing.
		/// </summary>
		public StatementResult Ym (string name) {
			return (innerProvider is ProviderCache) ? ((ProviderCache) innerProvider).Ym (name) : null;
		}

		public StatementResult Ya (string name) {
			return (innerProvider is ProviderCache) ? ((ProviderCache) innerProvider).Ya (name) : null;
		}

		public void Yo (string name) {
			if (innerProvider is ProviderCache)
				((ProviderCache) innerProvider).Yo (name);
		}

		public void Yt (TableInfo table) {
		}

		public void Lt (TableReference parm, ColumnInfo [] cols) {
		}

		/// <summary>
		/// Runs the built-in ClearCache.rsb script with an empty input table and a fresh output
		/// that is then discarded. When that resource is missing, nothing happens.
		/// </summary>
		public void ClearCache () {
			ScriptSeries series = this.Scripts ();
			ScriptFile fs = series.Find ("ClearCache.rsb", ScriptSeries.Resources);
			if (fs != null) {
				LookupTable h = new LookupTable ();
				ScriptOutput vM = new ScriptOutput ();
				OperationContext acA = series.NewCallContext (ScriptCall.Create ("ClearCache", h), vM);
				series.Run (acA, fs);
			}
		}

		public void Yc () {
		}

		public void Yv (TableReference table) {
		}

		/// <summary>
		/// The name returned here replaces the command's target name in GetScriptInfo. This class
		/// returns null, which keeps the target name, so only an override changes the script name.
		/// </summary>
		protected internal virtual string l (TableReference table) {
			string schema_ = null;
			return schema_;
		}
	
		/// <summary>
		/// A plain text search of the script source, so other:isinternal="true" written with
		/// different spacing or quoting is not detected here. An empty source never counts as
		/// internal.
		/// </summary>
		private bool IsInternal (ScriptFile pd) { 
			return rqo240H.TextHelper.IsEmpty (pd.Source) ? false : pd.Source.Contains ("other:isinternal=\"true\"");
		}

		private AttributeBag GetScriptInfo (CommandContent cs) {
			AttributeBag result = null;
			ValueMap<string, object> csf = cs.Values ();
			if (csf != null && csf.ContainsKey ("@scriptinfo")) {
				result = (AttributeBag) csf.Get ("@scriptinfo");
			}
			else{
				ParsedStatement fyf = cs.Statement ();
				int type = cs.Kind ();
				string scriptBase = null;
				if (fyf.Statement () != null) {
					scriptBase = l (fyf.Statement ().Table ());
				}
				string scriptName = (scriptBase == null) ? ScriptProviderBase.TargetName (cs, type) : scriptBase;
				// Only kind 1 that is not a procedure call maps to an .rsd table script;
				// everything else maps to an .rsb script. For example, target "Orders" with kind 1
				// looks for "Orders.rsd".
				bool rsd = (type == 1 && !fyf.IsProcedureCall ());

				string scriptFile = scriptName + "." +
						(rsd ? "rsd" : "rsb");
				ScriptSeries series = this.Scripts ();
				ScriptFile fs = series.Find (scriptFile, GetScriptFlags ());
				if (fs != null) {
					if (rsd) {
						ParsedScript csb = series.ParseScript (fs);
						if (csb != null)
							result = ReadScriptInfo (csb);
					} else {
						// An .rsb script is not parsed here; an empty row stands for it, so later
						// only the info:scriptname and info:scripttype entries are present.
						result = RowFactory.NewRow ();
					}
				}
				if (result != null) {
					// These two keys are what Execute reads to pick the script kind and the script
					// name to run.
					result.Set ("info:scriptname", scriptFile);
					result.Set ("info:scripttype", rsd ? "rsd" : "rsb");
					if (csf == null) {
						csf = new ValueMap<string, object> ();
						cs.SetValues (csf);
					}
					csf.Set ("@scriptinfo", result);
				}
			}
			return result;
		}

	
		/// <summary>
		/// Turns the info entries of one .rsd script into ColumnInfo objects, numbering them from 0
		/// in the order they are accepted. Output and data entries become columns, input entries
		/// become pseudo columns, and summary entries only set the version used to pick the type
		/// routine.
		/// </summary>
		private void AddColumns (string catalog, string schema, string table, WalkableList<AttributeBag> infos, WalkableList <ColumnInfo> cols) {
			int colocno = 0;
			int version = -1;
			bool normalize = providerConnection.GetBoolSetting ("Normalizeschema", false);
			Sa dtg = providerConnection.Types ();
			for (int i = 0; i < infos.Size (); i++) {
				string isArray = "false";
				AttributeBag info = infos.Get (i);
				bool pseudoCol = false;
				// Calls ToUpper on info:type directly, so an entry without a type throws here.
				string type = info.Get ("info:type").ToUpper ();
				if (type.Equals ("SUMMARY")) {
					// The version is read from the first entry in the list, not from the summary
					// entry being processed. It stays -1 when missing or unparsable.
					version = rqo240H.TextHelper.ToInt (infos.Get (0).Get ("other:version"), -1);
					continue;
				}
				if (!type.Equals ("OUTPUT") && !type.Equals ("DATA")) {
					if (type.Equals ("INPUT"))
						pseudoCol = true;
					else
						continue;
				}
				string colName = info.Get ("info:name");
				// The rows@next entry is never a column.
				if (StringParts.EqualsIgnoreCase (colName, "rows@next"))
					continue;
				// A trailing "#" marks an array column and is removed from the name; for example,
				// "Tags#" becomes column "Tags" with IsArray=true.
				if (colName.EndsWith ("#")) {
					colName = StringParts.Between (colName, 0, colName.Length - 1);
					isArray = "true";
				}
				string dataType = info.Get ("info:datatype");
				if (rqo240H.TextHelper.IsEmpty (dataType)) {
					dataType = "string";
				}
				string references = info.Get ("info:references");
				bool hasReferences = !rqo240H.TextHelper.IsEmpty (references);
				bool isKey = rqo240H.TextHelper.ToBoolean (info.Get ("info:iskey"), false);
				bool isReadOnly = rqo240H.TextHelper.ToBoolean (info.Get ("info:isreadonly"), false);
				// Nullability defaults to the opposite of the key flag, so a key column without
				// info:isnullable is reported as not nullable.
				bool isNullable = rqo240H.TextHelper.ToBoolean (info.Get ("info:isnullable"), !isKey);
				bool isGenerated = rqo240H.TextHelper.ToBoolean (info.Get ("info:isdbgenerated"), false);
				string description = info.Get ("info:description");
				// An empty description is replaced by the column name.
				if (description == null || description.Length <= 0)
					description = colName;
				string mappedType = CanonicalTypeName (dataType);
				string columnSize = info.Get ("info:columnsize");
				// A longvarchar column always uses longVarcharSize as its size. Otherwise a missing or
				// unparsable size becomes -1.
				int colSize = rqo240H.TextHelper.EqualsIgnoreCase ("longvarchar", dataType) ? longVarcharSize : (columnSize == null ? -1 : rqo240H.TextHelper.ToInt (columnSize, -1));
				int sqlType;
				int size;
				int precision;
				int scale;
				TypeSize typeDesc;
				// When CanonicalTypeName does not know the data type, size is worked out from the
				// raw type, precision and scale are 0, and the column is reported as "string" with
				// SQL type 16.
				if (mappedType == null) {
					sqlType = ScriptDataTypes.p (dataType);
					try {
						// Scripts with version 20 or higher use dtg.P to build the type
						// description; older or unversioned scripts (version -1) use dtg.n.
						if (version >= 20) {
							typeDesc = dtg.P (sqlType, colSize, info.Get ("info:precision"),
									info.Get ("info:scale"), isKey || hasReferences);
						} else {
							typeDesc = dtg.n (sqlType, colSize, info.Get ("info:precision"),
									info.Get ("info:scale"), isKey || hasReferences);
						}
					} catch (Exception ex) {
						throw new OperationException ("DataTypeDescriptor", rqo240H.TextHelper.ErrorMessage (ex), ex);
					}
					size = dtg.Rv (sqlType, typeDesc.H, isKey || hasReferences);
					precision = 0;
					scale = 0;
					mappedType = "string";
					sqlType = 16;
				} else {
					sqlType = ScriptDataTypes.p (mappedType);
					try {
						if (version >= 20) {
							typeDesc = dtg.P (sqlType, colSize, info.Get ("info:precision"),
									info.Get ("info:scale"), isKey || hasReferences);
						} else {
							typeDesc = dtg.n (sqlType, colSize, info.Get ("info:precision"),
									info.Get ("info:scale"), isKey || hasReferences);
						}
					} catch (Exception ex) {
						throw new OperationException ("DataTypeDescriptor", rqo240H.TextHelper.ErrorMessage (ex), ex);
					}
					size = typeDesc.H;
					precision = typeDesc.q;
					scale = typeDesc.S;
				}
				// With Normalizeschema on, a column whose info:normalized is explicitly false is
				// dropped. This check comes after type resolution, so a bad type still throws even
				// for a column that would be dropped.
				if (normalize) {
					string normalized = info.Get ("info:normalized");
					if (!rqo240H.TextHelper.IsEmpty (normalized) && !rqo240H.TextHelper.ToBoolean (normalized, true)) {
						continue;
					}
				}
				if (providerConnection.UpperCasesNames ())
					colName = colName.ToUpper ();
				WalkableList<string> otherProps = new WalkableList<string> ();
				ScriptProviderBase.AddProperty (otherProps, "IsArray", isArray);
				ScriptProviderBase.AddProperty (otherProps, "info:type", type);
				if (pseudoCol)
					ScriptProviderBase.AddProperty (otherProps, "IsPseudoColumn", "true");
				string other = info.Get ("info:other");
				if (other != null) {
					ScriptProviderBase.AddProperty (otherProps, "other", other);
				}
				string alias = info.Get ("info:alias");
				if (alias != null) {
					ScriptProviderBase.AddProperty (otherProps, "alias", alias);
				}
				string required = info.Get ("info:required");
				if (required != null) {
					ScriptProviderBase.AddProperty (otherProps, "required", required);
				}
				// Must run before IsInfoKey, which reads the static infoKeys array.
				InitInfoKeys ();
				string[] colKeys = info.FindNames ("info:*");
				// Every info:* key not in infoKeys is copied as an extra property, for example
				// info:precision or info:alias; keys with several values are joined with commas,
				// such as "a,b".
				for (int k = 0; k < colKeys.Length; k++) {
					if (IsInfoKey (colKeys [k]))
						continue;
					int mulcnt = info.ValueCount (colKeys [k]);
					string val;
					if (mulcnt > 1) {
						TextAppender joined = new TextAppender ();
						for (int csi = 0; csi < mulcnt; csi++) {
							if (joined.Length () > 0)
								joined.Append (",");
							joined.Append (info.GetAt (colKeys [k], csi));
						}
						val = joined.ToString ();
					} else {
						val = info.Get (colKeys [k]);
					}
					ScriptProviderBase.AddProperty (otherProps, colKeys [k], val);
				}
				string[] otherKeys = info.FindNames ("other:*");
				for (int k = 0; k < otherKeys.Length; k++) {
					ScriptProviderBase.AddProperty (otherProps, otherKeys [k], info.Get (otherKeys [k]));
				}
				// Empty catalog or schema names are replaced by the connection defaults. The
				// parameters are reassigned, so the replacement also holds for the later columns
				// in this call.
				if (rqo240H.TextHelper.IsEmpty (catalog))
					catalog = providerConnection.DefaultCatalog (); 
				if (rqo240H.TextHelper.IsEmpty (schema))
					schema = providerConnection.DefaultSchema ();
				int metaType = ScriptDataTypes.b (mappedType);
				// A column is reported as the primary key only when it is both a key and
				// read-only.
				bool pk = isKey ? isReadOnly : false;
				cols.Add (new ColumnInfo (colocno++, catalog, schema, table, colName,
					sqlType, metaType, size, precision, scale, isGenerated,
					pk, false, isNullable, isReadOnly, isKey, false, description, references, otherProps));
			}
		}

		/// <summary>
		/// Strips directory and extension using System.IO.Path; for example, "scripts/Orders.rsd"
		/// gives "Orders".
		/// </summary>
		private string GetName (string file) {
			string schema = System.IO.Path.GetFileNameWithoutExtension (file);
			return schema;
		}
	
		/// <summary>
		/// Scans every metadata key. When IsHidden appears more than once in different case, the
		/// last match wins; a missing key or a value that is not boolean gives false.
		/// </summary>
		private bool IsHidden (ScriptHead csd) {
			bool isHidden = false;
			if (csd.M != null && csd.M.A () > 0) {
				ItemWalker it = csd.M.M ();
				for (; it.HasNext ();) {
					string k = (string) it.Next ();
					string val = (string) csd.M.D (k);

					if (rqo240H.TextHelper.EqualsIgnoreCase ("IsHidden", k)) {
						isHidden = rqo240H.TextHelper.ToBoolean (val, false);
					}
				}
			}
			return isHidden;
		}
		
		/**
		 * get a props value by its key name.
		 */
		private string GetProperty (ScriptHead csd, string propName) {
			string storeProcType = null;
			if (csd.M != null && csd.M.A () > 0) {
				ItemWalker it = csd.M.M ();
				for (; it.HasNext ();) {
					string k = (string) it.Next ();
					if (rqo240H.TextHelper.EqualsIgnoreCase (propName, k)) {
						string val = (string) csd.M.D (k);
						storeProcType = val;
						break;
					}		
				}
			}
			
			return storeProcType;
		}		

		/// <summary>
		/// Converts the info entries of one .rsb script into ProcedureColumnInfo entries numbered
		/// from 0. A summary entry renames the procedure to its title without spaces, and that name
		/// applies to the entries that follow it.
		/// </summary>
		private void AddParameters (string catalog, string schema, string procName,
				WalkableList<AttributeBag> infos, WalkableList <ProcedureColumnInfo> parms) {
			string tableName = procName;
			int colocno = 0;
			foreach (AttributeBag info in infos.Walk ()) {
				string colType = info.Get ("info:type");
				if (colType != null && StringParts.EqualsIgnoreCase (colType, "summary")) {
					tableName = rqo240H.TextHelper.ReplaceAll (info.Get ("info:title"), " ", "");
					continue;
				}

				string name = info.Get ("info:name");
				string dataType = info.Get ("info:datatype");
				string descr = info.Get ("info:description");
				string isArray = "false";
				bool isNullable = rqo240H.TextHelper.ToBoolean (info.Get ("info:isnullable"), true);
				bool required = rqo240H.TextHelper.ToBoolean (info.Get ("info:required"), false);
				// The "*" wildcard entry describes the output shape and is never listed as a
				// parameter.
				if (name.Equals ("*")) {
					continue;
				}
				if (name.EndsWith ("#")) {
					name = StringParts.Between (name, 0, name.Length - 1);
					isArray = "true";
				}
				string colsize = info.Get ("info:columnsize");
				// A missing or empty column size defaults to "2000".
				if (colsize == null || colsize.Length <= 0)
					colsize = "2000";
				string paramT = colType == null ? null : colType.ToUpper ();
				// Input entries become "IN". Every other type uses other:paramType, or
				// "RESULT_COLUMN" when that is empty; for example, an output entry with no
				// paramType becomes "RESULT_COLUMN".
				if (StringParts.EqualsIgnoreCase (paramT, "input")) {
					paramT = "IN";
				} else {
					string paramType = info.Get ("other:paramType");
					paramT = rqo240H.TextHelper.IsEmpty (paramType) ? "RESULT_COLUMN" : paramType;
				}
				WalkableList<string> otherProps = new WalkableList<string> ();
				ScriptProviderBase.AddProperty (otherProps, "IsArray", isArray);
				ScriptProviderBase.AddProperty (otherProps, "IsEvdeFenProvided", "true");
				string stream = info.Get ("info:streaminput");
				if (!rqo240H.TextHelper.IsEmpty (stream)) {
					ScriptProviderBase.AddProperty (otherProps, "StreamInput", stream);
				}
				string soutput = info.Get ("info:streamoutput");
				if (!rqo240H.TextHelper.IsEmpty (soutput)) {
					ScriptProviderBase.AddProperty (otherProps, "StreamOutput", soutput);
				}
				if (rqo240H.TextHelper.EqualsIgnoreCase ("output", colType)) {
					ScriptProviderBase.AddProperty (otherProps, "IsResultOutput", "true");
				}

				// Enumerated values are read from info:value#1 through info:value#n and joined
				// with commas; for example, three values A, B, C become "A,B,C".
				int valuesCnt = info.ValueCount ("info:value");
				if (valuesCnt > 0) {
					TextAppender valStr = new TextAppender ();
					valStr.SetLength (0);
					for (int n = 1; n <= valuesCnt; n++) {
						if (n > 1)
							valStr.Append (",");
						valStr.Append (info.Get ("info:value#" + n));
					}
					ScriptProviderBase.AddProperty (otherProps, "values", valStr.ToString ());
				}
				string defVal = info.Get ("info:default");
				if (defVal != null)
					ScriptProviderBase.AddProperty (otherProps, "default", defVal);
				string[] props = info.FindNames ("other:*");
				for (int k = 0; k < props.Length; k++) {
					ScriptProviderBase.AddProperty (otherProps, props [k], info.Get (props [k]));
				}
				// The default catalog or schema is used when the name is empty, and also when the
				// connection does not support catalogs or schemas, so the caller's names are
				// ignored there.
				if (rqo240H.TextHelper.IsEmpty (catalog) || !providerConnection.Supports (ProviderCapability.SupportsCatalogs, false))
					catalog = providerConnection.DefaultCatalog (); 
				if (rqo240H.TextHelper.IsEmpty (schema) || !providerConnection.Supports (ProviderCapability.SupportsSchemas, false))
					schema = providerConnection.DefaultSchema ();
				parms.Add (ScriptDataTypes.i (catalog, schema, tableName, name,
					paramT, isNullable, required, dataType, colsize, null, descr, colocno++,
					otherProps));
			}
		}
	
		/// <summary>
		/// Lists tables from file and custom .rsd scripts, then built-in tables, then
		/// inner-provider tables. A single key map (TableKey) removes duplicates across all three,
		/// so a table already listed earlier hides later ones with the same key.
		/// </summary>
		private TableInfo[] GetScriptTables (string catalog,
				string schema, string tableName, string [] types) {
			ScriptSeries series = this.Scripts ();
			int flag = GetScriptFlags ();
			int flag_ = flag & ~ScriptSeries.Resources; // except buildin
			WalkableList<AttributeBag> infos = series.Scripts (flag_);
			ValueMap<string, TableInfo> inDataModels = new ValueMap<string, TableInfo> ();
			WalkableList <TableInfo> outDataModels;
			TableSet css = new TableSet ();
			foreach (AttributeBag info in infos.Walk ()) {
				string fname = info.Get ("rsb:filename");
				if (!rqo240H.TextHelper.EndsWith (fname, ".rsd", true))
					continue;
				ScriptFile fs = series.Find (fname, flag_);
				if (fs == null || IsInternal (fs))
					continue;
				ParsedScript script = series.ParseScript (fs);
				ScriptHead scriptDesc = script.V.G ();
				if (scriptDesc == null)
					continue;
				string dmTableName;
				if (ScriptSeries.Resources == fs.Origin)
					dmTableName = scriptDesc.Title.Replace (" ", "");
				else
					dmTableName = GetName (fname);
				bool isHidden = false;
				// user defined properties
				WalkableList <string> propsr = new WalkableList <string> ();
				string inDMCatalog = null, inDMSchema = null, inDMTableType = null;
				if (scriptDesc.M != null && scriptDesc.M.A () > 0) {
					// A metadata key named exactly "isinternal" drops the script no matter what
					// its value is. This check only runs when the metadata is not empty.
					if (scriptDesc.M.ContainsKey ("isinternal")) {
						continue;
					}
					ItemWalker it = scriptDesc.M.M ();
					for (; it.HasNext ();) {
						string k = (string) it.Next ();
						string val = (string) scriptDesc.M.D (k);
						if (rqo240H.TextHelper.EqualsIgnoreCase ("IsHidden", k)) {
							isHidden = rqo240H.TextHelper.ToBoolean (val, false);
						} else if (rqo240H.TextHelper.EqualsIgnoreCase ("catalog", k)) {
							inDMCatalog = val;
						} else if (rqo240H.TextHelper.EqualsIgnoreCase ("schema", k)) {
							inDMSchema = val;
						} else if (rqo240H.TextHelper.EqualsIgnoreCase ("tabletype", k)) {
							inDMTableType = val;
						} else {
							// Metadata keys other than the four recognised ones are kept as
							// other:<key> properties on the table.
							ScriptProviderBase.AddProperty (propsr, "other:" + k, val);
						}
					}
				}
				if (fs.Origin == ScriptSeries.Folder) {
					ScriptProviderBase.AddProperty (propsr, "Location", fs.FilePath);
				}
				// Without an explicit tabletype, the type comes from the script's declared methods
				// through GetTableType, which may throw for method lists without GET.
				if (rqo240H.TextHelper.IsEmpty (inDMTableType)) {
					inDMTableType = GetTableType (scriptDesc.Methods);
				}
				if (types != null) {
					if (!rqo240H.TextHelper.ContainsIgnoreCase (types, inDMTableType))
						continue;
				}
				if (tableName != null && !rqo240H.TextHelper.EqualsIgnoreCase (tableName, dmTableName)) {
					continue;
				}
				string iProps = rqo240H.TextHelper.IsEmpty (scriptDesc.Properties) ? null : scriptDesc.Properties;
				string desc = rqo240H.TextHelper.IsEmpty (scriptDesc.Description) ? "" : scriptDesc.Description;
				string cat = null;
				string sch = null;
				string defCatalog = providerConnection.DefaultCatalog ();
				string defSchema = providerConnection.DefaultSchema ();
				// The catalog is chosen in this order: the script's own catalog, then the
				// requested catalog when catalogs are supported, then the connection default. The
				// schema is chosen the same way. The chosen names are then filtered against the
				// request.
				if (!rqo240H.TextHelper.IsEmpty (inDMCatalog)) {
					cat = inDMCatalog;
				} else if (this.useCatalog && !rqo240H.TextHelper.IsEmpty (catalog)) {
					cat = catalog;
				} else {
					cat = defCatalog;
				}
				if (!rqo240H.TextHelper.IsEmpty (inDMSchema)) {
					sch = inDMSchema;
				} else if (this.useSchema && !rqo240H.TextHelper.IsEmpty (schema)) {
					sch = schema;
				} else {
					sch = defSchema;
				}
				if (!rqo240H.TextHelper.IsEmpty (catalog) && !rqo240H.TextHelper.EqualsIgnoreCase (cat, catalog))
					continue;
				if (!rqo240H.TextHelper.IsEmpty (schema) && !rqo240H.TextHelper.EqualsIgnoreCase (sch, schema))
					continue;
				TableInfo fs_ = new TableInfo (cat, sch,
						dmTableName, inDMTableType, iProps,
						desc, isHidden, propsr);
				inDataModels.Set (TableKey (fs_), fs_);
				css.Add (fs_);
			}
			// Built-in tables are only added when BUILDIN is among the enabled script sources.
			if ((flag & ScriptSeries.Resources) != 0) {
				TableInfo[] builtIn = GetBuiltInTables (catalog, schema, tableName, types);
				if (builtIn != null) {
					foreach (TableInfo dm3 in builtIn) {
						if (!inDataModels.ContainsKey (TableKey (dm3))) {
							css.Add (dm3);
							inDataModels.Set (TableKey (dm3), dm3);
						}
					}
				}
			}

			// Script and built-in tables are sorted together; inner-provider tables are appended
			// afterwards, unsorted.
			css.SortByName ();
			outDataModels = css.ToList ();
			if (innerProvider != null) {
				TableInfo[] parent = innerProvider.GetTables (catalog, schema, tableName, types);
				if (parent != null) {
					foreach (TableInfo dm3 in parent) {
						if (!inDataModels.ContainsKey (TableKey (dm3))) {
							outDataModels.Add (dm3);
							inDataModels.Set (TableKey (dm3), dm3);
						}
					}
				}
			}
			TableInfo[] tables = outDataModels.ToArray (typeof(TableInfo));
			return tables;
		}
		
		/// <summary>
		/// Reads each built-in entry as a string array: index 0 is the table type and the rest are
		/// attribute/value pairs. For example, {"VIEW", "title", "Logs", "other:schema", "sys"}
		/// gives view Logs in schema sys.
		/// </summary>
		private TableInfo[] GetBuiltInTables (string catalog, string schema, string tableName, string [] types) {
			TableSet dataModels = new TableSet ();
			string defCatalog = providerConnection.DefaultCatalog ();
			string defSchema = providerConnection.DefaultSchema ();
			using (var enumObj = BuiltInTables().i().GetEnumerator()) {
				while (enumObj.MoveNext()) {
					string[] props = enumObj.Current;
					string tableType = props [0];
					string title = null;
					string prop = "";
					string desc = "";
				
					string inDMCatalog = null;
					string inDMSchema = null;
					bool isHidden = false;
					bool isInternal = false;
                    WalkableList<string> otherProps = new WalkableList<string>();
					// Stepping by two assumes an odd-length array, since props[i + 1] is read for
					// every pair.
					for (int i = 1; i < props.Length; i += 2) {
						string attr = props [i];
						string val = props [i + 1];
						if (rqo240H.TextHelper.EqualsIgnoreCase (attr, "title")) {
							title = val;
						} else if (rqo240H.TextHelper.EqualsIgnoreCase (attr, "prop")) {
							prop = val;				
						} else if (rqo240H.TextHelper.EqualsIgnoreCase (attr, "desc")) {
							desc = val;
						} else if (rqo240H.TextHelper.EqualsIgnoreCase (attr, "description")) {
							desc = val;
						} else if (rqo240H.TextHelper.EqualsIgnoreCase (attr, "other:catalog")) {
							inDMCatalog = val;
						} else if (rqo240H.TextHelper.EqualsIgnoreCase (attr, "other:schema")) {
							inDMSchema = val;
						} else if (rqo240H.TextHelper.EqualsIgnoreCase (attr, "other:ishidden")) {
							isHidden = rqo240H.TextHelper.uj (val, false);
						} else if (rqo240H.TextHelper.EqualsIgnoreCase (attr, "other:isinternal")) {
							// The loop stops at the internal flag; the entry is then skipped when
							// the flag is true, so later pairs do not matter.
							isInternal = rqo240H.TextHelper.uj (val, false);
							break;
						}
						// Every other:* pair read before a break, including other:catalog and
						// other:ishidden, is also copied to the table's extra properties.
						if (rqo240H.TextHelper.StartsWith (attr, "other:", true)) {
							otherProps.Add (attr);
							otherProps.Add (val);
						}
					}
					if (isInternal)
						continue;
					// Catalog and schema are filled the same way as in GetScriptTables, then
					// filtered against the requested names, the table title and the type list.
					if (rqo240H.TextHelper.IsEmpty (inDMCatalog)) {
						if (this.useCatalog && !rqo240H.TextHelper.IsEmpty (catalog)) {
							inDMCatalog = catalog;
						} else {
							inDMCatalog = defCatalog;
						}
					}
					if (rqo240H.TextHelper.IsEmpty (inDMSchema)) {
						if (this.useSchema && !rqo240H.TextHelper.IsEmpty (schema)) {
							inDMSchema = schema;
						} else {
							inDMSchema = defSchema;
						}
					}
					if (!rqo240H.TextHelper.IsEmpty (catalog) && !rqo240H.TextHelper.EqualsIgnoreCase (inDMCatalog, catalog))
						continue;
					if (!rqo240H.TextHelper.IsEmpty (schema) && !rqo240H.TextHelper.EqualsIgnoreCase (inDMSchema, schema))
						continue;
					if (tableName != null && !rqo240H.TextHelper.EqualsIgnoreCase (title, tableName))
						continue;
					if (types != null && !rqo240H.TextHelper.ContainsIgnoreCase (types, tableType))
						continue;
					dataModels.Add (new TableInfo(inDMCatalog, inDMSchema, title,
						tableType, prop, desc, isHidden, otherProps));
				}
			}
			TableInfo[] ds = dataModels.ToArray ();
			return ds;
		}
		
		// The format is: catalog.schema.table.column
		
		private static string ColumnKey (ColumnInfo p) {
			// Empty parts are left out together with their dot, and the key is lower-cased. For
			// example, catalog "Main", an empty schema, table "Orders" and column "Id" give
			// "main.orders.id".
			TextAppender key = new TextAppender ();
			if (!rqo240H.TextHelper.IsEmpty (p.CatalogName ()))
				key.Append (p.CatalogName () + ".");
			if (!rqo240H.TextHelper.IsEmpty (p.SchemaName ()))
				key.Append (p.SchemaName () + ".");
			if (!rqo240H.TextHelper.IsEmpty (p.TableName ()))
				key.Append (p.TableName () + ".");
			if (!rqo240H.TextHelper.IsEmpty (p.ColumnName ()))
				key.Append (p.ColumnName ());
			string key_ = key.ToString ().ToLower ();
			return key_;
		}
		// The format is: catalog.schema.table
	
		private static string TableKey (TableInfo dm) {
			TextAppender key = new TextAppender ();
			if (!rqo240H.TextHelper.IsEmpty (dm.CatalogName()))
				key.Append (dm.CatalogName () + ".");
			if (!rqo240H.TextHelper.IsEmpty (dm.SchemaName()))
				key.Append (dm.SchemaName () + ".");
			// An InternalTableName property takes the place of the visible table name, so two
			// tables showing different names can share one key. Empty parts are left out and the
			// key is lower-cased.
			string table = dm.OtherValue ("InternalTableName");
			if (table == null)
				table = dm.TableName ();
			key.Append (table);
			string name = key.ToString ().ToLower ();
			return name;
		}

		/// <summary>
		/// Derives the table type from a comma- or space-separated method list. An empty list gives
		/// TABLE, and a list without GET throws. "GET" alone gives VIEW, "GET,POST" gives TABLE,
		/// and "GET,GETDELETED" gives VIEW. A single method other than GET, such as "POST", throws.
		/// </summary>
		private static string GetTableType (string till) {
			string performs = null;
			if (rqo240H.TextHelper.IsEmpty (till)) {
				performs = "TABLE";
			} else {
				if (till.Contains (",")) {
					bool getSet = false;
					bool getDeleted = false;
					bool postSet = false;
					bool merge = false;
					bool delete = false;
					string [] tills = rqo240H.TextHelper.SplitAny (till, true, ", ");
					for (int i = 0; i < tills.Length; i++) {
						string perf = tills [i];
						if (StringParts.EqualsIgnoreCase (perf, "GET"))
							getSet = true;
						else if (StringParts.EqualsIgnoreCase (perf, "GETDELETED"))
							getDeleted = true;
						else if (StringParts.EqualsIgnoreCase (perf, "POST"))
							postSet = true;
						else if (StringParts.EqualsIgnoreCase (perf, "MERGE"))
							merge = true;
						else if (StringParts.EqualsIgnoreCase (perf, "DELETE"))
							delete = true;
					}
					if (!getSet)
						throw Pn.M ("ConnectionException", "Invalid method {0} found in the script.", 
							new object[] { till });
					// Any write method (POST, MERGE or DELETE) next to GET makes the table
					// writable, so it is reported as TABLE.
					bool sp = postSet || merge || delete;
					performs = sp ? "TABLE" : "VIEW";
				} else {
					if (StringParts.EqualsIgnoreCase (till, "GET"))
						performs = "VIEW";
					else
						throw Pn.M ("ConnectionException", "Invalid method {0} found in the script.", 
							new object[] { till });
				}
			}
			return performs;
		}
		
		/// <summary>
		/// An empty EnabledScriptTypes setting enables all three sources. Otherwise FILE, BUILDIN
		/// and CUSTOMIZED each add one source, for example "FILE,BUILDIN" gives Folder|Resources. A
		/// MetadataSources value of "User" replaces the result with R|Folder, which removes
		/// built-in scripts.
		/// </summary>
		private int GetScriptFlags () {
			string f_ = providerConnection.GetSetting ("EnabledScriptTypes");
			int flag;
			if (rqo240H.TextHelper.IsEmpty (f_)) {
				flag = ScriptSeries.Folder | ScriptSeries.Resources | ScriptSeries.R;
			} else {
				string [] scriptTypes = rqo240H.TextHelper.Split (f_, ",");
				flag = 0;
				if (rqo240H.TextHelper.IndexOfIgnoreCase (scriptTypes, "FILE") > -1)
					flag |= ScriptSeries.Folder;
				if (rqo240H.TextHelper.IndexOfIgnoreCase (scriptTypes, "BUILDIN") > -1)
					flag |= ScriptSeries.Resources;
				if (rqo240H.TextHelper.IndexOfIgnoreCase (scriptTypes, "CUSTOMIZED") > -1)
					flag |= ScriptSeries.R;
			}
			String sm = providerConnection.GetSetting ("MetadataSources");
			if (rqo240H.TextHelper.EqualsIgnoreCase (sm, "User"))
				flag=ScriptSeries.R | ScriptSeries.Folder;
			int result_ = flag;
			return result_;
		}
		
		/// <summary>
		/// Case-insensitive membership test against infoKeys.
		/// </summary>
		private static bool IsInfoKey (string key) {
			for (int i = 0; i < infoKeys.Length; i++) {
				if (rqo240H.TextHelper.EqualsIgnoreCase (infoKeys [i], key))
					return true;
			}
			return false;
		}
		
		private static void InitInfoKeys () {
			if (infoKeys == null) {
				infoKeys = new string[]{"info:type", "info:name", "info:datatype", "info:iskey", "info:isreadonly",
						"info:isnullable", "info:description", "info:columnsize", "info:scale", "info:references"};
			}
		}

		/// <summary>
		/// Flattens a parsed script into a row: header fields become rsb:* keys, metadata entries
		/// become other:&lt;key&gt;, and nested set elements become set:&lt;attr&gt; entries
		/// holding their value. Execute later copies those set:* entries into the command's values.
		/// </summary>
		private static AttributeBag ReadScriptInfo (ParsedScript script) {
			AttributeBag result_ = RowFactory.NewRow ();
			ScriptHead scriptDesc = script.V.G ();
			if (scriptDesc != null) {
				result_.Set ("rsb:opname", scriptDesc.OperationName);
				result_.Set ("rsb:methods", scriptDesc.Methods);
				result_.Set ("rsb:properties", scriptDesc.Properties);
				result_.Set ("rsb:description", scriptDesc.Description);
				if (scriptDesc.M != null && scriptDesc.M.A () > 0) {
					ItemWalker meta = scriptDesc.M.M ();
					for (; meta.HasNext ();) {
						string k = (string) meta.Next ();
						result_.Set ("other:" + k, (string) scriptDesc.M.D (k));
					}
				}
			}
			if (script.Root != null) {
				for (int i = 0; i < script.Root.ChildCount (); i++) {
					ScriptElement item = script.Root.Child (i);
					if (item != null && item.Kind is lBP) {
						for (int j = 0; j < item.ChildCount (); j++) {
							ScriptElement elem = item.Child (j);
							if (elem != null && elem.Kind is lTW) {
								string setName = null;
								string setVal = null;
								foreach (object attr in elem.Attributes) {
									if (attr is ScriptAttribute) {
										ScriptAttribute setAttr = (ScriptAttribute) attr;
										if (rqo240H.TextHelper.EqualsIgnoreCase ("attr", setAttr.Name ()))
											setName = setAttr.Value ();
										else if (rqo240H.TextHelper.EqualsIgnoreCase ("value", setAttr.Name ()))
											setVal = setAttr.Value ();
									}
								}
								// A set element is kept only when its attr name is non-empty and
								// it has a value, though that value may be an empty string.
								if (!rqo240H.TextHelper.IsEmpty (setName) && setVal != null) {
									result_.Set ("set:" + setName, setVal);
								}
							}
						}
					}
				}
			}
			return result_;
		}

		/// <summary>
		/// Builds the list of catalog/schema pairs that GetProcedures and GetProcedureColumns use,
		/// in one of four ways depending on whether the connection supports catalogs, schemas,
		/// both, or neither. A null catalog or schema means no filter on that part.
		/// </summary>
		private SchemaInfo[] GetSchemas (string catalog, string schema) {
			WalkableList <SchemaInfo> dss_ = new WalkableList<SchemaInfo>();
			string defCatalog = providerConnection.DefaultCatalog ();
			string defSchema = providerConnection.DefaultSchema ();
			if (providerConnection.Supports (ProviderCapability.SupportsCatalogs) && providerConnection.Supports (ProviderCapability.SupportsSchemas)) {
				CatalogInfo[] cats = providerConnection.Catalogs ();
				// When the connection returns no catalog list, the loop still runs once with a
				// null catalog name, so schemas are fetched without a catalog.
				int size = cats == null ? 1 : cats.Length;
				for(int n = 0; n < size; n++) {
					string name = null;
					if (cats != null) {
						name = cats [n].Name ();
						if (catalog != null && !rqo240H.TextHelper.EqualsIgnoreCase (catalog, name)) {
							continue;
						}
					}
					SchemaInfo[] goals = providerConnection.Schemas (name);
					for(int j = 0; goals != null && j < goals.Length; j ++) {
						SchemaInfo purp = goals [j];
						if (schema != null && !rqo240H.TextHelper.EqualsIgnoreCase (schema, purp.SchemaName ())) {
							continue;
						}
						// Schemas returned without a catalog are copied with the catalog they were
						// fetched for attached.
						if (purp.CatalogName () == null) {
							purp = SchemaInfo.CopyWith (purp, name, purp.SchemaName ());
						}
						dss_.Add (purp);
					}
				}
			} else if (providerConnection.Supports (ProviderCapability.SupportsCatalogs)) {
				CatalogInfo[] cats = providerConnection.Catalogs ();
				if (cats != null && cats.Length > 0) {
					foreach(CatalogInfo cat in cats) {
						if (catalog == null || rqo240H.TextHelper.EqualsIgnoreCase (catalog, cat.Name ())) {
							// With catalogs but no schemas, each catalog is paired with the
							// default schema, and a requested schema other than the default
							// excludes everything.
							if (schema != null && (!rqo240H.TextHelper.EqualsIgnoreCase (schema, defSchema))) {
								continue;
							}
							dss_.Add (new SchemaInfo (cat.Name (), defSchema, null));
						}
					}
				}
			} else if (providerConnection.Supports (ProviderCapability.SupportsSchemas)) {
				SchemaInfo[] schs = providerConnection.Schemas (defCatalog);
				for(int j = 0; schs != null && j < schs.Length; j ++) {
					SchemaInfo sch = schs [j];
					if (catalog == null || rqo240H.TextHelper.EqualsIgnoreCase (catalog, defCatalog)) {
						if (sch.CatalogName () == null) {
							sch = SchemaInfo.CopyWith (sch, defCatalog, sch.SchemaName ());
						}
						if (schema != null && (!rqo240H.TextHelper.EqualsIgnoreCase (schema, sch.SchemaName ()))) {
							continue;
						}
						dss_.Add (sch);
					}
				}
			} else {
				// Without catalog or schema support there is at most one pair, the connection
				// defaults, and only when the request matches them or leaves them null.
				if ((catalog == null || rqo240H.TextHelper.EqualsIgnoreCase (catalog, defCatalog)) 
						&& (schema == null || rqo240H.TextHelper.EqualsIgnoreCase (schema, defSchema))) {
					dss_.Add (new SchemaInfo (defCatalog, defSchema, null));
				}
			}
			SchemaInfo[] dss = dss_.p ();
			return dss;
		}
	}
}
