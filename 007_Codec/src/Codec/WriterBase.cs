/*
 * Serializes its child items into one element tagged with Level (49), requiring every child to be
 * a SyncBlock and creating SyncBlock children. Static helpers forward to Marshal.SizeOf,
 * TextWriter.WriteLine, string.Trim or DataGridView.MultiSelect only when two key arguments XOR to
 * a given value. Otherwise they do nothing or return null, and the size helper returns 14.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class WriterBase : ProtocolHandlerBase
	{
		static WriterBase()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public WriterBase()
		{
			Level = 49;
		}

		public override void WriteTo(ByteCursor output)
		{
			ByteCursor cursor = new ByteCursor();
			for (int counter = 0; counter < base.Items.GetCount(); counter++)
			{
				// A non-SyncBlock item raises error 222 before the output receives anything,
				// although earlier items were already written into the local cursor.
				if (!(base.Items.GetItem(counter) is SyncBlock))
				{
					throw new CodedException(222, LoginInfo.DecodeString(1162234518, 2, 'Ð'));
				}
				((SyncBlock)base.Items.GetItem(counter)).WriteTo(cursor);
			}
			cursor.SetTag(Level);
			output.WriteElement(cursor.BuildEncoded());
		}

		protected internal override StreamDecoder CreateChild()
		{
			object p = new SyncBlock();
			return (StreamDecoder)p;
		}

		internal static int GetMarshalSize<T0>(T0 type, int key1, char key2) where T0 : Type
		{
			if ((key2 ^ key1) == 87)
			{
				return Marshal.SizeOf((Type)type);
			}
			return 14;
		}

		internal static void WriteValue<T0, T1>(T1 writer, T0 value, int key1, int key2) where T0 : class where T1 : TextWriter
		{
			if ((key2 ^ key1) == 122)
			{
				writer.WriteLine((string)(object)value);
			}
		}

		internal static string TrimValue<T0>(T0 value, char[] trimChars, short key1, int key2) where T0 : class
		{
			if ((key1 ^ key2) == 38)
			{
				return ((string)(object)value).Trim(trimChars);
			}
			return null;
		}

		internal static void SetMultiSelect<T0>(T0 grid, bool value, char key1, short key2) where T0 : DataGridView
		{
			if ((key2 ^ key1) == 10)
			{
				grid.MultiSelect = value;
			}
		}

		/// <summary>
		/// Pairs an index with its owning StreamBuffer.
		/// </summary>
		internal sealed class Context
		{
			internal int Index;

			internal StreamBuffer Owner;

			internal Context()
			{
			}
		}
	}
}
