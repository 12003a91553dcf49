namespace App.Networking
{
	/// <summary>What a CertificateManager reports to its owner (DistinguishedNameMapper is one).</summary>
	internal interface EventSink
	{
		void FilterCandidates(byte[] certData, string subject, string issuer, string algorithm, int status, int depth);
		void AddEncodedName(byte[] certData, string subject, string issuer, string algorithm, bool isRoot);
		void ReportError(int code, string message);
		void ReportWarning(string message, int code, string detail, int level);
		void ReportInfo(string message);
		void ReportProgress(int code, string message, string detail);
	}

	/// <summary>What the XML parser (MarkupParser) reports to its owner, one call a parse event.</summary>
	internal interface ParseListener
	{
		void V(string text);
		void n(string prefix, string uri);
		void J(string uri);
		void x(string text);
		void J(string name, string[] value);
		void C(string namespaceUri, string localName, string qualifiedName, bool isEmpty);
		void U(string namespaceUri, string localName, string qualifiedName, bool isEmpty);
		void u(string text);
		void Q(string text);
		void f(string kind, string content);
		void B(string text);
		void G(int code, string message);
	}

	/// <summary>Progress of a Transcoder run, in percent.</summary>
	internal interface IProgressListener
	{
		void Y(int percent);
	}

	/// <summary>An SSH channel's numbers: ids (I local, L remote), window and packet sizes (f, V), bytes sent (h), type and name (w, M).</summary>
	internal sealed class ChannelState
	{
		internal int I;
		internal int L;
		internal int f;
		internal int V;
		internal long h;
		internal string w;
		internal string M;
	}

	/// <summary>A TLS session ticket's bytes and the time it was received (ms).</summary>
	internal sealed class Payload
	{
		internal byte[] Bytes;
		internal long Handle;
	}

	/// <summary>GcmPacketTransform's flags.</summary>
	internal struct TransformFlags
	{
		internal bool d;
		internal bool t;
	}

	/// <summary>An HTTP/2 header: its name (Name) and value (Value).</summary>
	internal sealed class HeaderField
	{
		private readonly string name;
		private readonly string value;

		internal HeaderField(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		internal string Name() { return name; }
		internal string Value() { return value; }
	}
}
