/*
 * Turns RSA key material from several sources into loaded key objects: DER-encoded private and
 * public key blobs, fields from key data readers, and .NET RSAParameters. Each sealed loader's
 * constructor only fills the shared BigNumber fields of KeyLoaderBase and then calls
 * InitializeKeys with a provider name, so parsing must finish before any key is loaded.
 * InitializeKeys checks that a modulus and at least one exponent exist. It loads a public key into
 * Handle and a private key into Context, and derives any missing CRT values when both primes are
 * known. Parse and load failures are all reported as CodecException with code 280, and the partial
 * class also carries small static wrappers over framework members.
 */
namespace Codec
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;
  using System.Security.Cryptography;

  using nsoftware.core;
  using System.Security.Cryptography.X509Certificates;

  internal abstract partial class KeyLoaderBase : RecordBase
  {
      // --- Key stores ---
      protected internal BigNumber Modulus = null; // RSA modulus
      protected internal BigNumber Exponent = null; // public exponent
      protected internal BigNumber PrivateExponent = null; // private exponent
      protected internal BigNumber PrimeP = null; // RSA Auxiliary Parameters
      /// <summary>
      /// The code uses this as the second prime: InitializeKeys subtracts one from it for
      /// DqExponent and inverts it modulo PrimeP, and RsaParametersLoader fills it from
      /// RSAParameters.Q.
      /// </summary>
      protected internal BigNumber CryptoKeys = null; // RSA Auxiliary Parameters
      /// <summary>
      /// DpExponent, DqExponent and InverseQ may be left null by a loader; InitializeKeys derives
      /// any that are missing, but only on the full private-key path.
      /// </summary>
      protected internal BigNumber DpExponent = null; // RSA Auxiliary Parameters
      protected internal BigNumber DqExponent = null; // RSA Auxiliary Parameters
      protected internal BigNumber InverseQ = null; // RSA Auxiliary Parameters

      protected internal KeyLoaderBase()
          : base()
      { this.Depth = 1; }

      /// <summary>
      /// Must run after a loader has set the fields; e is the name used to pick the loader that
      /// turns the numbers into key objects.
      /// </summary>
      protected internal void InitializeKeys(string e)
      {
          object p = null;
          object X;
          if (this.Modulus == null)
          {
              X = ChainBase.GetString(null, 3, 1432106596, 14);
              throw new CodecException(280, X as string);
          }

          if (this.Exponent == null && this.PrivateExponent == null)
          {
              X = StringDecoder.Decode((typeof(BlockReader)), 195683339, 23, 2);
              throw new CodecException(280, (string)X);
          }

          try
          {
              // FindMatch combines a fixed lookup key with the caller's name e. The result is cast
              // to Loader below, so a lookup or cast failure throws inside the try and is
              // rewrapped.
              p = RecordBase.FindMatch(DataHelper.GetString(7L, 7, 1907219144), e);

              // The public part loads whenever a public exponent exists, even if private data is
              // also present, so a full key sets both Handle and Context.
              if (this.Exponent != null)
              {
                  this.Handle = ((Loader)p).Load(new ErrorFactory(Modulus, Exponent));
              }

              if (this.PrivateExponent != null)
              {
                  // Without the public exponent and both primes the CRT values cannot be
                  // completed, so only the modulus and private exponent are passed. For example,
                  // RsaParametersLoader given D but no P ends up here.
                  if (this.Exponent == null || this.PrimeP == null || this.CryptoKeys == null)
                  {
                      this.Context = ((Loader)p).Parse(new ModulusSpec(Modulus, PrivateExponent));
                  }
                  else
                  {
                      if (DpExponent == null)
                      {
                          // With PrimeP = 61, CryptoKeys = 53 and PrivateExponent = 2753, this
                          // gives DpExponent = 2753 mod 60 = 53, and the next step gives
                          // DqExponent = 2753 mod 52 = 49.
                          this.DpExponent = PrivateExponent.Mod(PrimeP.Subtract(BigNumber.One));
                      }
                      if (DqExponent == null)
                      {
                          this.DqExponent = PrivateExponent.Mod(this.CryptoKeys.Subtract(BigNumber.One));
                      }
                      if (InverseQ == null)
                      {
                          // This is the coefficient q^-1 mod p. For q = 53 and p = 61 it is 38,
                          // because 53 × 38 = 2014 = 33 × 61 + 1.
                          this.InverseQ = this.CryptoKeys.ModInverse(PrimeP);
                      }
                      this.Context = ((Loader)p).Parse(new FullKeySpec(Modulus, Exponent, PrivateExponent, PrimeP, CryptoKeys, DpExponent, DqExponent, InverseQ));
                  }
              }
          }
          catch (System.Exception)
          {
              // Any failure in lookup, cast, arithmetic or loading is replaced by the same code
              // 280 error, and the original exception is dropped.
              X = ErrorText.Get(null, 3, 1757173716);
              throw new CodecException(280, X as string);
          }
      }

      /// <summary>
      /// Reports the key size as the modulus bit length, for example 2048 for a 2048-bit modulus,
      /// and 0 while no modulus is set.
      /// </summary>
      public override int GetLength()
      {
          int e;
          if (Modulus == null)
          {
              e = 0;
          }
          else
          {
              e = Modulus.BitLength();
          }
          return e;
      }


  }

  /// <summary>
  /// Reads a DER private key, either bare or wrapped in an algorithm identifier and an octet
  /// string. It then takes nine integers in the PKCS#1 RSAPrivateKey order, with the first one
  /// consumed as a length.
  /// </summary>
  internal sealed class PrivateKeyBlobLoader : KeyLoaderBase
  {

      public PrivateKeyBlobLoader(byte[] e, string p)
          : base()
      {

          // prepare our reader for processing
          //
          object reader = new ArchiveReader(e);

          int a = 0;
          object X;
          // If the outer sequence cannot be opened or its first field cannot be read, the input is
          // not a usable blob.
          try
          {

              // move into sequence
              ((ArchiveReader)reader).EnterSequence();

              a = ((ArchiveReader)reader).ReadLength();
          }
          catch (System.Exception)
          {
              X = StringDecoder.Decode((typeof(ImportResources.Strings)), 195683392, 7, 3);
              throw new CodecException(280, (string)X);
          }

          System.Array h = ((ArchiveReader)reader).ReadValue();
          // A set 0x10 bit marks the wrapped form: the value just read is parsed as an algorithm
          // identifier and stepped over, and the next value takes its place.
          if ((((ArchiveReader)reader).PeekTag() & 0x10) == 0x10)
          {
              object i = new ArchiveReader((byte[])h);
              System.Collections.IEnumerable j = ((ArchiveReader)i).ReadElement();

              ((ArchiveReader)i).SkipElement();

              h = ((ArchiveReader)reader).ReadValue();

              // A 0x04 tag means the key sits inside an octet string. Reading restarts there: the
              // code enters its sequence, consumes the leading length field, and takes the next
              // value as the modulus candidate.
              if ((((ArchiveReader)reader).PeekTag() & 0x04) == 0x04)
              {
                  reader = new ArchiveReader((object)h as byte[]);
                  int k;
                  ((ArchiveReader)reader).EnterSequence();
                  k = ((ArchiveReader)reader).ReadLength();

                  h = ((ArchiveReader)reader).ReadValue();
              }
          }

          // Whichever path was taken, the candidate must carry the 0x02 integer tag before it is
          // used as the modulus.
          if ((((ArchiveReader)reader).PeekTag() & 0x02) != 0x02)
          {
              X = ErrorText.Get(null, 8, 1757173754);
              throw new CodecException(280, (string)X);
          }


          try
          {
              this.Modulus = new BigNumber(1, (object)h as byte[]);
              this.Exponent = new BigNumber(1, ((ArchiveReader)reader).ReadValue());
              this.PrivateExponent = new BigNumber(1, ((ArchiveReader)reader).ReadValue());
              this.PrimeP = new BigNumber(1, ((ArchiveReader)reader).ReadValue());
              this.CryptoKeys = new BigNumber(1, ((ArchiveReader)reader).ReadValue());
              this.DpExponent = new BigNumber(1, ((ArchiveReader)reader).ReadValue());
              this.DqExponent = new BigNumber(1, ((ArchiveReader)reader).ReadValue());
              this.InverseQ = new BigNumber(1, ((ArchiveReader)reader).ReadValue());

          }
          catch (System.Exception)
          {
              X = StringDecoder.Decode((typeof(nsoftware.core.ISyslogEvents)), 195683398, 9, 5);
              throw new CodecException(280, (string)X);
          }

          // All eight fields are set by this point, so InitializeKeys takes the full private path
          // and derives nothing.
          this.InitializeKeys(p);

      }

      /// <summary>
      /// Runs StaticInitializer.Initialize once, before the first instance is created or any static
      /// member is used; the other loaders do the same.
      /// </summary>
      static PrivateKeyBlobLoader()
      {
          StaticInitializer.Initialize();
      }

      /// <summary>
      /// Casts e to string and returns Directory.Exists for that path; p and keyA do not affect the
      /// result.
      /// </summary>
      internal static bool DirectoryExists<T0>(T0 e, short p, char keyA) where T0 : class
      {
          return Directory.Exists((string)(object)e);
      }

  }

  /// <summary>
  /// Reads a DER public key, either bare or wrapped as an algorithm identifier plus a bit string,
  /// and keeps only the modulus and public exponent.
  /// </summary>
  internal sealed class PublicKeyBlobLoader : KeyLoaderBase
  {
      internal static byte[] ByteTable;

      public PublicKeyBlobLoader(byte[] e, string p)
          : base()
      {
          object reader = new ArchiveReader(e);
          System.Array h = null;
          object X;
          try
          {
              ((ArchiveReader)reader).EnterSequence();
              h = ((ArchiveReader)reader).ReadValue();
          }
          catch (System.Exception)
          {
              X = StringDecoder.Decode((typeof(ReaderResources)), 195683398, 19, 5);
              throw new CodecException(280, (string)X);
          }

          // An algorithm identifier sequence at the front is parsed and skipped, and the value
          // after it becomes the candidate.
          if ((((ArchiveReader)reader).PeekTag() & 0x10) == 0x10)
          {
              object i = new ArchiveReader((byte[])h);
              ((ArchiveReader)i).ReadElement();
              ((ArchiveReader)i).SkipElement();
              h = ((ArchiveReader)reader).ReadValue();
          }

          // When the 0x03 bits are set, the value is a bit string holding the inner key sequence,
          // whose first integer is the modulus.
          if ((((ArchiveReader)reader).PeekTag() & 0x03) == 0x03)
          {
              // skip the leading byte of the bit string
              reader = new ArchiveReader(ArrayUtil.SubArray((byte[])h, 1, ((byte[])h).Length - 1));
              ((ArchiveReader)reader).EnterSequence();
              h = ((ArchiveReader)reader).ReadValue();
          }

          // A bare key with no wrapper reaches this point directly, with the modulus already in h.
          if ((((ArchiveReader)reader).PeekTag() & 0x02) != 0x02)
          {
              X = ErrorText.Get(null, 3, 1757173745);
              throw new CodecException(280, X as string);
          }

          try
          {
              this.Modulus = new BigNumber(1, (object)h as byte[]);
              this.Exponent = new BigNumber(1, ((ArchiveReader)reader).ReadValue());
          }
          catch (System.Exception)
          {
              X = StringDecoder.Decode((typeof(PayloadHolder)), 195683396, 0, 7);
              throw new CodecException(280, X as string);
          }

          // Only Modulus and Exponent are set, so InitializeKeys loads only Handle and leaves
          // Context untouched.
          this.InitializeKeys(p);
      }
  }

  /// <summary>
  /// Reads a header and then six fields in a fixed order: exponent, private exponent, modulus,
  /// InverseQ, CryptoKeys, PrimeP. DpExponent and DqExponent are not read, so InitializeKeys
  /// derives them, while the supplied InverseQ is kept.
  /// </summary>
  internal sealed class KeyPairLoader : KeyLoaderBase
  {
      public KeyPairLoader(byte[] data, string p)
          : base()
      {
          try
          {

              object r = new KeyDataReader(data);

              ((KeyDataReader)r).ReadHeader();

              this.Exponent = new BigNumber(1, (r as KeyDataReader).ReadField());
              this.PrivateExponent = new BigNumber(1, (r as KeyDataReader).ReadField());
              this.Modulus = new BigNumber(1, ((KeyDataReader)r).ReadField());
              this.InverseQ = new BigNumber(1, (r as KeyDataReader).ReadField());
              this.CryptoKeys = new BigNumber(1, ((KeyDataReader)r).ReadField());
              this.PrimeP = new BigNumber(1, ((KeyDataReader)r).ReadField());
          }
          catch (System.Exception)
          {
              object X = StringDecoder.Decode((typeof(ObjectFormatter)), 195683403, 16, 8);
              throw new CodecException(280, X as string);
          }
          this.InitializeKeys(p);
      }

      static KeyPairLoader()
      {
          StaticInitializer.Initialize();
      }
  }

  /// <summary>
  /// Builds a public-only key from a reader positioned at the exponent followed by the modulus. The
  /// caller's reader is advanced past both numbers.
  /// </summary>
  internal sealed class KeyCopyLoader : KeyLoaderBase
  {
      public KeyCopyLoader(KeyDataReader e, string p)
          : base()
      {
          try
          {
              this.Exponent = new BigNumber(1, e.ReadNumber());
              this.Modulus = new BigNumber(1, e.ReadNumber());
          }
          catch (System.Exception)
          {
              object X = StringDecoder.Decode((typeof(LookupTables.Buffer40)), 195683392, 29, 3);
              throw new CodecException(280, X as string);
          }

          this.InitializeKeys(p);
      }

      static KeyCopyLoader()
      {
          StaticInitializer.Initialize();
      }
  }

  /// <summary>
  /// Combines two readers: e supplies the exponent and modulus, and p supplies the private
  /// exponent, PrimeP, CryptoKeys and InverseQ in that order. The CRT exponents are derived later
  /// in InitializeKeys.
  /// </summary>
  internal sealed class DualKeyLoader : KeyLoaderBase
  {
      public DualKeyLoader(KeyDataReader e, KeyDataReader p, string provider)
          : base()
      {
          try
          {

              this.Exponent = new BigNumber(1, e.ReadNumber());
              this.Modulus = new BigNumber(1, e.ReadNumber());
              this.PrivateExponent = new BigNumber(1, p.ReadNumber());
              this.PrimeP = new BigNumber(1, p.ReadNumber());
              this.CryptoKeys = new BigNumber(1, p.ReadNumber());
              this.InverseQ = new BigNumber(1, p.ReadNumber());
          }
          catch (System.Exception)
          {
              object X = StringDecoder.Decode((typeof(ObjectCloner)), 195683399, 5, 4);
              throw new CodecException(280, (string)X);
          }

          this.InitializeKeys(provider);

      }

      static DualKeyLoader()
      {
          StaticInitializer.Initialize();
      }

      /// <summary>
      /// Uses e as the composite format string for string.Format with arguments p.
      /// </summary>
      internal static string FormatMessage<T0>(T0 e, object[] p, short keyA, int keyB) where T0 : class
      {
          return string.Format((string)(object)e, p);
      }

      /// <summary>
      /// Returns the local wall-clock time; e and p are not used.
      /// </summary>
      internal static DateTime GetCurrentTime(short e, int p)
      {
          return DateTime.Now;
      }
  }

  internal sealed class RsaParametersLoader : KeyLoaderBase
  {
      public RsaParametersLoader(System.Security.Cryptography.RSAParameters e, string p)
          : base()
      {

          try
          {

              // Each array is copied only when it is non-null and non-empty, so a missing part
              // leaves its field null. With no Modulus, InitializeKeys throws. DP and DQ from the
              // parameters are never read and are recomputed on the full path.
              if (e.Exponent != null && e.Exponent.Length > 0)
                  base.Exponent = new BigNumber(1, e.Exponent);
              if (e.Modulus != null && e.Modulus.Length > 0)
                  base.Modulus = new BigNumber(1, e.Modulus);
              if (e.D != null && e.D.Length > 0)
                  PrivateExponent = new BigNumber(1, e.D);
              if (e.P != null && e.P.Length > 0)
                  PrimeP = new BigNumber(1, e.P);
              if (e.Q != null && e.Q.Length > 0)
                  this.CryptoKeys = new BigNumber(1, e.Q);
              if (e.InverseQ != null && e.InverseQ.Length > 0)
                  InverseQ = new BigNumber(1, e.InverseQ);
          }
          catch (System.Exception)
          {
              object X = StringDecoder.Decode((typeof(Handle)), 195683403, 7, 8);
              throw new CodecException(280, X as string);
          }

          this.InitializeKeys(p);
      }

      static RsaParametersLoader()
      {
          StaticInitializer.Initialize();
      }
  }

  internal abstract partial class KeyLoaderBase : RecordBase
  {
      /// <summary>
      /// Returns the algorithm's current initialization vector.
      /// </summary>
      internal static byte[] GetIV<T0>(T0 e, short p, short keyA) where T0 : System.Security.Cryptography.SymmetricAlgorithm
      {
          return e.IV;
      }

      /// <summary>
      /// Formats e using p as a numeric format string; e is passed by ref but is not changed.
      /// </summary>
      internal static string FormatNumber<T0>(ref int e, T0 p, short keyA, short keyB)
  where T0 : class
      {
          return e.ToString((string)(object)p);
      }

      /// <summary>
      /// Returns e.Ticks, the DateTime value counted in 100-nanosecond units.
      /// </summary>
      internal static long GetTicks(ref DateTime e, int p, short keyA)
      {
          return e.Ticks;
      }

      /// <summary>
      /// Assigns p as the certificate's private key through X509Certificate2.PrivateKey.
      /// </summary>
      internal static void AttachPrivateKey<T0, T1>(T0 e, T1 p, short keyA, short keyB)
          where T0 : System.Security.Cryptography.X509Certificates.X509Certificate2
           where T1 : System.Security.Cryptography.AsymmetricAlgorithm
      {
          e.PrivateKey = (AsymmetricAlgorithm)p;
      }

      /// <summary>
      /// Sets the cell style's content alignment to p.
      /// </summary>
      internal static void SetAlignment<T0>(T0 e, System.Windows.Forms.DataGridViewContentAlignment p, int keyA, short keyB)  where T0 : System.Windows.Forms.DataGridViewCellStyle
      {
          e.Alignment = p;
      }

  }
}
