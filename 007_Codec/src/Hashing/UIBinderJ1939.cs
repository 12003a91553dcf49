/*
 * Forwards parser callbacks from TokenReader to the handler object in context.events, and skips
 * each callback when no handler is attached. The file also defines small helper types.
 * QualifiedName builds and matches prefixed names, and NameToken pairs a value with a namespace
 * URI and can be compared with plain strings. RaiseEvalEntity is the only callback whose handler
 * can hand back a result, which is copied into the caller's builder. Each static constructor calls
 * ControlPropertySetters.HookResourceResolve before its type is first used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace Hashing{
	internal sealed partial class TokenReader:ChannelBase
	{
		public void RaiseCharacters(string text) {
			if (context.events != null) {
				context.events.FireCharacters(Transcoder.LoadEncrypted(text, this.GetText()));
			}
		}

		public void RaiseStartPrefixMapping(string prefix, string uri) {
			if (context.events != null) {
				context.events.FireStartPrefixMapping(prefix, uri);
			}
		}

		public void RaiseEndPrefixMapping(string prefix) {
			if (context.events != null) {
				context.events.FireEndPrefixMapping(prefix);
			}
		}

		public void RaiseIgnorableWhitespace(string text) {
			if (context.events != null) {
				context.events.FireIgnorableWhitespace(text);
			}
		}

		/// <summary>
		/// The text travels in a one-element array so the handler can replace values[0]. Afterwards
		/// the builder receives values[0], so whatever the handler left in that slot ends up in
		/// value. With no handler attached, value is left untouched.
		/// </summary>
		public void RaiseEvalEntity(string entity, TextBuilder value) {
			string[] values;
			if (context.events != null) {
				values = new string[1];
				values[0] = value.ToText();
				context.events.FireEvalEntity(entity, values);
				value.EnsureCapacity(0);
				value.Append(values[0]);
			}
		}

		public void RaiseStartElement(string namespaceUri, string element, string qualifiedName, bool isEmpty) {
			if (context.events != null) {
				context.events.FireStartElement(namespaceUri, element, qualifiedName, isEmpty);
			}
		}

		public void RaiseEndElement(string namespaceUri, string element, string qualifiedName, bool isEmpty) {
			if (context.events != null) {
				context.events.FireEndElement(namespaceUri, element, qualifiedName, isEmpty);
			}
		}

		public void RaiseProcessingInstruction(string text) {
			if (context.events != null) {
				context.events.FirePI(text);
			}
		}

		public void RaiseComment(string text) {
			if (context.events != null) {
				context.events.FireComment(text);
			}
		}

		public void RaiseSpecialSection(string sectionId, string text) {
			if (context.events != null) {
				context.events.FireSpecialSection(sectionId, text);
			}
		}

		public void RaiseMeta(string text) {
			if (context.events != null) {
				context.events.FireMeta(text);
			}
		}

		/// <summary>
		/// Routes errors reported through the base class to the same optional handler as the other
		/// callbacks, so errors are dropped silently when none is attached.
		/// </summary>
		public override void OnErrorRaised(int errorCode, string description) {
			if (context.events != null) {
				context.events.FireError(errorCode, description);
			}
		}

		/// <summary>
		/// Runs once, before first use of TokenReader. It hooks resource resolution first, then
		/// sets the two load flags and builds the shared DefaultBuffer matcher.
		/// </summary>
		[SecuritySafeCritical]
		static TokenReader() {
			ControlPropertySetters.HookResourceResolve();
			DefaultsLoaded = true;
			ResourcesLoaded = false;
			DefaultBuffer = new PatternMatcher(ArgumentHelper.GetString(null, 2, 1027070515));
		}
	}
	internal sealed class QualifiedName
	{
		public string LocalName;
		public string NamespaceUri;
		public string Prefix;
		public string FullName;

		/// <summary>
		/// The parameterless form fills all four parts from CbcCipher.DecodeString rather than
		/// leaving them null.
		/// </summary>
		public QualifiedName() {
			this.LocalName = CbcCipher.DecodeString(2, 'j', 1103844206);
			NamespaceUri = CbcCipher.DecodeString(3, 'î', 1103844207);
			Prefix = CbcCipher.DecodeString(3, '\u0007', 1103844207);
			FullName = CbcCipher.DecodeString(5, 'c', 1103844201);
		}

		/// <summary>
		/// The given name serves as both LocalName and FullName, while the namespace and prefix
		/// come from decoded defaults.
		/// </summary>
		public QualifiedName(string name) {
			this.LocalName = name;
			NamespaceUri = CbcCipher.DecodeString(0, 'Ç', 1103844204);
			Prefix = CbcCipher.DecodeString(7, '¢', 1103844203);
			FullName = name;
		}

		public QualifiedName(string namespaceUri, string localName, string prefix, string fullName) {
			this.LocalName = localName;
			NamespaceUri = namespaceUri;
			Prefix = prefix;
			FullName = fullName;
		}

		/// <summary>
		/// Starts from LocalName and changes it only when ChunkWriter.ComputeKey on Prefix is
		/// positive. In that case a separator from ErrorMessages is joined in front of the name,
		/// unless Prefix compares equal to a looked-up string. Prefix is then prepended.
		/// </summary>
		public string GetQualifiedName() {
			string name = LocalName;
			if (ChunkWriter.ComputeKey(this.Prefix, 'ψ', 974) > 0) {
				if (!HashHelper.CompareStrings(this.Prefix, ErrorMessages.GetString(null, 92632478, 0), 365, 278)) {
					name = NodeListBase.JoinValues(ErrorMessages.GetString(null, 92632472, 6), name, 261, 305);
				}
				name = (Prefix + name);
			}
			return name;
		}

		/// <summary>
		/// Because the checks short-circuit, GetQualifiedName is only computed when neither
		/// FullName nor LocalName matches.
		/// </summary>
		public bool MatchesName(string name) {
			return(Transcoder.EqualsIgnoreCase(FullName, name) || Transcoder.EqualsIgnoreCase(this.LocalName, name) || Transcoder.EqualsIgnoreCase(name, this.GetQualifiedName()));
		}

		[SecuritySafeCritical]
		static QualifiedName() {
			ControlPropertySetters.HookResourceResolve();
		}

		[SecuritySafeCritical]
		internal static void CopyChars(char[] source, int startIndex, IntPtr destination, int length, char seed, char check) {
			if (((check ^ seed) - 11) == 0) {
				Marshal.Copy(source, startIndex, destination, length);
			}
		}

		/// <summary>
		/// Auto layout lets the runtime reorder these fields, so this struct cannot be marshalled
		/// to unmanaged memory.
		/// </summary>
		[StructLayout(LayoutKind.Auto)]
		internal struct ElementState
		{
			internal string TagName;
			internal string NamespacePrefix;
			internal string LocalTag;
			internal string ElementUri;
			internal string StartTag;
			internal string EndTag;
			internal string Comment;
			internal string Token;
			internal string BaseUri;
			internal List<string> Attributes;
			internal List<string> Namespaces;
			internal bool IsEmpty;
			internal EventHandler ChangeHandler;
		}
	}
	internal sealed class NameToken:RecordBase
	{
		public NameToken() : this(CbcCipher.DecodeString(8, '2', 1103844196), CbcCipher.DecodeString(8, '\n', 1103844196)) {
			
		}
		/// <summary>
		/// Holds the token's value, while the inherited Comment field holds the namespace URI
		/// passed to the constructor.
		/// </summary>
		private ReaderSettings.ReaderOptions options = new ReaderSettings.ReaderOptions();
		public NameToken(string value, string namespaceUri) {
			options.Value = value;
			this.Comment = namespaceUri;
		}
		public string ReadValue() {
			return options.Value;
		}
		public string GetText() {
			return Comment;
		}
		/// <summary>
		/// A string is compared directly with Value when the IndexOf result is zero or negative.
		/// Otherwise both sides are prefixed with Comment and a separator before comparing. Any
		/// non-string falls back to the base comparison.
		/// </summary>
		public override bool Equals(object obj) {
			bool result;
			if (obj is string) {
				string text = (string)obj;
				if (BlockCipherTransform.IndexOf(text, ByteStringFactory.GetString(null, 0, null, 755721991), 'Ɲ', 'ƾ') <= 0) {
					result = text.Equals(options.Value);
				} else {
					result = MessageDecoder.ValuesEqual(ParserBase.Concatenate(Comment, ByteStringFactory.GetString(null, 4, null, 755721987), text, 295, 'ŋ'), ParserBase.Concatenate(Comment, ByteStringFactory.GetString(null, 7, null, 755721984), options.Value, 599, 'Ȼ'), 989, 947);
				}
			} else {
				result = base.Equals(obj);
			}
			return result;
		}

		public override int GetHashCode() {
			int hash = base.GetHashCode();
			return hash;
		}

		/// <summary>
		/// Always starts with a fixed prefix. The Comment and Value parts are appended only when
		/// the ValuesEqual check on Comment succeeds.
		/// </summary>
		public override string ToString() {
			TextBuilder builder = new TextBuilder();
			builder.Append(ByteStringFactory.GetString(null, 2, null, 755721985));
			bool matches = MessageDecoder.ValuesEqual(this.Comment, ByteStringFactory.GetString(null, 3, null, 755721984), 893, 787);
			if (matches) {
				builder.Append(NodeListBase.JoinValues(ByteStringFactory.GetString(null, 5, null, 755721986), this.Comment, 223, 235));
				builder.Append(ParserBase.Concatenate(ErrorMessages.GetMessage(null, 1655476162, 8), options.Value, BlobReaderBase.GetString(1284318349, 5, null), 794, 'Ͷ'));
			}
			return builder.ToText();
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy, so the clone shares the same options instance.
		/// Changing Value through either object shows in both.
		/// </summary>
		public override object Clone() {
			object copy;
			copy = base.MemberwiseClone();
			return copy;
		}

		[SecuritySafeCritical]
		static NameToken() {
			ControlPropertySetters.HookResourceResolve();
		}

		/// <summary>
		/// Queues the delegate on the control's UI thread without waiting. The returned
		/// IAsyncResult can be passed to Control.EndInvoke to collect the outcome.
		/// </summary>
		[SecuritySafeCritical]
		internal static IAsyncResult BeginInvokeOnControl<T0, T1>(T1 control, T0 method, char seed, int key) where T0 : Delegate where T1 : Control {
			object result;
			result = control.BeginInvoke(method);
			return (IAsyncResult)(result);
		}
		internal sealed class BitBuffer
		{
			internal uint[] Words;
			internal int Length;
		}
	}
}
