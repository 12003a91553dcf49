using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace rqo240H {
	/// <summary>A script file: its source text (Source), where it came from (Origin: ScriptSeries.Folder, ScriptSeries.Resources or ScriptSeries.R) and its path (FilePath).</summary>
	internal class ScriptFile {
		public string Source;
		public int Origin;
		public string FilePath;
		public string Name;
	}

	/// <summary>An attribute of a script element: Run() its name, Value() its value.</summary>
	internal class ScriptAttribute {
		private string name, value;
		public ScriptAttribute (string name, string value) { this.name = name; this.value = value; }
		public string Name () { return name; }
		public string Value () { return value; }
	}

	/// <summary>The kind of an &lt;api:script&gt; element (the document or a method block).</summary>
	internal class lBP { }

	/// <summary>The kind of an &lt;api:set&gt; element.</summary>
	internal class lTW { }

	/// <summary>A script element: Kind its kind (lBP, lTW or its tag name), Attributes its attributes, ChildCount()/Child(i) its children.</summary>
	internal class ScriptElement {
		public object Kind;
		public string Tag;
		public List<ScriptAttribute> Attributes = new List<ScriptAttribute> ();
		internal List<ScriptElement> children = new List<ScriptElement> ();
		public int ChildCount () { return children.Count; }
		public ScriptElement Child (int i) { return children [i]; }
		public string Attr (string name) {
			foreach (ScriptAttribute a in Attributes) if (string.Equals (a.Name (), name, StringComparison.OrdinalIgnoreCase)) return a.Value ();
			return null;
		}
	}

	/// <summary>The head of a script: title (Title), description (Description), operation (OperationName), methods (Methods), properties (Properties), other: meta (M).</summary>
	internal class ScriptHead {
		public string Title, Description, OperationName, Methods, Properties;
		public Meta M = new Meta ();

		internal class Meta {
			internal List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>> ();
			public int A () { return items.Count; }
			public ItemWalker M () { List<object> keys = new List<object> (); foreach (var kv in items) keys.Add (kv.Key); return new ItemWalker (keys); }
			public object D (string key) { foreach (var kv in items) if (kv.Key == key) return kv.Value; return null; }
			public bool ContainsKey (string key) { foreach (var kv in items) if (kv.Key == key) return true; return false; }
		}
	}

	/// <summary>A parsed script: its head (V.G()) and its element tree (Root, whose child is the &lt;api:script&gt; document).</summary>
	internal class ParsedScript {
		public Head V = new Head ();
		public ScriptElement Root = new ScriptElement ();

		internal class Head {
			internal ScriptHead desc;
			public ScriptHead G () { return desc; }
		}

		/// <summary>The &lt;api:info&gt; element, or null.</summary>
		internal ScriptElement Info () {
			foreach (ScriptElement e in Root.Child (0).children) if (e.Tag == "api:info" || e.Tag == "rsb:info") return e;
			return null;
		}

		/// <summary>The method block for a method (GET, POST, MERGE, DELETE): an inner &lt;api:script method=…&gt;, else the document.</summary>
		internal ScriptElement Method (string method) {
			ScriptElement doc = Root.Child (0);
			foreach (ScriptElement e in doc.children) {
				if (!(e.Kind is lBP)) continue;
				string m = e.Attr ("method");
				if (m != null && Array.Exists (m.Split (','), x => string.Equals (x.Trim (), method, StringComparison.OrdinalIgnoreCase))) return e;
			}
			return method == "GET" ? doc : null;
		}
	}

	/// <summary>
	/// The script series: finds the .rsd (table) and .rsb (procedure) scripts by name in the schema folder
	/// (the Location setting, ScriptSeries.Folder) and among the scripts shipped in the driver (embedded resources, ScriptSeries.Resources),
	/// reads their heads and column entries.
	/// </summary>
	internal class ScriptSeries {
		public const int Folder = 1;
		public const int Resources = 2;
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
		public ScriptFile Find (string name, int flags) {
			if ((flags & Folder) != 0 && !string.IsNullOrEmpty (location)) {
				string path = Path.Combine (location, name);
				if (File.Exists (path)) return new ScriptFile { Source = File.ReadAllText (path), Origin = Folder, FilePath = path, Name = name };
			}
			if ((flags & Resources) != 0) {
				Assembly asm = typeof (ScriptSeries).Assembly;
				foreach (string res in asm.GetManifestResourceNames ()) {
					if (!string.Equals (res, ResourcePrefix + name, StringComparison.OrdinalIgnoreCase)) continue;
					using (StreamReader r = new StreamReader (asm.GetManifestResourceStream (res)))
						return new ScriptFile { Source = r.ReadToEnd (), Origin = Resources, FilePath = res, Name = res.Substring (ResourcePrefix.Length) };
				}
			}
			return null;
		}

		/// <summary>Every script of every place.</summary>
		public WalkableList<AttributeBag> AllScripts () { return Scripts (Folder | Resources | R); }

		/// <summary>The scripts of the places the flags name: one entry each, with rsb:filename.</summary>
		public WalkableList<AttributeBag> Scripts (int flags) {
			WalkableList<AttributeBag> list = new WalkableList<AttributeBag> ();
			List<string> seen = new List<string> ();
			if ((flags & Folder) != 0 && !string.IsNullOrEmpty (location) && Directory.Exists (location)) {
				foreach (string path in Directory.GetFiles (location)) {
					string name = Path.GetFileName (path);
					if (!name.EndsWith (".rsd", StringComparison.OrdinalIgnoreCase) && !name.EndsWith (".rsb", StringComparison.OrdinalIgnoreCase)) continue;
					seen.Add (name.ToLowerInvariant ());
					AttributeBag item = RowFactory.NewRow ();
					item.Set ("rsb:filename", name);
					list.Add (item);
				}
			}
			if ((flags & Resources) != 0) {
				foreach (string res in typeof (ScriptSeries).Assembly.GetManifestResourceNames ()) {
					if (!res.StartsWith (ResourcePrefix, StringComparison.Ordinal)) continue;
					string name = res.Substring (ResourcePrefix.Length);
					if (seen.Contains (name.ToLowerInvariant ())) continue;
					AttributeBag item = RowFactory.NewRow ();
					item.Set ("rsb:filename", name);
					list.Add (item);
				}
			}
			return list;
		}

		/// <summary>A context for a named call outside a statement: its inputs; its rows go to the output.</summary>
		public OperationContext NewCallContext (ScriptCall call, ScriptOutput output) {
			AttributeBag input = RowFactory.NewRow ();
			if (call.inputs != null)
				foreach (string key in call.inputs.Keys) input.Set (key, call.inputs.Get (key) as string);
			return new OperationContext (input);
		}

		/// <summary>Runs each operation the script calls, in the context given.</summary>
		public void Run (OperationContext context, ScriptFile fs) {
			foreach (ScriptElement e in ParseScript (fs).Root.Child (0).children)
				if (e.Tag == "api:call") {
					context.RunNested (ExecutorBase.registry.Create (e.Attr ("op")), context.Inputs ());
				}
		}

		/// <summary>The parsed script.</summary>
		public ParsedScript ParseScript (ScriptFile fs) {
			string key = fs.Origin + ":" + fs.FilePath;
			ParsedScript script;
			if (!parsed.TryGetValue (key, out script)) {
				script = Parse (fs.Source);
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
		public WalkableList<AttributeBag> InfoEntries (ScriptFile fs) {
			ParsedScript script = ParseScript (fs);
			ScriptElement info = script.Info ();
			if (info == null) return null;
			WalkableList<AttributeBag> list = new WalkableList<AttributeBag> ();
			AttributeBag summary = RowFactory.NewRow ();
			summary.Set ("info:type", "SUMMARY");
			foreach (ScriptAttribute a in info.Attributes) summary.Set (InfoKey (a.Name ()), a.Value ());
			list.Add (summary);
			foreach (ScriptElement e in info.children) {
				string type = e.Tag == "attr" ? "DATA" : e.Tag == "input" ? "INPUT" : e.Tag == "output" ? "OUTPUT" : null;
				if (type == null) continue;
				AttributeBag item = RowFactory.NewRow ();
				item.Set ("info:type", type);
				foreach (ScriptAttribute a in e.Attributes) {
					string key = a.Name ();
					if (key == "values") {
						string[] values = a.Value ().Split (',');
						for (int i = 0; i < values.Length; i++) item.Set ("info:value#" + (i + 1), values [i].Trim ());
						item.Set ("info:value", values.Length.ToString ());
						continue;
					}
					item.Set (InfoKey (key), a.Value ());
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
			script.Root.children.Add (Read (doc.DocumentElement));
			ScriptHead desc = new ScriptHead ();
			ScriptElement info = script.Info ();
			if (info != null) {
				desc.Title = info.Attr ("title");
				desc.Description = info.Attr ("description") ?? info.Attr ("desc");
				desc.Properties = info.Attr ("properties");
				foreach (ScriptAttribute a in info.Attributes)
					if (a.Name ().StartsWith ("other:", StringComparison.Ordinal)) desc.M.items.Add (new KeyValuePair<string, string> (a.Name ().Substring (6), a.Value ()));
			}
			List<string> methods = new List<string> ();
			foreach (ScriptElement e in script.Root.Child (0).children) {
				if (e.Kind is lBP && e.Attr ("method") != null)
					foreach (string m in e.Attr ("method").Split (',')) methods.Add (m.Trim ().ToUpperInvariant ());
				if (e.Tag == "api:call" && desc.OperationName == null) desc.OperationName = e.Attr ("op");
			}
			desc.Methods = string.Join (",", methods.ToArray ());
			script.V.desc = desc;
			return script;
		}

		private static ScriptElement Read (XmlElement element) {
			ScriptElement node = new ScriptElement ();
			node.Tag = element.Name;
			node.Kind = element.Name == "api:script" || element.Name == "rsb:script" ? new lBP () : element.Name == "api:set" || element.Name == "rsb:set" ? new lTW () : element.Name;
			foreach (XmlAttribute a in element.Attributes)
				if (a.Prefix != "xmlns" && a.Name != "xmlns") node.Attributes.Add (new ScriptAttribute (a.Name, a.Value));
			foreach (XmlNode child in element.ChildNodes)
				if (child is XmlElement) node.children.Add (Read ((XmlElement) child));
			return node;
		}
	}
}
