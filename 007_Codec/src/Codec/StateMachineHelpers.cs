/*
 * Collects static helpers that each pass their leading arguments to a single framework call and
 * hand back that call's result unchanged.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Codec
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class StateMachineHelpers
    {
        static StateMachineHelpers()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        internal static int MinimumOf(int first, int second, char check, char seed)
        {
            return Math.Min(first, second);
        }

        /// <summary>
        /// ComputeHash reads the stream from its current position to the end, so the caller must
        /// position the stream first, and it is left at the end afterward.
        /// </summary>
        internal static byte[] ComputeHashBytes<T0, T1>(T0 algorithm, T1 input, char check, char seed)
            where T0 : HashAlgorithm
            where T1 : Stream
        {
            return algorithm.ComputeHash(input);
        }

        /// <summary>
        /// The value is cast through object to string, so a non-string argument throws
        /// InvalidCastException; null or text such as "12a" returns false and sets result to 0.
        /// </summary>
        internal static bool TryParseInt<T0>(T0 value, ref int result, char check, int seed) where T0 : class
        {
            return int.TryParse((string)(object)value, out result);
        }

        internal static void SetHeaderSizeMode<T0>(T0 grid, DataGridViewColumnHeadersHeightSizeMode mode, int check, char seed) where T0 : DataGridView
        {
            grid.ColumnHeadersHeightSizeMode = mode;
        }
    }
}
