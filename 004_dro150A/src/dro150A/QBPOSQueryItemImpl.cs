/*
 * Builds the query XML fragment that goes with a point-of-sale query, and adds helpers that copy
 * inputs, check server certificates, open and close sessions, and log exchanges.
 * QBPOSQueryItemImpl answers the QueryXML value by walking the parsed statement. AppendFilter
 * recursively turns the WHERE tree into filter elements, and the selected and filter columns then
 * become IncludeRetElement entries. Column metadata from the context's Columns bags (ColumnName,
 * DataType, IsList and the other: keys) decides element names and filter shapes.
 * QBPOSConnectionManager registers each open query in the static Connections table, which all
 * QBPOSOperationLogger subclasses share, and closes the underlying session only after the last id
 * is removed.
 */
using dro150A;
using rqo240H;
using ADO.NET;
using System;
using System.Windows.Forms;
using System.Web;
using System.Text;
using Microsoft.VisualBasic;
using System.Management;
using System.Security.Cryptography;

namespace dro150A {
internal class QBPOSQueryItemImpl : BaseQueryItem {
   public QBPOSQueryItemImpl() {
   }
   /// <summary>
   /// Adds QueryXML to the base names so that callers can ask for it through ValueOf.
   /// </summary>
   public override WalkableList<string> Names() {
   WalkableList<string> names = base.Names();
   names.Add(QueryXmlName);
   return names;
   }
   /// <summary>
   /// Any name other than QueryXML, or a query that yields an empty fragment, falls through to the
   /// base class value.
   /// </summary>
   public override string ValueOf(string name, QueryItemContext context) {
   string xml = BuildQueryXml(name, context);
   return (xml == null || xml.Length <= 0) ? base.ValueOf(name, context) : xml;
   }
   /// <summary>
   /// Returns "" for names other than QueryXML. Otherwise filters come first in the result and
   /// column includes follow, and each part is guarded by a null check on the statement chain.
   /// </summary>
   private string BuildQueryXml(string name, QueryItemContext context) {
   WalkableList<AttributeBag> columns = context.Columns;
   if (TextHelper.EqualsIgnoreCase(name, QueryXmlName)) {
   TextAppender filters = new TextAppender();
   if (context.Statement != null && context.Statement.Statement() != null && context.Statement.Statement().Where() != null) {
   // The empty pairedColumn means the top of the WHERE tree has no partner comparison for range
   // pairing.
   AppendFilter(context.Statement.Statement().Where(), filters, context.Parameters, columns, "");
   }
   TextAppender request = new TextAppender();
   request.Append(filters.ToString());
   if (context.Statement != null && context.Statement.Statement() != null && context.Statement.Statement().Columns() != null) {
   SqlList<ColumnItem> selected = context.Statement.Statement().Columns();
   // Keys are lowercased column names mapped to their position in the select list; a duplicate
   // name keeps its last position.
   ValueMap<string, int> selectedNames = new ValueMap<string, int>();
   for (int i = 0; i < selected.Count(); i++) {
   selectedNames.Set(selected.ItemAt(i).Name().ToLower(), i);
   }
   // Unless all columns are selected, columns used only in WHERE are added too, so that they also
   // get an IncludeRetElement entry.
   if (!selectedNames.ContainsKey("*")) {
   foreach (string filterName in context.Statement.Statement().FilterColumns()) {
   if (!selectedNames.ContainsKey(filterName.ToLower())) {
   selectedNames.Set(filterName.ToLower(), selectedNames.Size());
   }
   }
   }
   // Only a lone "*" takes this branch; "*" mixed with named columns goes to the include-element
   // walk below.
   if (selectedNames.Size() == 1 && selectedNames.ContainsKey("*")) {
   // For a SELECT * without an explicit OwnerID filter, OwnerID 0 is added, except for the
   // pricediscounts and pricediscountitems tables.
   if (request.IndexOf("<OwnerID>") < 0 && (!context.Statement.Statement().TableName().ToLower().Equals("pricediscounts") && !context.Statement.Statement().TableName().ToLower().Equals("pricediscountitems"))) {
   request.Append("<OwnerID>0</OwnerID>");
   }
   } else {
   ListWalker<AttributeBag> enumerator = columns.Walk();
   try {
   while (enumerator.MoveNext()) {
   AttributeBag column = enumerator.Current;
   // Metadata columns are matched case-insensitively against the selected names; columns that are
   // not selected add nothing.
   if (selectedNames.ContainsKey(column.Get("ColumnName").ToLower())) {
   // An other:includeElement value replaces the column name as the element to include, and it may
   // list several comma-separated elements.
   string includeElement = column.Get("other:includeElement");
   if (TextHelper.IsEmpty(includeElement)) {
   // The IndexOf check keeps an element from being listed twice, for example when two columns map
   // to the same include element.
   if (request.IndexOf("<IncludeRetElement>" + column.Get("ColumnName")) < 0) {
   request.Append("<IncludeRetElement>").Append(column.Get("ColumnName")).Append("</IncludeRetElement>");
   }
   } else {
   // A comma at index 0 is not counted, so such a value is included as one element.
   if (includeElement.IndexOf(',') > 0) {
   string[] elements = TextHelper.Split(includeElement, ",");
   foreach (string element in elements) {
   if (request.IndexOf("<IncludeRetElement>" + element) < 0) {
   request.Append("<IncludeRetElement>").Append(element).Append("</IncludeRetElement>");
   }
   }
   } else {
   if (request.IndexOf("<IncludeRetElement>" + includeElement) < 0) {
   request.Append("<IncludeRetElement>").Append(column.Get("other:includeElement")).Append("</IncludeRetElement>");
   }
   }
   }
   }
   }
   } finally {
   if (enumerator != null) {
   ((IDisposable) enumerator).Dispose();
   }
   }
   // When the request contains DataExtRet after its first character and has no OwnerID yet,
   // OwnerID 0 is appended.
   if (request.IndexOf("DataExtRet") > 0 && request.IndexOf("<OwnerID>") < 0) {
   request.Append("<OwnerID>0</OwnerID>");
   }
   }
   }
   // The request is empty only when there are no filters and no includes; returning "" then lets
   // ValueOf use the base value.
   return request.Length() > 0 ? request.ToString() : "";
   }
   return "";
   }
   /// <summary>
   /// Recursively appends filter XML for one WHERE node to output. pairedColumn carries the column
   /// of the comparison to the right of a left operand, which lets two comparisons on the same
   /// column merge into one range filter. For Total &gt;= 5 AND Total &lt; 9 on a range column, the
   /// left call gets pairedColumn Total and writes
   /// &lt;TotalRangeFilter&gt;&lt;FromTotal&gt;5&lt;/FromTotal&gt;. The right call then sees output
   /// ending in &lt;/FromTotal&gt; and writes
   /// &lt;ToTotal&gt;9&lt;/ToTotal&gt;&lt;/TotalRangeFilter&gt;.
   /// </summary>
   private void AppendFilter(SqlExpression condition, TextAppender output, WalkableList<Literal> parameters, WalkableList<AttributeBag> columns, string pairedColumn) {
   if (condition == null) {
   return;
   }
   if (condition is LogicalExpression) {
   LogicalExpression logical = (LogicalExpression) condition;
   // The length snapshot shows whether the left side wrote anything.
   int length = output.Length();
   // The right operand is taken to be either a comparison with a column on its left or another
   // logical expression. For a nested right side, the comparison on that expression's left
   // supplies the paired column.
   if (logical.Right() is ComparisonExpression) {
   AppendFilter(logical.Left(), output, parameters, columns, ((ColumnItem) ((ComparisonExpression) logical.Right()).Left()).Name());
   } else {
   if (((LogicalExpression) logical.Right()).Left() is ComparisonExpression) {
   AppendFilter(logical.Left(), output, parameters, columns, ((ColumnItem) ((ComparisonExpression) ((LogicalExpression) logical.Right()).Left()).Left()).Name());
   } else {
   AppendFilter(logical.Left(), output, parameters, columns, "");
   }
   }
   // The right side, and the operator check with it, run only when the left side added text. Any
   // operator other than AND raises an OperationException.
   if (length != output.Length()) {
   if (logical.Operator() == LogicalOperator.AND) {
   AppendFilter(logical.Right(), output, parameters, columns, "");
   } else {
   throw new OperationException("QBPOSQueryItemImpl", "Invalid logical operator.  Only the AND operator is supported.");
   }
   }
   } else {
   // Leaves of the tree are cast as comparisons whose left side is a column.
   ComparisonExpression comparison = (ComparisonExpression) condition;
   string column = ((ColumnItem) comparison.Left()).Name();
   // These defaults apply when no metadata column matches: a string type and an empty filter type,
   // which ends in the unsupported-filter exception below.
   string xPath = "";
   string dataType = "string";
   string filterType = "";
   ListWalker<AttributeBag> enumerator = columns.Walk();
   try {
   while (enumerator.MoveNext()) {
   AttributeBag info = enumerator.Current;
   string columnName = info.Get("ColumnName");
   if (TextHelper.EqualsIgnoreCase(columnName, column)) {
   // A column flagged IsList cannot be filtered, and the whole query is aborted.
   if (TextHelper.ToBoolean(info.Get("IsList"), false)) {
   throw new OperationException("QBPOSQueryItemImpl", "The QB POS API does not support filtering results on line items.");
   }
   xPath = TextHelper.OrFallback(info.Get("other:xPath"), "");
   // Only the part after the last slash of other:xPath becomes the element name, so
   // ItemRet/ItemNumber becomes ItemNumber. A path whose only slash is at index 0 is kept whole.
   xPath = StringHelpers.SliceFrom(xPath, xPath.IndexOf('/') > 0 ? xPath.LastIndexOf('/') + 1 : 0);
   if (xPath.Length > 0) {
   column = xPath;
   } else {
   column = columnName;
   }
   dataType = info.Get("DataType").ToLower();
   filterType = TextHelper.OrFallback(info.Get("other:FilterType"), "");
   break;
   }
   }
   } finally {
   if (enumerator != null) {
   ((IDisposable) enumerator).Dispose();
   }
   }
   TextAppender filter = new TextAppender();
   string op = comparison.OperatorText();
   // other:FilterType selects the shape. single writes one element and allows only =. range writes
   // From/To pairs or a criterion filter. multi writes one element per comma-separated value.
   // Anything else is rejected.
   if (filterType.ToLower().Equals("single")) {
   if (!TextHelper.EqualsIgnoreCase(op, "=")) {
   throw new OperationException("QBPOSQueryItemImpl", "Invalid operator (" + op + ") for: " + column);
   }
   filter.Append("<").Append(column).Append(">");
   if (dataType.Equals("datetime")) {
   filter.Append(FormatDateTime(comparison, parameters));
   } else {
   filter.Append(ComparisonValues.ValueText(comparison, parameters));
   }
   filter.Append("</").Append(column).Append(">");
   } else if (filterType.ToLower().Equals("range")) {
   // Range pairing applies when this comparison is the left half of a same-column pair, or when
   // the output so far ends with a From or To element for this column. Otherwise a criterion
   // filter is written.
   if (column.ToLower().Equals(pairedColumn.ToLower()) || output.ToString().EndsWith("</From" + column + ">") || output.ToString().EndsWith("</To" + column + ">")) {
   if (column.ToLower().Equals(pairedColumn.ToLower())) {
   // The opening RangeFilter tag is left unclosed here; the partner comparison on the right writes
   // the closing tag.
   filter.Append("<").Append(column).Append("RangeFilter>");
   // Lower bounds must use >= and upper bounds must use <; other operators cannot form a range.
   if (op.Equals("<")) {
   filter.Append("<To").Append(column).Append(">");
   if (dataType.Equals("datetime")) {
   filter.Append(FormatDateTime(comparison, parameters));
   } else {
   filter.Append(ComparisonValues.ValueText(comparison, parameters));
   }
   filter.Append("</To").Append(column).Append(">");
   } else if (op.Equals(">=")) {
   filter.Append("<From").Append(column).Append(">");
   if (dataType.Equals("datetime")) {
   filter.Append(FormatDateTime(comparison, parameters));
   } else {
   filter.Append(ComparisonValues.ValueText(comparison, parameters));
   }
   filter.Append("</From").Append(column).Append(">");
   } else {
   throw new OperationException("QBPOSQueryItemImpl", "Invalid condition (" + op + ") for: " + column + ". When specifying a range filter, you must set the lower bound with >= and the upper bound with <.");
   }
   } else if (output.ToString().EndsWith("</From" + column + ">")) {
   if (op.Equals("<")) {
   filter.Append("<To").Append(column).Append(">");
   if (dataType.Equals("datetime")) {
   filter.Append(FormatDateTime(comparison, parameters));
   } else {
   filter.Append(ComparisonValues.ValueText(comparison, parameters));
   }
   filter.Append("</To").Append(column).Append(">");
   } else if (op.Equals(">=")) {
   throw new OperationException("QBPOSQueryItemImpl", "The operator (" + op + ") has already been specified for: " + column);
   } else {
   throw new OperationException("QBPOSQueryItemImpl", "Invalid condition (" + op + ") for: " + column + ". When specifying a range filter, you must set the lower bound with >= and the upper bound with <.");
   }
   filter.Append("</").Append(column).Append("RangeFilter>");
   } else if (output.ToString().EndsWith("</To" + column + ">")) {
   if (op.Equals(">=")) {
   filter.Append("<From").Append(column).Append(">");
   if (dataType.Equals("datetime")) {
   filter.Append(FormatDateTime(comparison, parameters));
   } else {
   filter.Append(ComparisonValues.ValueText(comparison, parameters));
   }
   filter.Append("</From").Append(column).Append(">");
   } else if (op.Equals("<")) {
   throw new OperationException("QBPOSQueryItemImpl", "The operator (" + op + ") has already been specified for: " + column);
   } else {
   throw new OperationException("QBPOSQueryItemImpl", "Invalid condition (" + op + ") for: " + column + ". When specifying a range filter, you must set the lower bound with >= and the upper bound with <.");
   }
   filter.Append("</").Append(column).Append("RangeFilter>");
   }
   } else {
   // A lone comparison on a range column becomes a criterion filter chosen by data type. For
   // example, Total > 5 on a column that is neither string nor datetime yields
   // <TotalFilter><MatchNumericCriterion>GreaterThan</MatchNumericCriterion><Total>5</Total></TotalFilter>.
   filter.Append("<").Append(column).Append("Filter>");
   if (dataType.Equals("string")) {
   filter.Append(BuildStringFilter(comparison, parameters, column));
   } else if (dataType.Equals("datetime")) {
   filter.Append(BuildDateTimeFilter(comparison, parameters, column));
   } else {
   filter.Append(BuildNumericFilter(comparison, parameters, column));
   }
   filter.Append("</").Append(column).Append("Filter>");
   }
   } else if (filterType.ToLower().Equals("multi")) {
   // The operator is not checked here; a value of A,B on column Col yields
   // <Col>A</Col><Col>B</Col>.
   string[] values = TextHelper.Split(ComparisonValues.ValueText(comparison, parameters), ",");
   foreach (string value in values) {
   filter.Append("<").Append(column).Append(">");
   filter.Append(value);
   filter.Append("</").Append(column).Append(">");
   }
   } else {
   throw new OperationException("QBPOSQueryItemImpl", "The QB POS API does not support filtering on " + column + ".");
   }
   // The fragment is appended in one step, so an exception thrown earlier leaves output unchanged
   // for this node.
   output.Append(filter.ToString());
   }
   }
   /// <summary>
   /// Parses the comparison's value through LRh.u and returns its Format("") text. A parse failure
   /// is raised again as an OperationException that quotes the WHERE value.
   /// </summary>
   private static string FormatDateTime(ComparisonExpression comparison, WalkableList<Literal> parameters) {
   string value = ComparisonValues.ValueText(comparison, parameters);
   LRh date = null;
   try {
   date = LRh.u(value);
   } catch (OperationException) {
   throw new OperationException("QBPOSQueryItemImpl", "Invalid Datetime format specified in WHERE clause (" + value + ")");
   }
   return date.Format("");
   }
   /// <summary>
   /// Maps the SQL operator to a numeric criterion name and writes it, followed by the value
   /// element. Operators outside the five listed, such as LIKE or &lt;&gt;, throw.
   /// </summary>
   private static string BuildNumericFilter(ComparisonExpression comparison, WalkableList<Literal> parameters, string column) {
   string value = ComparisonValues.ValueText(comparison, parameters);
   string op = comparison.OperatorText();
   string criterion = "<MatchNumericCriterion>";
   if (TextHelper.EqualsIgnoreCase(op, "=")) {
   criterion += "Equal";
   } else if (TextHelper.EqualsIgnoreCase(op, ">")) {
   criterion += "GreaterThan";
   } else if (TextHelper.EqualsIgnoreCase(op, "<")) {
   criterion += "LessThan";
   } else if (TextHelper.EqualsIgnoreCase(op, ">=")) {
   criterion += "GreaterThanEqual";
   } else if (TextHelper.EqualsIgnoreCase(op, "<=")) {
   criterion += "LessThanEqual";
   } else {
   throw new OperationException("QBPOSQueryItemImpl", "Invalid operator (" + op + ") for type Numeric: " + column);
   }
   criterion += "</MatchNumericCriterion>";
   string result = criterion + "<" + column + ">" + value + "</" + column + ">";
   return result;
   }
   /// <summary>
   /// LIKE patterns map by where % appears: %abc% gives Contains, %abc gives EndsWith, abc% gives
   /// StartsWith, and no % gives Equal. Every % is removed from the value, inner ones included, so
   /// a lone % gives Contains with an empty value.
   /// </summary>
   private static string BuildStringFilter(ComparisonExpression comparison, WalkableList<Literal> parameters, string column) {
   string value = ComparisonValues.ValueText(comparison, parameters);
   string op = comparison.OperatorText();
   string criterion = "";
   if (TextHelper.EqualsIgnoreCase(op, "LIKE")) {
   bool leadingWildcard = value.StartsWith("%");
   bool trailingWildcard = value.EndsWith("%");
   value = value.Replace("%", "");
   criterion = "<MatchStringCriterion>";
   if (leadingWildcard && trailingWildcard) {
   criterion += "Contains";
   } else if (leadingWildcard) {
   criterion += "EndsWith";
   } else if (trailingWildcard) {
   criterion += "StartsWith";
   } else {
   criterion += "Equal";
   }
   criterion += "</MatchStringCriterion>";
   string result = criterion + "<" + column + ">" + value + "</" + column + ">";
   return result;
   }
   if (TextHelper.EqualsIgnoreCase(op, "=")) {
   criterion = "<MatchStringCriterion>Equal</MatchStringCriterion>";
   string result1 = criterion + "<" + column + ">" + value + "</" + column + ">";
   return result1;
   }
   // >= and < get a hint about alphabetic ranges; every other operator gets the generic message.
   if (TextHelper.EqualsIgnoreCase(op, ">=") || TextHelper.EqualsIgnoreCase(op, "<")) {
   throw new OperationException("QBPOSQueryItemImpl", "Invalid condition (" + op + ") for: " + column + ". When specifying an alphabetic range, you must set the lower bound with >= and the upper bound with <.");
   }
   throw new OperationException("QBPOSQueryItemImpl", "Invalid operator (" + op + ") for type String: " + column);
   }
   /// <summary>
   /// Uses the same criterion names as the numeric filter, but checks that the value parses as a
   /// date and writes it through FormatDateTime.
   /// </summary>
   private static string BuildDateTimeFilter(ComparisonExpression comparison, WalkableList<Literal> parameters, string column) {
   string value = ComparisonValues.ValueText(comparison, parameters);
   string op = comparison.OperatorText();
   string criterion = "<MatchNumericCriterion>";
   if (TextHelper.EqualsIgnoreCase(op, "=")) {
   criterion += "Equal";
   } else if (TextHelper.EqualsIgnoreCase(op, ">")) {
   criterion += "GreaterThan";
   } else if (TextHelper.EqualsIgnoreCase(op, "<")) {
   criterion += "LessThan";
   } else if (TextHelper.EqualsIgnoreCase(op, ">=")) {
   criterion += "GreaterThanEqual";
   } else if (TextHelper.EqualsIgnoreCase(op, "<=")) {
   criterion += "LessThanEqual";
   } else {
   throw new OperationException("QBPOSQueryItemImpl", "Invalid operator (" + op + ") for type Numeric: " + column);
   }
   criterion += "</MatchNumericCriterion>";
   LRh date = null;
   try {
   date = LRh.u(value);
   } catch (OperationException) {
   throw new OperationException("QBPOSQueryItemImpl", "Invalid Datetime format specified in WHERE clause (" + value + ")");
   }
   string result = criterion + "<" + column + ">" + FormatDateTime(comparison, parameters) + "</" + column + ">";
   return result;
   }
   /// <summary>
   /// Names and ValueOf use this value name for the query XML, and BuildQueryXml matches it
   /// case-insensitively.
   /// </summary>
   private static string QueryXmlName = "QueryXML";
   }
   internal sealed class QBPOSQueryItemFactory : QueryItemFactory {
   /// <summary>
   /// Each call returns a new QBPOSQueryItem.
   /// </summary>
   public override QueryItem Create() {
   return new QBPOSQueryItem();
   }
   public QBPOSQueryItemFactory() {
   }
   }
   internal class QBPOSInputMapper {
   /// <summary>
   /// Copies each listed input from source to target and skips empty values, so the target keeps
   /// what it had. The name limit, in any case, is read from Limit and stored as MaxResults.
   /// </summary>
   public static void CopyInputs(AttributeBag source, AttributeBag target, string[] names) {
   string[] list = names;
   for(int i = 0; i < list.Length; i++ ) {
   string name = list[i];
   if (TextHelper.EqualsIgnoreCase(name, "limit")) {
   if (!TextHelper.IsEmpty(source.Get("Limit"))) {
   target.Set("MaxResults", TextHelper.OrFallback(source.Get("Limit"), "0"));
   }
   }
   else {
   string value = source.Get(name);
   if (!TextHelper.IsEmpty(value)) {
   target.Set(name, value);
   }
   }
   }
   }
   }
   /// <summary>
   /// Run sets Context and Operation, and later row callbacks read them.
   /// </summary>
   internal class QBPOSAdoStoredProcedures : Operation, RowReceiver {
   protected internal OperationContext Context = null;
   protected internal string Operation = null;
   /// <summary>
   /// Returns a fixed info block that describes the accepted inputs and the returned outputs.
   /// </summary>
   public string mj() {
   TextAppender info = new TextAppender();
   info.Append("<rsb:info                     desc='Performs the desired stored procedure, setting up the connection first.'>");
   info.Append("<input name='*'               desc='Inputs may vary for various operations.' />");
   info.Append("<output name='id'             desc='Id of the returned entity.' />");
   info.Append("<output name='*'              desc='Entities may be returned with many values.' />");
   info.Append("</rsb:info>");
   return info.ToString();
   }
   public void Run(OperationContext operation) {
   Operation = "";
   Context = operation;
   AttributeBag inputs = operation.NewInput();
   TextHelper.CopyAttributes(operation.Inputs(), inputs, false);
   Operation = operation.GetInput("Operation");
   if (Operation.Equals("")) {
   throw new OperationException("QBPOSAdoStoredProcedures", "Please specify an operation.");
   }
   throw new OperationException("QBPOSAdoStoredProcedures", "The operation [" + Operation + "] has not been mapped.");
   }
   /// <summary>
   /// Relies on Run having set Context. Each received row goes through ProcessResult before the row
   /// is ended, and both hooks do nothing unless a subclass overrides them.
   /// </summary>
   public void ReceiveRow(AttributeBag item) {
   ProcessResult(item);
   Context.EndRow();
   }
   protected internal virtual void ProcessResult(AttributeBag item) {
   }
   protected internal virtual void ProcessRow(AttributeBag item) {
   }
   }
   internal class QBPOSTestConnection : Operation {
   public string mj() {
   TextAppender info = new TextAppender();
   info.Append("<rsb:info                     desc='Test the connection to see if we can communicate with QuickBooks.'>");
   info.Append("<output name='success'        desc='Whether the test was successful or not.' />");
   info.Append("</rsb:info>");
   return info.ToString();
   }
   /// <summary>
   /// Connection attributes are applied first, qbposxmlversion then defaults to 1.0 when it is not
   /// given, and the check itself runs as a nested QBPOSVerifyConnection.
   /// </summary>
   public void Run(OperationContext operation) {
   AttributeBag inputs = operation.NewInput();
   QBPOSConnectionStringParser.ApplyConnectionAttributes(operation, inputs);
   inputs.Set("qbposxmlversion", TextHelper.OrFallback(operation.GetInput("qbposxmlversion"), "1.0"));
   operation.RunNested(new QBPOSVerifyConnection(), inputs);
   }
   }
   internal class QBPOSSslValidator {
   protected internal ObjectList Items = new ObjectList();
   protected internal OperationContext Context = null;
   protected internal byte[] CertificateBytes = null;
   protected internal ObjectList ResultItems = new ObjectList();
   protected internal bool IsEnabled = true;
   /// <summary>
   /// Writes one level-4 line with the configured value, the server certificate read as UTF-8 text
   /// and the outcome. An empty log file name writes nothing, and any exception is discarded, so
   /// logging cannot change the result.
   /// </summary>
   public static void LogCertificateCheck(string logFile, string configured, byte[] serverCert, bool accepted) {
   try {
   if (TextHelper.IsEmpty(logFile)) {
   return;
   }
   LogWriter log = LogWriter.u(logFile);
   if (log != null) {
   log.WriteFormat(4, "User Authorized SSL Cert: [{0}] Server Cert: [{1}] Accepted: {2}", new string[] { configured, StringHelpers.FromUtf8Bytes(serverCert), TextHelper.ToText(accepted) });
   }
   } catch (System.Exception) {
   }
   }
   /// <summary>
   /// Without an operation context the default is returned; otherwise the sslcert and logfile
   /// inputs drive CheckCertificate.
   /// </summary>
   public static bool IsCertificateTrusted(OperationContext operation, byte[] serverCert, bool defaultResult) {
   if (operation == null) {
   return defaultResult;
   }
   string expected = operation.GetInput("sslcert");
   string logFile = operation.GetInput("logfile");
   return CheckCertificate(expected, logFile, serverCert, defaultResult);
   }
   /// <summary>
   /// The configured value picks the comparison. Empty, null or trusted returns defaultResult, and
   /// * accepts any certificate. Any other value is tried as a SHA-1 or SHA-256 fingerprint, then
   /// as PEM text, then as a value passed to cert.e. Every path logs the outcome, and any exception
   /// yields false.
   /// </summary>
   public static bool CheckCertificate(string expected, string logFile, byte[] serverCert, bool defaultResult) {
   bool accepted = defaultResult;
   string configured = "";
   try {
   configured = expected;
   if (configured == null || configured.Length <= 0 || configured.ToLower().Equals("trusted")) {
   LogCertificateCheck(logFile, configured, serverCert, accepted);
   return accepted;
   }
   if (configured.Equals("*")) {
   LogCertificateCheck(logFile, configured, serverCert, true);
   return true;
   }
   SslCertificate cert = new SslCertificate();
   cert.LoadEncoded(serverCert);
   if (TextHelper.EqualsIgnoreCase(configured, cert.GetSha1Fingerprint())) {
   accepted = true;
   } else if (TextHelper.EqualsIgnoreCase(configured, cert.GetSha256Fingerprint())) {
   accepted = true;
   } else if (configured.StartsWith("-----BEGIN RSA PUBLIC KEY-----")) {
   // Spaces become CRLF and the header words are joined again, so "-----BEGIN RSA PUBLIC KEY-----
   // body" first splits into separate lines per word and then regains its one-line header.
   string pem = configured.Replace(" ", "\r\n");
   pem = pem.Replace("\r\nRSA\r\nPUBLIC\r\n", " RSA PUBLIC ");
   // A leading space on the configured value would otherwise leave a leading CR or LF.
   if (pem.StartsWith("\r")) {
   pem = StringHelpers.SliceFrom(pem, 1);
   }
   if (pem.StartsWith("\n")) {
   pem = StringHelpers.SliceFrom(pem, 1);
   }
   // The rebuilt PEM must end in CRLF to match exactly.
   if (!pem.EndsWith("\r\n")) {
   pem += "\r\n";
   }
   if (cert.P().Equals(pem)) {
   accepted = true;
   }
   } else if (configured.StartsWith("-----BEGIN CERTIFICATE-----")) {
   string pem = configured.Replace(" ", "\r\n");
   pem = pem.Replace("\r\nCERTIFICATE", " CERTIFICATE");
   if (pem.StartsWith("\r")) {
   pem = StringHelpers.SliceFrom(pem, 1);
   }
   if (pem.StartsWith("\n")) {
   pem = StringHelpers.SliceFrom(pem, 1);
   }
   if (!pem.EndsWith("\r\n")) {
   pem += "\r\n";
   }
   // The ASCII bytes of the rebuilt PEM must equal serverCert byte for byte, so this path matches
   // only when serverCert holds that same PEM text.
   byte[] bytes = new System.Text.ASCIIEncoding().GetBytes(pem);
   accepted = true;
   if (bytes.Length != serverCert.Length) {
   accepted = false;
   } else {
   for (int i = 0; i < serverCert.Length; i++ ) {
   if (serverCert[i] != bytes[i]) {
   accepted = false;
   break;
   }
   }
   }
   } else {
   // Any other value is handed to cert.e, and the bytes that cert.e() returns are compared with
   // serverCert, first by length and then byte by byte.
   accepted = true;
   cert = new SslCertificate();
   cert.e(configured);
   if (cert.e().Length != serverCert.Length) {
   accepted = false;
   } else {
   for (int i = 0; i < serverCert.Length; i++ ) {
   if (serverCert[i] != cert.e()[i]) {
   accepted = false;
   break;
   }
   }
   }
   }
   } catch (System.Exception) {
   accepted = false;
   }
   LogCertificateCheck(logFile, configured, serverCert, accepted);
   return accepted;
   }
   }
   internal class QBPOSConnectionManager : QBPOSOperationLogger {
   /// <summary>
   /// Sets session options before opening. When the inputs are absent, QBPOSVersion defaults to 12,
   /// QBPOSXMLVersion to 1.0 and the connection string to empty.
   /// </summary>
   protected internal void OpenConnection(OperationContext operation, GPB connection) {
   connection.Config("QBPOS=True");
   connection.Config("QBPOSVersion=" + TextHelper.OrFallback(operation.GetInput("QBPOSVersion"), "12"));
   connection.SetQbxmlVersion(TextHelper.OrFallback(operation.GetInput("QBPOSXMLVersion"), "1.0"));
   connection.SetConnectionString(TextHelper.OrFallback(operation.GetInput("conn"), ""));
   connection.Config("EnforceMaxLength=False");
   connection.Config("IgnoreQBOEWarnings=True");
   connection.Config("AuthFlags=15");
   connection.OpenConnection();
   }
   /// <summary>
   /// Any failure while closing is discarded.
   /// </summary>
   protected internal void CloseConnection(OperationContext operation, GPB connection) {
   try {
   connection.CloseConnection();
   } catch (System.Exception) {
   }
   }
   /// <summary>
   /// Here QBPOSVersion defaults to 11 and a QBPOSPractice flag is passed. After opening, the query
   /// is stored in the shared Connections table under id, which CloseQuery depends on.
   /// </summary>
   protected internal void OpenQuery(OperationContext operation, QbxmlQuery query, string id) {
   query.Config("QBPOS=True");
   query.Config("QBPOSVersion=" + TextHelper.OrFallback(operation.GetInput("QBPOSVersion"), "11"));
   query.Config("QBPOSPractice=" + (TextHelper.ToBoolean(operation.GetInput("QBPOSPractice"), false) ? "True" : "False"));
   query.SetQbxmlVersion(TextHelper.OrFallback(operation.GetInput("QBPOSXMLVersion"), "1.0"));
   query.SetConnectionString(TextHelper.OrFallback(operation.GetInput("conn"), ""));
   query.Config("EnforceMaxLength=False");
   query.Config("IgnoreQBOEWarnings=True");
   ((QbxmlSession)query).OpenConnection();
   QBPOSOperationLogger.Connections.Put(id, query);
   }
   /// <summary>
   /// When query.O() is positive, StopIterator is set and SearchNext is called before the id is
   /// removed. The session closes only when no ids remain, so it stays open while any other
   /// registered id exists. Errors are discarded.
   /// </summary>
   protected internal void CloseQuery(OperationContext operation, QbxmlQuery query, string id) {
   try {
   if (query.O() > 0) {
   LogMessage(operation.GetInput("logfile"), "Closed QuickBooks POS Query [" + id + "]");
   query.Config("StopIterator=True");
   query.SearchNext();
   }
   LogMessage(operation.GetInput("logfile"), "Closed QuickBooks POS Connection [" + id + "]");
   if (QBPOSOperationLogger.Connections.ContainsKey(id)) {
   QBPOSOperationLogger.Connections.Remove(id);
   }
   if (QBPOSOperationLogger.Connections.Size() == 0) {
   ((QbxmlSession)query).CloseConnection();
   }
   } catch (System.Exception) {
   }
   }
   }
   internal class QBPOSOperationLogger : QBPOSSslValidator {
   protected internal OperationContext CurrentOperation;
   protected internal string EntityName;
   protected internal string TableName;
   protected internal string ActionName;
   /// <summary>
   /// Skips logging when there is no log file. The header names the entity and action, so
   /// EntityName Item, action INSERT and RequestSent give [Item Add Request Sent]. Unknown actions
   /// read Get, and a direction other than the two constants leaves the header without its closing
   /// bracket.
   /// </summary>
   protected internal void LogExchange(int direction, string logFile, string message, string action) {
   if (TextHelper.IsEmpty(logFile)) {
   return;
   }
   string header = "[" + EntityName + " ";
   if (action.Equals("UPDATE")) {
   header += "Update";
   } else if (action.Equals("INSERT")) {
   header += "Add";
   } else if (action.Equals("DELETE")) {
   header += "Delete";
   } else {
   header += "Get";
   }
   if (direction == RequestSent) {
   header += " Request Sent]";
   } else if (direction == ResponseReceived) {
   header += " Response Received]";
   }
   LogWriter.u(logFile).a(2, header);
   LogWriter.u(logFile).Write(3, message, null, false);
   }
   /// <summary>
   /// Writes one level-3 message, or nothing when logFile is empty.
   /// </summary>
   protected internal void LogMessage(string logFile, string message) {
   if (TextHelper.IsEmpty(logFile)) {
   return;
   }
   LogWriter.u(logFile).Write(3, message, null, true);
   }
   /// <summary>
   /// Static and shared by all instances, so the registered ids span every open query from every
   /// operation.
   /// </summary>
   protected internal static LookupTable Connections = new LookupTable();
   public static string NamespaceDeclaration = "<ns prefix=quickbookspos name=http://www.namespaces.example/ns?QbposOps/v1/>";
   /// <summary>
   /// Direction values that LogExchange accepts.
   /// </summary>
   public static int RequestSent = 0;
   public static int ResponseReceived = 1;
   }
   }
