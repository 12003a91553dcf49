/*
 * Base class that holds a lock object, a data buffer carrying one int and one string value, and
 * pending errors. It also reads and writes named settings through a MessageFormatter and compares
 * strings. The constructor requires a non-null source, which CaptureException and RethrowPending
 * later lock on, and it stores GetEncodingFlag's result in the buffer. CaptureException keeps only
 * the first error until RethrowPending throws and clears it. Static fields hold CR/LF byte arrays
 * and two switches that every instance shares.
 */
using Ciphers;
using System;
using System.ComponentModel;
using System.Text;
using System.Threading;

namespace Ciphers
{	internal class ProtocolBase : IDisposable
	{
		public void Dispose()
		{
			try
			{
				// The first call passes true; once isClosing is set, any later call passes false.
				// The finally block sets isClosing and suppresses finalization even if
				// ReleaseResources throws.
				this.ReleaseResources(!isClosing);
			}
			finally
			{
				isClosing = true;
				GC.SuppressFinalize((object)this);
			}
		}

		public virtual void ReleaseResources(bool disposing)
		{
		}

		public void AssignSource(object en)
		{
			// A null source is rejected with code 202, because the Monitor.Enter calls that lock
			// on source could not use it.
			if (en == null)
				throw new CacheException(202, ControlHelper.Ⴐ(13, 2, (string)null, 1474339807));
			source = en;
		}

		protected internal virtual int GetEncodingFlag()
		{
			int num;
			// Gives 1 only when the computed seed equals 932 and 0 for any other value; the
			// constructor stores this through SetIntValue.
			if (BlockCipher.ComputeCodePageSeed<Encoding>(ControlNames.ႣႤ(), 'ļ', 314) != 932)
				num = 0;
			else
				num = 1;
			return num;
		}

		public virtual void SetEnabled(bool block)
		{
		}

		public virtual bool ReadFlag()
		{
			bool flag = false;
			return flag;
		}

		public virtual void SetIntValue(int val)
		{
			// The int and string accessors both go through data, so a subclass that overrides one
			// side of a pair should override the other too.
			data.ႰႳ(val);
		}

		public virtual int GetIntValue()
		{
			int num = data.ႣႥ();
			return num;
		}

		public virtual void SetStringValue(string val)
		{
			data.ႰႰ((object)val);
		}

		public virtual string GetStringValue()
		{
			return data.ႣႣ() as string;
		}

		public virtual void CaptureException(Exception val)
		{
			bool flag = false;
			try
			{
				Monitor.Enter(source, ref flag);
				// A null argument clears the pending error. A non-null one is stored only when
				// nothing is pending, so the first error wins, and any other exception type is
				// wrapped in a CacheException.
				if (val == null)
					pendingException = null;
				else if (pendingException == null)
					pendingException = val is CacheException ? (CacheException)val : new CacheException(val);
			}
			finally
			{
				if (flag)
					Monitor.Exit(source);
			}
		}

		protected internal void RethrowPending()
		{
			bool flag = false;
			try
			{
				Monitor.Enter(source, ref flag);
				// Each field is cleared before its throw so the same error is not raised twice. At
				// most one exception is thrown per call, and pendingException is thrown before
				// secondaryException.
				if (pendingException != null)
				{
					CacheException ex = pendingException;
					pendingException = (CacheException)null;
					throw ex;
				}
				if (secondaryException != null)
				{
					CacheException ex = secondaryException;
					secondaryException = (CacheException)null;
					throw ex;
				}
			}
			finally
			{
				if (flag)
					Monitor.Exit(source);
			}
		}

		protected internal virtual string ReadSettings(MessageFormatter arg)
		{
			object num = null;
			// Every branch matches one setting name. When ႨႷ is true the branch returns the
			// current value as text; otherwise it stores the new value and returns the same fixed
			// reply.
			if (arg.ႳႠ(BufferReader.DecodeTableString(1935162383, 1, (string)null)))
			{
				if (arg.ႨႷ())
				{
					num = isOpen.ToString();
				}
				else
				{
					isOpen = arg.ႨႰ();
					num = MessageFormatter.Ⴓ(9, '¡', 400652096, 4);
				}
			}
			else if (arg.ႳႠ(EnvironmentText.ႰႣ(1064110573, 6, (string)null)))
			{
				if (arg.ႨႷ())
				{
					// This name is the inverse of isOpen: reading it gives !isOpen, and writing
					// true sets isOpen to false. isOpen is static, so the change affects all
					// instances.
					num = (!isOpen).ToString();
				}
				else
				{
					isOpen = !arg.ႨႰ();
					num = MessageFormatter.Ⴓ(9, '¡', 400652096, 4);
				}
			}
			else if (arg.ႳႠ(MessageFormatter.Ⴓ(6, '\u0005', 400650956, 4)))
			{
				if (arg.ႨႷ())
				{
					num = shouldFlush.ToString();
				}
				else
				{
					shouldFlush = arg.ႨႰ();
					// The new flag is also passed on to ErrorLog.
					ErrorLog.Ⴈ(shouldFlush);
					num = MessageFormatter.Ⴓ(9, '¡', 400652096, 4);
				}
			}
			else if (arg.ႳႠ(BufferReader.DecodeTableString(1935162476, 5, (string)null)))
			{
				if (arg.ႨႷ())
				{
					num = ErrorLog.Ⴜ().Ⴍ();
				}
				else
				{
					ErrorLog.Ⴜ((object)arg.ႨႤ());
					num = MessageFormatter.Ⴓ(9, '¡', 400652096, 4);
				}
			}
			else if (arg.ႳႠ(ErrorMessages.Ⴐ(1, 3, 434739478)) || arg.ႳႠ(BufferReader.DecodeTableString(1935162491, 3, (string)null)))
			{
				// Two names map to the same string value, read through the virtual accessors.
				if (arg.ႨႷ())
				{
					num = this.GetStringValue();
				}
				else
				{
					SetStringValue(arg.ႨႳ());
					num = MessageFormatter.Ⴓ(9, '¡', 400652096, 4);
				}
			}
			else if (arg.ႳႠ(AesCipher.DecodeString((string)null, 864263478, 1)))
			{
				if (arg.ႨႷ())
				{
					num = this.GetIntValue().ToString();
				}
				else
				{
					SetIntValue(arg.ႨႥ());
					num = MessageFormatter.Ⴓ(9, '¡', 400652096, 4);
				}
			}
			else
			{
				// An unknown setting name throws code 202 with a message built from arg.ႨႨ().
				throw new CacheException(202, ControlActions.Ⴍ<string, string, string>(KeyContextHolder.Ⴄ(297990372, 3, (string)null), arg.ႨႨ(), ControlHelper.Ⴐ(13, 4, (string)null, 1474339598), 960, 975));
			}
			return (string)num;
		}

		public void HandleException(CacheException e)
		{
			if (e != null)
			{
				OnError(e.ႰႠ(), e.ႰႰ());
			}
			else
			{
				// A null exception is reported as status 0 with a fixed description.
				OnError(0, BufferReader.DecodeTableString(1935162323, 2, (string)null));
			}
		}

		public virtual void OnError(int StatusCode, string Description)
		{
		}

		public virtual int CompareValues(string aString, string bString)
		{
			return ႥႷႤ.Ⴗ<string, string>(aString, bString, '˶', 709);
		}

		public virtual int CompareStrings(string aString, string bString)
		{
			return nsoftware.core.LoadCertificateForm.Ⴓ<string>(aString, 497, 'Ǜ').CompareTo(nsoftware.core.LoadCertificateForm.Ⴓ<string>(bString, 507, 'Ǒ'));
		}

		public virtual int CompareSubstrings(string aString, string bString, int len)
		{
			// Each length is derived from its string and len, and then only the prefixes of those
			// lengths are compared.
			int aLength = ExceptionFactory.Ⴗ(AesCipher.ComputeHash<string>(aString, 451, 395), len, 'Ό', 1012);
			int bLength = ExceptionFactory.Ⴗ(AesCipher.ComputeHash<string>(bString, 386, 458), len, 'Ʉ', 572);
			return ControlNames.ႠႳ(aString, 0, aLength).CompareTo(ControlNames.ႠႳ(bString, 0, bLength));
		}

		protected static bool isInitialized;

		public static byte[] emptyBytes;
		public static char[] emptyChars;
		public static byte[] crBytes;
		public static byte[] lfBytes;
		public static byte[] newLineBytes;
		public static byte[] doubleNewLineBytes;
		public static string newLineString;
		public static byte[] newLineStringBytes;
		public static string extraString;
		public static bool isOpen;
		public static bool shouldFlush;

		[System.Security.SecuritySafeCritical]
		static ProtocolBase()
		{
			ModuleInit.Ⴗ();
			isInitialized = false;
			emptyBytes = new byte[0];
			emptyChars = new char[0];
			crBytes = new byte[1];
			lfBytes = new byte[1];
			newLineBytes = new byte[2];
			doubleNewLineBytes = new byte[4];
			isOpen = true;
			shouldFlush = false;
			// CR is 13 and LF is 10, so newLineBytes holds CR LF and doubleNewLineBytes holds CR
			// LF CR LF.
			crBytes[0] = 13;
			lfBytes[0] = 10;
			newLineBytes[0] = 13;
			newLineBytes[1] = 10;
			doubleNewLineBytes[0] = 13;
			doubleNewLineBytes[1] = 10;
			doubleNewLineBytes[2] = 13;
			doubleNewLineBytes[3] = 10;
			newLineString = KeyContextHolder.Ⴄ(297990656, 3, null);
			newLineStringBytes = ControlNames.ႳႠ(newLineString);
			extraString = BufferReader.DecodeTableString(1935161433, 4, null);
			try
			{
				// Any exception here is swallowed so the rest of static setup still runs.
				ႠႥႨ.Ⴅ<string>(MessageFormatter.Ⴓ(4, 'ü', 400652108, 8), '\u0301', 775);
			}
			catch (Exception)
			{
			}
			// When this check succeeds, isInitialized becomes true and isOpen is switched from its
			// default of true to false.
			if (ႠႣႨ.Ⴗ<Type, Type>(ControlTextSetter.Ⴅ<string>(ControlHelper.Ⴐ(6, 3, null, 1474339777), 'Í', 191), null, 127, 72))
			{
				isInitialized = true;
				isOpen = false;
			}
		}

		protected internal DataBuffer data = new DataBuffer(false);
		protected internal CacheException pendingException = null;
		protected internal CacheException secondaryException = null;
		internal string label;
		internal bool isClosed;
		protected internal bool isClosing = false;
		protected internal object source = null;
		internal bool isDisposing;

		protected internal ProtocolBase(object en)
		{
			// The source must be assigned before anything else, since locking depends on it.
			AssignSource(en);
			SetIntValue(this.GetEncodingFlag());
		}

		public bool isDisposed = false;
	}
}
