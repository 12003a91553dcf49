/*
 * Converts data between raw bytes and text encodings: uuencode, Base64 (standard and URL-safe),
 * Base32, quoted-printable, percent-encoding, hex, XML character references, yEnc, UTF-7, Punycode
 * and charset conversions; it also computes hashes and HMACs. A caller sets Format and supplies
 * input and output as attached streams, file names or byte arrays, then calls Decode or Encode;
 * both go through Start to Run. Run claims a busy flag, opens whatever input and output were not
 * attached, records the input size for progress, and dispatches on the operation and Format to one
 * codec method. Afterwards it copies in-memory output back into a byte array and closes only the
 * streams it opened. The codec methods share the InputStream and OutputStream fields and
 * UpdateProgress, and the uuencode and quoted-printable routines also share InputBuffer2,
 * OutputBuffer2 and their cursors. ReadUuHeader must run before DecodeUuencode, because it leaves
 * the first encoded line in InputBuffer2.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
namespace App.Networking
{
	/// <summary>
	/// Encodes and decodes data (uu/yEnc/Base64/etc.) between streams, files and byte arrays.
	/// </summary>
	internal sealed class Transcoder : ExpectSession
	{
		/// <summary>
		/// HMAC key bytes used by ComputeHmac; SetHmacKey stores either the Latin-1 bytes of the
		/// given text or, when the text has a "0x" prefix, the hex-decoded bytes.
		/// </summary>
		private byte[] hmacKey=SecurityProvider.EmptyBytes;
		/// <summary>
		/// Operation currently running in Run: 0 when idle, otherwise the 1 (decode) or 2 (encode)
		/// passed to Start. It is tested and set under SyncRoot, so a second call made while busy
		/// fails with code 9.
		/// </summary>
		private int busyOperation=0;
		// The uuencode file mode ("755"); the name hides the base class flag.
		private new string IsLocked;
		/// <summary>
		/// Streams the codec methods read and write during a run; Run sets them from attached
		/// streams or from streams it opens itself, and CloseFiles sets both to null when the run
		/// ends.
		/// </summary>
		internal StreamWrapper InputStream=null;
		internal StreamWrapper OutputStream=null;
		/// <summary>
		/// Next progress multiple to report; UpdateProgress advances it so that each multiple of
		/// settings.J percent is reported only once per run, and Run sets it back to 1.
		/// </summary>
		private int progressStep=1;
		/// <summary>
		/// While false, OpenOutputFile refuses an existing file with code 8 instead of opening it.
		/// </summary>
		private bool overwrite=false;
		/// <summary>
		/// Selects the codec in both dispatch switches of Run; the same number maps to one method
		/// for decode and one for encode.
		/// </summary>
		protected internal int Format=0;
		/// <summary>
		/// Byte buffer that encode reads when no decodedFileName file exists and that decode
		/// replaces when its output went to an in-memory BufferStream; WriteBytes and StoreResult
		/// set it and GetResult returns it.
		/// </summary>
		private byte[] aaa;
		/// <summary>
		/// File path that encode reads from when the file exists and that decode writes to when
		/// non-empty; for decoding it takes priority over the name in a uuencode header.
		/// </summary>
		private string decodedFileName="";
		/// <summary>
		/// Caller-attached output stream; Run uses it instead of opening a file or buffer, and
		/// because closeOutput stays false for it, CloseFiles does not close it.
		/// </summary>
		private StreamWrapper attachedOutput=null;
		/// <summary>
		/// Set only when Run opened the output itself, so that CloseFiles closes that stream and
		/// leaves attached ones open.
		/// </summary>
		private bool closeOutput=false;
		private bool reservedFlag=false;

		/// <summary>
		/// Index (0 or 1) of the LineBuffers entry that OutputBuffer2 currently refers to; SaveLine
		/// flips it to swap buffers.
		/// </summary>
		internal int BufferIndex2=0;
		/// <summary>
		/// Read cursor into InputBuffer2, shared by EncodeUuencode and DecodeUuencode.
		/// </summary>
		internal int BufferPosition=-1;
		/// <summary>
		/// Number of bytes pending in OutputBuffer2; the uuencode routines and the quoted-printable
		/// encoder use it as write cursor and current line length.
		/// </summary>
		internal int OutputCount=-1;
		/// <summary>
		/// Two 100-byte line buffers; SaveLine writes one of them while carrying the text past a
		/// split point into the other.
		/// </summary>
		internal byte[][] LineBuffers=null;
		/// <summary>
		/// 63-byte window for uuencode; a full line is 1 length character + 60 data characters +
		/// CRLF = 63 bytes, and ReadUuHeader leaves the first encoded line here.
		/// </summary>
		internal byte[] InputBuffer2=null;
		/// <summary>
		/// Refers to the current LineBuffers entry rather than to an array of its own, so writes
		/// through it land in that line buffer.
		/// </summary>
		internal byte[] OutputBuffer2=null;
		/// <summary>
		/// yEnc part size; EncodeYenc splits the output into parts only when this is positive and
		/// smaller than the input size.
		/// </summary>
		private long partSize=0;
		/// <summary>
		/// File count from the last run, read from a SequentialFileReader after decode or from a
		/// RollingFileWriter after encode.
		/// </summary>
		private int fileCounter=0;
		/// <summary>
		/// Switches the UTF-7 routines to the modified variant: '&amp;' instead of '+' as shift
		/// marker, ',' instead of '/' inside Base64 runs, and every printable ASCII character
		/// written directly.
		/// </summary>
		private bool useModifiedUtf7=false;
		/// <summary>
		/// When true, ComputeHash2 writes the digest as hex text, otherwise as raw bytes;
		/// GetConfigString does not reset it.
		/// </summary>
		private bool encodeHash=true;
		/// <summary>
		/// Receives percentages through NotifyProgress; it stays null when the constructor argument
		/// does not implement IProgressListener.
		/// </summary>
		private IProgressListener progressListener=null;
		/// <summary>
		/// Per-character flags for percent-encoding, indexed by character code minus 32 and
		/// covering codes 32 to 127 in 96 entries; EncodeQuotedPrintable works on a copy, and
		/// SetAllowedChar edits this table directly.
		/// </summary>
		internal bool[] UnescapedChars=
		{
			false,false,false,false,false,false,false,false,false,false,
			false,false,false,true,true,false,true,true,true,true,
			true,true,true,true,true,true,false,false,false,false,
			false,false,false,true,true,true,true,true,true,true,
			true,true,true,true,true,true,true,true,true,true,
			true,true,true,true,true,true,true,true,true,false,
			false,false,false,true,false,true,true,true,true,true,
			true,true,true,true,true,true,true,true,true,true,
			true,true,true,true,true,true,true,true,true,true,
			true,false,false,false,true,false
		};
		private IT.EncodingSettings settings;

		/// <summary>
		/// GetConfigString does not touch settings.k or settings.V, so the values set here stay in
		/// place across later resets until SetBase64LineBreak or SetUppercaseHex changes them.
		/// </summary>
		public Transcoder(object listener,object options) : base(options) {
			settings.k=true;
			settings.V=false;
			if(listener is IProgressListener) progressListener=(IProgressListener)listener;

			GetConfigString();
		}
		/// <summary>
		/// resets all member data.
		/// </summary>
		public void GetConfigString() {
			// private data
			hmacKey=SecurityProvider.EmptyBytes;
			// Resets every option except settings.k, settings.V, encodeHash and the progress
			// listener, which keep their current values.
			settings.s="SHA1";
			busyOperation=0;
			InputStream=null;
			OutputStream=null;
			// With settings.J at 1, UpdateProgress reports every whole percent; at 0, Run and
			// UpdateProgress skip progress entirely.
			settings.J=1;
			progressStep=1;
			settings.F=0;
			settings.p=true;
			overwrite=false;
			// properties
			Format=0;
			settings.R="";
			IsLocked="755";
			settings.O=SecurityProvider.EmptyBytes;
			aaa=SecurityProvider.EmptyBytes;
			settings.H="";
			decodedFileName="";
			settings.x=null;
			attachedOutput=null;
			settings.C=false;
			closeOutput=false;
			settings.A=false;
			// Base64EncodeStream writes a CRLF once a line reaches this count; 76 characters is 19
			// groups of four.
			settings.w=76;
			reservedFlag=false;
			settings.G=0;
			BufferIndex2=0;
			BufferPosition=-1;
			OutputCount=-1;
			LineBuffers=null;
			InputBuffer2=null;
			OutputBuffer2=null;
			partSize=0;
			// private data
			settings.d=128;
			// With settings.i at 2, DecodeYenc requires a crc32 value in the final trailer and
			// checks it; 1 checks it only when present, and 0 skips the total CRC.
			settings.i=2;
			fileCounter=0;
			useModifiedUtf7=false;
			settings.T=false;
			settings.N=true;
			settings.q="";
			// Both buffers are allocated again here, and OutputBuffer2 points at LineBuffers[0]
			// because BufferIndex2 was set to 0 above.
			LineBuffers=new byte[2][];
			LineBuffers[0]=new byte[100];
			LineBuffers[1]=new byte[100];
			InputBuffer2=new byte[63];
			OutputBuffer2=LineBuffers[BufferIndex2];
			// Rebuilds the static lookup tables shared by all instances; every reset writes the
			// same values again.
			InitTables();
			// Runs after settings.q was cleared above, so after a reset the set of extra
			// unreserved characters is "*".
			SetUrlUnreservedChars("*");
		} // GetConfigString()
		/// <summary>
		/// Resets all member data.
		/// </summary>
		public void GetLastError() {
			// Performs the same full reset as GetConfigString.
			GetConfigString();
		} // GetLastError()
		/// <summary>
		/// Reads or writes a named property.
		/// </summary>
		protected internal override string ReadProperty(ConfigProperty property) {
			// Every branch works the same way: with no value supplied it returns the current
			// setting as text; with a value it stores it, and the method then returns the empty
			// string at its end. Names not listed here go to the base class.
			if(property.NameEquals("MaxFileSize"))
			{
				if(property.HasNoValue()) return ""+GetMaxFileSize();
				else SetMaxFileSize(property.ValueAsLong());
			}
			else if(property.NameEquals("HMACKey"))
			{
				if(property.HasNoValue()) return GetHmacKey();
				else SetHmacKey(property.Value());
			}
			else if(property.NameEquals("HMACAlgorithm"))
			{
				if(property.HasNoValue()) return GetHmacAlgorithm();
				else SetConfigString(property.Value());
			}
			else if(property.NameEquals("Base64LineLength"))
			{
				// Base64LineLength is read through GetSynchronizeEvents and written through
				// SetLineLength; both act on settings.w.
				if(property.HasNoValue()) return ""+GetSynchronizeEvents();
				else SetLineLength(property.ValueAsInt());
			}
			else if(property.NameEquals("Base64LineBreak"))
			{
				if(property.HasNoValue()) return ""+GetBase64LineBreak();
				else SetBase64LineBreak(property.ValueAsBool());
			}
			else if(property.NameEquals("UseModifiedUTF7"))
			{
				if(property.HasNoValue()) return ""+GetUseModifiedUtf7();
				else SetUseModifiedUtf7(property.ValueAsBool());
			}
			else if(property.NameEquals("UseExtendedHexBase32"))
			{
				// UseExtendedHexBase32 is written through SetAbsoluteTimeout, which sets
				// settings.T, the flag both Base32 codecs read through GetUseExtendedHexBase32.
				if(property.HasNoValue()) return ""+GetUseExtendedHexBase32();
				else SetAbsoluteTimeout(property.ValueAsBool());
			}
			else if(property.NameEquals("RequireBase64Chars"))
			{
				if(property.HasNoValue()) return ""+GetRequireBase64Chars();
				else SetRequireBase64Chars(property.ValueAsBool());
			}
			else if(property.NameEquals("HandleProgress"))
			{
				// HandleProgress maps straight to settings.p, the first thing UpdateProgress
				// checks.
				if(property.HasNoValue()) return ""+settings.p;
				else settings.p=property.ValueAsBool();
			}
			else if(property.NameEquals("URLUnreservedChars"))
			{
				if(property.HasNoValue()) return GetUrlUnreservedChars();
				else SetUrlUnreservedChars(property.Value());
			}
			else if(property.NameEquals("EncodeHash"))
			{
				if(property.HasNoValue()) return ""+encodeHash;
				else encodeHash=property.ValueAsBool();
			}
			else return base.ReadProperty(property);
			return "";
		} // ReadProperty(ConfigProperty property)
		

		/// <summary>
		/// Performs a batch decode. The control must be prepared first by attaching the Input and Output streams.
		/// The control must also be assigned the appropriate format value (uu, yenc, Base64).
		/// </summary>
		public void Decode() {
			// Operation code 1 selects the decode branch of Run.
			Start(1);
		} // Decode()
		
		/// <summary>
		/// Performs a batch encode. The control must be prepared first by attaching the Input and Output streams.
		/// The control must also be assigned the appropriate format value (uu, yenc, Base64).
		/// </summary>
		public void Encode() {
			// Operation code 2 selects the encode branch of Run.
			Start(2);
		} // Encode()

		/// <summary>
		/// Allows you to specify whether or not the control should fire the Progress event.
		/// </summary>
		public void SetFlag(bool enabled) {settings.p=enabled;}
		/// <summary>
		/// Provides the data to encode.
		/// </summary>
		public void WriteBytes(
			byte[] value
			)
		{
			value=ByteUtil.n(value);
			// Stores the whole array through StoreResult as aaa, the buffer encode reads when no
			// input file exists.
			this.StoreResult(value,0,value.Length);
		}
		public void StoreResult(
			byte[] data	,
			int start	,
			int count
			)
		{
			// aaa serves both as encode input and as decode output, so a decode into memory
			// replaces whatever was stored here.
			aaa=ByteUtil.CopyRange(data,start,count);
		}
		public byte[] GetResult() {
			// After a decode whose output went to an in-memory buffer, this holds the decoded
			// bytes.
			return aaa;
		}
		public void SetData(
			byte[] data	,
			int start	,
			int count
			)
		{
			// settings.O is the decode input when no input stream is attached and settings.H names
			// no file; an encode into memory replaces it.
			settings.O=ByteUtil.CopyRange(data,start,count);
		}
		/// <summary>
		/// Returns the data to decode, or the result of the latest encode.
		/// </summary>
		public byte[] GetData() {
			return settings.O;
		}
		/// <summary>
		/// Specifies the data format.
		/// </summary>
		public void SetFormat(int format) {
			// Run recognises values 0 to 16; which method each value selects depends on the
			// direction, as listed in its two dispatch switches.
			Format=format;
		}
		/// <summary>
		/// Returns the length of each line of MIME/Base64 encoded data.
		/// </summary>
		public int GetSynchronizeEvents() {
			// Returns settings.w, the count at which Base64EncodeStream inserts a CRLF.
			return settings.w;
		}
		/// <summary>
		/// Specifies the length of each line of MIME/Base64 encoded data.
		/// </summary>
		public void SetLineLength(int length) {settings.w=length;}
		/// <summary>
		/// Returns the maximum size of an output file.
		/// </summary>
		public long GetMaxFileSize() {
			// settings.G is passed to RollingFileWriter as its size limit when encode writes to a
			// file.
			return settings.G;
		}
		/// <summary>
		/// Specifies the maximum size of an output file.
		/// </summary>
		public void SetMaxFileSize(long size) {settings.G=size;}	
		/// <summary>
		/// Returns the value of the HMAC Key.
		/// </summary>
		public string GetHmacKey() {
			// Returns the key bytes as Latin-1 text, so a key given in "0x" hex form comes back as
			// its raw characters, not as the hex string.
			return ByteUtil.DecodeLatin1(hmacKey);
		}
		/// <summary>
		/// Specifies the value of the HMAC Key.
		/// </summary>
		public void SetHmacKey(string key) {
			// Null or empty text assigns SecurityProvider.EmptyBytes as the key.
			if((object)key==null || key.Length==0)
			{
				hmacKey=SecurityProvider.EmptyBytes;
			}
			else
			{
				hmacKey=ByteUtil.EncodeLatin1(key);
				// A "0x" or "0X" prefix followed by at least one more character marks hex, so
				// "0x4142" becomes the two bytes 0x41 and 0x42; "0x" alone stays literal text
				// because of the length check.
				if(hmacKey.Length>2 && hmacKey[0]=='0' && (hmacKey[1]=='x' || hmacKey[1]== 'X'))
				{
					hmacKey=DecodeHexBytes(hmacKey,2,hmacKey.Length-2);
				}
			}
		}
		/// <summary>
		/// Returns the HMAC algorithm.
		/// </summary>
		public string GetHmacAlgorithm() {
			// settings.s is parsed by ComputeHmac, for example "SHA1", "MD5" or "SHA-256",
			// optionally followed by a "-bits" suffix.
			return settings.s;
		}
		/// <summary>
		/// Specifies the HMAC algorithm.
		/// </summary>
		public void SetConfigString(string algorithm) {settings.s=algorithm;}
		public bool GetUseModifiedUtf7() {
			return useModifiedUtf7;
		}
		public void SetUseModifiedUtf7(bool value) {useModifiedUtf7=value;}
		public bool GetUseExtendedHexBase32() {
			return settings.T;
		}
		/// <summary>
		/// Sets settings.T, which makes EncodeBase32 and DecodeBase32 use the extended hex
		/// alphabet.
		/// </summary>
		public void SetAbsoluteTimeout(bool value) {settings.T=value;}
		public bool GetRequireBase64Chars() {
			return settings.N;
		}
		/// <summary>
		/// When settings.N is true, Base64DecodeStream raises code 26 for any non-alphabet byte
		/// other than CR, LF, space and tab; when it is false those bytes are skipped.
		/// </summary>
		public void SetRequireBase64Chars(bool value) {settings.N=value;}
		/// <summary>
		/// Specifies whether hashes are written as hex text.
		/// </summary>
		public void SetEncodeHash(bool value) {encodeHash=value;}
		
		/// <summary>
		/// Moves `length` bytes starting at `start` to the front of InputBuffer2, fills the rest of
		/// the 63-byte window from InputStream, and returns the whole window as Latin-1 text. A -1
		/// from the read counts as zero new bytes, so callers see the input is exhausted when the
		/// text is no longer than what was kept.
		/// </summary>
		private string FillHeaderBuffer(int start,int length) {
			ArrayUtil.CopyElements(InputBuffer2,start,InputBuffer2,0,length);
			int count=InputStream.ReadChunk(InputBuffer2,length,63-length);
			if(count==-1) count=0;
			return ByteUtil.DecodeLatin1Range(InputBuffer2,0,count+length);
		}
		/// <summary>
		/// Parses "begin &lt;mode&gt; &lt;name&gt;" with a three-state machine over the sliding
		/// window: state 1 looks for "begin ", state 2 takes the mode up to the next space, state 3
		/// collects the name up to the end of the line. It stores the mode in IsLocked and the name
		/// in settings.R, and returns the name.
		/// </summary>
		internal string ReadUuHeader() {
			TextBuilder name=null;
			int index;
			int remaining;
			// used to indicate the state of the parsing
			int state=1;
			string line=FillHeaderBuffer(0,0);
			while(true)
			{
				switch(state)
				{
				// reading the header
				case 1:
				if((index=line.IndexOf("begin "))!=-1)
				{
					state=2;
					remaining=line.Length-(index+6);
					line=FillHeaderBuffer(index+6,remaining);
				}
				else
				{
					// When "begin " is absent, up to five trailing characters are kept, so a
					// "begin " split across two reads can still be found after the refill.
					int keep=Math.Min(line.Length,5);
					line=FillHeaderBuffer(line.Length-keep,keep);
					// A refill that added nothing means the input ended without a header.
					if(line.Length==keep)
					{
						throw new CryptoException(1,"Protocol error.");
					}
				}
				break;
				// reading the permissions
				case 2:
				if((index=line.IndexOf(" "))!=-1)
				{
					IsLocked=ByteUtil.Slice(line,0,index);
					state=3;
					remaining=line.Length-(index+1);
					name=new TextBuilder();
					line=FillHeaderBuffer(index+1,remaining);
				}
				else
				{
					// With no space left in the window, the machine returns to state 1, which
					// searches the same text for another "begin ".
					state=1;
				}
				break;
				// reading the name
				case 3:
				if((index=line.IndexOf("\n"))!=-1)
				{
					remaining=line.Length-(index+1);
					// Discards the header line so that InputBuffer2 starts at the encoded data;
					// the returned text is not needed, because `line` still holds the header.
					FillHeaderBuffer(index+1,remaining);
					// A CR directly before the LF is excluded from the name, so "a.txt\r\n" yields
					// "a.txt".
					if(line.IndexOf("\r\n")+1==index)
					{
						index--;
					}
					line=name.Text()+ByteUtil.Slice(line,0,index);
					// When settings.R ends with the path separator it acts as a target folder and
					// the header name is appended; otherwise the header name replaces it.
					if(settings.R.EndsWith(SecurityProvider.PathSeparator)) settings.R+=line;
					else settings.R=line;
					return settings.R;
				}
				else
				{
					int length=line.Length;
					if(length==0) throw new CryptoException(1,"Protocol error.");
					// Without a newline in the window, all characters except the last go into the
					// name, and the last is kept, so a CR arriving just before the LF of the next
					// read stays next to it.
					name.Add(ByteUtil.Slice(line,0,length-1));
					line=FillHeaderBuffer(length-1,1);
					if(line.Length==1)
					{
						throw new CryptoException(1,"Protocol error.");
					}
				}
				break;
				} // switch(state)
			} // while
		} // ReadUuHeader()
		/// <summary>
		/// Creates the file when it is missing, then wraps a FileReadStream over it in a
		/// BufferedReadStream that becomes OutputStream. An IOException maps to code 4 when the
		/// file exists and to code 3 when it does not.
		/// </summary>
		private void OpenOutputFile(string fileName) {
			FileTarget target=new FileTarget(fileName);
			if(!overwrite && target.Exists())
			{
				throw new CryptoException(8,"File \""+fileName+"\" exists and Overwrite is set to false.");
			}
			if(!target.Exists()) target.Create();
			try
			{
				OutputStream=(StreamWrapper)new BufferedReadStream(new FileReadStream(fileName));
			}
			catch(IOException)
			{
				if(target.Exists())
				{
					throw new CryptoException(4,"Cannot open file \""+fileName+"\".");
				}
				else
				{
					throw new CryptoException(3,"Cannot create file \""+fileName+"\".");
				}
			}
		} // OpenOutputFile(string fileName)
		
		/// <summary>
		/// Resolves both paths and returns true only when `path` lies strictly below `baseFolder`,
		/// or below the current directory when baseFolder is empty, comparing without regard to
		/// case. A separator is appended to the root so that "out" does not match "outside". Any
		/// resolution error counts as outside. For example, with base "out/" the header name
		/// "../x.txt" resolves next to "out", so Run rejects it.
		/// </summary>
		private static bool IsInsideFolder(string baseFolder,string path) {
			try
			{
				string root=Path.GetFullPath(baseFolder.Length>0 ? baseFolder : ".");
				if(!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				{
					root+=Path.DirectorySeparatorChar;
				}
				string full=Path.GetFullPath(path);
				return full.Length>root.Length && full.StartsWith(root,StringComparison.OrdinalIgnoreCase);
			}
			catch(Exception)
			{
				return false;
			}
		} // IsInsideFolder(string baseFolder,string path)
		
		/// <summary>
		/// RollingFileWriter splits the output across files, using settings.G as the size limit and
		/// honouring overwrite.
		/// </summary>
		private void OpenRollingOutput(string fileName) {
			OutputStream=new RollingFileWriter(fileName,settings.G,overwrite);
		} // OpenRollingOutput(string fileName)
		
		/// <summary>
		/// Closes the input only if Run opened it (settings.C) and the output only if closeOutput
		/// is set, ignoring IOException, so caller-attached streams stay open. Both stream fields
		/// are set to null either way.
		/// </summary>
		private void CloseFiles() {
			try
			{
				if(settings.C && InputStream!=null)
				{
					InputStream.Close();
				}
			} catch(IOException)
			{
			}
			try
			{
				if(closeOutput && OutputStream!=null)
				{
					OutputStream.Close();
				}
			} catch(IOException)
			{
			}
			InputStream=null;
			OutputStream=null;
		} // CloseFiles()
		/// <summary>
		/// Executes an encode (2) or decode (1) operation.
		/// </summary>
		/// <param name="operation"></param>
		public void Start(int operation) {
			Run(operation);
		}
		/// <summary>
		/// The finally block closes what Run opened and clears busyOperation and settings.A even
		/// when a codec throws; an IOException from a codec is rethrown as CryptoException.
		/// </summary>
		private void Run(int operation) {
			lock(SyncRoot)
			{
				// Only this test and the assignment are locked; the rest runs outside the lock,
				// and the non-zero busyOperation keeps a second caller out.
				if(busyOperation!=0)
				{
					throw new CryptoException(9,"Control is busy.");
				}
				busyOperation=operation;
			}
			// Reports 0 percent before anything is read, when progress steps are enabled.
			if(settings.J!=0) this.NotifyProgress(0);
			// reset progress
			progressStep=1;
			try
			{
				// settings.x is the attached input stream; when it is null, each branch opens an
				// input itself and sets settings.C so that CloseFiles closes it.
				InputStream=settings.x;
				OutputStream=attachedOutput;
				// Both close flags start false, so streams attached by the caller are not closed.
				closeOutput=settings.C=false;
				switch(operation)
				{
				case 1:
					// decode a file.
					if(InputStream==null)
					{
						// Decode input is the file named by settings.H when set, otherwise the
						// bytes in settings.O.
						if(settings.H.Length>0)
						{
							InputStream=new SequentialFileReader(settings.H);
						}
						else
						{
							InputStream=new ByteContent(settings.O);
						}
						settings.C=true;
					} // if(InputStream==null)
					// if the output stream was not attached, we open one. For
					// uuencoded data without a target file, the name is taken
					// from the header.
					string headerBase="";
					// For uuencode, settings.R is saved as headerBase before ReadUuHeader
					// overwrites it, but only when it ends with the separator; that folder then
					// bounds the name taken from the header.
					if(Format==0)
					{
						if(settings.R.EndsWith(SecurityProvider.PathSeparator)) headerBase=settings.R;
						settings.R=ReadUuHeader();
					}
					if(OutputStream==null)
					{
						// Output is chosen in this order: decodedFileName, then the uuencode
						// header name after the folder check, then an in-memory BufferStream whose
						// bytes end up in aaa.
						if(decodedFileName.Length>0)
						{
							OpenOutputFile(decodedFileName);
							// settings.A records that Run opened an output file itself; the
							// finally block clears it.
							settings.A=true;
						}
						else
						{
							if(Format==0 && settings.R.Length>0)
							{
								if(!IsInsideFolder(headerBase,settings.R))
								{
									throw new CryptoException(1,"Protocol error. Invalid file name in header.");
								}
								OpenOutputFile(settings.R);
								settings.A=true;
							}
							else
							{
								OutputStream=new BufferStream();
							}
						}
						closeOutput=true;
					} // if(OutputStream==null)
					if(settings.J!=0)
					{
						try
						{
							// settings.F holds the input size for UpdateProgress; if the stream
							// cannot report it, error 20 is fired and F=0 turns progress off for
							// this run.
							settings.F=InputStream.GetRemaining();
						}
						// If the stream does not support Available()...
						catch(Exception)
						{
							FireError(20,"The specified stream does not support Available().");
							settings.F=0;
						}
					}
					// figure out the correct function to call
					switch(Format)
					{
					// Some decode formats call methods named for the other direction (2
					// DecodeQuotedHex, 4 EncodeIso2022Jp, 11 EncodeUtf8, 12 EncodeModifiedUtf7);
					// the comment on each method states what it computes. Formats 6, 7, 10, 15 and
					// values outside the list raise code 19.
					case 0:
						DecodeUuencode();
						break;
					case 1:
						DecodeBase64();
						break;
					case 2:
						DecodeQuotedHex();
						break;
					case 3:
						DecodeUrl();
						break;
					case 4:
						EncodeIso2022Jp();
						break;
					case 5:
						DecodeYenc();
						break;
					case 8:
						DecodeHex();
						break;
					case 9:
						DecodeXml();
						break;
					case 11:
						EncodeUtf8();
						break;
					case 12:
						EncodeModifiedUtf7(null);
						break;
					case 13:
						DecodeBase32();
						break;
					case 14:
						DecodeBase64UrlSafe();
						break;
					case 16:
						DecodeIdn();
						break;
					default:
						throw new CryptoException(19,"The current format does not support decoding.");
					}
					if(InputStream is SequentialFileReader)
					{
						fileCounter=((SequentialFileReader)InputStream).GetCounter();
					}
					// In-memory decode output becomes the aaa buffer that GetResult returns.
					if(OutputStream is BufferStream)
					{
						aaa=((BufferStream)OutputStream).ToArray();
					}
					break;
				case 2:
					// encode a file.
					if(InputStream==null)
					{
						// Encode input is the decodedFileName file when it exists, otherwise aaa;
						// a FileNotFoundException on opening maps to code 4.
						if(new FileTarget(decodedFileName).Exists())
						{
							try
							{
								InputStream=(StreamWrapper)new Envelope(new ByteArraySource(decodedFileName));
							}
							catch(FileNotFoundException)
							{
								throw new CryptoException(4,"Cannot open file \""+decodedFileName+"\".");
							}
						}
						else
						{
							InputStream=new ByteContent(aaa);
						}
						settings.C=true;
					} // if(InputStream==null)
					// if the output stream was not attached, we open one.
					if(OutputStream==null)
					{
						// Encode output is a rolling file set at settings.H, with fileCounter
						// reset first; otherwise it is a BufferStream whose bytes replace
						// settings.O.
						if(settings.H.Length>0)
						{
							fileCounter=0;
							OpenRollingOutput(settings.H);
							settings.A=true;
						}
						else
						{
							OutputStream=new BufferStream();
						}
						closeOutput=true;
					} // if(OutputStream==null)
					if(settings.J!=0)
					{
						try
						{
							settings.F=InputStream.GetRemaining();
						}
						// If the stream does not support Available()...
						catch(Exception)
						{
							FireError(20,"The specified stream does not support Available().");
							settings.F=0;
						}
					}
					// figure out the correct function to call
					switch(Format)
					{
					// Encode dispatch, with some methods named for the other direction: 2
					// DecodeQuotedPrintable (quoted-printable encoding), 3 EncodeQuotedPrintable
					// (percent-encoding), 4 DecodeIso2022Jp, 11 DecodeUtf8, 12 DecodeModifiedUtf7.
					// Values outside 0 to 16 match no case and produce neither output nor an
					// error.
					case 0:
						// The "begin" line needs a name: when Run opened the output file and
						// settings.R is empty, the output path settings.H is used; with no output
						// file and no name, code 7 is raised.
						if(settings.A && settings.R.Length==0)
						{
							settings.R=settings.H;
						}
						else if(!settings.A && settings.R.Length==0)
						{
							throw new CryptoException(7,"No FileName is provided.");
						}
						EncodeUuencode();
						break;
					case 1:
						EncodeBase64();
						break;
					case 2:
						DecodeQuotedPrintable();
						break;
					case 3:
						EncodeQuotedPrintable();
						break;
					case 4:
						DecodeIso2022Jp();
						break;
					case 6:
						// Formats 6, 7 and 15 hash the whole input with MD5, SHA1 and SHA-256.
						this.ComputeHash2("MD5");
						break;
					case 7:
						this.ComputeHash2("SHA1");
						break;
					case 15:
						this.ComputeHash2("SHA-256");
						break;
					case 5:
						EncodeYenc();
						break;
					case 8:
						EncodeHex();
						break;
					case 9:
						EncodeXml();
						break;
					case 10:
						ComputeHmac();
						break;
					case 11:
						DecodeUtf8();
						break;
					case 12:
						DecodeModifiedUtf7(null);
						break;
					case 13:
						EncodeBase32();
						break;
					case 14:
						EncodeBase64UrlSafe();
						break;
					case 16:
						EncodeIdn();
						break;
					} // Format
					if(OutputStream is RollingFileWriter)
					{
						// The rolling writer reports how many files it produced.
						fileCounter=((RollingFileWriter)OutputStream).GetFileIndex();
					}
					if(OutputStream is BufferStream)
					{
						// In-memory encode output replaces settings.O, so GetData returns it.
						settings.O=((BufferStream)OutputStream).ToArray();
					}
					break;
				} // switch(operation)
			}
			catch(IOException ex)
			{
				throw new CryptoException(ex);
			}
			finally
			{
				CloseFiles();
				busyOperation=0;
				settings.A=false;
			}
		}
		/// <summary>
		/// Returns at once when settings.p is off, when settings.J is zero, or when the size is
		/// unknown (F=0). Otherwise it computes the consumed share of F in whole percent and
		/// reports every step reached since the last call. For example, with F=1000, 650 remaining
		/// and J=10 the share is 35, so 10, 20 and 30 are reported and progressStep becomes 4;
		/// nothing more is reported until 40 is reached.
		/// </summary>
		private void UpdateProgress() {
			if(!settings.p || settings.J==0 || settings.F==0)
			{
				return;
			}
			try
			{
				int percent=((settings.F-InputStream.GetRemaining())*100/settings.F);
				while(percent>=settings.J*progressStep)
				{
					this.NotifyProgress(settings.J*progressStep);
					progressStep++;
				} // while(percent>=settings.J*progressStep)
			}
			catch(IOException)
			{
				throw new CryptoException(5,"Cannot read from input stream.");
			}
		}
		internal void InitTables() {
			const string base64Alphabet="ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
			const string base32Alphabet="ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
			const string base32HexAlphabet="0123456789ABCDEFGHIJKLMNOPQRSTUV";
			// base64
			base64Alphabet.CopyTo(0,Base64Chars,0,64);
			// the last five entries are left at zero
			for(int index=0;index<123;index++)
			{
				// Every entry starts at -1, meaning "not a Base64 symbol", before the alphabet
				// positions are filled in.
				Base64Values[index]=-1;
			}
			for(int index=0;index<64;index++)
			{
				// Maps each alphabet character to its 6-bit value, for example 'A' to 0, 'a' to
				// 26, '0' to 52 and '/' to 63.
				Base64Values[base64Alphabet[index]]=(sbyte)index;
			}
			// 99 marks padding; Base64DecodeStream counts these markers to decide how many bytes a
			// group yields.
			Base64Values['=']=99;
			// base32, standard alphabet first, extended hex alphabet second
			base32Alphabet.CopyTo(0,Base32Chars,0,32);
			// Base32Chars holds the standard alphabet at 0 to 31 and the extended hex alphabet at
			// 32 to 63; EncodeBase32 adds 32 to select the second.
			base32HexAlphabet.CopyTo(0,Base32Chars,32,32);
			for(int index=0;index<Base32Values.Length;index++)
			{
				Base32Values[index]=-1;
			}
			for(int index=0;index<32;index++)
			{
				Base32Values[base32Alphabet[index]]=(sbyte)index;
				// Base32Values follows the same split with two 128-entry halves, the standard
				// lookup at the character code and the hex lookup at 128 plus the code, so 'A' is
				// 0 in the first half and 10 in the second.
				Base32Values[128+base32HexAlphabet[index]]=(sbyte)index;
			}
			Base32Values['=']=99;
			Base32Values[128+'=']=99;
		} // InitTables()
		
		public bool GetBase64LineBreak() {
			return settings.k;
		}
		public void SetBase64LineBreak(bool value) {settings.k=value;}
		
		internal void EncodeBase64UrlSafe() {
			Base64EncodeStream(InputStream,OutputStream,settings.k,false,true);
		} // EncodeBase64UrlSafe()
		
		internal void EncodeBase64() {
			Base64EncodeStream(InputStream,OutputStream,settings.k,true,false);
		} // EncodeBase64()
		
		/// <summary>
		/// URL-safe mode substitutes '-' and '_' for values 62 and 63; every other value comes from
		/// the standard table.
		/// </summary>
		private static char Base64Char(int value,bool urlSafe) {
			if(urlSafe)
			{
				if(value==62) return '-';
				if(value==63) return '_';
			}
			return Base64Chars[value];
		}
		
		/// <summary>
		/// Reads up to three bytes at a time and writes four characters per full group, fewer for a
		/// short final read; '=' padding is written only when pad is set and urlSafe is not.
		/// Progress is updated only when the run's own streams are passed in, so calls from the
		/// UTF-7 routines do not move the percentage.
		/// </summary>
		private void Base64EncodeStream(StreamWrapper source,StreamWrapper target,bool lineBreaks,bool pad,bool urlSafe) {
			byte[] block=new byte[3];
			int count;
			for(int lineLength=0;true;)
			{
				// The returned count decides the group shape: -1 ends the loop, 1 and 2 are
				// partial final groups, 3 is a full group, and 0 writes no characters.
				count=source.Read(block);
				if(source==InputStream && target==OutputStream) UpdateProgress();
				switch(count)
				{
					case -1:
						return;
					case 1:
					{
						// One byte 'M' (77) gives the values 19 and 16, that is "TQ", followed by
						// "==" when padding.
						target.Write5(Base64Char(block[0]>>2 & 63,urlSafe));
						target.Write5(Base64Char(block[0]<<4 & 48,urlSafe));
						if(pad && !urlSafe) // if we need to pad.
						{
							target.Write5('=');
							target.Write5('=');
						}
						break;
					}
					case 2:
					{
						target.Write5(Base64Char(block[0]>>2 & 63,urlSafe));
						target.Write5(Base64Char(((block[0]<<4)&48)+ (block[1]>>4 & 15),urlSafe));
						target.Write5(Base64Char(block[1]<<2 & 60,urlSafe));
						if(pad && !urlSafe) target.Write5('=');
						break;
					}
					case 3:
					{
						target.Write5(Base64Char(block[0]>>2 & 63,urlSafe));
						target.Write5(Base64Char((block[0]<<4 & 48)+(block[1]>>4 & 15),urlSafe));
						target.Write5(Base64Char((block[1]<<2 & 60)+(block[2]>>6 & 3),urlSafe));
						target.Write5(Base64Char(block[2] & 63,urlSafe));
						break;
					}
				} // switch(count)
				if(lineBreaks && !urlSafe)
				{
					// Four is added per read, partial groups included; a CRLF is written only when
					// the total equals settings.w exactly, so with 76 the break comes after 19
					// groups, and a value that is not a multiple of 4 is never matched.
					lineLength+=4;
					// If we have written a full line so far...
					if(lineLength==settings.w)
					{
						target.Write6(SecurityProvider.CarriageReturnByte);
						target.Write6(SecurityProvider.LineFeedByte);
						lineLength=0;
					}
				}
			} // for
		} // Base64EncodeStream()
		
		internal void DecodeBase64UrlSafe() {
			Base64DecodeStream(InputStream,OutputStream,true);
		} // DecodeBase64UrlSafe()
		
		internal void DecodeBase64() {
			Base64DecodeStream(InputStream,OutputStream,false);
		} // DecodeBase64()
		
		/// <summary>
		/// Fills the 64 KiB buffer as needed and collects four symbol values per group, skipping
		/// whitespace and other non-alphabet bytes unless settings.N makes them an error. Each
		/// group then yields one to three bytes depending on its trailing 99 markers. Example:
		/// "TQ==" gives 19, 16, 99, 99, so one byte (19&lt;&lt;2)|(16&gt;&gt;4) = 77 is written.
		/// </summary>
		private void Base64DecodeStream(StreamWrapper source,StreamWrapper target,bool urlSafe) {
			int value;
			sbyte[] quad=new sbyte[4];
			byte[] buffer=new byte[65536];
			int position=0;
			int count=0;
			while(true)
			{
				int filled=0;
				while(filled<4)
				{
					if(position>=count)
					{
						position=0;
						count=source.Read(buffer);
					} // if(position>=count)
					if(source==InputStream && target==OutputStream) UpdateProgress();
					// At the end of the input, URL-safe decoding fills an unfinished group with 99
					// markers so that unpadded text still yields its last bytes; otherwise a
					// partial group is dropped and the method returns.
					if(count<=0)
					{
						if(urlSafe && filled>0)
						{
							while(filled<4)
							{
								quad[filled++]=99;
							}
						} // if(urlSafe && filled>0)
						else
						{
							return;
						}
						break;
					} // if(count<=0)
					value=buffer[position++];
					if(value<Base64ValuesLength && Base64Values[value]>=0)
					{
						quad[filled++]=Base64Values[value];
					}
					else if(urlSafe && (value=='-' || value=='_'))
					{
						if(value=='-')
						{
							quad[filled++]=62;
						}
						else
						{
							quad[filled++]=63;
						}
					}
					else if(GetRequireBase64Chars() && value!='\r' && value!='\n' && value!=' ' && value!='\t')
					{
						throw new CryptoException(26,"Invalid character in base64 data.");
					}
				} // while(filled<4)
				// Two padding markers give one byte, one marker gives two bytes, and no marker
				// gives three.
				switch(quad[3]==99 ? quad[2]==99 ? 1 : 2 : 3)
				{
					case 1:
						target.Write4(((quad[0] << 2) | (quad[1] >> 4)) & 0xff);
						break;
					case 2:
						target.Write4(((quad[0] << 2) | (quad[1] >> 4)) & 0xff);
						target.Write4(((quad[1] << 4) | (quad[2] >> 2)) & 0xff);
						break;
					case 3:
						target.Write4(((quad[0] << 2) | (quad[1] >> 4)) & 0xff);
						target.Write4(((quad[1] << 4) | (quad[2] >> 2)) & 0xff);
						target.Write4(((quad[2] << 6) | (byte)quad[3]) & 0xff);
						break;
				} // switch(state)
				// A negative read count (end of input) ends the loop after the last group has been
				// written.
				if(count<0) return;
			} // while(true)
		} // Base64DecodeStream()
		
		/// <summary>
		/// Each read of up to five bytes becomes eight characters, with '=' in the positions a
		/// short final read cannot fill; offset 32 selects the extended hex alphabet. Example: the
		/// single byte 0xFF gives the values 31 and 28, that is "74======" in the standard
		/// alphabet.
		/// </summary>
		internal void EncodeBase32() {
			byte[] block=new byte[5];
			int count=0;
			int offset=GetUseExtendedHexBase32() ? 32 : 0;
			while(true)
			{
				count=InputStream.Read(block);
				UpdateProgress();
				switch(count)
				{
					case -1:
					return;
					case 1:
					OutputStream.Write5(Base32Chars[((block[0] >> 3) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[0] << 2) & 28) + offset]);
					OutputStream.Write5('=');
					OutputStream.Write5('=');
					OutputStream.Write5('=');
					OutputStream.Write5('=');
					OutputStream.Write5('=');
					OutputStream.Write5('=');
					break;
					case 2:
					OutputStream.Write5(Base32Chars[((block[0] >> 3) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[0] << 2) & 28) + ((block[1] >> 6) & 3) + offset]);
					OutputStream.Write5(Base32Chars[((block[1] >> 1) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[1] << 4) & 16) + offset]);
					OutputStream.Write5('=');
					OutputStream.Write5('=');
					OutputStream.Write5('=');
					OutputStream.Write5('=');
					break;
					case 3:
					OutputStream.Write5(Base32Chars[((block[0] >> 3) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[0] << 2) & 28) + ((block[1] >> 6) & 3) + offset]);
					OutputStream.Write5(Base32Chars[((block[1] >> 1) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[1] << 4) & 16) + ((block[2] >> 4) & 15) + offset]);
					OutputStream.Write5(Base32Chars[((block[2] << 1) & 30) + offset]);
					OutputStream.Write5('=');
					OutputStream.Write5('=');
					OutputStream.Write5('=');
					break;
					case 4:
					OutputStream.Write5(Base32Chars[((block[0] >> 3) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[0] << 2) & 28) + ((block[1] >> 6) & 3) + offset]);
					OutputStream.Write5(Base32Chars[((block[1] >> 1) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[1] << 4) & 16) + ((block[2] >> 4) & 15) + offset]);
					OutputStream.Write5(Base32Chars[((block[2] << 1) & 30) + ((block[3] >> 7) & 1) + offset]);
					OutputStream.Write5(Base32Chars[((block[3] >> 2) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[3] << 3) & 24) + offset]);
					OutputStream.Write5('=');
					break;
					case 5:
					OutputStream.Write5(Base32Chars[((block[0] >> 3) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[0] << 2) & 28) + ((block[1] >> 6) & 3) + offset]);
					OutputStream.Write5(Base32Chars[((block[1] >> 1) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[1] << 4) & 16) + ((block[2] >> 4) & 15) + offset]);
					OutputStream.Write5(Base32Chars[((block[2] << 1) & 30) + ((block[3] >> 7) & 1) + offset]);
					OutputStream.Write5(Base32Chars[((block[3] >> 2) & 31) + offset]);
					OutputStream.Write5(Base32Chars[((block[3] << 3) & 24) + ((block[4] >> 5) & 7) + offset]);
					OutputStream.Write5(Base32Chars[(block[4] & 31) + offset]);
					break;
				}
			}
		} // EncodeBase32()
		
		/// <summary>
		/// Collects eight symbol values, silently skipping every byte that has no entry in the
		/// selected half of Base32Values, then drops trailing 99 markers and writes 1, 2, 3, 4 or 5
		/// bytes for 2, 4, 5, 7 or 8 remaining symbols. Other symbol counts write nothing, and
		/// input that ends before a group of eight is complete stops without writing that group.
		/// </summary>
		internal void DecodeBase32() {
			sbyte[] group=new sbyte[8];
			int offset=GetUseExtendedHexBase32() ? 128 : 0;
			int value;
			int length;
			byte[] buffer=new byte[65536];
			int position=0;
			int count=0;
			while(true)
			{
				int filled=0;
				while(filled<8)
				{
					if(position>=count)
					{
						position=0;
						count=InputStream.Read(buffer);
					} // if(position>=count)
					UpdateProgress();
					if(count<=0)
					{
						return;
					} // if(count<=0)
					value=buffer[position++];
					// Offset 128 selects the hex half, and the value is checked against 128 so
					// that the lookup stays inside the chosen half.
					if(value<Base32ValuesLength/2 && Base32Values[value+offset]>=0)
					{
						group[filled++]=Base32Values[offset+value];
					}
				} // while(filled<8)
				length=8;
				while(length>0 && group[length-1]==99) length--;
				switch(length)
				{
					case 2:
					OutputStream.Write4(((group[0] << 3) | (group[1] >> 2)) & 0xff);
					break;
					case 4:
					OutputStream.Write4(((group[0] << 3) | (group[1] >> 2)) & 0xff);
					OutputStream.Write4(((group[1] << 6) | (group[2] << 1) | (group[3] >> 4)) & 0xff);
					break;
					case 5:
					OutputStream.Write4(((group[0] << 3) | (group[1] >> 2)) & 0xff);
					OutputStream.Write4(((group[1] << 6) | (group[2] << 1) | (group[3] >> 4)) & 0xff);
					OutputStream.Write4(((group[3] << 4) | (group[4] >> 1)) & 0xff);
					break;
					case 7:
					OutputStream.Write4(((group[0] << 3) | (group[1] >> 2)) & 0xff);
					OutputStream.Write4(((group[1] << 6) | (group[2] << 1) | (group[3] >> 4)) & 0xff);
					OutputStream.Write4(((group[3] << 4) | (group[4] >> 1)) & 0xff);
					OutputStream.Write4(((group[4] << 7) | (group[5] << 2) | (group[6] >> 3)) & 0xff);
					break;
					case 8:
					OutputStream.Write4(((group[0] << 3) | (group[1] >> 2)) & 0xff);
					OutputStream.Write4(((group[1] << 6) | (group[2] << 1) | (group[3] >> 4)) & 0xff);
					OutputStream.Write4(((group[3] << 4) | (group[4] >> 1)) & 0xff);
					OutputStream.Write4(((group[4] << 7) | (group[5] << 2) | (group[6] >> 3)) & 0xff);
					OutputStream.Write4(((group[6] << 5) | (byte)group[7]) & 0xff);
					break;
				} // switch(length)
			} // while(true)
		} // DecodeBase32()
		
		public string GetUrlUnreservedChars() {
			return settings.q;
		}
		public void SetUrlUnreservedChars(string chars) {settings.q=chars;}
		
		/// <summary>
		/// Only codes 32 to 127 have a slot in UnescapedChars; other characters are ignored.
		/// </summary>
		internal void SetAllowedChar(char character,bool allowed) {
			if(!(character<' ' || character>=128))
			{
				UnescapedChars[character-32]=allowed;
			}
		} // SetAllowedChar()
		
		/// <summary>
		/// Percent-encodes the input: a byte is copied when its flag is set in a local copy of
		/// UnescapedChars extended by the characters in settings.q, and is otherwise written as '%'
		/// plus two hex digits in the case chosen by settings.V. Working on a copy keeps settings.q
		/// from changing the shared table. Example: with lowercase digits the byte 0xC3 becomes
		/// "%c3".
		/// </summary>
		internal void EncodeQuotedPrintable() {
			bool[] unescaped=new bool[UnescapedChars.Length];
			ArrayUtil.CopyElements(UnescapedChars,0,unescaped,0,(unescaped).Length);
			// add the configured unreserved characters
			for(int index=0;index<settings.q.Length;index++)
			{
				char character=settings.q[index];
				if(!(character<' ' || character>=128))
				{
					unescaped[character-32]=true;
				}
			}
			char[] digits=settings.V ? UpperHexDigits : LowerHexDigits;
			byte[] buffer=new byte[4096];
			byte[] escape=new byte[3];
			escape[0]=(byte)'%';
			int count;
			// Reading stops at the first count of 0 or less.
			while((count=InputStream.ReadChunk(buffer,0,buffer.Length))>0)
			{
				for(int index=0;index<count;index++)
				{
					byte value=buffer[index];
					if(value>=32 && value<128 && unescaped[value-32])
					{
						OutputStream.Write4(value);
					}
					else
					{
						escape[1]=(byte)digits[(value>>4)&0xf];
						escape[2]=(byte)digits[value&0xf];
						OutputStream.WriteRange(escape,0,3);
					}
				}
				UpdateProgress();
			} // while count>0
		} // EncodeQuotedPrintable()
		
		/// <summary>
		/// Reads the whole input, decodes it as UTF-8 text, then writes "%XX" as the byte value,
		/// '+' as a space and every other character by its code. A '%' not followed by two hex
		/// digits, including one near the end where Substring throws, is written as is, and the
		/// characters after it are handled normally. Example: "a%41+b" gives "aA b".
		/// </summary>
		internal void DecodeUrl() {
			ByteBuffer2 collected=new ByteBuffer2();
			byte[] buffer=new byte[1000];
			int count;
			while((count=InputStream.Read(buffer))!=-1)
			{
				UpdateProgress();
				collected.Append(buffer,0,count);
			}
			string text=ByteUtil.DecodeUtf8(collected.ToArray());
			for(int index=0;index<text.Length;index++)
			{
				int value=text[index];
				if(text[index]=='%')
				{
					try
					{
						value=int.Parse(text.Substring(index+1,2),System.Globalization.NumberStyles.HexNumber);
						index+=2;
					} catch(Exception)
					{
					}
				}
				else if(text[index]=='+')
				{
					value=32;
				}
				OutputStream.Write4(value);
			}
		} // DecodeUrl()
		
		/// <summary>
		/// Reads all input, treats the bytes as Latin-1 text and writes that text encoded as
		/// ISO-2022-JP; Run calls this for encode with format 4.
		/// </summary>
		internal void DecodeIso2022Jp() {
			ByteBuffer2 collected=new ByteBuffer2();
			byte[] buffer=new byte[1000];
			int count;
			while((count=InputStream.Read(buffer))!=-1)
			{
				UpdateProgress();
				collected.Append(buffer,0,count);
			}
			OutputStream.Write6(ByteUtil.EncodeCharset(ByteUtil.DecodeLatin1(collected.ToArray()),"ISO-2022-JP"));
		} // DecodeIso2022Jp()
		
		/// <summary>
		/// Decodes all input as ISO-2022-JP text and writes it back as Latin-1 bytes; Run calls
		/// this for decode with format 4.
		/// </summary>
		internal void EncodeIso2022Jp() {
			ByteBuffer2 collected=new ByteBuffer2();
			byte[] buffer=new byte[1000];
			int count;
			while((count=InputStream.Read(buffer))!=-1)
			{
				UpdateProgress();
				collected.Append(buffer,0,count);
			}
			OutputStream.Write6(ByteUtil.EncodeLatin1(ByteUtil.DecodeCharset(collected.ToArray(),"ISO-2022-JP")));
		} // EncodeIso2022Jp()
		
		/// <summary>
		/// Writes the "begin" line using the mode in IsLocked and the name in settings.R, then one
		/// line per read of up to 45 bytes, and finishes with a "`" line and "end".
		/// </summary>
		internal void EncodeUuencode() {
			int count;
			int value;
			OutputStream.Write6(ByteUtil.EncodeLatin1("begin "+IsLocked+" "+settings.R+"\r\n"));
			while((count=InputStream.ReadChunk(InputBuffer2,0,45))!=-1)
			{
				UpdateProgress();
				// Zeroing the two bytes after the data lets a final read of 1 or 2 bytes form a
				// full three-byte group; the 63-byte InputBuffer2 has room for 45+2.
				InputBuffer2[count+1]=0;
				InputBuffer2[count]=0;
				// The length character is count+32, so a full 45-byte line starts with 'M' (77)
				// and carries 15 groups as 60 characters.
				OutputBuffer2[0]=(byte)(count+' ');
				BufferPosition=0;
				OutputCount=1;
				while(BufferPosition<count)
				{
					value=InputBuffer2[BufferPosition]>>2;
					// A zero value is written as '`' instead of a space; DecodeUuencode maps '`'
					// back to 0.
					OutputBuffer2[OutputCount++] = (byte)((value==0) ? '`' : value+' ');
					value=((InputBuffer2[BufferPosition] & 3)<<4) | ((InputBuffer2[BufferPosition+1] & 0xff)>>4);
					OutputBuffer2[OutputCount++] = (byte)((value==0) ? '`' : value+' ');
					value=((InputBuffer2[BufferPosition+1] & 0x0f)<<2) | ((InputBuffer2[BufferPosition+2] & 0xff)>>6);
					OutputBuffer2[OutputCount++] = (byte)((value==0) ? '`' : value+' ');
					value=InputBuffer2[BufferPosition+2] & 0x3f;
					OutputBuffer2[OutputCount++] = (byte)((value==0) ? '`' : value+' ');
					BufferPosition+=3;
				}
				OutputBuffer2[OutputCount++] = 13;
				OutputBuffer2[OutputCount++] = 10;
				OutputStream.WriteRange(OutputBuffer2,0,OutputCount);
			} // while
			// The "`" line has length zero, which is what ends the loop in DecodeUuencode.
			OutputStream.Write6(ByteUtil.EncodeLatin1("`\r\nend\r\n"));
		} // EncodeUuencode()
		
		/// <summary>
		/// Decodes line by line from InputBuffer2, which ReadUuHeader left starting at the first
		/// encoded line. The first character of each line gives its byte count; each group of four
		/// characters produces three bytes, and exactly the byte count is written. Any exception in
		/// the loop becomes protocol error code 1.
		/// </summary>
		internal void DecodeUuencode() {
			int length;
			int read;
			int firstLength=32767;
			bool lastLine=false;
			int first;
			int second;
			int third;
			int fourth;
			try
			{
				// A line that starts with '`' has length 0 and ends the data.
				while(InputBuffer2[0]!=0x60) // (int)'`'
				{
					length=InputBuffer2[0]-32;
					// The first line's length is remembered; a later, shorter line is treated as
					// the last one.
					if(length<firstLength)
					{
						if(firstLength==32767)
						{
							firstLength=length;
						}
						else
						{
							lastLine=true; // a shorter line ends the data
						}
					}
					
					BufferPosition=1;
					OutputCount=0;
					while(OutputCount<length)
					{
						first=InputBuffer2[BufferPosition++]; first=(first==0x60) ? 0 : first-' ';
						second=InputBuffer2[BufferPosition++]; second=(second==0x60) ? 0 : second-' ';
						OutputBuffer2[OutputCount++]=(byte)((first << 2) + (second >> 4));
						third=InputBuffer2[BufferPosition++]; third=(third==0x60) ? 0 : third-' ';
						OutputBuffer2[OutputCount++]=(byte)((second << 4) + (third >> 2));
						fourth=InputBuffer2[BufferPosition++]; fourth=(fourth==0x60) ? 0 : fourth-' ';
						OutputBuffer2[OutputCount++]=(byte)((third << 6) + fourth);
					}
					// Only `length` bytes are written, so the bytes from the last group's padding
					// are dropped.
					OutputStream.WriteRange(OutputBuffer2,0,length);
					// Next time we'll resume from there.
					if(InputBuffer2[BufferPosition]==0x0a) BufferPosition++;
					else if(InputBuffer2[BufferPosition]==0x0d && InputBuffer2[BufferPosition+1]==0x0a) BufferPosition+=2;
					// Now move back the rest of the buffer
					if(BufferPosition<63)
					{
						// Example: a 45-byte line takes 1+60 characters plus CRLF, so
						// BufferPosition reaches 63, nothing is moved and the whole window is
						// refilled.
						ArrayUtil.CopyElements(InputBuffer2,BufferPosition,InputBuffer2,0,63-BufferPosition);
					}
					read=InputStream.ReadChunk(InputBuffer2,63-BufferPosition,BufferPosition);
					UpdateProgress();
					// One empty read is tolerated so that data still in the window gets decoded;
					// the loop stops on the second empty read, or on the first one after a shorter
					// last line.
					if(read<=0)
					{
						if(lastLine)
						{
							break;
						}
						lastLine=true;
					}
				} // while
			}
			catch(Exception)
			{
				throw new CryptoException(1,"Protocol error.");
			}
		} // DecodeUuencode()
		
		/// <summary>
		/// Bytes 32 to 126 other than '=' (61), plus tab, pass through the quoted-printable encoder
		/// unchanged.
		/// </summary>
		private static bool IsPrintable(int value) {
			return ((value>=32 && value<=60) || (value>=62 && value<=126) || value==9 /* TAB */);
		}
		
		/// <summary>
		/// Writes the current line with CRLF and switches OutputBuffer2 to the other line buffer. A
		/// line longer than 76 bytes is cut at the first '=' from index 73 up to OutputCount-3, or
		/// at 75; the rest moves to the other buffer, and a soft break '=' ends the cut line.
		/// Example: 78 bytes with '=' at 74 writes 74 bytes plus "=" and CRLF, and carries 4 bytes
		/// over with OutputCount 4.
		/// </summary>
		private void SaveLine() {
			int length=75;
			byte[] nextLine;
			byte last;
			BufferIndex2=1-BufferIndex2;
			nextLine=LineBuffers[BufferIndex2];
			// a long line is split before a pending escape sequence
			if(OutputCount>76)
			{
				for(int index=73;index<OutputCount-2;index++)
				{
					if(OutputBuffer2[index]=='=')
					{
						length=index;
						break;
					}
				}
				OutputCount-=length;
				ArrayUtil.CopyElements(OutputBuffer2,length,nextLine,0,OutputCount);
				OutputBuffer2[length++]=(byte)'='; // soft line break
			}
			else if(OutputCount>0)
			{
				length=OutputCount;
				OutputCount=0;
				last=OutputBuffer2[length-1];
				// Trailing space or tab before a hard break is escaped, so a final space becomes
				// "=20".
				if(last==' ' || last=='\t')
				{
					// trailing whitespace must be escaped
					OutputBuffer2[length-1]=(byte)'=';
					OutputBuffer2[length++]=(byte)UpperHexDigits[last>>4 & 0xf];
					OutputBuffer2[length++]=(byte)UpperHexDigits[last & 0xf];
				}
			}
			else
			{
				// An empty line still produces a CRLF.
				length=0;
			}
			OutputBuffer2[length++]=(byte)'\r';
			OutputBuffer2[length++]=(byte)'\n';
			OutputStream.WriteRange(OutputBuffer2,0,length);
			OutputBuffer2=nextLine;
		} // SaveLine()
		
		/// <summary>
		/// Encodes quoted-printable (Run calls this for encode with format 2): each CRLF pair
		/// becomes a hard break through SaveLine, printable bytes are copied, and other bytes
		/// become '=' plus two uppercase hex digits. A line longer than 76 bytes is split with a
		/// soft break. Example: '=' becomes "=3D" and a lone CR becomes "=0D".
		/// </summary>
		internal void DecodeQuotedPrintable() {
			int value=InputStream.ReadByte();
			int next=10;
			OutputCount=0;
			while(value!=-1)
			{
				// Support for lines terminated by "\r\n".
				if(value==13/*'\r'*/)
				{
					// The byte after a CR is read ahead; when it is not LF, the CR is encoded and
					// the saved byte is handled on the next pass through `next`.
					if((next=InputStream.ReadByte())==10/*'\n'*/)
					{
						UpdateProgress();
						SaveLine();
						value=InputStream.ReadByte();
						UpdateProgress();
						continue;
					}
				}
				if(IsPrintable(value))
				{
					OutputBuffer2[OutputCount++]=(byte)value;
				}
				else
				{
					OutputBuffer2[OutputCount++]=(byte)'=';
					OutputBuffer2[OutputCount++]=(byte)UpperHexDigits[value >> 4 & 0xf];
					OutputBuffer2[OutputCount++]=(byte)UpperHexDigits[value & 0xf];
				}
				// At most three bytes are added per step, so a line never grows past 79 bytes
				// before SaveLine runs, well within the 100-byte buffer.
				if(OutputCount>76) // 73 chr + "=\r\n" = 76;
				{
					SaveLine();
				}
				// a byte read after a lone '\r' is processed next
				if(next==10)
				{
					value=InputStream.ReadByte();
				}
				else
				{
					value=next;
				}
				UpdateProgress();
				next=10;
			}
			// The last line is written without a closing CRLF.
			if(OutputCount>0)
			{
				OutputStream.WriteRange(OutputBuffer2,0,OutputCount);
			}
		} // DecodeQuotedPrintable()
		
		internal void DecodeQuotedHex() {
			this.DecodeQuotedHexStream(false);
		} // DecodeQuotedHex()
		
		/// <summary>
		/// Decodes quoted-printable: "=XY" with hex digits in either case becomes one byte, "=\r\n"
		/// is dropped, and every other byte passes through. In strict mode, which DecodeQuotedHex
		/// uses, a bad escape raises code 1; lenient mode writes it unchanged. An '=' as the very
		/// last byte is dropped. Example: "=4a" gives (4&lt;&lt;4)|10 = 0x4A.
		/// </summary>
		internal void DecodeQuotedHexStream(bool lenient) {
			int value;
			byte[] pair=new byte[2];
			while((value=InputStream.ReadByte())!=-1)
			{
				UpdateProgress();
				if(value=='=')
				{
					int next=0;
					if((next=InputStream.ReadByte())==-1)
					{
						return;
					}
					UpdateProgress();
					// "==" is accepted only when followed by CRLF and one more byte; that byte
					// then starts the escape read below, so "==\r\n41" decodes to 0x41.
					if(next=='=')
					{
						int read=InputStream.Read(pair);
						UpdateProgress();
						try
						{
							if(read!=2)
							{
								throw new CryptoException(1,"Protocol error.");
							}
							if(pair[0]==13 && pair[1]==10)
							{
								if((next=InputStream.ReadByte())==-1)
								{
									throw new CryptoException(1,"Protocol error.");
								}
								UpdateProgress();
							}
							else
							{
								throw new CryptoException(1,"Protocol error.");
							}
						}
						catch(CryptoException error)
						{
							// In lenient mode the bytes read so far are written back unchanged and
							// decoding continues.
							if(lenient && error.GetErrorCode()==1)
							{
								OutputStream.Write4(value);
								OutputStream.Write4(next);
								OutputStream.WriteRange(pair,0,read);
								continue;
							}
							else
							{
								throw error;
							}
						}
					}
					pair[0]=(byte)next; // first byte.
					if((next=InputStream.ReadByte())==-1)
					{
						// we were at the end of data, so there is no escape sequence.
						if(lenient)
						{
							OutputStream.Write6(ByteUtil.EncodeUtf8("="));
							OutputStream.WriteRange(pair,0,1);
							return;
						}
						else
						{
							throw new CryptoException(1,"Protocol error.");
						}
					}
					pair[1]=(byte)next; // second
					UpdateProgress();
					// soft line break
					if(pair[0]==13 && pair[1]==10)
					{
						continue;
					}
					if(
						((pair[0]>='0' && pair[0]<='9')
						||
						(pair[0]>='A' && pair[0]<='F')
						||
						(pair[0]>='a' && pair[0]<='f'))
						&&
						((pair[1]>='0' && pair[1]<='9')
						||
						(pair[1]>='A' && pair[1]<='F')
						||
						(pair[1]>='a' && pair[1]<='f'))
						)
					{
						// translate it
						int decoded=(byte)(((pair[0]-(pair[0]>0x60 ? 87 : pair[0]>0x40 ? 55 : 48))<<4)&0xf0);
						// Subtracting 87, 55 or 48 maps 'a'-'f', 'A'-'F' and '0'-'9' to 10-15 and
						// 0-9.
						decoded|=(byte)((pair[1]-(pair[1]>0x60 ? 87 : pair[1]>0x40 ? 55 : 48))&0xf);
						OutputStream.Write4(decoded);
					}
					else if(lenient)
					{
						// keep the sequence as it is.
						OutputStream.Write6(ByteUtil.EncodeUtf8("="));
						OutputStream.Write6(pair);
					}
					else
					{
						throw new CryptoException(1,"Protocol error.");
					}
				} // if(value=='=')
				else
				{
					OutputStream.Write4(value);
				}
			} // while
		} // DecodeQuotedHexStream()
		
		/// <summary>
		/// Hashes the whole underlying stream of InputStream in a single call, so progress does not
		/// move while hashing. The digest is written as hex in the case chosen by settings.V when
		/// encodeHash is set, and as raw bytes otherwise; any failure is wrapped in
		/// CryptoException.
		/// </summary>
		internal void ComputeHash2(string algorithm) {
			try
			{
				HashAlgorithm hash=CryptoHelpers.CreateHashAlgorithm(algorithm);
				byte[] digest=hash.ComputeHash(InputStream.BaseStream);
				if(encodeHash)
				{
					OutputStream.Write6(ToHexBytes(digest,settings.V));
				}
				else
				{
					OutputStream.Write6(digest);
				}
			} catch(Exception ex)
			{
				throw new CryptoException(ex);
			}
		}
		public void SetUppercaseHex(bool value) {
			settings.V=value;
		}
		
		private void EncodeHex() {
			try
			{
				byte[] buffer=new byte[4096];
				// The hex buffer is twice the read buffer, so WriteHexChars never has to shorten a
				// chunk.
				byte[] hex=new byte[buffer.Length*2];
				int count;
				while((count=InputStream.ReadChunk(buffer,0,buffer.Length))>0)
				{
					UpdateProgress();
					count=WriteHexChars(buffer,0,hex,0,count,settings.V);
					OutputStream.WriteRange(hex,0,count);
				}
			}
			catch(Exception ex)
			{
				throw new CryptoException(ex);
			}
		} // EncodeHex()
		public static byte[] ToHexBytes(byte[] data,bool upperCase) {
			return ToHexBytesRange(data,0,data.Length,upperCase);
		} // ToHexBytes
		public static byte[] ToHexBytesRange(byte[] data,int start,int count,bool upperCase) {
			if(start+count>data.Length)
			{
				count=data.Length-start;
			}
			byte[] hex = new byte[count*2];
			WriteHexChars(data,start,hex,0,count,upperCase);
			return hex;
		}
		/// <summary>
		/// Clamps count so that neither the source range nor the target is overrun, writes two
		/// digits per byte with the high nibble first, and returns the number of characters
		/// written. Example: 0xAB becomes "ab" or "AB".
		/// </summary>
		public static int WriteHexChars(byte[] data,int start,byte[] target,int offset,int count,bool upperCase) {
			if(start+count>data.Length)
			{
				count=data.Length-start;
			}
			if(offset+count*2>target.Length)
			{
				count=(target.Length-offset)/2;
			}
			char[] codes=upperCase ? UpperHexDigits : LowerHexDigits;
			int end=start+count;
			while(start<end)
			{
				byte value=data[start];
				target[offset++]=(byte)codes[(value >> 4) & 0xf];
				target[offset++]=(byte)codes[value & 0xf];
				start++;
			}
			return count*2;
		} // WriteHexChars
		
		private void DecodeHex() {
			DecodeHexStream(InputStream,OutputStream,this);
		}
		
		/// <summary>
		/// SetHmacKey uses this; it runs DecodeHexStream over a ByteContent of the range with no
		/// owner, so no progress is reported.
		/// </summary>
		public static byte[] DecodeHexBytes(byte[] data,int start,int count) {
			StreamWrapper output=new BufferStream();
			StreamWrapper input=new ByteContent(data,start,count);
			try
			{
				DecodeHexStream(input,output,null);
				return ((BufferStream)output).ToArray();
			}
			finally
			{
				try
				{
					output.Close();
				}
				catch(IOException)
				{
				}
			}
		} // DecodeHexBytes()
		
		/// <summary>
		/// Decodes each read independently, so every read must have an even length or code 1 is
		/// raised; every failure, that one included, is wrapped in a new CryptoException.
		/// </summary>
		public static void DecodeHexStream(StreamWrapper source,StreamWrapper target,Transcoder owner) {
			int count;
			byte[] buffer=new byte[4096];
			byte[] decoded=new byte[buffer.Length/2];
			try
			{
				count=0;
				while((count=source.Read(buffer))>0)
				{
					if(count%2!=0)
					{
						throw new CryptoException(1,"Invalid HEX-encoded data.");
					}
					if(owner!=null)
					{
						owner.UpdateProgress();
					}
					int length=HexToBytes(buffer,0,decoded,0,count);
					target.WriteRange(decoded,0,length);
				} // while(count>0)
			}
			catch(Exception ex)
			{
				throw new CryptoException(ex);
			}
		} // DecodeHexStream()
		
		/// <summary>
		/// Two characters per byte, using the same 87/55/48 offsets; the characters are mapped
		/// without any range check.
		/// </summary>
		private static int HexToBytes(byte[] source,int start,byte[] target,int offset,int count) {
			int written=0;
			int value=0;
			for(int index=0;index<count;index+=2,written++)
			{
				value=source[start+index];
				target[offset+written]=(byte)((value-(value>0x60 ? 87 : value>0x40 ? 55 : 48))<<4 & 0xF0);
				value=source[start+index+1];
				target[offset+written]|=(byte)((value-(value>0x60 ? 87 : value>0x40 ? 55 : 48)) & 0x0F);
			}
			return written;
		} // HexToBytes
		
		/// <summary>
		/// Decodes exactly the two characters at `start` into one byte.
		/// </summary>
		public static byte DecodeHexByte(byte[] data,int start) {
			byte[] result=new byte[1];
			HexToBytes(data,start,result,0,2);
			return result[0];
		} // DecodeHexByte
		
		/// <summary>
		/// Reads all input as UTF-8 and replaces "&amp;...;" references: decimal "&amp;#65;" and
		/// hex "&amp;#x41;" both give 'A', and lt, gt, apos, quot and amp, in any case, give their
		/// characters. An unknown name is dropped together with its '&amp;' and ';', and text
		/// ending inside a reference is copied back with its '&amp;'.
		/// </summary>
		private void DecodeXml() {
			ByteBuffer2 collected=new ByteBuffer2();
			byte[] buffer=new byte[1000];
			int count;
			while((count=InputStream.Read(buffer))!=-1)
			{
				UpdateProgress();
				collected.Append(buffer,0,count);
			}
			string text=ByteUtil.DecodeUtf8(collected.ToArray());
			TextBuilder result=new TextBuilder();
			TextBuilder entity=new TextBuilder();
			bool inEntity=false;
			for(int index=0;index<text.Length;index++)
			{
				char character=text[index];
				if(inEntity)
				{
					if(character==';')
					{
						string name=entity.Text();
						if(name.StartsWith("#"))
						{
							int code;
							string digits=ByteUtil.SubstringFrom(name,1);
							if(digits.StartsWith("x") || digits.StartsWith("X")) code=int.Parse(digits.Substring(1),System.Globalization.NumberStyles.HexNumber);
							else code=int.Parse(digits);
							result.Add(FromCodePoint(code));
						}
						else if(ByteUtil.SameIgnoringCase(name,"lt"))
						{
							result.Add('<');
						}
						else if(ByteUtil.SameIgnoringCase(name,"gt"))
						{
							result.Add('>');
						}
						else if(ByteUtil.SameIgnoringCase(name,"apos"))
						{
							result.Add('\'');
						}
						else if(ByteUtil.SameIgnoringCase(name,"quot"))
						{
							result.Add('"');
						}
						else if(ByteUtil.SameIgnoringCase(name,"amp"))
						{
							result.Add('&');
						}
						inEntity=false;
						entity.SetLength(0);
					} // entity completed
					else
					{
						entity.Add(character);
					}
				}
				else 
				if(character=='&')
				{
					inEntity=true;
				} // entity started
				else
				{
					result.Add(character);
				}
			} // for
			if(inEntity) result.Add("&"+entity.Text());
			OutputStream.Write6(TextConverter.Encode(result.Text()));
		} // DecodeXml()
		
		/// <summary>
		/// Escapes the five XML special characters by name and every character above 127 as a
		/// decimal reference, combining surrogate pairs into one code point, so the Latin-1 output
		/// contains only ASCII. Examples: 'é' becomes "&amp;#233;", and U+1F600 given as a pair
		/// becomes "&amp;#128512;"; a surrogate without a partner is written by its own code.
		/// </summary>
		private void EncodeXml() {
			ByteBuffer2 collected=new ByteBuffer2();
			byte[] buffer=new byte[1000];
			int count;
			while((count=InputStream.Read(buffer))!=-1)
			{
				UpdateProgress();
				collected.Append(buffer,0,count);
			}
			string text=TextConverter.Decode(collected.ToArray());
			// Nothing is written when TextConverter.Decode returns null.
			if(text==null) return;
			TextBuilder result=new TextBuilder(text.Length);
			for(int index=0;index<text.Length;index++)
			{
				char character=text[index];
				if(character>127)
				{
					if(character<256 || index>=text.Length-1)
					{
						result.Add("&#" + (int) character + ";");
						continue;
					}
					char low=text[index+1];
					if(char.IsSurrogatePair(character, low)) 
					{
						result.Add("&#" + ToCodePoint(character,low) + ";");
						index++;
						continue;
					}
					result.Add("&#" + (int)character + ";");
					continue;
				}
				switch(character)
				{
					// minimum escape
					case '<':
						result.Add("&lt;");
						continue;
					case '>':
						result.Add("&gt;");
						continue;
					case '\'':
						result.Add("&apos;");
						continue;
					case '\"':
						result.Add("&quot;");
						continue;
					case '&':
						result.Add("&amp;");
						continue;
				}
				result.Add(character);
			}
			OutputStream.Write6(ByteUtil.EncodeLatin1(result.Text()));
		} // EncodeXml()
		
		private static int ToCodePoint(char high,char low) {
			return char.ConvertToUtf32(high,low);
		}
		
		private static string FromCodePoint(int codePoint) {
			return char.ConvertFromUtf32(codePoint);
		}
		
		/// <summary>
		/// Reads all input and converts it from UTF-8 to the system default encoding; Run calls
		/// this for decode with format 11.
		/// </summary>
		private void EncodeUtf8() {
			ByteBuffer2 collected=new ByteBuffer2();
			byte[] buffer=new byte[2048];
			int count;
			while((count=InputStream.ReadChunk(buffer,0,buffer.Length))>0)
			{
				UpdateProgress();
				collected.Append(buffer,0,count);
			}
			byte[] converted = Encoding.Convert(Encoding.UTF8, ByteUtil.SystemDefaultEncoding(),collected.ToArray());
			OutputStream.WriteRange(converted,0,converted.Length);
		} // EncodeUtf8()
		
		/// <summary>
		/// Converts from the system default encoding to UTF-8; Run calls this for encode with
		/// format 11.
		/// </summary>
		private void DecodeUtf8() {
			ByteBuffer2 collected=new ByteBuffer2();
			byte[] buffer=new byte[2048];
			int count;
			while((count=InputStream.ReadChunk(buffer,0,buffer.Length))>0)
			{
				UpdateProgress();
				collected.Append(buffer,0,count);
			}
			byte[] converted = Encoding.Convert(ByteUtil.SystemDefaultEncoding(), Encoding.UTF8, collected.ToArray());
			OutputStream.WriteRange(converted,0,converted.Length);
		} // DecodeUtf8()
		
		/// <summary>
		/// Punycode-encodes the whole decoded text as one string; no "xn--" prefix is added and
		/// labels are not split on dots.
		/// </summary>
		private void EncodeIdn() {
			ByteBuffer2 collected=new ByteBuffer2();
			byte[] buffer=new byte[1000];
			int count;
			while((count=InputStream.Read(buffer))!=-1)
			{
				UpdateProgress();
				collected.Append(buffer,0,count);
			}
			string text=TextConverter.Decode(collected.ToArray());
			if(text==null) return;
			string encoded=PunycodeEncode(text);
			OutputStream.Write6(TextConverter.Encode(encoded));
		} // EncodeIdn()
		
		/// <summary>
		/// Punycode-decodes the whole decoded text as one string and writes the result through
		/// TextConverter.
		/// </summary>
		private void DecodeIdn() {
			ByteBuffer2 collected=new ByteBuffer2();
			byte[] buffer=new byte[1000];
			int count;
			while((count=InputStream.Read(buffer))!=-1)
			{
				UpdateProgress();
				collected.Append(buffer,0,count);
			}
			string text=TextConverter.Decode(collected.ToArray());
			if(text==null) return;
			string decoded=PunycodeDecode(text);
			OutputStream.Write6(TextConverter.Encode(decoded));
		} // DecodeIdn()
		
		/// <summary>
		/// Uses the Punycode parameters base 36, tmin 1, tmax 26, skew 38, damp 700, initial bias
		/// 72 and initial n 128, over UTF-16 units. Basic characters are copied first, followed by
		/// '-' if there are any; then each remaining code value, smallest first, is written as a
		/// variable-length base-36 delta. Example: "ü" (252) gives delta 124, written as the digits
		/// 19, 3 and 0, that is "tda".
		/// </summary>
		public static string PunycodeEncode(string input) {
			StringBuilder output;
			if(ByteUtil.IsEmptyText(input)) return "";
			output=new StringBuilder(input.Length*4+10);
			int n=128;
			int bias=72;
			for(int index=0;index<input.Length;index++)
			{
				if(input[index]<n)
				{
					output.Append(input[index]);
				}
			}
			int basicCount=output.Length;
			int handled=basicCount;
			if(basicCount>0) output.Append('-');
			int delta=0;
			while(handled<input.Length)
			{
				int next=int.MaxValue;
				// get next unprocessed char in input...
				for(int index=0;index<input.Length;index++)
				{
					if(input[index]>=n && input[index]<next)
					{
						next=input[index];
					}
				}
				// Checks for overflow before delta grows by (next-n)*(handled+1).
				if(next-n>(int.MaxValue-delta)/(handled+1))
					throw new CryptoException(202,"Punycode overflow");
				delta+=(next-n)*(handled+1);
				n=next;
				for(int index=0;index<input.Length;index++)
				{
					// Each smaller character passed moves the insertion counter on; a delta that
					// wraps to 0 has overflowed.
					if(input[index]<n)
					{
						delta++;
						if(delta==0)
							throw new CryptoException(202,"Punycode overflow");
					}
					if(input[index]==n)
					{
						int q=delta;
						for(int k=36;;k+=36)
						{
							// The threshold is k-bias clamped to 1..26; a digit below it ends the
							// number.
							int threshold = k <= bias ? 1 : k >= bias+26 ? 26 : k-bias;
							if(q < threshold) break;
							output.Append(PunycodeDigit(threshold + (q - threshold) % (36 - threshold)));
							q = (q - threshold) / (36 - threshold);
						}
						output.Append(PunycodeDigit(q));
						// The bias adapts after every inserted character; the first adaptation
						// uses the damp factor.
						bias=AdaptBias(delta,handled+1,handled==basicCount);
						delta=0;
						handled++;
					}
				}
				delta++;
				n++;
			}
			return output.ToString();
		} // PunycodeEncode(string input)
		/// <summary>
		/// Copies everything before the last '-' as basic text, rejecting non-ASCII there, then
		/// reads variable-length numbers that each give the next code value and its insertion
		/// position. Example: "tda" reads t=19, then d=3 with weight 35, then a=0 to end, so i=124,
		/// n=128+124=252, and 'ü' is inserted at 0.
		/// </summary>
		public static string PunycodeDecode(string input) {
			StringBuilder output;
			if(ByteUtil.IsEmptyText(input)) return "";
			output=new StringBuilder();
			int n=128;
			int bias=72;
			int i=0;
			int basicCount=0;
			for(int index=0;index<input.Length;index++)
			{
				if(input[index]=='-')
				{
					basicCount=index;
				}
			}
			for(int index=0;index<basicCount;index++)
			{
				if(input[index]>=128)
					throw new CryptoException(202,"Invalid input.");
				output.Append(input[index]); // straight
			}
			// Without a '-', decoding starts at index 0; a single '-' at index 0 is then read as a
			// digit and rejected as invalid.
			int position=basicCount>0 ? basicCount+1 : 0;
			while(position<input.Length)
			{
				int oldI=i;
				int weight=1;
				for(int k=36;;k+=36)
				{
					if(position>=input.Length)
						throw new CryptoException(202,"Invalid input.");
					int digit=PunycodeDigitValue(input[position++]);
					if(digit>=36)
						throw new CryptoException(202,"Invalid input.");
					if(digit>(int.MaxValue-i)/weight)
						throw new CryptoException(202,"Punycode overflow");
					i+=digit*weight;
					int threshold = k <= bias ? 1 : k >= bias+26 ? 26 : k-bias;
					if(digit < threshold) break;
					if(weight > int.MaxValue/(36-threshold))
						throw new CryptoException(202,"Punycode overflow");
					weight *= (36-threshold);
				}
				bias=AdaptBias(i-oldI,output.Length+1,oldI==0);
				// With L characters already decoded there are L+1 insertion points, so n advances
				// by i/(L+1) and the position is i%(L+1).
				if(i/(output.Length+1) > int.MaxValue-n)
					throw new CryptoException(202,"Punycode overflow");
				n+=i/(output.Length+1);
				i%=output.Length+1;
				output.Insert(i, (char)n);
				i++;
			} // while
			return output.ToString();
		} // PunycodeDecode(string input)
		
		/// <summary>
		/// Letters in either case map to 0-25 and digits to 26-35; 36 signals an invalid character.
		/// </summary>
		private static int PunycodeDigitValue(int character) {
			if(character >= 48 && character <= 57) return character - 48 + 26;
			if(character >= 97 && character <= 122) return character - 97;
			if(character >= 65 && character <= 90) return character - 65;
			return 36;
		}
		
		/// <summary>
		/// Inverse of PunycodeDigitValue, producing lowercase letters.
		/// </summary>
		private static char PunycodeDigit(int digit) {
			if (digit > 25) return (char)(digit - 26 + 48);
			return (char)(digit + 97);
		}
		
		/// <summary>
		/// Scales delta down (divided by 700 the first time, halved otherwise), adds delta/count,
		/// then divides by 35 until it is at most 455, raising k by 36 each time. Example: delta
		/// 124, count 1, first gives 0, so the new bias is 0.
		/// </summary>
		private static int AdaptBias(int delta,int count,bool first) {
			delta = first ? delta/700 : delta >> 1;
			delta += delta / count;
			int k = 0;
			for(k = 0; delta > 455; k += 36) 
			{
				delta /= 35;
			} // for
			return k + 36 * delta / (delta + 38);
		}
		
		/// <summary>
		/// Decodes UTF-7: bytes outside a shift are copied as their low 7 bits; a marker opens a
		/// Base64 run that ends at '-', and the run decodes to big-endian UTF-16 units. With input
		/// null it reads InputStream, writes OutputStream and returns empty text; otherwise it
		/// decodes the given string and returns the result. Example: "+AGk-" pads to "AGk=", giving
		/// the bytes 0x00 0x69, that is "i".
		/// </summary>
		internal string EncodeModifiedUtf7(string input) {
			byte[] markers={43,45};
			// Modified UTF-7 uses '&' (38) instead of '+' (43) as the shift marker.
			if(useModifiedUtf7) markers[0]=38;
			StringBuilder result=new StringBuilder();
			ByteBuffer2 pending=new ByteBuffer2();
			bool inShift=false;
			StreamWrapper decoded=new BufferStream();
			StreamWrapper source=InputStream;
			bool toStream=true;
			if(input!=null)
			{
				toStream=false;
				source=new ByteContent(ByteUtil.EncodeLatin1(input));
			}
			while(true)
			{
				if(toStream) UpdateProgress();
				int value=source.ReadByte();
				// input that ends inside a run closes it as '-' would, so the run is still decoded
				if(value<0 && inShift && pending.GetLength()!=0) value=markers[1];
				if(value<0)
				{
					return result.ToString();
				}
				byte character=(byte)(value & sbyte.MaxValue);
				if(!inShift && character==markers[0])
				{
					inShift=true;
					pending.Reset();
					continue;
				}
				else if(inShift && character==markers[1])
				{
					inShift=false;
					if(pending.GetLength()==0)
					{
						// an empty shift sequence stands for the marker itself
						if(toStream) OutputStream.Write4(markers[0]); else
							result.Append((char)(markers[0] & 0xFF));
						continue;
					}
					while((pending.GetLength()%4)!=0)
					{
						// Padding to a multiple of four lets Base64DecodeStream emit the final
						// bytes of the run.
						pending.AppendInt('=');
					}
					StreamWrapper encoded=new ByteContent(pending.ToArray());
					((BufferStream)decoded).Clear();
					// With settings.N on, a run character outside the Base64 alphabet raises code
					// 26 here.
					Base64DecodeStream(encoded,decoded,false);
					byte[] bytes=((BufferStream)decoded).ToArray();
					StringBuilder chars=new StringBuilder();
					// A trailing odd byte is ignored.
					for(int index=0;index+1<bytes.Length;)
					{
						chars.Append((char)((bytes[index]&0xFF)<<8 & 0xFF00 | bytes[index+1]&0xFF));
						index+=2;
					}
					if(toStream) OutputStream.Write6(ByteUtil.EncodeLatin1(chars.ToString())); else result.Append(chars.ToString());
					continue;
				}
				else if(!inShift)
				{
					if(toStream) 
					{
						OutputStream.Write4(character);
					}
					else
					{
						result.Append((char)(character & 0xFF));
					}
					continue;
				}
				else if((useModifiedUtf7 && character==44)) // ',' stands for '/'
				{
					character=47;
				}
				pending.AppendInt(character);
			}
		}
		
		/// <summary>
		/// Encodes text as UTF-7: characters allowed directly are written as they are, and the
		/// others collect in pending as big-endian UTF-16 bytes, flushed as one Base64 run when a
		/// direct character arrives or at the end. Example in standard mode: "é" (0x00E9) becomes
		/// "+AOk-".
		/// </summary>
		internal string DecodeModifiedUtf7(string input) {
			ByteBuffer2 collected=new ByteBuffer2();
			ByteBuffer2 result=new ByteBuffer2();
			string text;
			bool toStream;
			if(input!=null)
			{
				text=input;
				toStream=false;
			}
			else
			{
				byte[] buffer=new byte[1000];
				int count;
				while((count=InputStream.Read(buffer))!=-1)
				{
					UpdateProgress();
					collected.Append(buffer,0,count);
				}
				text=TextConverter.Decode(collected.ToArray());
				toStream=true;
			}
			if(text==null)
			{
				return result.GetString();
			}
			byte[] markers={43,45};
			if(useModifiedUtf7) markers[0]=38;
			byte[] pair=new byte[2];
			ByteBuffer2 pending=new ByteBuffer2();
			for(int index=0;index<text.Length;index++)
			{
				pair[0]=(byte)(text[index]>>8);
				pair[1]=(byte)text[index];
				// A character above 0xFF always goes into the pending run.
				if(pair[0]!=0)
				{
					pending.Append(pair);
					continue;
				}
				// The marker itself is written as marker plus '-', so '+' becomes "+-" ('&'
				// becomes "&-" in modified mode), after any pending run is flushed.
				if(pair[1]==markers[0])
				{
					if(toStream)
					{
						OutputStream.Write6(FlushUtf7Buffer(pending,markers));
						OutputStream.Write6(markers);
					}
					else
					{
						result.Append(FlushUtf7Buffer(pending,markers));
						result.Append(markers);
					}
					continue;
				} // if matches the marker char...
				else if(useModifiedUtf7)
				{
					if(pair[1]>=32 && pair[1]<=126)
					{
						if(toStream)
						{
							OutputStream.Write6(FlushUtf7Buffer(pending,markers));
							OutputStream.Write4(pair[1]);
						}
						else
						{
							result.Append(FlushUtf7Buffer(pending,markers));
							result.AppendInt(pair[1] & 0xFF);
						}
						continue;
					}
				}
				else
				{
					// In standard mode these characters are written directly: ' ( ) , - . / digits
					// : ? and letters, plus the whitespace below; everything else goes into a
					// Base64 run.
					if((pair[1]>='\'' && pair[1]<=')') || (pair[1]>=',' && pair[1]<=':') || pair[1]=='?' ||
						(pair[1]>='A' && pair[1]<='Z') || (pair[1]>='a' && pair[1]<='z'))
					{
						if(toStream)
						{
							OutputStream.Write6(FlushUtf7Buffer(pending,markers));
							OutputStream.Write4(pair[1]);
						}
						else
						{
							result.Append(FlushUtf7Buffer(pending,markers));
							result.AppendInt(pair[1] & 0xFF);
						}
						continue;
					}
					if(pair[1]==' ' || pair[1]=='\t' || pair[1]=='\r' || pair[1]=='\n')
					{
						if(toStream)
						{
							OutputStream.Write6(FlushUtf7Buffer(pending,markers));
							OutputStream.Write4(pair[1]);
						}
						else
						{
							result.Append(FlushUtf7Buffer(pending,markers));
							result.AppendInt(pair[1] & 0xFF);
						}
						continue;
					}
				}
				pending.Append(pair);
			}
			// append content...
			if(!toStream)
			{
				result.Append(FlushUtf7Buffer(pending,markers));
			}
			else
			{
				OutputStream.Write6(FlushUtf7Buffer(pending,markers));
			}
			// In stream mode nothing was added to result, so the returned text is empty.
			return result.GetString();
		} // DecodeModifiedUtf7(string input)
		
		/// <summary>
		/// Wraps the pending bytes between the two markers as unpadded Base64 without line breaks
		/// and clears pending; an empty pending buffer returns SecurityProvider.EmptyBytes. In
		/// modified mode '/' is replaced by ','.
		/// </summary>
		private byte[] FlushUtf7Buffer(ByteBuffer2 pending,byte[] markers) {
			if(pending==null || pending.GetLength()<=0) return SecurityProvider.EmptyBytes;
			StreamWrapper source=new ByteContent(pending.ToArray());
			StreamWrapper target=new BufferStream();
			target.Write4(markers[0]);
			Base64EncodeStream(source,target,false,false,false);
			target.Write4(markers[1]);
			byte[] encoded=((BufferStream)target).ToArray();
			if(useModifiedUtf7)
			{
				for(int index=0;index<encoded.Length;index++)
				{
					if(encoded[index]=='/') encoded[index]=(byte)','; // modified UTF-7 uses ',' instead of '/'
				} // for
			}
			pending.Reset();
			return encoded;
		} // FlushUtf7Buffer()
		
		/// <summary>
		/// Splits settings.s on '-': SHA1, MD5 and RIPEMD160 map directly, while SHA-224, SHA-256,
		/// SHA-384 and SHA-512 are accepted only as exactly two parts, leaving no room for a
		/// suffix. For the first three, a number after the name truncates the MAC to that many
		/// bits: "SHA1-96" gives min(20, 96/8) = 12 bytes. The MAC is written raw, and every
		/// failure becomes code 19.
		/// </summary>
		private void ComputeHmac() {
			string[] parts;
			int lengthIndex;
			string algorithm=null;
			try
			{
				parts=ByteUtil.SplitText(settings.s,"-",true);
				lengthIndex=1;
				if(ByteUtil.SameIgnoringCase("SHA1",parts[0]))
				{
					algorithm="HMACSHA1";
				}
				else if(ByteUtil.SameIgnoringCase("MD5",parts[0]))
				{
					algorithm="HMACMD5";
				}
				else if(ByteUtil.SameIgnoringCase("RIPEMD160",parts[0]))
				{
					algorithm="HMACRIPEMD160";
				}
				else if(ByteUtil.SameIgnoringCase("SHA",parts[0]) && parts.Length==2) // support for SHA2+
				{
					lengthIndex=2;
					if(ByteUtil.SameIgnoringCase("224",parts[1]))
					{
						algorithm="HMACSHA224";
					}
					else if(ByteUtil.SameIgnoringCase("256",parts[1]))
					{
						algorithm="HMACSHA256";
					}
					else if(ByteUtil.SameIgnoringCase("384",parts[1]))
					{
						algorithm="HMACSHA384";
					}
					else if(ByteUtil.SameIgnoringCase("512",parts[1]))
					{
						algorithm="HMACSHA512";
					}
				}
				if(algorithm==null)
				{
					throw new CryptoException(19,"HMAC algorithm \""+parts[0]+"\" is not supported.");
				}
				KeyedHashAlgorithm hmac=CryptoHelpers.CreateKeyedHashAlgorithm(algorithm) ;
				CryptoHelpers.SetHmacKey(hmac,hmacKey);
				byte[] digest=hmac.ComputeHash((Stream)InputStream);
				int length=digest.Length;
				if(parts.Length>lengthIndex)
				{
					length=Math.Min(length,int.Parse(parts[lengthIndex])/8);
				}
				OutputStream.WriteRange(digest,0,length);
			}
			catch(Exception ex)
			{
				throw new CryptoException(19,CryptoException.DescribeException(ex));
			}
		} // ComputeHmac()
		
		/// <summary>
		/// Builds "=ybegin" with part= only for multipart output, then the line length and total
		/// size, and name= last, so DecodeYenc can take the rest of the line as the name.
		/// </summary>
		private string YencHeader(int part,int lineLength,long size,string name) {
			TextBuilder header=new TextBuilder("=ybegin");
			if(part>0)
			{
				header.Add(" part="+part);
			}
			header.Add(" line="+lineLength);
			header.Add(" size="+size);
			if(name.Length>0)
			{
				header.Add(" name="+name);
			}
			return header.Text();
		} // YencHeader(int part,int lineLength,long size,string name)
		
		/// <summary>
		/// The crc32 field is added only when a total CRC was computed.
		/// </summary>
		private string YencFooter(long size,Crc32Hash crc) {
			string footer="=yend size="+size;
			if(crc!=null)
			{
				footer+=" crc32="+ByteUtil.FormatHex(crc.GetChecksum(),4,settings.V);
			}
			return footer;
		} // YencFooter(long size,Crc32Hash crc)
		
		/// <summary>
		/// Converts the 0-based offset to a 1-based inclusive range: offset 100 and length 100 give
		/// "begin=101 end=200".
		/// </summary>
		private string YencPart(long begin,long length) {
			return "=ypart begin="+(begin+1)+" end="+(begin+length);
		} // YencPart(long begin,long length)
		
		/// <summary>
		/// The part CRC is always written; the total CRC only when one is passed in, which
		/// EncodeYenc does for the last part.
		/// </summary>
		private string YencPartFooter(long part,long size,Crc32Hash partCrc,Crc32Hash totalCrc) {
			string footer="=yend size="+size+" part="+part+" pcrc32="+ByteUtil.FormatHex(partCrc.GetChecksum(),4,settings.V);
			if(totalCrc!=null)
			{
				footer+=" crc32="+ByteUtil.FormatHex(totalCrc.GetChecksum(),4,settings.V);
			}
			return footer;
		} // YencPartFooter(long part,long size,Crc32Hash partCrc,Crc32Hash totalCrc)
		
		/// <summary>
		/// Reads exactly count bytes, feeds both CRCs, adds 42 modulo 256 and escapes NUL, LF, CR
		/// and '=' as '=' followed by the value plus 64. Example: 0xD6 plus 42 wraps to 0x00 and is
		/// written as "=@". A line ends once it reaches settings.d; the buffer has one spare byte
		/// for an escape that crosses the limit. Running out of input throws, and EncodeYenc wraps
		/// that.
		/// </summary>
		private void WriteYencData(long count,Crc32Hash partCrc,Crc32Hash totalCrc) {
			byte[] line=new byte[settings.d+1];
			int length=0;
			while(count>0)
			{
				int value=InputStream.ReadByte();
				UpdateProgress();
				if(value==-1)
				{
					throw new Exception();
				}
				if(partCrc!=null)
				{
					partCrc.UpdateByte(value);
				}
				if(totalCrc!=null)
				{
					totalCrc.UpdateByte(value);
				}
				byte encoded=(byte)(value+42);
				if(encoded==0x00 || encoded==0x0a || encoded==0x0d || encoded=='=')
				{
					line[length++]=(byte)'=';
					line[length++]=(byte)(encoded+64);
				}
				else
				{
					line[length++]=encoded;
				}
				if(length>=settings.d)
				{
					OutputStream.WriteRange(line,0,length);
					OutputStream.Write6(SecurityProvider.CrLfBytes);
					length=0;
				}
				count--;
			} // while(count>0)
			if(length>0)
			{
				OutputStream.WriteRange(line,0,length);
				OutputStream.Write6(SecurityProvider.CrLfBytes);
			}
		} // WriteYencData(long count,Crc32Hash partCrc,Crc32Hash totalCrc)
		
		/// <summary>
		/// The size from GetRemaining fixes every byte count in the headers. Multipart example:
		/// size 250 with partSize 100 gives three parts, 1-100, 101-200 and 201-250, with the total
		/// crc32 only in the last part's footer. A single part is written as header, data and
		/// footer, and that footer has no CRLF after it.
		/// </summary>
		internal void EncodeYenc() {
			try
			{
				long size=InputStream.GetRemaining();
				Crc32Hash totalCrc=settings.i==0 ? null : new Crc32Hash();
				if(size>partSize && partSize>0)
				{
					long offset=0;
					int part=1;
					while (offset<size)
					{
						Crc32Hash partCrc=new Crc32Hash();
						OutputStream.Write6(TextConverter.Encode(YencHeader(part,settings.d,size,settings.R)+"\r\n"));
						long length=offset+partSize>size ? size-offset : partSize;
						OutputStream.Write6(TextConverter.Encode(YencPart(offset,length)+"\r\n"));
						WriteYencData(length,partCrc,totalCrc);
						OutputStream.Write6(TextConverter.Encode(YencPartFooter(part,length,partCrc,offset+length==size ? totalCrc : null)+"\r\n"));
						offset+=length;
						part++;
					}
				}
				else
				{
					OutputStream.Write6(TextConverter.Encode(YencHeader(0,settings.d,size,settings.R)+"\r\n"));
					WriteYencData(size,null,totalCrc);
					OutputStream.Write6(TextConverter.Encode(YencFooter(size,totalCrc)));
				}
			}
			catch(Exception ex)
			{
				throw new CryptoException(ex);
			}
		}
		
		/// <summary>
		/// A missing prefix is a protocol error with code 1.
		/// </summary>
		private void ExpectPrefix(string line,string prefix) {
			if(!line.StartsWith(prefix))
			{
				throw new CryptoException(1,"Protocol error. "+prefix+" not found.");
			}
		}
		
		/// <summary>
		/// The value runs from just after the key to the next space, else the next tab, else the
		/// end of the line, and is parsed as a long and cast to int; a missing key or unparsable
		/// value raises code 1.
		/// </summary>
		private int ReadTrailerValue(string line,string key) {
			int index=line.IndexOf(key);
			if(index!=-1)
			{
				try
				{
					int end=line.IndexOf(" ",index+key.Length);
					if(end==-1)
					{
						end=line.IndexOf("\t",index+key.Length);
					}
					if(end==-1)
					{
						end=line.Length;
					}
					return (int) ByteUtil.ParseTrimmedLong(ByteUtil.Slice(line,index+key.Length,end));
				}
				catch(Exception)
				{
					throw new CryptoException(1,"Protocol error. Trailer line contains an invalid "+key+" value.");
				}
			} // if(index!=-1)
			else
			{
				throw new CryptoException(1,"Protocol error. Trailer line does not contain a "+key+" value.");
			}
		} // ReadTrailerValue(string line,string key)
		
		/// <summary>
		/// Compares the trailer value with the running checksum cast to int.
		/// </summary>
		private void VerifyCrc(string line,string key,Crc32Hash crc) {
			if(ReadTrailerValue(line,key) != (int)crc.GetChecksum())
			{
				throw new CryptoException(1,"Protocol error. Failed CRC32 verification.");
			}
		} // VerifyCrc(string line,string key,Crc32Hash crc)
		
		/// <summary>
		/// An '=' escape takes the next byte minus 64; every value then has 42 subtracted and is
		/// written and fed to the CRCs. Example: 'k' (107) becomes 65, that is 'A'.
		/// </summary>
		private void DecodeYencLine(byte[] line,int length,Crc32Hash partCrc,Crc32Hash totalCrc) {
			int index=0;
			while(index<length)
			{
				int value=(int)(line[index]=='=' ? line[++index]-64u : line[index]);
				try
				{
					value-=42;
					OutputStream.Write4(value);
					partCrc.UpdateByte(value);
					if(totalCrc!=null)
					{
						totalCrc.UpdateByte(value);
					}
				}
				catch(Exception ex)
				{
					throw new CryptoException(ex);
				}
				index++;
			} // while(index<length)
		} // DecodeYencLine(byte[] line,int length,Crc32Hash partCrc,Crc32Hash totalCrc)
		
		/// <summary>
		/// Splits the input on CR and LF, skipping empty lines, and runs a state machine: state 1
		/// expects "=ybegin " and stores the name= text in settings.R, state 2 expects "=ypart "
		/// when the header had part=, and state 3 decodes data lines until "=yend ". That trailer
		/// checks pcrc32 for parts and returns to state 1, so several parts can follow each other.
		/// The last trailer, or an unterminated final line, is kept for the total CRC check.
		/// </summary>
		internal void DecodeYenc() {
			int value;
			int state=1;
			byte[] line=new byte[4096];
			int length=0;
			string trailer="";
			ChecksumBase partCrc=new Crc32Hash();
			Crc32Hash totalCrc=(settings.i==0) ? null : new Crc32Hash();
			while(true)
			{
				try
				{
					value=InputStream.ReadByte();
					UpdateProgress();
				}
				catch (IOException ex)
				{
					throw new CryptoException(ex);
				}
				if(value==-1)
				{
					if(length>0) trailer=ByteUtil.DecodeLatin1Range(line,0,length);
					break;
				} // if(value==-1)
				if(value!=13 && value!=10)
				{
					line[length++]=(byte)value;
					continue;
				} // if(value!=13 && value!=10)
				if(length==0)
				{
					continue;
				}
				string text=ByteUtil.DecodeLatin1Range(line,0,length);
				switch(state)
				{
					case 1:
					ExpectPrefix(text,"=ybegin ");
					int nameIndex=text.IndexOf(" name=");
					settings.R=(nameIndex==-1) ? "" : ByteUtil.SubstringFrom(text,nameIndex+6);
					state=(text.IndexOf(" part=")!=-1) ? 2 : 3;
					break;
					case 2:
					ExpectPrefix(text,"=ypart ");
					state=3;
					break;
					case 3:
					if(text.StartsWith("=yend "))
					{
						if(text.IndexOf(" part=")!=-1)
						{
							VerifyCrc(text," pcrc32=",partCrc as Crc32Hash);
						}
						partCrc=new Crc32Hash();
						trailer=text;
						state=1;
					} // text.StartsWith("=yend ")
					else
					{
						DecodeYencLine(line,length,(Crc32Hash)partCrc,totalCrc);
					}
					break;
				} // switch(state)
				length=0;
			} // while(true)
			// With settings.i at 0 there is no total check, at 1 it is checked only when crc32= is
			// present, and any other value requires crc32= and a matching checksum.
			switch(settings.i)
			{
				case 0:
				return;
				case 1:
				// the total CRC is only checked when present
				try
				{
					ReadTrailerValue(trailer," crc32=");
				}
				catch(Exception)
				{
					return;
				}
				break;
			} // switch(settings.i)
			VerifyCrc(trailer," crc32=",totalCrc);
		} // DecodeYenc()
		/// <summary>
		/// Reports progress to the listener.
		/// </summary>
		public void NotifyProgress(int percent) {
			// Without a listener, progress is not reported anywhere.
			if(progressListener!=null)
			{
				progressListener.Y(percent);
			}
		}
		// private data
		private static char[] Base64Chars=new char[64];
		/// <summary>
		/// 64 slots: the standard Base32 alphabet first, then the extended hex alphabet.
		/// </summary>
		private static char[] Base32Chars=new char[64];
		/// <summary>
		/// Indexed by character code below 128 and filled by InitTables; -1 marks a non-symbol and
		/// 99 marks padding.
		/// </summary>
		private static sbyte[] Base64Values=new sbyte[128];
		/// <summary>
		/// Two 128-entry halves, standard lookup first and extended hex lookup second, with the
		/// same -1 and 99 markers.
		/// </summary>
		private static sbyte[] Base32Values=new sbyte[256];
		/// <summary>
		/// Set during type initialisation from the table sizes, 128 and 256, and used as bounds
		/// checks by the decoders.
		/// </summary>
		private static int Base64ValuesLength=Base64Values.Length;
		private static int Base32ValuesLength=Base32Values.Length;
		private static char[] LowerHexDigits=new char[] {'0','1','2','3','4','5','6','7','8','9','a','b','c','d','e','f'};
		private static char[] UpperHexDigits=new char[]{'0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'};
	}
}
