/*
 * Turns integer flags into RegexOptions, stores them with a pattern, and runs that pattern over
 * input to produce a Matcher. Replace is a one-shot helper that returns the input unchanged when
 * nothing matches. Two static helpers perform their library call only when their two numeric
 * arguments combine to a required value.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Codec
{
	internal sealed class RegexPattern
	{
		private ResourceChecker.PatternOptions settings;

		public RegexPattern(string pattern) : this(pattern, 0)
		{
		}

		public RegexPattern(string pattern, int flags)
		{
			settings = new ResourceChecker.PatternOptions();
			settings.Options = RegexOptions.None;
			// Bit 1 wins over bit 2, so flags 3 yields Singleline without Multiline.
			if ((flags & 1) == 1)
			{
				settings.Options = settings.Options | RegexOptions.Singleline;
			}
			else if ((flags & 2) == 2)
			{
				settings.Options = settings.Options | RegexOptions.Multiline;
			}
			if ((flags & 4) == 4)
			{
				settings.Options = settings.Options | RegexOptions.IgnoreCase;
			}
			// CultureInvariant is added whatever flags are given, including zero.
			settings.Options = settings.Options | RegexOptions.CultureInvariant;
			settings.Pattern = pattern;
		}

		public Matcher Search(string input)
		{
			return new Matcher(input, PageRenderer.MatchAll<string, string>(input, settings.Pattern, settings.Options, 429, 417));
		}

		public static string Replace(string input, string pattern, string replacement)
		{
			Matcher matcher = new RegexPattern(pattern, 0).Search(input);
			if (matcher.HasMatch())
			{
				return matcher.ReplaceMatches(replacement);
			}
			return input;
		}

		[SecuritySafeCritical]
		internal static HashAlgorithm CreateHasher<T>(T name, short key, int salt) where T : class
		{
			if ((key ^ salt) - 83 == 0)
			{
				return HashAlgorithm.Create((string)(object)name);
			}
			// Any other key and salt combination yields null instead of a hasher.
			return null;
		}

		[SecuritySafeCritical]
		internal static int LastIndexOfChar<T>(T text, char value, short key, short salt) where T : class
		{
			if ((salt ^ key) - 34 == 0)
			{
				return ((string)(object)text).LastIndexOf(value);
			}
			// A mismatched pair returns the fixed value 11, not a search result.
			return 11;
		}
	}
}
