// The obfuscator's call forwards and start-up hook that the built Ciphers classes call and that nothing defines: each
// forwards to one framework member; the two trailing key arguments are dummies.
using System;
using System.Security.Cryptography;

namespace Ciphers
{
	internal static class ModuleInit
	{
		// The start-up hook of the static constructors: it runs no code of its own here.
		internal static void Initialize()
		{
		}
	}

	internal static class GenericInvoker
	{
		internal static void Invoke<T0>(T0 hash, int key1, char key2) where T0 : HashAlgorithm
		{
			hash.Initialize();
		}

		internal static void Initialize<T0>(T0 hash, int key1, char key2) where T0 : HashAlgorithm
		{
			hash.Initialize();
		}
	}

	internal static class ArrayCopyHelper
	{
		internal static void Copy<T0, T1>(T0 source, int sourceIndex, T1 destination, int destinationIndex, int length, char key1, int key2) where T0 : class where T1 : class
		{
			Array.Copy((Array)(object)source, sourceIndex, (Array)(object)destination, destinationIndex, length);
		}
	}
}
