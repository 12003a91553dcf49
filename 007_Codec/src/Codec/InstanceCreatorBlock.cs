/*
 * A DecoderBase subclass in mode 2 that writes its raw buffer to a ByteWriter, plus a helper that
 * calls Activator.CreateInstance only when key and check match.
 */
using System;
using System.Security;

namespace Codec
{
	internal class InstanceCreatorBlock : DecoderBase
	{
		public InstanceCreatorBlock() {
			mode = 2;
		}

		public override void WriteBuffer(ByteWriter e) {
			e.Ⴄ(buffer, mode);
		}

		[SecuritySafeCritical]
		static InstanceCreatorBlock() {
			ResourceDecoder.RegisterResourceResolver();
		}

		[SecuritySafeCritical]
		internal static object CreateInstance<T>(T type, char key, short check) where T : Type
		{
			object result = null;
			// For example, key 'A' (65) with check 115 gives 65 ^ 115 = 50 and creates the
			// instance; any other pair returns null.
			if ((key ^ check) == 50)
			{
				result = Activator.CreateInstance((Type)type);
			}
			return result;
		}

		internal sealed class ConfigStrings
		{
			internal string Title;

			internal string Subtitle;

			internal string Caption;

			internal string Tag;

			internal ConfigStrings() {
			}
		}
	}
}
