/*
 * Declares, inside the partial class RRx, delegate signatures for callbacks and small structs that
 * group plain fields, so other parts of the class can pass them around.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace rqo220j
{
	internal partial class RRx
	{
		public delegate RRx.cwf CwfTransform(RRx.cwf value);

		public delegate int CountProvider();

		public delegate void ObjectHandler(object value);

		public delegate void SimpleCallback();

		public delegate void NodeHandler(RRx.zy node);

		/// <summary>
		/// The array is passed by ref, so a handler can replace the caller's array reference
		/// itself, not only its elements.
		/// </summary>
		public delegate void ArrayUpdater(ref int[] values);

		public delegate byte[] ByteReader(int index);

		public delegate bool NodePredicate(RRx.zy node);

		public delegate int IndexProvider();

		public delegate int ObjectCounter(object value);

		public delegate int PairEvaluator(RRx.cws first, RRx.cww second);

		/// <summary>
		/// Because text is passed by ref, a handler may assign a new string that the caller then
		/// sees.
		/// </summary>
		public delegate int ReferenceEvaluator(RRx.tA source, ref string text, RRx.BA target);

		public delegate int ObjectEvaluator(object value);

		public delegate void NodeCallback(RRx.zy node);

		public struct EntryRecord
		{
			public RRx.tN Item;

			public int Count;

			public string Text;
		}

		public struct FlaggedItem
		{
			public RRx.Zk Item;

			public bool Flag;
		}

		public struct IndexedItem
		{
			public int Index;

			public RRx.ZA Item;
		}

		public struct ItemPair
		{
			public RRx.ZH First;

			public RRx.ZH Second;
		}
	}
}
