using dro150A;
using System;
using System.Windows.Forms;
using System.Web;
using System.Text;
using Microsoft.VisualBasic;
using System.Management;
using System.Security.Cryptography;

namespace dro150A {
internal class QBPOSQueryItemImpl : Uw {
   public QBPOSQueryItemImpl() {
   }
   public override LfP<string> SL() {
   LfP<string> names = base.SL();
   names.Add(QueryXmlName);
   return names;
   }
   public override string yM(string name, JU context) {
   string xml = BuildQueryXml(name, context);
   return (xml == null || xml.Length <= 0) ? base.yM(name, context) : xml;
   }
   private string BuildQueryXml(string name, JU context) {
   LfP<LEN> columns = context.E;
   if (LVh.V(name, QueryXmlName)) {
   LVK filters = new LVK();
   if (context.M != null && context.M.s() != null && context.M.s().beh != null) {
   AppendFilter(context.M.s().beh, filters, context.k, columns, "");
   }
   LVK request = new LVK();
   request.vr(filters.ToString());
   if (context.M != null && context.M.s() != null && context.M.s().bef != null) {
   LfP<qA> selected = context.M.s().bef;
   LfR<string, int> selectedNames = new LfR<string, int>();
   for (int i = 0; i < selected.G(); i++) {
   selectedNames.O(selected.w(i).J.ToLower(), i);
   }
   if (selectedNames.J() == 1 && selectedNames.ContainsKey((object)"*")) {
   if (request.Y("<OwnerID>") < 0 && (!((qt) context.M.s()).a.ToLower().Equals("pricediscounts") && !((qt) context.M.s()).a.ToLower().Equals("pricediscountitems"))) {
   request.vr("<OwnerID>0</OwnerID>");
   }
   } else {
   LfJ<LEN> enumerator = columns.s();
   try {
   while (enumerator.MoveNext()) {
   LEN column = enumerator.Current;
   if (selectedNames.ContainsKey((object)column.GetAttr("ColumnName").ToLower())) {
   string includeElement = column.GetAttr("other:includeElement");
   if (LRN.AK(includeElement)) {
   if (request.Y("<IncludeRetElement>" + column.GetAttr("ColumnName")) < 0) {
   request.vr("<IncludeRetElement>").vr(column.GetAttr("ColumnName")).vr("</IncludeRetElement>");
   }
   } else {
   if (includeElement.IndexOf(',') > 0) {
   string[] elements = LRN.AL(includeElement, ",");
   foreach (string element in elements) {
   if (request.Y("<IncludeRetElement>" + element) < 0) {
   request.vr("<IncludeRetElement>").vr(element).vr("</IncludeRetElement>");
   }
   }
   } else {
   if (request.Y("<IncludeRetElement>" + includeElement) < 0) {
   request.vr("<IncludeRetElement>").vr(column.GetAttr("other:includeElement")).vr("</IncludeRetElement>");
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
   if (request.Y("DataExtRet") > 0 && request.Y("<OwnerID>") < 0) {
   request.vr("<OwnerID>0</OwnerID>");
   }
   }
   }
   return request.J() > 0 ? request.ToString() : "";
   }
   return "";
   }
   private void AppendFilter(qf condition, LVK output, LfP<Jq> parameters, LfP<LEN> columns, string pairedColumn) {
   if (condition == null) {
   return;
   }
   if (condition is qV) {
   qV logical = (qV) condition;
   int length = output.J();
   if (logical.h is qm) {
   AppendFilter(logical.g, output, parameters, columns, ((qm) logical.h).P.A);
   } else {
   if (((qV) logical.h).g is qm) {
   AppendFilter(logical.g, output, parameters, columns, ((qm) ((qV) logical.h).g).P.A);
   } else {
   AppendFilter(logical.g, output, parameters, columns, "");
   }
   }
   if (length != output.J()) {
   if (logical.y == qB.And) {
   AppendFilter(logical.h, output, parameters, columns, "");
   } else {
   throw new LAN("QBPOSQueryItemImpl", "Invalid logical operator.  Only the AND operator is supported.");
   }
   }
   } else {
   qm comparison = (qm) condition;
   string column = comparison.P.A;
   string xPath = "";
   string dataType = "string";
   string filterType = "";
   LfJ<LEN> enumerator = columns.s();
   try {
   while (enumerator.MoveNext()) {
   LEN info = enumerator.Current;
   string columnName = info.GetAttr("ColumnName");
   if (LVh.V(columnName, column)) {
   if (LRN.X(info.GetAttr("IsList"), false)) {
   throw new LAN("QBPOSQueryItemImpl", "The QB POS API does not support filtering results on line items.");
   }
   xPath = LRN.AA(info.GetAttr("other:xPath"), "");
   xPath = LVh.e(xPath, xPath.IndexOf('/') > 0 ? xPath.LastIndexOf('/') : 0);
   if (xPath.Length > 0) {
   column = xPath;
   } else {
   column = columnName;
   }
   dataType = info.GetAttr("DataType").ToLower();
   filterType = LRN.AA(info.GetAttr("other:FilterType"), "");
   break;
   }
   }
   } finally {
   if (enumerator != null) {
   ((IDisposable) enumerator).Dispose();
   }
   }
   LVK filter = new LVK();
   string op = comparison.n;
   if (filterType.ToLower().Equals("single")) {
   if (!LVh.V(op, "=")) {
   throw new LAN("QBPOSQueryItemImpl", "Invalid operator (" + op + ") for: " + column);
   }
   filter.vr("<").vr(column).vr(">");
   if (dataType.Equals("datetime")) {
   filter.vr(FormatDateTime(comparison, parameters));
   } else {
   filter.vr(BP.a(comparison, parameters));
   }
   filter.vr("</").vr(column).vr(">");
   } else if (filterType.ToLower().Equals("range")) {
   if (column.ToLower().Equals(pairedColumn.ToLower()) || output.ToString().EndsWith("</From" + column + ">") || output.ToString().EndsWith("</To" + column + ">")) {
   if (column.ToLower().Equals(pairedColumn.ToLower())) {
   filter.vr("<").vr(column).vr("RangeFilter>");
   if (op.Equals("<")) {
   filter.vr("<To").vr(column).vr(">");
   if (dataType.Equals("datetime")) {
   filter.vr(FormatDateTime(comparison, parameters));
   } else {
   filter.vr(BP.a(comparison, parameters));
   }
   filter.vr("</To").vr(column).vr(">");
   } else if (op.Equals(">=")) {
   filter.vr("<From").vr(column).vr(">");
   if (dataType.Equals("datetime")) {
   filter.vr(FormatDateTime(comparison, parameters));
   } else {
   filter.vr(BP.a(comparison, parameters));
   }
   filter.vr("</From").vr(column).vr(">");
   } else {
   throw new LAN("QBPOSQueryItemImpl", "Invalid condition (" + op + ") for: " + column + ". When specifying a range filter, you must set the lower bound with >= and the upper bound with <.");
   }
   } else if (output.ToString().EndsWith("</From" + column + ">")) {
   if (op.Equals("<")) {
   filter.vr("<To").vr(column).vr(">");
   if (dataType.Equals("datetime")) {
   filter.vr(FormatDateTime(comparison, parameters));
   } else {
   filter.vr(BP.a(comparison, parameters));
   }
   filter.vr("</To").vr(column).vr(">");
   } else if (op.Equals(">=")) {
   throw new LAN("QBPOSQueryItemImpl", "The operator (" + op + ") has already been specified for: " + column);
   } else {
   throw new LAN("QBPOSQueryItemImpl", "Invalid condition (" + op + ") for: " + column + ". When specifying a range filter, you must set the lower bound with >= and the upper bound with <.");
   }
   filter.vr("</").vr(column).vr("RangeFilter>");
   } else if (output.ToString().EndsWith("</To" + column + ">")) {
   if (op.Equals(">=")) {
   filter.vr("<From").vr(column).vr(">");
   if (dataType.Equals("datetime")) {
   filter.vr(FormatDateTime(comparison, parameters));
   } else {
   filter.vr(BP.a(comparison, parameters));
   }
   filter.vr("</From").vr(column).vr(">");
   } else if (op.Equals("<")) {
   throw new LAN("QBPOSQueryItemImpl", "The operator (" + op + ") has already been specified for: " + column);
   } else {
   throw new LAN("QBPOSQueryItemImpl", "Invalid condition (" + op + ") for: " + column + ". When specifying a range filter, you must set the lower bound with >= and the upper bound with <.");
   }
   filter.vr("</").vr(column).vr("RangeFilter>");
   }
   } else {
   filter.vr("<").vr(column).vr("Filter>");
   if (dataType.Equals("string")) {
   filter.vr(BuildStringFilter(comparison, parameters, column));
   } else if (dataType.Equals("datetime")) {
   filter.vr(BuildDateTimeFilter(comparison, parameters, column));
   } else {
   filter.vr(BuildNumericFilter(comparison, parameters, column));
   }
   filter.vr("</").vr(column).vr("Filter>");
   }
   } else if (filterType.ToLower().Equals("multi")) {
   string[] values = LRN.AL(BP.a(comparison, parameters), ",");
   foreach (string value in values) {
   filter.vr("<").vr(column).vr(">");
   filter.vr(value);
   filter.vr("</").vr(column).vr(">");
   }
   } else {
   throw new LAN("QBPOSQueryItemImpl", "The QB POS API does not support filtering on " + column + ".");
   }
   output.vr(filter.ToString());
   }
   }
   private static string FormatDateTime(qm comparison, LfP<Jq> parameters) {
   string value = BP.a(comparison, parameters);
   LRh date = null;
   try {
   date = LRh.u(value);
   } catch (LAN) {
   throw new LAN("QBPOSQueryItemImpl", "Invalid Datetime format specified in WHERE clause (" + value + ")");
   }
   return date.pp("");
   }
   private static string BuildNumericFilter(qm comparison, LfP<Jq> parameters, string column) {
   string value = BP.a(comparison, parameters);
   string op = comparison.n;
   string criterion = "<MatchNumericCriterion>";
   if (LVh.V(op, "=")) {
   criterion += "Equal";
   } else if (LVh.V(op, ">")) {
   criterion += "GreaterThan";
   } else if (LVh.V(op, "<")) {
   criterion += "LessThan";
   } else if (LVh.V(op, ">=")) {
   criterion += "GreaterThanEqual";
   } else if (LVh.V(op, "<=")) {
   criterion += "LessThanEqual";
   } else {
   throw new LAN("QBPOSQueryItemImpl", "Invalid operator (" + op + ") for type Numeric: " + column);
   }
   criterion += "</MatchNumericCriterion>";
   string result = criterion + "<" + column + ">" + value + "</" + column + ">";
   return result;
   }
   private static string BuildStringFilter(qm comparison, LfP<Jq> parameters, string column) {
   string value = BP.a(comparison, parameters);
   string op = comparison.n;
   string criterion = "";
   if (LVh.V(op, "LIKE")) {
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
   if (LVh.V(op, "=")) {
   criterion = "<MatchStringCriterion>Equal</MatchStringCriterion>";
   string result1 = criterion + "<" + column + ">" + value + "</" + column + ">";
   return result1;
   }
   if (LVh.V(op, ">=") || LVh.V(op, "<")) {
   throw new LAN("QBPOSQueryItemImpl", "Invalid condition (" + op + ") for: " + column + ". When specifying an alphabetic range, you must set the lower bound with >= and the upper bound with <.");
   }
   throw new LAN("QBPOSQueryItemImpl", "Invalid operator (" + op + ") for type String: " + column);
   }
   private static string BuildDateTimeFilter(qm comparison, LfP<Jq> parameters, string column) {
   string value = BP.a(comparison, parameters);
   string op = comparison.n;
   string criterion = "<MatchNumericCriterion>";
   if (LVh.V(op, "=")) {
   criterion += "Equal";
   } else if (LVh.V(op, ">")) {
   criterion += "GreaterThan";
   } else if (LVh.V(op, "<")) {
   criterion += "LessThan";
   } else if (LVh.V(op, ">=")) {
   criterion += "GreaterThanEqual";
   } else if (LVh.V(op, "<=")) {
   criterion += "LessThanEqual";
   } else {
   throw new LAN("QBPOSQueryItemImpl", "Invalid operator (" + op + ") for type Numeric: " + column);
   }
   criterion += "</MatchNumericCriterion>";
   LRh date = null;
   try {
   date = LRh.u(value);
   } catch (LAN) {
   throw new LAN("QBPOSQueryItemImpl", "Invalid Datetime format specified in WHERE clause (" + value + ")");
   }
   string result = criterion + "<" + column + ">" + FormatDateTime(comparison, parameters) + "</" + column + ">";
   return result;
   }
   private static string QueryXmlName = "QueryXML";
   }
   internal sealed class QBPOSQueryItemFactory : Bf {
   public override UG SU() {
   return new LXq();
   }
   public QBPOSQueryItemFactory() {
   }
   }
   internal class QBPOSInputMapper {
   public static void CopyInputs(LEN source, LEN target, string[] names) {
   string[] list = names;
   for(int i = 0; i < list.Length; i++ ) {
   string name = list[i];
   if (LVh.V(name, "limit")) {
   if (!LRN.AK(source.GetAttr("Limit"))) {
   target.SetAttr("MaxResults", LRN.AA(source.GetAttr("Limit"), "0"));
   }
   }
   else {
   string value = source.GetAttr(name);
   if (!LRN.AK(value)) {
   target.SetAttr(name, value);
   }
   }
   }
   }
   }
   internal class QBPOSAdoStoredProcedures : oP, Xf {
   protected internal LAt Context = null;
   protected internal string Operation = null;
   public string Kp() {
   LVK info = new LVK();
   info.vr("<rsb:info                     desc='Performs the desired stored procedure, setting up the connection first.'>");
   info.vr("<input name='*'               desc='Inputs may vary for various operations.' />");
   info.vr("<output name='id'             desc='Id of the returned entity.' />");
   info.vr("<output name='*'              desc='Entities may be returned with many values.' />");
   info.vr("</rsb:info>");
   return info.ToString();
   }
   public void So(LAt operation) {
   Operation = "";
   Context = operation;
   LEN inputs = operation.Mr();
   inputs.CopyFrom(operation.Fd());
   Operation = operation.MF("Operation");
   if (Operation.Equals("")) {
   throw new LAN("QBPOSAdoStoredProcedures", "Please specify an operation.");
   }
   throw new LAN("QBPOSAdoStoredProcedures", "The operation [" + Operation + "] has not been mapped.");
   }
   public void St(LEN item) {
   ProcessResult(item);
   Context.My();
   }
   protected internal virtual void ProcessResult(LEN item) {
   }
   protected internal virtual void ProcessRow(LEN item) {
   }
   }
   internal class QBPOSTestConnection : oP {
   public string Kp() {
   LVK info = new LVK();
   info.vr("<rsb:info                     desc='Test the connection to see if we can communicate with QuickBooks.'>");
   info.vr("<output name='success'        desc='Whether the test was successful or not.' />");
   info.vr("</rsb:info>");
   return info.ToString();
   }
   public void So(LAt operation) {
   LEN inputs = operation.Mr();
   LXP.KC(operation, inputs);
   inputs.SetAttr("qbposxmlversion", LRN.AA(operation.MF(""), "1.0"));
   operation.nE(new LUc(), inputs);
   }
   }
   internal class QBPOSSslValidator {
   protected internal LfA Items = new LfA();
   protected internal LAt Context = null;
   protected internal byte[] CertificateBytes = null;
   protected internal LfA ResultItems = new LfA();
   protected internal bool IsEnabled = true;
   public static void LogCertificateCheck(string logFile, string configured, byte[] serverCert, bool accepted) {
   try {
   if (LRN.AK(logFile)) {
   return;
   }
   LmV log = LmV.u(logFile);
   if (log != null) {
   log.Q(4, "User Authorized SSL Cert: [{0}] Server Cert: [{1}] Accepted: {2}", new string[] { configured, LRN.og(serverCert), LRN.AP(accepted) });
   }
   } catch (System.Exception) {
   }
   }
   public static bool IsCertificateTrusted(LAt operation, byte[] serverCert, bool defaultResult) {
   if (operation == null) {
   return defaultResult;
   }
   string expected = operation.MF("sslcert");
   string logFile = operation.MF("logfile");
   return CheckCertificate(expected, logFile, serverCert, defaultResult);
   }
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
   oK cert = new oK();
   cert.f(serverCert);
   if (LVh.V(configured, cert.H())) {
   accepted = true;
   } else if (LVh.V(configured, cert.Y())) {
   accepted = true;
   } else if (configured.StartsWith("-----BEGIN RSA PUBLIC KEY-----")) {
   string pem = configured.Replace(" ", "\r\n");
   pem = pem.Replace("\r\nRSA\r\nPUBLIC\r\n", " RSA PUBLIC ");
   if (pem.StartsWith("\r")) {
   pem = LVh.e(pem, 1);
   }
   if (pem.StartsWith("\n")) {
   pem = LVh.e(pem, 1);
   }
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
   pem = LVh.e(pem, 1);
   }
   if (pem.StartsWith("\n")) {
   pem = LVh.e(pem, 1);
   }
   if (!pem.EndsWith("\r\n")) {
   pem += "\r\n";
   }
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
   accepted = true;
   cert = new oK();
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
   protected internal void OpenConnection(LAt operation, oh connection) {
   connection.T("QBPOS=True");
   connection.T("QBPOSVersion=" + LRN.AA(operation.MF("QBPOSVersion"), "12"));
   connection.B(LRN.AA(operation.MF(""), "1.0"));
   connection.l(LRN.AA(operation.MF("conn"), ""));
   connection.T("EnforceMaxLength=False");
   connection.T("IgnoreQBOEWarnings=True");
   connection.T("AuthFlags=15");
   connection.u();
   }
   protected internal void CloseConnection(LAt operation, oh connection) {
   try {
   connection.T();
   } catch (System.Exception) {
   }
   }
   protected internal void OpenQuery(LAt operation, Pd query, string id) {
   query.Q("QBPOS=True");
   query.Q("QBPOSVersion=" + LRN.AA(operation.MF("QBPOSVersion"), "11"));
   query.Q("QBPOSPractice=" + (LRN.X(operation.MF("QBPOSPractice"), false) ? "True" : "False"));
   query.T(LRN.AA(operation.MF(""), "1.0"));
   query.s(LRN.AA(operation.MF("conn"), ""));
   query.Q("EnforceMaxLength=False");
   query.Q("IgnoreQBOEWarnings=True");
   query.w();
   QBPOSOperationLogger.Connections.f(id, query);
   }
   protected internal void CloseQuery(LAt operation, Pd query, string id) {
   try {
   if (query.Q() > 0) {
   LogMessage(operation.MF("logfile"), "Closed QuickBooks POS Query [" + id + "]");
   query.Q("StopIterator=True");
   query.O();
   }
   LogMessage(operation.MF("logfile"), "Closed QuickBooks POS Connection [" + id + "]");
   if (QBPOSOperationLogger.Connections.ContainsKey((object)id)) {
   QBPOSOperationLogger.Connections.s(id);
   }
   if (QBPOSOperationLogger.Connections.H() == 0) {
   query.a();
   }
   } catch (System.Exception) {
   }
   }
   }
   internal class QBPOSOperationLogger : QBPOSSslValidator {
   protected internal LAt CurrentOperation;
   protected internal string EntityName;
   protected internal string TableName;
   protected internal string ActionName;
   protected internal void LogExchange(int direction, string logFile, string message, string action) {
   if (LRN.AK(logFile)) {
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
   LmV.u(logFile).a(2, header);
   LmV.u(logFile).k(3, message, (string[])null, false);
   }
   protected internal void LogMessage(string logFile, string message) {
   if (LRN.AK(logFile)) {
   return;
   }
   LmV.u(logFile).k(3, message, (string[])null, true);
   }
   protected internal static Lfm Connections = new Lfm();
   public static string NamespaceDeclaration = "<ns prefix=quickbookspos name=http://www.namespaces.example/ns?QbposOps/v1/>";
   public static int RequestSent = 0;
   public static int ResponseReceived = 1;
   }
   }
