/*
 * Builds regular expressions from an integer flag set and applies them through MatchCursor.
 * Replace is a one-shot helper that builds a matcher and returns the input unchanged when nothing
 * matches. The static generic helpers forward to Stream, Assembly and Process calls only when
 * their two key arguments pass an XOR check.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Codec
{
	internal sealed class PatternMatcher
	{
		public PatternMatcher(string pattern) : this(pattern, 0)
		{
		}

		public PatternMatcher(string pattern, int options)
		{
			this.patternHolder = new ResourceLocator.Holder();
			this.options = RegexOptions.None;
			this.patternHolder.Data = Resources.Ⴓ(1631142465, pattern, 5) as string;
			this.options = RegexOptions.None;
			// Singleline and Multiline are exclusive here: options 3 sets only Singleline, and 2
			// sets Multiline only when bit 1 is clear.
			if ((options & 1) == 1)
			{
				this.options |= RegexOptions.Singleline;
			}
			else if ((options & 2) == 2)
			{
				this.options |= RegexOptions.Multiline;
			}
			if ((options & 4) == 4)
			{
				this.options |= RegexOptions.IgnoreCase;
			}
			// CultureInvariant is added for every options value, including 0.
			this.options |= RegexOptions.CultureInvariant;
			this.patternHolder.Data = pattern;
		}

		public MatchCursor Match(string input)
		{
			return new MatchCursor(input, ReplaceHelper.Ⴈ<string, string>(input, this.patternHolder.Data, this.options, 441, 416));
		}

		public static string Replace(string input, string pattern, string replacement)
		{
			object result;
			MatchCursor match = new PatternMatcher(pattern, 0).Match(input);
			if (match.GetFound())
			{
				result = match.ParseValue(replacement);
			}
			else
			{
				result = input;
			}
			return (string)result;
		}

		static PatternMatcher()
		{
			Bootstrap.Ⴗ();
		}

		internal static long SeekStream<T0>(T0 stream, long offset, SeekOrigin origin, char key1, char key2) where T0 : Stream
		{
			// For example, key1 'A' (65) and key2 'Y' (89) give 65 XOR 89 = 24 and the seek runs;
			// any other pair returns 2 without touching the stream.
			if ((key2 ^ key1) - 24 == 0)
			{
				return stream.Seek(offset, origin);
			}
			return 2L;
		}

		internal static void SetStreamPosition<T0>(T0 stream, long position, short key1, int key2) where T0 : Stream
		{
			if ((key2 ^ key1) - 12 == 0)
			{
				stream.Position = position;
			}
		}

		internal static string[] GetResourceNames<T0>(T0 assembly, short key1, short key2) where T0 : Assembly
		{
			if ((key1 ^ key2) - 35 == 0)
			{
				return assembly.GetManifestResourceNames();
			}
			return null;
		}

		internal static Process[] FindProcesses(short key1, char key2)
		{
			if ((key2 ^ key1) - 98 == 0)
			{
				return Process.GetProcesses();
			}
			return null;
		}

		private RegexOptions options;

		private ResourceLocator.Holder patternHolder;
	}
}
