#pragma warning disable 1591

namespace App.Networking
{

	/// <summary>
	/// <p>Base class of list item nodes rendered to and parsed from xml.</p>
	/// </summary>
	internal abstract class ListItemBase : ListBase
	{
		
		protected internal string FullNameRaw;
		
		protected internal string AlternateValue;
		
		protected internal string IdValue;
		
		protected internal int DefaultResult;
		
		protected internal int AltResult;
		
		protected internal int ItemKind;
		
		protected internal int Visibility;
		
		/// <summary>
		/// <p>Mode passed to <see cref="BuildXmlForMode" /> while the xml is built; -1 otherwise.</p>
		/// </summary>
		protected internal int CurrentMode;
		
		/// <summary>
		/// <p>Value is set and retrieved using <see cref="IsDirty" /> and <see cref="SetDirty(bool)" />.</p>
		/// </summary>
		protected internal bool DirtyFlag;
		
		internal string ExcludedName;
		
		internal string ContextKey;
		
		internal string SecondaryName;
		
		private ItemState state;
		
		internal abstract void ParseXml(string xml);
		
		internal abstract string BuildXmlSafe();
		
		internal abstract bool HasChanges();
		
		internal abstract string BuildXml();
		
		public QbRequestProcessor GetContext()
		{ // GetContext
			return state.W as QbRequestProcessor;
		} // GetContext
		
		
		public bool HasEditableContext()
		{ // HasEditableContext
			// With no request processor every context query answers false, so an item built
			// without one never counts as gated, restricted or editable.
			if (state.W == null) return false; // if
			else return state.W.GetRecordToFile();
		} // HasEditableContext
		
		
		public bool IsGated()
		{ // IsGated
			if (state.W == null) return false; // if
			else return state.W.HasFlags();
		} // IsGated
		
		
		public bool IsRestricted()
		{ // IsRestricted
			if (state.W == null) return false; // if
			else return state.W.UsesManagedSecurity();
		} // IsRestricted
		
		
		/// <summary>
		/// <p>Class constructor.</p>
		/// </summary>
		internal ListItemBase()
		{ // ListItemBase
			state = new ItemState();
			state.W = null;
			CurrentMode = - 1;
			ContextKey = "";
			SecondaryName = "";
			state.h = false;
			IsEnabled = false;
			state.A = false;
		} // ListItemBase
		
		
		/// <summary>
		/// <p>Class constructor.</p>
		/// </summary>
		/// <param name="context">Request processor reference
		/// </param>
		/// <param name="idValue">Identifier value
		/// </param>
		/// <param name="text">Node name
		/// </param>
		/// <param name="defaultResult">Default result
		/// </param>
		/// <param name="altResult">Alternate result
		/// </param>
		/// <param name="kind">Item kind
		/// </param>
		internal ListItemBase(object context, string idValue, string text, int defaultResult, int altResult, int kind)
		{
			state = new ItemState();
			state.W = null;
			CurrentMode = - 1;
			ContextKey = "";
			SecondaryName = "";
			state.h = false;
			IsEnabled = false;
			state.A = false;
			state.W = null;
			// A context of any other type is ignored and leaves the item without a request
			// processor.
			if (context is QbRequestProcessor)
			{
				state.W = (QbRequestProcessor)context;
			} // if
			Visibility = 1;
			FullNameRaw = "";
			AlternateValue = "";
			ExcludedName = "";
			ContextKey = "";
			Text = text;
			IdValue = idValue;
			DefaultResult = defaultResult;
			AltResult = altResult;
			ItemKind = kind;
			DirtyFlag = false;
		} // ListItemBase
		
		
		internal int GetKind()
		{
			return ItemKind;
		} // GetKind
		
		
		internal virtual bool IsDirty()
		{
			return DirtyFlag;
		} // IsDirty
		
		
		internal void SetDirty(bool value)
		{
			DirtyFlag = value;
		} // SetDirty
		
		
		public bool IsLocked()
		{
			return state.h;
		} // IsLocked
		
		
		public bool IsActive()
		{
			return IsEnabled;
		} // IsActive
		
		
		public bool IsSuppressed()
		{
			return state.A;
		} // IsSuppressed
		
		
		/// <summary>
		/// <p>Retrieve the render mode based on the request action passed.</p>
		/// </summary>
		/// <param name="action">Request action type
		/// </param>
		/// <returns>Render mode
		/// </returns>
		internal virtual int ResolveMode(int action)
		{ // ResolveMode
			// The gated exclusion names force mode 2 before the action is checked, each guarded by
			// its own version limit.
			if (FullNameRaw.Equals("EXCLUDEALL") && IsGated()) return 2;
			if (FullNameRaw.Equals("EXCLUDE") && IsGated() && state.W.IsSessionVersionAtMost("6.0")) return 2;
			if (FullNameRaw.Equals("EXCLUDEOLD") && IsGated() && state.W.IsSessionVersionAtMost("6.0")) return 2;
			if (FullNameRaw.Equals("EXCLUDEUNIFIED") && IsGated() && state.W.IsVersionAtMost("7.0")) return 2;
			if (action == 7 || action == 8) return DefaultResult;
			// For actions 5 and 6 only an item whose identifier is exactly "Id" gets mode 0; all
			// others get mode 2.
			if (action == 5 || action == 6) return IdValue.Equals("Id") ? 0 : 2;
			if (action == 2) return 1;
			if (action == 0) return DefaultResult;
			// Actions not listed, including 1, 3 and 4, fall back to the alternate result.
			return AltResult;
		} // ResolveMode
		
		
		/// <summary>
		/// <p>Method indicates whether the node is included for an operation.</p>
		/// </summary>
		/// <returns><c>true</c> node is included for the operation, <c>false</c> node isn't included
		/// </returns>
		internal virtual bool IsVisibleFor(int mode)
		{ // IsVisibleFor
			// A version check that throws makes the node hidden instead of failing the whole
			// request.
			try
			{
				if (state.W != null)
				{
					// Empty version strings are passed through as they are; how they compare is up
					// to the request processor.
					if (! state.W.IsVersionAtMost(ExcludedName)) return false;
					if (! state.W.IsSessionVersionAtMost(ContextKey)) return false;
					if (mode == 1 && ! SecondaryName.Equals(""))
					{
						if (! state.W.IsVersionAtMost(SecondaryName)) return false;
					} // if
				} // if
			}
			catch (System.Exception)
			{
				return false;
			} // catch
			// Visibility 0 always hides and 2 always shows; any other value depends on changes,
			// and modes 1 and 7 also count a node marked dirty.
			if (Visibility == 0) return false;
			if (Visibility == 2) return true;
			if (mode == 8) return HasChanges();
			if (mode == 7) return HasChanges() || DirtyFlag;
			if (mode != 1) return HasChanges();
			return HasChanges() || DirtyFlag;
		} // IsVisibleFor
		
		
		internal string BuildXmlForMode(int mode)
		{
			CurrentMode = mode;
			string xml = BuildXml();
			CurrentMode = - 1;
			return xml;
		} // BuildXmlForMode
		
		
		/// <summary>
		/// <p>Get the node's name.</p>
		/// </summary>
		internal virtual string GetDisplayName()
		{
			if (GetContext() == null) return Text;
			// Outside version 7.0 or below the plain node name is used regardless of the alternate
			// or full names.
			if (! GetContext().IsVersionAtMost("7.0")) return Text;
			if (HasEditableContext() && ! AlternateValue.Equals("")) return AlternateValue;
			if (IsGated()) return FullNameRaw.Equals("") ? Text : FullNameRaw;
			return Text;
		} // GetDisplayName
		
		
		/// <summary>
		/// <p>Get the identifier value.</p>
		/// </summary>
		internal virtual string GetIdentifier()
		{
			return IdValue;
		} // GetIdentifier
	} // ListItemBase
} // App.Networking
#pragma warning restore 1591
