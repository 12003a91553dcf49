/*
 * ItemProcessor is a node list that encodes each of its children as a PipelineStage into one
 * wrapped element and builds PipelineStage nodes when it creates children. It also carries
 * string-trim and ListView helpers and a nested ItemContext holder.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Windows.Forms;
using Hashing;


namespace Hashing
{
    #region Auxillary Types

    internal sealed class ItemProcessor : NodeListBase
    {
        public ItemProcessor()
        {
            // WriteTo passes this value to SetOffset; PipelineStage uses 48.
            this.limit = 49;
        }

        [SecuritySafeCritical]
        static ItemProcessor()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        public override void WriteTo(DerCodec codec)
        {
            DerCodec content = new DerCodec();
            // Children are encoded into the scratch codec in index order, so the caller's codec is
            // not touched until every child has been written.
            for (int index = 0; index < base.Items.CountItems(); index++)
            {
                // Every item must be a PipelineStage. Otherwise AppException 222 is thrown, and
                // the caller's codec stays unchanged.
                if (!(base.Items.FetchItem(index) is PipelineStage))
                    throw new AppException(222, StringTable.DecodeString(5, null, 730694873));
                ((PipelineStage)base.Items.FetchItem(index)).WriteTo(content);
            }
            // Only after all children are written is the scratch content given the limit and
            // emitted as one element into the caller's codec.
            content.SetOffset(limit);
            codec.WriteElement(content.ReadEncodedObject());
        }

        protected internal override StreamDecoder3 CreateNode()
        {
            // New nodes are PipelineStage instances, which matches the type check in WriteTo.
            return new PipelineStage();
        }

        [SecuritySafeCritical]
        internal static string TrimText<T0>(T0 text, char[] trimChars, char key, short seed) where T0 : class
        {
            // A null or empty trimChars array makes Trim remove white space instead.
            return ((string)(object)text).Trim(trimChars);
        }

        [SecuritySafeCritical]
        internal static void ConfigureColumns<T0>(T0 listView, bool allowReorder, short key, char seed) where T0 : ListView
        {
            listView.AllowColumnReorder = allowReorder;
        }

        /// <summary>
        /// Plain field bag; every field starts at its default value.
        /// </summary>
        internal sealed class ItemContext
        {
            internal string Name;
            internal string Label;
            internal int Line;
            internal int Column;
            internal ItemList Style;
            internal IClientSession Owner;
            internal bool IsSelected;
            internal bool IsVisible;

            internal ItemContext()
            {
            }
        }
    }
    #endregion //Auxillary Types
}
