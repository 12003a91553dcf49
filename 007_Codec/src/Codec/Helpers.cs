/*
 * Static wrappers over string splitting and unmanaged-memory marshaling; the static constructor
 * runs a shared initializer before any member is first used.
 */
namespace Codec {
    using System.Collections.Generic;


    internal sealed class Helpers {
        internal static Dictionary<string, int> KeyIndexes;
        internal static Dictionary<string, int> KeyCounts;
        static Helpers() {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        /// <summary>
        /// Casts value to string, so passing any other reference type throws InvalidCastException.
        /// </summary>
        internal static string[] SplitString<T0>(T0 value, string[] separator, System.StringSplitOptions options, short seed, int salt) where T0 : class
        {
            return ((string)(object)value).Split(separator, options);
        }

        /// <summary>
        /// Copies the unmanaged memory at pointer into a new boxed instance of structureType.
        /// </summary>
        internal static object ReadStructure<T0>(System.IntPtr pointer, T0 structureType, short seed, char salt) where T0 : System.Type
        {
            return System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, structureType);
        }
    }
}
