/*
 * Compiles nothing up front: it keeps a pattern and options derived from flag bits, and each R
 * call runs Regex.Matches over the input and hands the input and its matches to an mps.
 */
using System.Windows.Forms;

namespace dro150d
{
    sealed class mpD
    {
        public mpD(string pattern)
            : this(pattern, 0)
        {
        }

        System.Text.RegularExpressions.RegexOptions _options = System.Text.RegularExpressions.RegexOptions.None;
        string _pattern = "";
        public mpD(string pattern, int flags)
        {
            _options = System.Text.RegularExpressions.RegexOptions.None;
            // Bit 1 wins over bit 2: flags 3 yields Singleline only, since Multiline is checked
            // just when bit 1 is clear.
            if ((flags & 1) == 1) {
                _options |= System.Text.RegularExpressions.RegexOptions.Singleline;
            }
            else if ((flags & 2) == 2) {
                _options |= System.Text.RegularExpressions.RegexOptions.Multiline;
            }
            if ((flags & 4) == 4) {
                _options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
            }
            // Added for every flags value.
            _options |= System.Text.RegularExpressions.RegexOptions.CultureInvariant;

            _pattern = pattern;
        }

        public mps R(string input)
        {
            mps result = new mps(input, System.Text.RegularExpressions.Regex.Matches(input, _pattern, _options));
            return result;
        }
    }
}
