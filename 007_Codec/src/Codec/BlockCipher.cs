/*
 * Decrypts data with a block cipher whose key is expanded once, in the constructor, into a
 * schedule that is reused for every block. For CFB and OFB modes each block goes through the
 * cipher's encrypt direction, because those feedback modes build a keystream with it even when
 * decrypting. The static helpers act only when their key and salt XOR to a fixed value.
 */
#nullable disable

using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Codec;

internal sealed class BlockCipher : DecryptorBase
{
	[StructLayout(LayoutKind.Auto)]
	internal struct KeyMaterial
	{
		internal byte[] Bytes;
	}

	private AlgorithmRegistry.KeySchedule schedule = new AlgorithmRegistry.KeySchedule();

	static BlockCipher()
	{
		StaticInitializer.Initialize();
	}

	internal BlockCipher(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
		: base(iv, 8, 8, mode, padding)
	{
		if (Mode != CipherMode.CFB && Mode != CipherMode.OFB)
		{
			schedule.Keys = (int[])CipherHelpers.ExpandKey(key);
		}
		else
		{
			schedule.Keys = (int[])CipherHelpers.ExpandKey(key);
		}
		CanTransformMultipleBlocks = true;
		CanReuseTransform = true;
	}

	protected override void ProcessBlocks()
	{
		// All modes other than CFB and OFB invert the cipher on each block.
		bool blockMode = Mode != CipherMode.CFB && Mode != CipherMode.OFB;
		if (blockMode)
		{
			CipherHelpers.DecryptBlock(Block, schedule.Keys);
			return;
		}
		CipherHelpers.EncryptBlock(Block, schedule.Keys);
	}

	internal static Version GetRuntimeVersion(int key, char salt)
	{
		// Key 0 with salt 62 passes. Any other XOR result returns null.
		if (((salt ^ key) - 62) != 0)
		{
			return null;
		}
		return Environment.Version;
	}

	internal static string[] ReadFileLines<T>(T path, int key, char salt) where T : class
	{
		if (((key ^ salt) - 40) != 0)
		{
			return null;
		}
		return File.ReadAllLines((string)(object)path);
	}

	internal static void SetGridBackground<T>(T grid, Color color, short key, int salt) where T : DataGridView
	{
		// When the check fails, the grid is left unchanged.
		if (((salt ^ key) - 95) == 0)
		{
			grid.BackgroundColor = color;
		}
	}
}
