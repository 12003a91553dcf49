using System;
using System.Collections;
using System.Security.Cryptography;

namespace App.Networking
{
	// Field groups the library keeps as nested structs of these classes (their fields are named as the callers use them).
	internal partial class eD
	{
		internal struct ProxyOptions
		{
			internal string B;
			internal string F;
			internal bool X;
			internal int w;
		}
	}

	internal partial class fA
	{
		internal struct EdKeyState
		{
			internal string T;
		}
	}

	internal partial class ManagedHmacSha512
	{
		internal struct DigestFields
		{
			internal string B;
			internal string c;
			internal byte[] e;
			internal string h;
			internal string j;
			internal string k;
			internal string o;
			internal string t;
			internal string y;
		}
	}

	internal partial class IT
	{
		internal struct EncodingSettings
		{
			internal bool A;
			internal bool C;
			internal int F;
			internal long G;
			internal string H;
			internal int J;
			internal bool N;
			internal byte[] O;
			internal string R;
			internal bool T;
			internal bool V;
			internal int d;
			internal int i;
			internal bool k;
			internal bool p;
			internal string q;
			internal string s;
			internal int w;
			internal StreamWrapper x;
		}
		internal struct FrameHeader
		{
			internal byte[] M;
			internal int v;
		}
	}

	internal partial class ManagedTea
	{
		internal struct EncodingOptions
		{
			internal int g;
			internal bool t;
		}
		internal struct KdfSettings
		{
			internal char[] H;
			internal byte[] u;
		}
	}

	internal partial class XM
	{
		internal struct OpaqueData
		{
			internal byte[] h;
		}
	}

	internal partial class sV
	{
		internal struct FragmentBuffer
		{
			internal byte[] m;
		}
	}

	internal partial class Envelope
	{
		internal struct EdKeyState
		{
			internal string T;
		}
	}

	internal partial class CipherTransformBase
	{
		internal struct ChunkInfo
		{
			internal int Index;
			internal bool IsComplete;
			internal ulong TotalBytes;
		}
	}

	internal partial class eR
	{
		internal struct StoreState
		{
			internal DataBuffer M;
			internal int c;
			internal int i;
			internal string w;
		}
	}

	internal partial class AesState
	{
		internal struct b
		{
			internal byte[] U;
			internal RandomNumberGenerator c;
		}
	}

	internal partial class BlockEncryptor
	{
		internal struct EncryptorBuffers
		{
			internal ArrayList Chunks;
			internal ArrayList History;
			internal ArrayList Marks;
			internal IList Pending;
		}
	}

	internal partial class BlockDecryptor
	{
		internal struct DecryptorBuffers
		{
			internal ArrayList Entries;
			internal ArrayList Items;
		}
	}

	internal partial class DsaPublicKeySpecFields
	{
		internal struct c
		{
			internal BigNumber W;
			internal BigNumber h;
		}
	}

	internal partial class DsaPrivateKeySpecFields
	{
		internal struct B
		{
			internal BigNumber I;
			internal BigNumber Q;
			internal BigNumber P;
		}
	}

	internal partial class OptionSet
	{
		internal struct AlgorithmNameTable
		{
			internal ArrayList J;
			internal ArrayList Q;
			internal ArrayList U;
		}
	}

	internal partial class CertApi
	{
		internal struct HashSettings
		{
			internal long H;
			internal int Y;
			internal bool t;
			internal int x;
		}
	}

	internal partial class ManagedHmacRipemd160
	{
		internal struct ba
		{
			internal int J;
			internal int Q;
			internal int V;
			internal int x;
		}
	}

	internal partial class Rh
	{
		internal struct SessionSettings
		{
			internal string P;
			internal int Q;
			internal string d;
		}
		internal struct o
		{
			internal DateTime a;
		}
	}

	internal partial class ProgressTracker
	{
		internal struct NativeHandle
		{
			internal IntPtr Value;
		}
	}

	internal partial class Tp
	{
		internal struct Sha1State
		{
			internal byte[] F;
			internal bool I;
			internal uint[] T;
			internal int n;
		}
	}

	internal partial class XteaCore
	{
		internal struct BlockCounter
		{
			internal int count;
			internal int index;
			internal bool isReady;
		}
	}

	internal partial class Uq
	{
		internal struct Rc4State
		{
			internal int[] V;
			internal int[] n;
		}
	}

	internal partial class sI
	{
		internal struct M
		{
			internal int d;
			internal StringPool.PoolEntry[] t;
		}
	}

	internal partial class SignedDataContent
	{
		internal struct F
		{
			internal BigNumber B;
		}
	}

	internal partial class UL
	{
		internal struct cr
		{
			internal BigNumber H;
			internal byte[] Y;
			internal BigNumber t;
			internal EcPointCoords x;
		}
	}

	internal partial class DsaAlgorithmBase
	{
		internal struct EventBinding
		{
			internal MessageSink J;
		}
	}

	/// <summary>RegexReplacer's match cursor: the matches (Matches), the unmatched span before the current match (PreviousEnd..MatchStart), its end (MatchEnd), the at-end flag (AtEnd) and the input text (Input).</summary>
	internal sealed class MatchState
	{
		internal System.Text.RegularExpressions.MatchCollection Matches;
		internal int MatchStart;
		internal int MatchEnd;
		internal int PreviousEnd;
		internal bool AtEnd;
		internal string Input;
	}
	internal partial class CipherTransformBase
	{
		internal struct CipherState
		{
			internal byte[] Buffer;
			internal bool IsDirty;
			internal bool IsFinal;
			internal bool IsReady;
			internal CngSymmetricBase Owner;
		}
	}

	internal partial class pO
	{
		internal struct DecryptState
		{
			internal Salsa20Engine h;
		}
	}

	internal partial class XteaAlgorithm
	{
		internal struct CipherState
		{
			internal byte[] Buffer;
			internal bool IsDirty;
			internal bool IsFinished;
			internal bool IsInitialized;
			internal bool IsValid;
			internal CurveKeyPair KeySchedule;
			internal int Length;
			internal int Offset;
			internal int Rounds;
		}
	}

	internal partial class ManagedSha3224
	{
		internal struct KeyPairHolder
		{
			internal CurveKeyPair G;
			internal CurveKeyPair J;
		}
	}

	internal partial class ManagedShake256
	{
		internal struct EcKeyState
		{
			internal EcDomainParameters H;
			internal AffinePoint T;
		}
	}

	internal partial class LI
	{
		internal struct V
		{
			internal XmlNode G;
			internal XmlNode J;
			internal ResourceLocation f;
		}
	}
}
