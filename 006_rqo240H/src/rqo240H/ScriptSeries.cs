using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace rqo240H {
	/// <summary>A script file: its source text (d), where it came from (h: Pu.f, Pu.U or Pu.R) and its path (m).</summary>
	internal class ScriptFile {
		public string d;
		public int h;
		public string m;
		public string Name;
	}

	/// <summary>An attribute of a script element: T() its name, A() its value.</summary>
	internal class llS {
		private string name, value;
		public llS (string name, string value) { this.name = name; this.value = value; }
		public string T () { return name; }
		public string A () { return value; }
	}

	/// <summary>The kind of an &lt;api:script&gt; element (the document or a method block).</summary>
	internal class lBP { }

	/// <summary>The kind of an &lt;api:set&gt; element.</summary>
	internal class lTW { }

	/// <summary>A script element: F its kind (lBP, lTW or its tag name), cxh its attributes, r()/O(i) its children.</summary>
	internal class llM {
		public object F;
		public string Tag;
		public List<llS> cxh = new List<llS> ();
		internal List<llM> children = new List<llM> ();
		public int r () { return children.Count; }
		public llM O (int i) { return children [i]; }
		public string Attr (string name) {
			foreach (llS a in cxh) if (string.Equals (a.T (), name, StringComparison.OrdinalIgnoreCase)) return a.A ();
			return null;
		}
	}

	/// <summary>The head of a script: title (t), description (E), operation (W), methods (czi), properties (K), other: meta (M).</summary>
	internal class ScriptHead {
		public string t, E, W, czi, K;
		public Meta M = new Meta ();

		internal class Meta {
			internal List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>> ();
			public int A () { return items.Count; }
			public ItemWalker M () { List<object> keys = new List<object> (); foreach (var kv in items) keys.Add (kv.Key); return new ItemWalker (keys); }
			public object D (string key) { foreach (var kv in items) if (kv.Key == key) return kv.Value; return null; }
			public bool ContainsKey (string key) { foreach (var kv in items) if (kv.Key == key) return true; return false; }
		}
	}

	/// <summary>A parsed script: its head (V.G()) and its element tree (cyp, whose child is the &lt;api:script&gt; document).</summary>
	internal class ParsedScript {
		public Head V = new Head ();
		public llM cyp = new llM ();

		internal class Head {
			internal ScriptHead desc;
			public ScriptHead G () { return desc; }
		}

		/// <summary>The &lt;api:info&gt; element, or null.</summary>
		internal llM Info () {
			foreach (llM e in cyp.O (0).children) if (e.Tag == "api:info" || e.Tag == "rsb:info") return e;
			return null;
		}

		/// <summary>The method block for a method (GET, POST, MERGE, DELETE): an inner &lt;api:script method=…&gt;, else the document.</summary>
		internal llM Method (string method) {
			llM doc = cyp.O (0);
			foreach (llM e in doc.children) {
				if (!(e.F is lBP)) continue;
				string m = e.Attr ("method");
				if (m != null && Array.Exists (m.Split (','), x => string.Equals (x.Trim (), method, StringComparison.OrdinalIgnoreCase))) return e;
			}
			return method == "GET" ? doc : null;
		}
	}

	/// <summary>
	/// The script series: finds the .rsd (table) and .rsb (procedure) scripts by name in the schema folder
	/// (the Location setting, Pu.f) and among the scripts shipped in the driver (embedded resources, Pu.U),
	/// reads their heads and column entries.
	/// </summary>
	internal class ScriptSeries {
		public const int f = 1;
		public const int U = 2;
		public const int R = 4;
		private const string ResourcePrefix = "rqo240H.schema.";

		private string location;
		private Dictionary<string, ParsedScript> parsed = new Dictionary<string, ParsedScript> ();

		public ScriptSeries (string location) { this.location = location; }

		/// <summary>The default schema folder: %APPDATA%\EvdeFen\QuickBooks Data Provider\Schema.</summary>
		public static string DefaultLocation () {
			return Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData), "EvdeFen", "QuickBooks Data Provider", "Schema");
		}

		/// <summary>The script of that file name, looked up in the enabled places, or null.</summary>
		public ScriptFile x (string name, int flags) {
			if ((flags & f) != 0 && !string.IsNullOrEmpty (location)) {
				string path = Path.Combine (location, name);
				if (File.Exists (path)) return new ScriptFile { d = File.ReadAllText (path), h = f, m = path, Name = name };
			}
			if ((flags & U) != 0) {
				Assembly asm = typeof (ScriptSeries).Assembly;
				foreach (string res in asm.GetManifestResourceNames ()) {
					if (!string.Equals (res, ResourcePrefix + name, StringComparison.OrdinalIgnoreCase)) continue;
					using (StreamReader r = new StreamReader (asm.GetManifestResourceStream (res)))
						return new ScriptFile { d = r.ReadToEnd (), h = U, m = res, Name = res.Substring (ResourcePrefix.Length) };
				}
			}
			return null;
		}

		/// <summary>Every script of every place.</summary>
		public Wii<AttributeBag> e () { return G (f | U | R); }

		/// <summary>The scripts of the places the flags name: one entry each, with rsb:filename.</summary>
		public Wii<AttributeBag> G (int flags) {
			Wii<AttributeBag> list = new Wii<AttributeBag> ();
			List<string> seen = new List<string> ();
			if ((flags & f) != 0 && !string.IsNullOrEmpty (location) && Directory.Exists (location)) {
				foreach (string path in Directory.GetFiles (location)) {
					string name = Path.GetFileName (path);
					if (!name.EndsWith (".rsd", StringComparison.OrdinalIgnoreCase) && !name.EndsWith (".rsb", StringComparison.OrdinalIgnoreCase)) continue;
					seen.Add (name.ToLowerInvariant ());
					AttributeBag item = WVM.T ();
					item.Set ("rsb:filename", name);
					list.Add (item);
				}
			}
			if ((flags & U) != 0) {
				foreach (string res in typeof (ScriptSeries).Assembly.GetManifestResourceNames ()) {
					if (!res.StartsWith (ResourcePrefix, StringComparison.Ordinal)) continue;
					string name = res.Substring (ResourcePrefix.Length);
					if (seen.Contains (name.ToLowerInvariant ())) continue;
					AttributeBag item = WVM.T ();
					item.Set ("rsb:filename", name);
					list.Add (item);
				}
			}
			return list;
		}

		/// <summary>A context for a named call outside a statement: its inputs; its rows go to the output.</summary>
		public OperationContext h (ScriptCall call, ScriptOutput output) {
			AttributeBag input = WVM.T ();
			if (call.inputs != null)
				foreach (string key in call.inputs.Keys) input.Set (key, call.inputs.D (key) as string);
			return new OperationContext (input);
		}

		/// <summary>Runs each operation the script calls, in the context given.</summary>
		public void T (OperationContext context, ScriptFile fs) {
			foreach (llM e in D (fs).cyp.O (0).children)
				if (e.Tag == "api:call") {
					context.RunNested (ExecutorBase.registry.e (e.Attr ("op")), context.Inputs ());
				}
		}

		/// <summary>The parsed script.</summary>
		public ParsedScript D (ScriptFile fs) {
			string key = fs.h + ":" + fs.m;
			ParsedScript script;
			if (!parsed.TryGetValue (key, out script)) {
				script = Parse (fs.d);
				parsed [key] = script;
			}
			return script;
		}

		/// <summary>
		/// The info entries of a script: first the summary (info:type SUMMARY, info:title, info:description and
		/// the other: attributes of &lt;api:info&gt;), then one per &lt;attr&gt; (DATA), &lt;input&gt; (INPUT) and
		/// &lt;output&gt; (OUTPUT), with their attributes as info:name, info:datatype (xs:type), info:isreadonly,
		/// info:iskey, info:description (desc), other:… and info:….
		/// </summary>
		public Wii<AttributeBag> s (ScriptFile fs) {
			ParsedScript script = D (fs);
			llM info = script.Info ();
			if (info == null) return null;
			Wii<AttributeBag> list = new Wii<AttributeBag> ();
			AttributeBag summary = WVM.T ();
			summary.Set ("info:type", "SUMMARY");
			foreach (llS a in info.cxh) summary.Set (InfoKey (a.T ()), a.A ());
			list.Add (summary);
			foreach (llM e in info.children) {
				string type = e.Tag == "attr" ? "DATA" : e.Tag == "input" ? "INPUT" : e.Tag == "output" ? "OUTPUT" : null;
				if (type == null) continue;
				AttributeBag item = WVM.T ();
				item.Set ("info:type", type);
				foreach (llS a in e.cxh) {
					string key = a.T ();
					if (key == "values") {
						string[] values = a.A ().Split (',');
						for (int i = 0; i < values.Length; i++) item.Set ("info:value#" + (i + 1), values [i].Trim ());
						item.Set ("info:value", values.Length.ToString ());
						continue;
					}
					item.Set (InfoKey (key), a.A ());
				}
				list.Add (item);
			}
			return list;
		}

		private static string InfoKey (string attr) {
			switch (attr) {
			case "xs:type": return "info:datatype";
			case "readonly": return "info:isreadonly";
			case "key": return "info:iskey";
			case "desc": return "info:description";
			case "title": return "info:title";
			case "description": return "info:description";
			}
			return attr.IndexOf (':') > 0 ? attr : "info:" + attr;
		}

		/// <summary>
		/// Reads a script. The format is XML whose attribute prefixes (xs:, other:, info:) may be undeclared; they are
		/// declared here before the text is read.
		/// </summary>
		internal static ParsedScript Parse (string text) {
			int root = text.IndexOf ("<api:script", StringComparison.Ordinal);
			if (root >= 0) {
				int at = root + "<api:script".Length;
				string decl = "";
				foreach (string prefix in new string[] { "api", "xs", "other", "info", "rsb" })
					if (text.IndexOf ("xmlns:" + prefix + "=", StringComparison.Ordinal) < 0) decl += " xmlns:" + prefix + "=\"urn:" + prefix + "\"";
				text = text.Substring (0, at) + decl + text.Substring (at);
			}
			XmlDocument doc = new XmlDocument ();
			doc.LoadXml (text);
			ParsedScript script = new ParsedScript ();
			script.cyp.children.Add (Read (doc.DocumentElement));
			ScriptHead desc = new ScriptHead ();
			llM info = script.Info ();
			if (info != null) {
				desc.t = info.Attr ("title");
				desc.E = info.Attr ("description") ?? info.Attr ("desc");
				desc.K = info.Attr ("properties");
				foreach (llS a in info.cxh)
					if (a.T ().StartsWith ("other:", StringComparison.Ordinal)) desc.M.items.Add (new KeyValuePair<string, string> (a.T ().Substring (6), a.A ()));
			}
			List<string> methods = new List<string> ();
			foreach (llM e in script.cyp.O (0).children) {
				if (e.F is lBP && e.Attr ("method") != null)
					foreach (string m in e.Attr ("method").Split (',')) methods.Add (m.Trim ().ToUpperInvariant ());
				if (e.Tag == "api:call" && desc.W == null) desc.W = e.Attr ("op");
			}
			desc.czi = string.Join (",", methods.ToArray ());
			script.V.desc = desc;
			return script;
		}

		private static llM Read (XmlElement element) {
			llM node = new llM ();
			node.Tag = element.Name;
			node.F = element.Name == "api:script" || element.Name == "rsb:script" ? new lBP () : element.Name == "api:set" || element.Name == "rsb:set" ? new lTW () : element.Name;
			foreach (XmlAttribute a in element.Attributes)
				if (a.Prefix != "xmlns" && a.Name != "xmlns") node.cxh.Add (new llS (a.Name, a.Value));
			foreach (XmlNode child in element.ChildNodes)
				if (child is XmlElement) node.children.Add (Read ((XmlElement) child));
			return node;
		}
	}
}
