/*
 * Abstract base for one XML request field. It keeps the owning component, element names, the add,
 * modify and filter usage codes, an inclusion setting, version limits and three flags. Rendering
 * for a mode goes through RenderIfIncluded: GetUsage gives 0 (required), 1 (optional) or 2 (left
 * out), IsIncluded checks the session version and whether the field holds a value, and e sets
 * renderMode around the subclass's ToXml. GetXmlName picks the element name from the session's
 * version and regional settings.
 */
using System;

namespace rqo240H
{
	internal abstract class QbField : OwnedNode
	{
		public QbxmlComponent V()
		{
			QbxmlComponent gFq = this.owner;
			return gFq;
		}

		/// <summary>
		/// An owner that is neither null nor a QbxmlComponent is ignored, and the current owner
		/// stays.
		/// </summary>
		protected internal void SetOwner(object owner)
		{
			if (owner == null || owner is QbxmlComponent)
			{
				this.owner = (QbxmlComponent)owner;
			}
		}

		/// <summary>
		/// The owner accessors below return false without an owner, except IsMaxLengthEnforced, which
		/// returns true.
		/// </summary>
		public bool IsSecondaryNaming()
		{
			bool flag;
			if (this.owner != null)
			{
				flag = owner .IsUkOrAustraliaVersion();
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		public bool HasRegionalVersion()
		{
			bool flag;
			if (this.owner != null)
			{
				flag = owner .IsRegionalVersion();
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		public bool IsExporting()
		{
			bool flag;
			if (this.owner != null)
			{
				flag = owner .IsExporting();
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		public bool IsMaxLengthEnforced()
		{
			bool flag;
			if (this.owner != null)
			{
				flag = ((QbxmlSession)this.owner).GetEnforceMaxLength();
			}
			else
			{
				flag = true;
			}
			return flag;
		}

		internal void SetAddMode(int addMode)
		{
			this.addMode = addMode;
		}

		internal int GetAddMode()
		{
			int num = this.addMode;
			return num;
		}

		internal int A()
		{
			int num = this.modMode;
			return num;
		}

		internal QbField() : base(new object())
		{
		}

		internal QbField(object owner, string fieldName, string xmlName, int addMode, int modMode, int filterMode) : base(owner)
		{
			// The owner given to OwnedNode is handled there; this private owner is set only for a
			// QbxmlComponent, so other objects leave it null and the accessors fall back to their
			// no-owner results.
			this.owner = null;
			if (owner is QbxmlComponent)
			{
				this.owner = (QbxmlComponent)owner;
			}
			// Inclusion 1 lets IsIncluded decide by value and mode; 0 and 2 override that.
			this.inclusion = 1;
			this.alternateName = "";
			this.secondaryName = "";
			this.minVersion = "";
			this.maxVersion = "";
			this.xmlName = xmlName;
			this.fieldName = fieldName;
			this.addMode = addMode;
			this.modMode = modMode;
			this.filterMode = filterMode;
			this.modified = false;
		}

		internal int J()
		{
			int num = this.filterMode;
			return num;
		}

		internal virtual bool IsModified()
		{
			bool flag = this.modified;
			return flag;
		}

		internal void SetModified(bool modified)
		{
			this.modified = modified;
		}

		public void SetAlternateName(string name)
		{
			this.alternateName = name;
		}

		public void SetSecondaryName(string name)
		{
			this.secondaryName = name;
		}

		public void Mark()
		{
			this.isMarked = true;
		}

		/// <summary>Takes part in online-edition requests (not marked).</summary>
		public bool p()
		{
			return !this.isMarked;
		}

		/// <summary>Takes part in desktop requests (not flagged).</summary>
		public bool b()
		{
			return !this.isFlagged;
		}

		public bool IsMarked()
		{
			bool flag = this.isMarked;
			return flag;
		}

		public void Flag()
		{
			this.isFlagged = true;
		}

		public bool IsFlagged()
		{
			bool flag = this.isFlagged;
			return flag;
		}

		public void Unflag()
		{
			this.isFlagged = false;
		}

		public void Lock()
		{
			this.isLocked = true;
		}

		public bool IsLocked()
		{
			bool flag = this.isLocked;
			return flag;
		}

		internal int GetInclusion()
		{
			int num = this.inclusion;
			return num;
		}

		internal void SetInclusion(int inclusion)
		{
			this.inclusion = inclusion;
		}

		internal virtual int GetUsage(int mode)
		{
			int num;
			// Markers in alternateName act only for regional versions: EXCLUDEALL at any version,
			// EXCLUDE and EXCLUDEOLD at 6.0 or lower, EXCLUDEUNIFIED at 7.0 or higher, each
			// forcing 2. HasRegionalVersion is false without an owner, so the owner casts after it
			// run only when an owner exists.
			if (!this.alternateName.Equals("EXCLUDEALL") || !this.HasRegionalVersion())
			{
				if (!this.alternateName.Equals("EXCLUDE") || !this.HasRegionalVersion() || !((QbxmlSession)this.owner).IsVersionAtMost("6.0"))
				{
					if (!this.alternateName.Equals("EXCLUDEOLD") || !this.HasRegionalVersion() || !((QbxmlSession)this.owner).IsVersionAtMost("6.0"))
					{
						if (!this.alternateName.Equals("EXCLUDEUNIFIED") || !this.HasRegionalVersion() || !((QbxmlSession)this.owner).IsVersionAtLeast("7.0"))
						{
							// Otherwise modes 7 and 8 use addMode, modes 5 and 6 allow only the
							// field named Id (0, else 2), mode 2 makes every field optional, mode
							// 0 uses addMode and any other mode uses modMode. Example: addMode 0
							// and modMode 1 give 0 in mode 0 and 1 in mode 1.
							if ((mode == 7 ? false : mode != 8))
							{
								if ((mode == 5 ? false : mode != 6))
								{
									if (mode != 2)
									{
										num = (mode == 0 ? this.addMode : this.modMode);
									}
									else
									{
										num = 1;
									}
								}
								else
								{
									num = (this.fieldName.Equals("Id") ? 0 : 2);
								}
							}
							else
							{
								num = this.addMode;
							}
						}
						else
						{
							num = 2;
						}
					}
					else
					{
						num = 2;
					}
				}
				else
				{
					num = 2;
				}
			}
			else
			{
				num = 2;
			}
			return num;
		}

		internal virtual bool IsIncluded(int mode)
		{
			bool flag;
			try
			{
				// Any exception from the version checks excludes the field instead of propagating;
				// minModVersion is consulted only in mode 1.
				if (this.owner != null)
				{
					if (!((QbxmlSession)this.owner).IsVersionAtLeast(this.minVersion))
					{
						return false;
					}
					if (!((QbxmlSession)this.owner).IsVersionAtMost(this.maxVersion))
					{
						return false;
					}
					if (mode == 1 && !this.minModVersion.Equals(""))
					{
						if (!((QbxmlSession)this.owner).IsVersionAtLeast(this.minModVersion))
						{
							return false;
						}
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
			// With inclusion 1, modes 7 and 1 also write a field that was modified but holds no
			// value, so a value cleared after being set is still written; other modes need a
			// value.
			if (this.inclusion == 0)
			{
				flag = false;
			}
			else if (this.inclusion == 2)
			{
				flag = true;
			}
			else if (mode != 8)
			{
				if (mode == 7)
				{
					flag = this.HasValue() || this.modified;
				}
				else if (mode == 1)
				{
					flag = this.HasValue() || this.modified;
				}
				else
				{
					flag = this.HasValue();
				}
			}
			else
			{
				flag = this.HasValue();
			}
			return flag;
		}

		internal void h(string version)
		{
			this.minVersion = version;
		}

		internal void SetMinModVersion(string version)
		{
			this.minModVersion = version;
		}

		internal void SetMaxVersion(string version)
		{
			this.maxVersion = version;
		}

		/// <summary>
		/// renderMode is set only for the duration of ToXml and is then reset to -1. It is not
		/// restored if ToXml throws.
		/// </summary>
		internal string e(int mode)
		{
			this.renderMode = mode;
			string str = this.ToXml();
			this.renderMode = -1;
			string str1 = str;
			return str1;
		}

		internal string RenderIfIncluded(int mode)
		{
			// Usage 2 returns before IsIncluded, so excluded fields never reach the version
			// checks.
			int num = this.GetUsage(mode);
			string str;
			if (num != 2)
			{
				if (!this.IsIncluded(mode))
				{
					str = "";
				}
				else
				{
					str = this.e(mode);
				}
			}
			else
			{
				str = "";
			}
			return str;
		}

		internal string RenderRequired(int mode, int requiredMode)
		{
			string str;
			// A missing field is an error (201, named through oM) only when mode equals
			// requiredMode; otherwise this renders like RenderIfIncluded and may return an empty
			// string.
			if (mode == requiredMode && !this.IsIncluded(mode))
			{
				throw new QbxmlException(201, string.Concat("Required field ", this.oM(), " not specified."));
			}
			str = this.RenderIfIncluded(mode);
			return str;
		}

		internal abstract void SetText(string value);

		internal abstract bool HasValue();

		internal abstract string GetText();

		internal virtual string GetXmlName()
		{
			string str;
			// Without an owner, or at version 7.0 or later, the plain xmlName is used. Below 7.0,
			// a non-empty secondaryName wins when IsSecondaryNaming is true, then a non-empty
			// alternateName when HasRegionalVersion is true.
			if (this.V() == null)
			{
				str = this.xmlName;
			}
			else if (((QbxmlSession)this.V()).IsVersionAtLeast("7.0"))
			{
				str = this.xmlName;
			}
			else if (!this.IsSecondaryNaming() || this.secondaryName.Equals(""))
			{
				if (!this.HasRegionalVersion())
				{
					str = this.xmlName;
				}
				else
				{
					str = (this.alternateName.Equals("") ? this.xmlName : this.alternateName);
				}
			}
			else
			{
				str = this.secondaryName;
			}
			return str;
		}

		internal abstract string ToXml();

		internal void F(string xmlName)
		{
			this.xmlName = xmlName;
		}

		internal virtual string oM()
		{
			string str = this.fieldName;
			return str;
		}

		private QbxmlComponent owner = null;

		private string xmlName;

		protected internal string alternateName;

		protected internal string secondaryName;

		protected internal string fieldName;

		protected internal int addMode;

		protected internal int modMode;

		protected internal int filterMode;

		protected internal int inclusion;

		/// <summary>
		/// -1 means no render is under way; e and the aggregate renderers set other values.
		/// </summary>
		protected internal int renderMode = -1;

		protected internal bool modified;

		internal string minVersion;

		internal string maxVersion = "";

		internal string minModVersion = "";

		/// <summary>
		/// Set by Mark, Flag and Lock; only the Flag state has a reset here, through Unflag.
		/// </summary>
		private bool isMarked = false;

		private bool isFlagged = false;

		private bool isLocked = false;
	}
}
