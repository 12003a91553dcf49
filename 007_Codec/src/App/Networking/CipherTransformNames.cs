using System.Security.Cryptography;

namespace App.Networking
{
	/// <summary>
	/// The block-mode transform's members under the names the Codec transforms use (the renamer gave them other names in
	/// each file): bi/canReuseTransform, bj/canTransformMultipleBlocks, bm/block the block worked on in place, bo/mode.
	/// </summary>
	partial class CipherTransformCore
	{
		protected bool bi { get { return ReuseAllowed; } set { ReuseAllowed = value; } }
		protected bool bj { get { return MultiBlockAllowed; } set { MultiBlockAllowed = value; } }
		protected byte[] bm { get { return ChainBuffer; } }
		protected bool canReuseTransform { get { return ReuseAllowed; } set { ReuseAllowed = value; } }
		protected bool canTransformMultipleBlocks { get { return MultiBlockAllowed; } set { MultiBlockAllowed = value; } }
		protected byte[] block { get { return ChainBuffer; } }
		protected CipherMode bo { get { return BlockMode; } }
		protected CipherMode mode { get { return BlockMode; } }
	}
}
