/*
 * Encrypts or decrypts one length-prefixed packet at a time with AES-GCM or ChaCha20-Poly1305,
 * chosen at construction. ProcessPacket reads the 4-byte length header and waits until header,
 * body and tag are all present. It then hands the packet to TransformPacket, which uses the header
 * as associated data. With ChaCha20-Poly1305 the header itself is also run through lengthCipher
 * under a separate length key. The caller's iv is advanced after every packet, so packets must be
 * processed in order.
 */
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using App.Networking;

namespace App.Networking
{
    internal sealed class GcmPacketTransform : ICryptoTransform, IDisposable
  {
    private AuthenticatedCipherBase cipher;
    private byte[] packet;
    private int packetLength;

    private BlockProcessor lengthCipher;
    private byte[] lengthKey;
    private TransformFlags flags;

    /// <summary>
    /// With chaCha the key must hold at least 64 bytes: bytes 32..63 become the length key and
    /// bytes 0..31 the cipher key. The encrypt flag fixes the direction for every later packet.
    /// </summary>
    public GcmPacketTransform(byte[] key,byte[] iv,int tagSize,bool encrypt,bool chaCha)
    {
      cipher=null;
      flags.t=false;
      packet=null;
      packetLength=0;
      lengthCipher=null;
      lengthKey=null;
      flags.d=false;
      try
      {
        if(chaCha)
        {
          cipher=(AuthenticatedCipherBase)CryptoHelpers.CreateSymmetricAlgorithm(AuthenticatedCipherBase.ChaCha20Poly1305AlgorithmName);
          ((AesCipher3)cipher).SetAuthenticateTags(true);
          lengthKey=ByteUtil.CopyRange(key, 32,
            32);
          key=ByteUtil.CopyRange(key, 0, 32);
          lengthCipher=new BlockProcessor();
        }else
        {
          cipher=(AuthenticatedCipherBase)CryptoHelpers.CreateSymmetricAlgorithm("aes-gcm");
        }

        cipher.SetKey(key);
        cipher.SetInitializationVector(iv);
        cipher.SetTagSize(tagSize);
      }
      catch(System.Security.Cryptography.CryptographicException y)
      {}
      flags.t=encrypt;
    }

    /// <summary>
    /// Passes the 4 header bytes at data[offset] through lengthCipher, re-keyed with lengthKey and
    /// iv on every call so each packet starts from the same state. With output non-null the
    /// processed bytes are written there and 0 is returned; otherwise the length formed from them
    /// is returned.
    /// </summary>
    public int ExtractPacketLength(byte[] data, int offset, byte[] iv, byte[] output, int outputOffset)
    {
      lengthCipher.i();
      lengthCipher.F(lengthKey, iv, 0L);
      byte[] lengthBytes = ByteUtil.CopyRange(data, offset, 4);
      lengthCipher.Q(lengthBytes);
      if(output!=null)
      {
        ArrayUtil.CopyElements(lengthBytes, 0, output, outputOffset, 4);
        return 0;
      }else
      {
        return ByteUtil.r(lengthBytes, 0, 4);
      }
    }

    public int ProcessPacket(byte[] iv, byte[] input, int inputOffset, int count,
      byte[] output, int outputOffset)
    {
      // A packetLength of 0 means no header has been parsed yet. A nonzero value survives a call
      // that returned 0, so the next call skips this step and expects input to start at the same
      // header again.
      if(packetLength == 0)
      {
        if(count < 4)
        {
          return 0;
        }
        int bodyLength;
        // Only a ChaCha decryptor has to recover the length; AES-GCM and encryptors read it in the
        // clear.
        if(lengthCipher !=null && !flags.t)
        {
          bodyLength=ExtractPacketLength(input, inputOffset, iv, null, 0);
        }
        else
        {
          bodyLength=ByteUtil.r(input, inputOffset, 4);
        }
        int tagLength=cipher.GetTagSize() / 8;
        // The bound keeps 4 + bodyLength + tagLength from overflowing int. Example: a 128-bit tag
        // gives tagLength 16, so bodyLength 32 yields packetLength 52.
        if(bodyLength < 0 || bodyLength > int.MaxValue - 4 - tagLength)
        {
          throw new CryptoException(1014,"Invalid packet.");
        }
        packetLength=4 + bodyLength + tagLength;
      }

      if(count >= packetLength)
      {
        packet=new byte[packetLength];
        try
        {
          // For AES-GCM the body must fill whole 16-byte blocks: packetLength 52 with tagLength 16
          // leaves a body of 32, which passes, while 33 would throw.
          if(lengthCipher==null &&(PacketLength()-4-cipher.GetTagSize()/8)%16!=0)
          {
            throw new CryptoException(1014,"Invalid packet.");
          }
          if(lengthCipher!=null && flags.t)
          {
            // Overwrites the header in the caller's input in place, so the copy below, the
            // associated data and the output all carry the processed length.
            ExtractPacketLength(input,inputOffset,iv,input,inputOffset);
          }
          ArrayUtil.CopyElements(input, inputOffset, packet, 0, packet.Length);
          TransformPacket(iv, packet, output, outputOffset);
        }
        catch(Exception ui)
        {
          throw new
            CryptoException(1015,"Packet "+(flags.t?"encryption":"decryption")+" failed: "+CryptoException.DescribeException(ui));
        }

        // Resetting packetLength lets the next call parse a fresh header; the value returned is
        // the number of input bytes consumed.
        int length = packet.Length;
        packet = null;
        packetLength = 0;
        return length;
      }

      return 0;
    }

