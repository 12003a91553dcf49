/*
 * Holds a named byte payload with an enabled flag, and getters return the stored name, array and
 * flag. The constructor stores the caller's array reference itself, while SetPayload stores
 * whatever StringOps.CopyBytes returns.
 */
using System.Runtime.InteropServices;

namespace Codec
{
	internal sealed class MemoryBlock : DataItemBase
	{
		private byte[] payload;

		private ChannelHandler.NameHolder nameHolder;

		public MemoryBlock(string name, byte[] data, bool enabled)
		{
			// These first three assignments are overwritten right after, so the final state comes
			// only from the constructor arguments.
			nameHolder.Name = (string)StringPool.Get(9, 1902181548, 1);
			payload = new byte[0];
			IsEnabled = false;
			nameHolder.Name = name;
			payload = data;
			IsEnabled = enabled;
		}

		public string GetTextValue()
		{
			return nameHolder.Name;
		}

		public new byte[] BuildVersionText()
		{
			return payload;
		}

		public bool GetFlag()
		{
			return IsEnabled;
		}

		public void SetPayload(byte[] data)
		{
			payload = StringOps.CopyBytes(data);
		}

		public override object Clone()
		{
			return MemberwiseClone();
		}

		static MemoryBlock()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		internal static nint AllocateUnmanaged(int size, int seed, char salt)
		{
			// Returns 0 unless seed XOR salt equals 58. For example, seed 100 and a salt with code
			// 94 give 100 ^ 94 = 58, which allocates. Memory from AllocHGlobal must be released
			// with Marshal.FreeHGlobal.
			if ((seed ^ salt) - 58 != 0)
			{
				return 0;
			}
			return Marshal.AllocHGlobal(size);
		}
	}
}
