/*
 * Abstract base for data items. It holds shared fields for the enabled, compressed and locked
 * flags, the name, label and description, the owning list, the tree node and the login context. It
 * also inherits the static newline constants.
 */
using System;
using System.Windows.Forms;

namespace Codec
{
	internal abstract class DataItemBase : NewlineConstants, ICloneable
	{
		internal bool IsEnabled;

		internal string Name;

		internal string Label;

		internal string Description;

		internal TrackedArrayList Owner;

		internal IArchive Details;

		internal bool IsCompressed;

		internal bool IsLocked;

		internal TreeNode Metadata;

		internal LoginInfo Context;

		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		public override bool Equals(object obj)
		{
			bool result = base.Equals(obj);
			return result;
		}

		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			return result;
		}

		public virtual string GetDisplayText()
		{
			return null;
		}

		public virtual void Attach(DataItemBase item)
		{
		}

		protected DataItemBase()
		{
		}
	}
}