    /// <summary>
    /// The first 4 bytes go to output unchanged and to the cipher as associated data, so a changed
    /// header fails the tag check. Decryption reads the tag from the last tagLength bytes and
    /// writes 4 + body bytes; encryption writes 4 + body + tag.
    /// </summary>
    private void TransformPacket(byte[] iv, byte[] data, byte[] output, int outputOffset)
    {
      int dataLength = data.Length;
      byte[] lengthBytes=new byte[4];
      ArrayUtil.CopyElements(data, 0, lengthBytes, 0, lengthBytes.Length);
      ArrayUtil.CopyElements(data, 0, output, outputOffset, 4);
      outputOffset += 4;
      int tagLength=cipher.GetTagSize() / 8;
      ICryptoTransform transform = null;
      if(flags.t)
      {
        cipher.SetAssociatedData(lengthBytes);
        cipher.SetInitializationVector(iv);
        transform = (CipherTransform)cipher.CreateEncryptor();
      }else
      {
        cipher.SetAssociatedData(lengthBytes);
        cipher.SetInitializationVector(iv);
        byte[] tag = new byte[tagLength];
        ArrayUtil.CopyElements(data, dataLength - tagLength, tag, 0, tagLength);
        cipher.SetTag(tag);
        transform = (CipherTransform)cipher.CreateDecryptor();
      }

      byte[] result=((CipherTransform)transform).TransformFinalBlock(data, 4, dataLength - 4 - tagLength);
      ArrayUtil.CopyElements(result, 0, output, outputOffset, result.Length);
      if(flags.t)
      {
        byte[] computedTag=((CipherTransform)transform).GetTag();
        ArrayUtil.CopyElements(computedTag, 0, output, outputOffset + result.Length, computedTag.Length);
      }
      // Advances the caller's nonce in place, so a packet processed out of order would use the
      // wrong IV.
      SshTransport.IncrementCounter(iv);
    }

    public int PacketLength()
    {
      return packetLength;
    }

    public bool IsReusable()
    {
      return true;
    }
    public bool SupportsMultipleBlocks()
    {
      return true;
    }
    public int GetInputBlockSize()
    {
      return 16;
    }
    public int GetOutputBlockSize()
    {
      return 16;
    }

    public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      return 0;
    }

    public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
      return null;
    }
    // ICryptoTransform properties
    public bool CanReuseTransform{get {return IsReusable();}}
    public bool CanTransformMultipleBlocks{get {return SupportsMultipleBlocks();}}
    public int InputBlockSize{get {return GetInputBlockSize();}}
    public int OutputBlockSize{get {return GetOutputBlockSize();}}

    // Dispose method and destructor implemented for IDisposable
    protected void ReleaseResources(bool disposing)
    {
      if(flags.d) return;
      flags.d=true;
    }

    ~GcmPacketTransform()
    {
      ReleaseResources(false);
    }

    public void Dispose()
    {
      ReleaseResources(true);
    }

    internal sealed class TransformState
    {
      internal Hashtable Entries;
      internal object Context;
      internal int Position;

      internal TransformState()
      {
      }
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct CipherContext
    {
      internal CertificateInfo2 sessionContext;
      internal X509Store certStore;
    }
  }

}
