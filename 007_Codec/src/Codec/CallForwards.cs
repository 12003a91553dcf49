// The obfuscator's call forwards that the Codec classes call and nothing defines: each forwards to one
// framework member; the two trailing key arguments are dummies.
using System;

namespace Codec
{
	internal static class ExceptionTextHelper
	{
		internal static string GetText<T0>(T0 exception, char key1, char key2) where T0 : Exception
		{
			return exception.Message;
		}
	}
}
