/*
 * Reads whole files into memory, hashes byte arrays into text, pulls an encoded payload out of a
 * text wrapper, and decrypts data with a key derived from a password. DecryptWithKey forwards to
 * DecryptAesCore, which picks a cipher and key size from the algorithm name and has CipherStream
 * derive the key from a password, seed and iteration count. DecryptWithPassword builds a fixed
 * 32-byte key from two counter-prefixed SHA-1 digests of the password. Failures surface as
 * CodedException with code 303 when a file can't be opened, 305 when it can't be fully read, and
 * 271 for cipher and decryption errors.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Codec {
  internal sealed partial class AsymmetricKeyExporter {
    public static byte[] LoadFileBytes(string path) {
      BinaryFileReader reader = null;
      try {
        reader = new BinaryFileReader(path);
      } catch (IOException) {
        string message = XteaEncryptor3.JoinStrings<string, string, string>(ErrorText.Decode(null, 3, 'Ü', 1841367658), path, NativeStrings.DecodeString(3, 818729199, typeof(Md5Hasher)), 'Ϝ', 898);
        throw new CodedException(303, message);
      }
      // The buffer is sized from the file length taken before reading, so the read loop fills
      // exactly that many bytes or stops early.
      FileEntry entry = new FileEntry(path);
      byte[] buffer = new byte[(int) entry.Length()];
      int read;
      int offset = 0;
      try {
        try {
          // Read is called before the offset check, so once the buffer is full it runs with a
          // count of 0 and returns 0, which ends the loop.
          while ((read = reader.Read(buffer, offset, buffer.Length - offset)) > 0 && offset < buffer.Length) {
            offset += read;
          }
        } catch (IOException) {
          throw new CodedException(305, XteaEncryptor3.JoinStrings<string, string, string>(StringPool.Get(10, 1902179913, 7), path, NativeStrings.DecodeString(3, 818729199, typeof(ResourceMarker)), '>', 96));
        }
      } finally {
        // Errors from Close are swallowed so that they don't replace a read error or the
        // successful result.
        try {
          reader.Close();
        } catch (IOException) {
        }
      }
      // A short read means the file ended before the length measured earlier, and it is reported
      // as code 305.
      if (offset < buffer.Length) {
        string message = XteaEncryptor3.JoinStrings<string, string, string>(EnumHelper.Decode(path, 1536492518, null, 0), path, NativeStrings.DecodeString(6, 818729194, typeof(ByteCopier)), 'Ƶ', 491);
        throw new CodedException(305, message);
      }
      return buffer;
    }

    public static string ComputeHashString(string algorithm, byte[] data) {
      // Null or empty input returns a pooled string at once, without creating a hasher.
      if (data == null || data.Length == 0) {
        return StringPool.Get(5, 1902181544, 5);
      }
      byte[] hash = TextBufferBase.emptyBytes;
      try {
        HashAlgorithm hasher = (HashAlgorithm) StateHolder.CreateHash<string>(algorithm, 264, 332);
        hash = KeyHasher.ComputeDigest<HashAlgorithm>(hasher, data, 'ɕ', 'ȥ');
      } catch (Exception) {
      }
      return ByteCopier.ToText(ByteCopier.Encode(8, hash, 0, hash.Length));
    }

    protected internal static byte[] UnpackPayload(byte[] data) {
      // The bytes are matched as text; only a successful match changes the result, and capture
      // group 9 holds the encoded payload.
      MatchCursor match = CipherOne.Search(ByteCopier.GetString(data)) as MatchCursor;
      if (match.IsMatched()) {
        return NormalizeBytes(ByteCopier.Decode(match.GetGroupValue(9)));
      }
      return data;
    }

    public static byte[] NormalizeBytes(byte[] data) {
      // Already normalized input is returned as is, so calling this twice does no extra
      // conversion.
      if (!ByteCopier.IsNormalized(data)) {
        data = ByteCopier.Normalize(1, data);
      }
      return data;
    }

    public static byte[] DecryptWithKey(byte[] data, string password, string algorithm, byte[] iv, bool zeroIv) {
      return DecryptAesCore(data, password, algorithm, iv, zeroIv, null, 0, null);
    }

    public static byte[] DecryptAesCore(byte[] data, string password, string algorithm, byte[] iv, bool zeroIv, string context, int iterations, byte[] explicitIv) {
      // A null algorithm, or one equal to the decoded name, means the data is not encrypted and is
      // returned unchanged.
      if (algorithm == null || ByteCopier.TextEquals(algorithm, StringDecoder.DecryptString(algorithm, 8, 1527738871))) {
        return data;
      }
      SymmetricAlgorithm cipher = null;
      byte[] key = null;
      byte[] zeroVector = null;
      string cipherName = StringPool.Get(24, 1902181547, 6);
      int keySize = 0;
      // Three accepted names select a 24-byte key, one other name selects 16 bytes, and any other
      // name fails with code 271.
      if (nsoftware.core.AboutBox.TextMatches<string, string>(algorithm, EnumHelper.Decode(null, 1536492459, null, 4), 'ȃ', 521)
          || nsoftware.core.AboutBox.TextMatches<string, string>(algorithm, CertificateTransform.DecodeString(699238700, null, 16, 5), 'ƞ', 404)
          || nsoftware.core.AboutBox.TextMatches<string, string>(algorithm, StringPool.Get(19, 1902179951, 2), 'ę', 275)) {
        cipherName = Checker.Decode(null, 915542208, 8);
        keySize = 24;
      } else if (ByteCopier.TextEquals(algorithm, CertificateTransform.DecodeString(699238690, null, 30, 4))) {
        cipherName = NativeStrings.DecodeString(3, 818730134, typeof(ExceptionTextHelper));
        keySize = 16;
      } else {
        string message = XteaEncryptor3.JoinStrings<string, string, string>(ErrorText.Decode(null, 5, 'd', 1841367668), algorithm, ErrorText.Decode(null, 8, 'Ä', 1841367366), 'ˤ', 698);
        throw new CodedException(271, message);
      }
      key = new byte[keySize];
      // With zeroIv set, an all-zero 8-byte vector replaces the caller's iv for the cipher itself.
      if (zeroIv) {
        zeroVector = new byte[8];
      }
      try {
        cipher = (SymmetricAlgorithm) BigNumberOps.CreateAlgorithm(cipherName);
      } catch (Exception ex) {
        throw new CodedException(271, CodedException.FormatMessage(ex));
      }
      BigNumberOps.SetMode(cipher, nsoftware.core.AboutBox.TextMatches<string, string>(algorithm, StringDecoder.DecryptString(null, 8, 1527738862), '˺', 753) ? CipherMode.CFB : CipherMode.CBC);
      BigNumberOps.SetPadding(cipher, PaddingMode.None);
      try {
        CipherStream stream = new CipherStream();
        if (context != null) {
          stream.SetContext(context);
        }
        stream.SetPassword(password);
        // The derivation seed is at most 8 bytes: a 16-byte iv, for example, contributes only
        // bytes 0 to 7, while null or shorter values pass through unchanged.
        if (iv == null || iv.Length <= 8) {
          stream.SetSeed(iv);
        } else {
          stream.SetSeed(ByteCopier.SubArray(iv, 0, 8));
        }
        stream.DeriveKey(iterations, key, null, zeroIv);
        // The vector is chosen by precedence: a non-empty explicitIv wins, then the zero vector
        // when zeroIv is set, then iv.
        byte[] vector = zeroIv ? zeroVector : iv;
        if (explicitIv != null && explicitIv.Length > 0) {
          vector = explicitIv;
        }
        ICryptoTransform decryptor = ProtectedValue.CreateDecryptor<SymmetricAlgorithm>(cipher, key, vector, 2, '\u0017') as ICryptoTransform;
        // With PaddingMode.None the output keeps its full length, and any padding bytes are left
        // for the caller to strip.
        data = decryptor.TransformFinalBlock(data, 0, data.Length);
      } catch (Exception ex) {
        string message = CertificateTransform.DecodeString(699238608, null, 19, 0) + CodedException.FormatMessage(ex) + NativeStrings.DecodeString(7, 818729195, typeof(CipherEncryptor));
        throw new CodedException(271, message);
      }
      return data;
    }

    public static byte[] DecryptWithPassword(byte[] data, string password, string algorithm) {
      // As in DecryptAesCore, a null algorithm or the decoded name returns the data unchanged.
      if (algorithm == null || ByteCopier.TextEquals(algorithm, StringDecoder.DecryptString(null, 2, 1527738877))) {
        return data;
      }
      algorithm = CipherConfigurator.NormalizeName<string>(algorithm, 114, 124);
      SymmetricAlgorithm cipher = null;
      if (!nsoftware.core.AboutBox.TextMatches<string, string>(algorithm, StringPool.Get(28, 1902179958, 8), 'ǔ', 478)) {
        string message = string.Concat(ErrorText.Decode(null, 8, '×', 1841367673), algorithm, ErrorText.Decode(null, 0, ',', 1841367374));
        throw new CodedException(271, message);
      }
      try {
        cipher = (SymmetricAlgorithm) BigNumberOps.CreateAlgorithm(NativeStrings.DecodeString(0, 818730133, typeof(XteaDecryptor2)));
      } catch (Exception ex) {
        throw new CodedException(271, CodedException.FormatMessage(ex));
      }
      BigNumberOps.SetMode(cipher, CipherMode.CBC);
      BigNumberOps.SetPadding(cipher, PaddingMode.None);
      try {
        byte[] passwordBytes = ByteCopier.GetBytes(password);
        // The key is built from two SHA-1 blocks. Counter 0 followed by the password gives bytes 0
        // to 19, and counter 1 gives bytes 20 to 31, with 12 of its 20 digest bytes kept.
        byte[] key = new byte[32];
        Sha1Hasher sha = new Sha1Hasher();
        byte[] counter = new byte[4];
        TrackedArrayList.ComputeBlockHash<HashAlgorithm>(sha, counter, 0, 4, key, 0, 961, 901);
        HashProcessor.FinalizeHash<HashAlgorithm>(sha, passwordBytes, 0, passwordBytes.Length, 409, 389);
        NetworkHelper.CopyBuffer(BigNumberOps.GetHash(sha), 0, key, 0, 20);
        // The hasher is reset here so the second digest does not include the first block's input.
        TripleStage.InitializeHash<HashAlgorithm>(sha, 'n', 126);
        counter = new byte[4];
        // Byte 3 is the last byte of the counter, so the big-endian counter value is 1.
        counter[3] = 1;
        TrackedArrayList.ComputeBlockHash<HashAlgorithm>(sha, counter, 0, 4, key, 20, 869, 801);
        HashProcessor.FinalizeHash<HashAlgorithm>(sha, passwordBytes, 0, passwordBytes.Length, 935, 955);
        NetworkHelper.CopyBuffer(BigNumberOps.GetHash(sha), 0, key, 20, 12);
        // The IV is 16 zero bytes, so the same password and data always decrypt to the same
        // output.
        ICryptoTransform decryptor = ProtectedValue.CreateDecryptor<SymmetricAlgorithm>(cipher, key, new byte[16], 684, 'ʹ') as ICryptoTransform;
        data = decryptor.TransformFinalBlock(data, 0, data.Length);
      } catch (Exception ex) {
        string message = XteaEncryptor3.JoinStrings<string, string, string>(CertificateTransform.DecodeString(699238609, null, 23, 1), CodedException.FormatMessage(ex), NativeStrings.DecodeString(8, 818729188, typeof(MessageFactory.SequenceEncoder)), 'Ķ', 360);
        throw new CodedException(271, message);
      }
      return data;
    }
  }
}
