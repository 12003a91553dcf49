// Stand-in for QuickBooks (desktop and Point of Sale) and its Remote Connector server, which are host
// programs not in the tree. It listens on 127.0.0.1 at the port given on its command line or in the
// connector's config file (`/configfile <path>`, the INI text of nsoftware/ZenviRio/Configs: [options]
// Port, LocalAuth; one section per user with Password), checks the user and password of each HTTP
// POST (Basic) and its X-AcctSyncMIC, answers the connector's interaction codes (X-AcctSyncInteractionType) and answers the
// qbXML / qbposXML requests from records it keeps in memory: XAddRq stores, XQueryRq returns (by ID, name, date range), XModRq
// changes, ListDelRq/TxnDelRq remove (ListDeletedQueryRq/TxnDeletedQueryRq list the removed ones), TransactionQueryRq lists the
// stored transactions of every type; anything else gets an error status.
// `/service install|delete|start|stop|state|auto|manual|disabled` act as a service control on a copy of itself started in the
// background (pid in a file; the installed service is a file beside it holding the start type).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace QuickBooksStandIn
{
	public static partial class Program
	{
		static readonly HashSet<string> TxnTypes = new HashSet<string>(("ARRefundCreditCard Bill BillPaymentCheck BillPaymentCreditCard BuildAssembly Charge Check " +
			"CreditCardCharge CreditCardCredit CreditMemo Deposit Estimate InventoryAdjustment Invoice ItemReceipt JournalEntry PurchaseOrder " +
			"ReceivePayment SalesOrder SalesReceipt SalesTaxPaymentCheck TimeTracking Transfer TransferInventory VehicleMileage VendorCredit " +
			"Voucher TransferSlip InventoryCostAdjustment InventoryQtyAdjustment").Split(' '));
		static readonly Dictionary<string, string> Users = new Dictionary<string, string>();
		/// <summary>Users whose stored password is its SHA-256 (hex), as the connector application saves it.</summary>
		static readonly HashSet<string> HashedUsers = new HashSet<string>();
		/// <summary>The records of the request being answered: POS (QBPOSXML) and desktop records are kept apart.</summary>
		static Dictionary<string, List<XElement>> Records { get { return posRequest ? PosRecords : DesktopRecords; } }
		static readonly Dictionary<string, List<XElement>> DesktopRecords = new Dictionary<string, List<XElement>>(), PosRecords = new Dictionary<string, List<XElement>>();
		static bool posRequest;
		static readonly Dictionary<string, Queue<XElement>> Iterators = new Dictionary<string, Queue<XElement>>();
		static readonly object Gate = new object();
		static int counter;
		static string companyFile = "C:\\QuickBooks\\Company.qbw";
		/// <summary>The company's name, address line and city (/company), null where not given.</summary>
		static string[] company = new string[3];

		static string PidFile { get { return Path.Combine(Path.GetTempPath(), "QuickBooksStandIn.pid"); } }

		public static int Main(string[] args)
		{
			bool service = Environment.GetEnvironmentVariable("QUICKBOOKS_STANDIN_SERVICE") == "1";
			if (service) Console.SetError(TextWriter.Null);
			int port = 8166;
			string configFile = null;
			Microsoft.Win32.RegistryKey registry = null;
			for (int i = 0; i < args.Length; i++)
			{
				string a = args[i].ToLowerInvariant();
				if (a == "/service" && i + 1 < args.Length) return Service(args[i + 1].ToLowerInvariant(), args);
				if (a == "/configfile" && (i + 1 == args.Length || args[i + 1].Equals("hkcu", StringComparison.OrdinalIgnoreCase)))
					registry = ++i < args.Length ? Microsoft.Win32.Registry.CurrentUser : Microsoft.Win32.Registry.LocalMachine;
				else if (a == "/configfile" && i + 1 < args.Length) configFile = args[++i];
				else if (a == "/user" && i + 2 < args.Length) { Users[args[i + 1]] = args[i + 2]; i += 2; }
				else if (a == "/companyfile" && i + 1 < args.Length) companyFile = args[++i];
				else if (a == "/company" && i + 3 < args.Length) { company = new[] { args[i + 1], args[i + 2], args[i + 3] }; i += 3; }
				else int.TryParse(args[i], out port);
			}
			if (configFile != null) port = ReadConfig(configFile, port);
			if (registry != null) port = ReadRegistry(registry, port);
			// The open company (CompanyQueryRq): its name (by default the company file's) and address.
			string companyName = company[0] ?? Path.GetFileNameWithoutExtension(companyFile.Split('\\', '/').Last());
			Records["Company"] = new List<XElement> { new XElement("CompanyRet", new XElement("IsSampleCompany", "false"), new XElement("CompanyName", companyName),
				new XElement("LegalCompanyName", companyName), new XElement("Address", company[1] == null ? null : new XElement("Addr1", company[1]), company[2] == null ? null : new XElement("City", company[2]))) };
			var listener = new HttpListener();
			Listen(listener, port);
			Console.WriteLine("QuickBooks stand-in listening on " + Scheme + "://127.0.0.1:" + port + "/");
			// The service copy's first line tells `/service start` that it listens; nothing reads its output after that.
			if (service) Console.SetOut(TextWriter.Null);
			while (true)
			{
				var context = listener.GetContext();
				try { Answer(context); }
				catch (Exception ex) { Console.Error.WriteLine(ex); try { context.Response.Abort(); } catch (Exception) { } }
			}
		}

		/// <summary>The connector's config text: [options] Port and LocalAuth (password of \localuser\), then one section per user.</summary>
		static int ReadConfig(string path, int port)
		{
			string section = "options";
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith(";")) continue;
				if (line.StartsWith("[") && line.EndsWith("]")) { section = line.Substring(1, line.Length - 2).Trim(); continue; }
				int eq = line.IndexOf('=');
				if (eq <= 0) continue;
				string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
				if (section.Equals("options", StringComparison.OrdinalIgnoreCase))
				{
					if (key.Equals("Port", StringComparison.OrdinalIgnoreCase)) port = int.Parse(value);
					else if (key.Equals("LocalAuth", StringComparison.OrdinalIgnoreCase)) Users["\\localuser\\"] = value;
					else SslSetting(key, value);
				}
				else if (key.Equals("Password", StringComparison.OrdinalIgnoreCase)) Users[section] = value;
				else if (key.Equals("CompanyFile", StringComparison.OrdinalIgnoreCase) && value.Length > 0) companyFile = value;
			}
			return port;
		}

		/// <summary>
		/// The settings the connector application saved (`/configfile [hkcu]`, as it starts the server): SOFTWARE\RemoteConnector
		/// of HKLM or HKCU, Port and LocalAuth, and Users\name\Password and CompanyFile.
		/// </summary>
		static int ReadRegistry(Microsoft.Win32.RegistryKey root, int port)
		{
			using (var key = root.OpenSubKey("SOFTWARE\\RemoteConnector"))
			{
				if (key == null) return port;
				port = Convert.ToInt32(key.GetValue("Port", port));
				if (key.GetValue("LocalAuth") != null) Users["\\localuser\\"] = (string)key.GetValue("LocalAuth");
				foreach (string name in key.GetValueNames()) SslSetting(name, key.GetValue(name));
				using (var users = key.OpenSubKey("Users"))
					foreach (string name in users == null ? new string[0] : users.GetSubKeyNames())
						using (var user = users.OpenSubKey(name))
						{
							Users[name] = (string)user.GetValue("Password", "");
							HashedUsers.Add(name);
							string file = (string)user.GetValue("CompanyFile", "");
							if (file.Length > 0) companyFile = file;
						}
			}
			return port;
		}

		static string Sha256Hex(string text)
		{
			using (var sha = System.Security.Cryptography.SHA256.Create())
				return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
		}

		/// <summary>The installed service: a file beside the pid file that holds its start type (auto, manual or disabled).</summary>
		static string ServiceFile { get { return Path.Combine(Path.GetTempPath(), "QuickBooksStandIn.service"); } }

		/// <summary>
		/// The service commands the driver and the connector application run, answered as a service control does: install
		/// (start type manual), delete, start, stop, state and the start types auto, manual and disabled. Every command but
		/// install finds no service until it is installed ("Service state: Not found."). The service's copy reads the settings
		/// the connector saved (`/configfile`: SOFTWARE\RemoteConnector of HKLM, where a service reads them).
		/// </summary>
		static int Service(string command, string[] args)
		{
			Process running = null;
			try { running = Process.GetProcessById(int.Parse(File.ReadAllText(PidFile).Trim())); if (running.HasExited) running = null; }
			catch (Exception) { running = null; }
			string startType = File.Exists(ServiceFile) ? File.ReadAllText(ServiceFile).Trim() : null;
			if (command == "install")
			{
				if (startType != null) { Console.WriteLine("The service already exists."); return 1; }
				File.WriteAllText(ServiceFile, "manual");
			}
			else if (startType == null)
			{
				Console.WriteLine("Service state: Not found.");
				return command == "state" ? 0 : 1;
			}
			else if (command == "auto" || command == "manual" || command == "disabled")
				File.WriteAllText(ServiceFile, command);
			else if (command == "start" && running == null)
			{
				if (startType == "disabled") { Console.WriteLine("The service cannot be started because it is disabled."); return 1; }
				string exe = Process.GetCurrentProcess().MainModule.FileName;
				string self = typeof(Program).Assembly.Location;
				string rest = string.Join(" ", args.Where(a => !a.Equals("/service", StringComparison.OrdinalIgnoreCase) && !a.Equals(command, StringComparison.OrdinalIgnoreCase)).Select(a => "\"" + a + "\""));
				if (!args.Any(a => a.Equals("/configfile", StringComparison.OrdinalIgnoreCase))) rest += " /configfile";
				var info = exe.EndsWith(self, StringComparison.OrdinalIgnoreCase) ? new ProcessStartInfo(self, rest) : new ProcessStartInfo(exe, "\"" + self + "\" " + rest);
				info.UseShellExecute = false;
				info.RedirectStandardOutput = info.RedirectStandardError = true;
				info.EnvironmentVariables["QUICKBOOKS_STANDIN_SERVICE"] = "1";
				running = Process.Start(info);
				File.WriteAllText(PidFile, running.Id.ToString());
				if (running.StandardOutput.ReadLine() == null)
				{
					running.WaitForExit();
					File.Delete(PidFile);
					Console.WriteLine("The service did not start (exit code " + running.ExitCode + ").");
					return 1;
				}
			}
			else if ((command == "stop" || command == "delete") && running != null)
			{
				running.Kill();
				running.WaitForExit();
				File.Delete(PidFile);
				running = null;
			}
			else if (command != "state" && command != "start" && command != "stop" && command != "delete")
			{
				Console.WriteLine("Unknown service command: " + command);
				return 1;
			}
			if (command == "delete")
			{
				File.Delete(ServiceFile);
				Console.WriteLine("Service state: Not found.");
			}
			else Console.WriteLine("Service state: " + (running != null ? "Started." : "Stopped."));
			return 0;
		}

		static void Answer(HttpListenerContext context)
		{
			var request = context.Request;
			string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			string reply;
			int status = 200;
			string user = "", password = "";
			string auth = request.Headers["Authorization"] ?? "";
			if (auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
			{
				string pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
				int colon = pair.IndexOf(':');
				user = colon < 0 ? pair : pair.Substring(0, colon);
				password = colon < 0 ? "" : pair.Substring(colon + 1);
			}
			string expected;
			bool pos = "True".Equals(request.Headers["X-QBPOS"], StringComparison.OrdinalIgnoreCase);
			if (request.HttpMethod != "POST")
			{
				status = 405;
				reply = "Only POST is served.";
			}
			else if (!Users.TryGetValue(user, out expected) || expected != (HashedUsers.Contains(user) ? Sha256Hex(password) : password))
			{
				status = 517;
				reply = "Invalid user name or password.";
			}
			else if (request.Headers["X-AcctSyncMIC"] != null && request.Headers["X-AcctSyncMIC"] != Mic(body).ToString())
			{
				status = 517;
				reply = "The message integrity code does not match the request.";
			}
			else
			{
				int interaction;
				int.TryParse(request.Headers["X-AcctSyncInteractionType"] ?? "0", out interaction);
				switch (interaction)
				{
					case 0: lock (Gate) reply = Answer(body, pos); break;
					case 1: reply = request.Headers["X-AcctSyncCompanyFile"] ?? companyFile; break;
					case 101: case 102: case 105: reply = ""; break;
					case 103: reply = "13.0"; break;
					case 104: reply = pos ? "1.0\n2.0\n3.0" : string.Join("\n", QbxmlVersions); break;
					case 106: reply = "0"; break;
					default: reply = pos ? "Error: -1 Unknown interaction type." : "Error: -2147220443"; break;
				}
			}
			var response = context.Response;
			response.StatusCode = status;
			if (status == 517) response.StatusDescription = "Server Error";
			byte[] bytes = Encoding.UTF8.GetBytes(reply + "\r\n");
			response.ContentType = "text/xml";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		/// <summary>The driver's message integrity code (rqo240H GMK.x): a 32-bit polynomial hash of the characters.</summary>
		static int Mic(string text)
		{
			int hash = 0;
			foreach (char c in text) hash = unchecked(hash * 31 + c);
			return hash;
		}

		/// <summary>Answers each request of the message set in order; stopOnError stops at the first error.</summary>
		static string Answer(string body, bool pos)
		{
			string root = pos ? "QBPOSXML" : "QBXML";
			posRequest = pos;
			XDocument doc;
			try { doc = XDocument.Load(XmlReader.Create(new StringReader(body), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })); }
			catch (XmlException) { return pos ? "Error: -2147220480 The request is not well-formed XML." : "Error: -2147220480"; }
			var msgs = doc.Root == null ? null : doc.Root.Element(root + "MsgsRq");
			if (doc.Root.Name.LocalName != root || msgs == null) return pos ? "Error: -2147220480 No " + root + "MsgsRq element." : "Error: -2147220480";
			var rs = new XElement(root + "MsgsRs");
			bool stop = (string)msgs.Attribute("onError") != "continueOnError";
			foreach (var rq in msgs.Elements())
			{
				var answer = Handle(rq);
				rs.Add(answer);
				if (stop && (string)answer.Attribute("statusSeverity") == "Error") break;
			}
			return "<?xml version=\"1.0\" ?>\n" + new XElement(root, rs).ToString(SaveOptions.DisableFormatting);
		}

		static XElement Status(string name, XElement rq, int code, string message, params object[] content)
		{
			var rs = new XElement(name);
			if (rq.Attribute("requestID") != null) rs.Add(new XAttribute("requestID", (string)rq.Attribute("requestID")));
			rs.Add(new XAttribute("statusCode", code), new XAttribute("statusSeverity", code == 0 || code == 1 ? "Info" : "Error"), new XAttribute("statusMessage", message));
			rs.Add(content);
			return rs;
		}

		static XElement Handle(XElement rq)
		{
			string name = rq.Name.LocalName;
			string rsName = name.EndsWith("Rq") ? name.Substring(0, name.Length - 2) + "Rs" : name + "Rs";
			if (name == "ListDelRq" || name == "TxnDelRq")
			{
				string kind = name.StartsWith("List") ? "List" : "Txn";
				string type = (string)rq.Element(kind + "DelType");
				string id = (string)rq.Element(kind + "ID");
				var record = Find(type, kind + "ID", id);
				if (record == null) return Status(rsName, rq, 3120, "Object \"" + id + "\" specified in the request cannot be found.");
				Records[type].Remove(record);
				if (!Records.ContainsKey(kind + "Deleted")) Records[kind + "Deleted"] = new List<XElement>();
				Records[kind + "Deleted"].Add(new XElement(kind + "DeletedRet", new XElement(kind + "DelType", type), new XElement(kind + "ID", id),
					record.Element("TimeCreated"), new XElement("TimeDeleted", Now()), kind == "List" ? record.Element("FullName") : record.Element("RefNumber")));
				return Status(rsName, rq, 0, "Status OK", new XElement(kind + "DelType", type), new XElement(kind + "ID", id),
					new XElement("TimeDeleted", Now()), kind == "List" ? record.Element("FullName") : record.Element("RefNumber"));
			}
			if (name.EndsWith("ReportQueryRq")) return Report(rq, name.Substring(0, name.Length - "ReportQueryRq".Length), rsName);
			foreach (string op in new[] { "Add", "Mod", "Query" })
			{
				if (!name.EndsWith(op + "Rq") || name.Length == op.Length + 2) continue;
				string type = name.Substring(0, name.Length - op.Length - 2);
				if (op == "Add") return Add(rq, type, rsName);
				if (op == "Mod") return Mod(rq, type, rsName);
				return Query(rq, type, rsName);
			}
			return Status(rsName, rq, 3250, "The request " + name + " is not supported.");
		}

		static string Now() { return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ssK"); }

		static string IdKind(string type) { return TxnTypes.Contains(type) ? "TxnID" : "ListID"; }

		static XElement Find(string type, string idName, string id)
		{
			List<XElement> list;
			if (type == null || id == null || !Records.TryGetValue(type, out list)) return null;
			return list.FirstOrDefault(r => (string)r.Element(idName) == id);
		}

		/// <summary>Lines sent (XLineAdd/XLineMod as XLineRet, journal lines: LineRet) are kept with their own line ID.</summary>
		static XElement ToRet(XElement field)
		{
			string n = field.Name.LocalName;
			string name = LineRet(field);
			if (!field.HasElements || name == null) return new XElement(field);
			// A Mod aggregate that is no line (SalesOrPurchaseMod…) is kept under its plain name, as QuickBooks answers it.
			if (n.EndsWith("Mod") && !n.Contains("Line") && !n.StartsWith("AppliedToTxn")) return new XElement(n.Substring(0, n.Length - 3), field.Elements().Select(ToRet));
			var ret = new XElement(name);
			string lineId = (string)field.Element("TxnLineID");
			ret.Add(new XElement("TxnLineID", lineId == null || lineId == "-1" ? NewId() : lineId));
			// An inventory adjustment line's QuantityAdjustment, ValueAdjustment… is answered flat (QuantityDifference…).
			ret.Add(field.Elements().Where(e => e.Name != "TxnLineID" && e.Name != "JournalLineType").SelectMany(e => e.Name.LocalName.EndsWith("Adjustment") ? e.Elements() : new[] { e }).Select(ToRet));
			return ret;
		}

		static bool IsPos(XElement rq) { return rq.Document.Root.Name.LocalName == "QBPOSXML"; }

		static string NewId() { return (++counter).ToString("X") + "-" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds()); }

		static XElement Add(XElement rq, string type, string rsName)
		{
			var add = rq.Element(type + "Add");
			if (add == null) return Status(rsName, rq, 3250, "The request has no " + type + "Add element.");
			string idName = IdKind(type);
			// QBPOSXML records carry no edit sequence (POS modify requests send none).
			var ret = new XElement(type + "Ret", new XElement(idName, NewId()), new XElement("TimeCreated", Now()), new XElement("TimeModified", Now()),
				IsPos(rq) ? null : new XElement("EditSequence", (++counter).ToString()));
			if (idName == "TxnID") ret.Add(new XElement("TxnNumber", counter));
			foreach (var field in add.Elements())
			{
				ret.Add(ToRet(field));
				if (field.Name == "Name" && add.Element("FullName") == null)
				{
					string parent = (string)add.Element("ParentRef")?.Element("FullName");
					ret.Add(new XElement("FullName", (parent != null ? parent + ":" : "") + (string)field));
				}
			}
			if (type == "Employee") EmployeeName(ret);
			if (!Records.ContainsKey(type)) Records[type] = new List<XElement>();
			Records[type].Add(ret);
			return Status(rsName, rq, 0, "Status OK", Select(ret, rq));
		}

		static XElement Mod(XElement rq, string type, string rsName)
		{
			var mod = rq.Element(type + "Mod");
			string idName = IdKind(type);
			var record = mod == null ? null : Find(type, idName, (string)mod.Element(idName));
			if (record == null) return Status(rsName, rq, 3120, "Object \"" + (string)mod?.Element(idName) + "\" specified in the request cannot be found.");
			if (!IsPos(rq) && (string)mod.Element("EditSequence") != (string)record.Element("EditSequence"))
				return Status(rsName, rq, 3200, "The provided edit sequence \"" + (string)mod.Element("EditSequence") + "\" is out-of-date.");
			var listsSent = mod.Elements().Select(e => LineRet(e) ?? "").Where(IsLine).Select(LineList).ToList();
			record.Elements().Where(e => IsLine(e.Name.LocalName) && listsSent.Contains(LineList(e.Name.LocalName))).Remove();
			foreach (var field in mod.Elements().Where(e => e.Name != idName && e.Name != "EditSequence"))
			{
				var value = ToRet(field);
				var old = record.Element(value.Name);
				if (old != null && !value.Name.LocalName.EndsWith("Ret") && !IsLine(value.Name.LocalName)) old.ReplaceWith(value);
				else record.Add(value);
				if (field.Name == "Name") record.SetElementValue("FullName", (string)field);
			}
			if (type == "Employee") EmployeeName(record);
			record.SetElementValue("TimeModified", Now());
			if (!IsPos(rq)) record.SetElementValue("EditSequence", (++counter).ToString());
			return Status(rsName, rq, 0, "Status OK", Select(record, rq));
		}

		/// <summary>QuickBooks names an employee (Name, FullName) by its first, middle and last names.</summary>
		static void EmployeeName(XElement record)
		{
			string name = string.Join(" ", new[] { "FirstName", "MiddleName", "LastName" }.Select(n => (string)record.Element(n)).Where(v => !string.IsNullOrEmpty(v)));
			record.SetElementValue("Name", name);
			record.SetElementValue("FullName", name);
		}

		static bool PosMatch(string value, string criterion, string text)
		{
			decimal a, b;
			int order = decimal.TryParse(value, out a) && decimal.TryParse(text, out b) ? a.CompareTo(b) : string.Compare(value, text, StringComparison.OrdinalIgnoreCase);
			switch (criterion)
			{
				case "StartsWith": return value.StartsWith(text, StringComparison.OrdinalIgnoreCase);
				case "EndsWith": return value.EndsWith(text, StringComparison.OrdinalIgnoreCase);
				case "Contains": return value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
				case "GreaterThan": return order > 0;
				case "LessThan": return order < 0;
				case "GreaterThanEqual": return order >= 0;
				case "LessThanEqual": return order <= 0;
				default: return order == 0;
			}
		}

		/// <summary>IncludeRetElement keeps only the named elements of each record.</summary>
		static XElement Select(XElement record, XElement rq)
		{
			var include = rq.Elements("IncludeRetElement").Select(e => (string)e).ToList();
			if (include.Count == 0) return new XElement(record);
			return new XElement(record.Name, record.Elements().Where(e => include.Contains(e.Name.LocalName)).Select(e => new XElement(e)));
		}

		/// <summary>Whether a date lies within from and to (either may be absent; a "to" without a time takes in its whole day).</summary>
		static bool InRange(string value, XElement from, XElement to)
		{
			if (from == null && to == null) return true;
			DateTimeOffset date, bound;
			if (value == null || !DateTimeOffset.TryParse(value, out date)) return false;
			if (from != null && DateTimeOffset.TryParse((string)from, out bound) && date < bound) return false;
			return to == null || !DateTimeOffset.TryParse((string)to, out bound) || date < (((string)to).Length <= 10 ? bound.AddDays(1) : bound.AddSeconds(1));
		}

		static XElement Query(XElement rq, string type, string rsName)
		{
			string iterator = (string)rq.Attribute("iterator");
			Queue<XElement> pending;
			IEnumerable<XElement> found;
			if (iterator == "Continue")
			{
				string id = (string)rq.Attribute("iteratorID");
				if (id == null || !Iterators.TryGetValue(id, out pending)) return Status(rsName, rq, 3175, "The iterator \"" + id + "\" is not valid.");
				found = pending;
			}
			else
			{
				found = Derived(type) ?? Records.Where(p => p.Key == type || (type == "Item" && p.Key.StartsWith("Item") && !TxnTypes.Contains(p.Key))).SelectMany(p => p.Value);
				// TransactionQuery: one TransactionRet a stored transaction of any type.
				if (type == "Transaction")
					found = Records.Where(p => TxnTypes.Contains(p.Key)).SelectMany(p => p.Value.Select(r => new XElement("TransactionRet", new XElement("TxnType", p.Key),
						r.Elements().Where(e => new[] { "TxnID", "TimeCreated", "TimeModified", "TxnDate", "RefNumber", "Memo" }.Contains(e.Name.LocalName)),
						r.Elements().Where(e => e.Name.LocalName.EndsWith("Amount")).Take(1).Select(e => new XElement("Amount", (string)e)))));
				var delTypes = rq.Elements("ListDelType").Concat(rq.Elements("TxnDelType")).Select(e => (string)e).ToList();
				if (delTypes.Count > 0) found = found.Where(r => delTypes.Contains((string)r.Element("ListDelType") ?? (string)r.Element("TxnDelType")));
				var ids = rq.Elements("ListID").Concat(rq.Elements("TxnID")).Select(e => (string)e).ToList();
				var names = rq.Elements("FullName").Concat(rq.Elements("RefNumber")).Select(e => (string)e).ToList();
				if (ids.Count > 0) found = found.Where(r => ids.Contains((string)r.Element("ListID") ?? (string)r.Element("TxnID")));
				if (names.Count > 0) found = found.Where(r => names.Contains((string)r.Element("FullName") ?? (string)r.Element("RefNumber") ?? (string)r.Element("Name") ?? (string)r.Element("Initial")));
				var filter = rq.Element("NameFilter");
				if (filter != null)
				{
					string criterion = (string)filter.Element("MatchCriterion"), text = ((string)filter.Element("Name") ?? "").ToLowerInvariant();
					found = found.Where(r =>
					{
						string n = ((string)r.Element("FullName") ?? (string)r.Element("Name") ?? (string)r.Element("Initial") ?? "").ToLowerInvariant();
						return criterion == "StartsWith" ? n.StartsWith(text) : criterion == "EndsWith" ? n.EndsWith(text) : n.Contains(text);
					});
				}
				// Date ranges: TxnDateRangeFilter/ModifiedDateRangeFilter (TransactionDateRangeFilter/TransactionModifiedDateRangeFilter
				// in TransactionQuery, FromModifiedDate/ToModifiedDate of a list query) keep the records dated within them.
				found = found.Where(r => InRange((string)r.Element("TxnDate"), rq.Descendants("FromTxnDate").FirstOrDefault(), rq.Descendants("ToTxnDate").FirstOrDefault())
					&& InRange((string)r.Element("TimeModified"), rq.Descendants("FromModifiedDate").FirstOrDefault(), rq.Descendants("ToModifiedDate").FirstOrDefault()));
				// QBPOSXML filters: <XFilter><MatchStringCriterion|MatchNumericCriterion>..</..><X>v</X></XFilter>.
				foreach (var posFilter in rq.Elements().Where(e => e.Name.LocalName.EndsWith("Filter") && (e.Element("MatchStringCriterion") != null || e.Element("MatchNumericCriterion") != null)))
				{
					string field = posFilter.Name.LocalName.Substring(0, posFilter.Name.LocalName.Length - 6);
					string criterion = (string)posFilter.Element("MatchStringCriterion") ?? (string)posFilter.Element("MatchNumericCriterion"), text = (string)posFilter.Element(field) ?? "";
					found = found.Where(r => PosMatch((string)r.Element(field) ?? "", criterion, text)).ToList();
				}
				found = found.ToList();
			}
			int max;
			if (!int.TryParse((string)rq.Element("MaxReturned"), out max) || max <= 0) max = int.MaxValue;
			var all = found.ToList();
			var page = all.Take(max).ToList();
			var rs = page.Count == 0 ? Status(rsName, rq, 1, "A query request did not find a matching object in QuickBooks")
				: Status(rsName, rq, 0, "Status OK", page.Select(r => Select(Linked(r, rq), rq)));
			if (iterator == "Start" || iterator == "Continue")
			{
				string id = (string)rq.Attribute("iteratorID") ?? "{" + Guid.NewGuid() + "}";
				Iterators[id] = new Queue<XElement>(all.Skip(page.Count));
				rs.Add(new XAttribute("iteratorRemainingCount", all.Count - page.Count), new XAttribute("iteratorID", id));
			}
			return rs;
		}
	}
}
