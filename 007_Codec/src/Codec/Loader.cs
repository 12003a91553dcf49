/*
 * Defines an abstract loader that stores a text value, plus a factory that chooses one of two
 * concrete loaders by comparing a name against decoded strings. It also holds key-guarded helpers
 * that parse an integer, set a dialog filter or read a stream.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Codec
{
    internal abstract class Loader
    {
        public abstract Handle Load(ComponentBase component);

        public abstract Context Parse(ComponentBase component);

        protected string text = null;

        protected Loader(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Passes a null argument, so the selected loader is constructed with null.
        /// </summary>
        public static Loader Create(string name) => Loader.Build(name, null) as Loader;

        public static Loader Build(string name, string argument)
        {
            object loader;
            if (Hash224Algorithm.AreEqual<string, string>(name, DataHelper.DecodeString(9L, 2, 1907219149), 174, 224))
            {
                loader = new ConfigCodec(argument);
            }
            else if (Hash224Algorithm.AreEqual<string, string>(name, StringDecoder2.DecodeString(857409170, 'u', 4), 262, 328))
            {
                loader = new ElementFactory(argument);
            }
            else
            {
                // Any other name throws, with the argument appended to a decoded message.
                throw new Exception(DsaKeyPair.DecodeString(12, 115046262, 4) + argument);
            }
            return loader as Loader;
        }

        /// <summary>内部使用</summary>
        internal static int ParseInt<T>(T value, NumberStyles style, int key, char check) where T : class
        {
            // The value is parsed only when key XOR check equals 45; otherwise the fixed 12 is
            // returned without reading the value.
            if (((key ^ check) - 45) != 0)
            {
                return 12;
            }
            return int.Parse((string)(object)value, style);
        }

        /// <summary>内部使用</summary>
        internal static void SetFileFilter<T0, T1>(T1 dialog, T0 filter, char check, short key) where T0 : class where T1 : FileDialog
        {
            // With mismatched keys the filter stays unchanged and no error is raised.
            if (((key ^ check) - 37) == 0)
            {
                dialog.Filter = (string)(object)filter;
            }
        }

        /// <summary>内部使用</summary>
        internal static int ReadStream<T>(T stream, byte[] buffer, int offset, int count, int check, int key) where T : Stream
        {
            // Returns 11 without reading when key XOR check is not 51.
            if (((key ^ check) - 51) != 0)
            {
                return 11;
            }
            return stream.Read(buffer, offset, count);
        }
    }
}
