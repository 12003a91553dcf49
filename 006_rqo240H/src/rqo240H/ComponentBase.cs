namespace rqo240H
{
	/// <summary>
	/// Base of the components: the object they lock on, and their owner.
	/// </summary>
	internal class ComponentBase : System.IDisposable
	{
		public object ownerObject;
		protected internal object syncRoot;

		protected internal ComponentBase(object sync)
		{
			if (sync == null)
			{
				throw new ComponentException(202, "Synchronization object cannot be null.");
			}
			syncRoot = sync;
		}

		/// <summary>Sets the owner.</summary>
		public void SetOwner(object owner)
		{
			ownerObject = owner;
		}

		/// <summary>The components hold nothing that needs releasing.</summary>
		public virtual void Dispose()
		{
		}

		/// <summary>The length of a string, 0 for null.</summary>
		public int LengthOf(string value)
		{
			return value == null ? 0 : value.Length;
		}
	}
}
