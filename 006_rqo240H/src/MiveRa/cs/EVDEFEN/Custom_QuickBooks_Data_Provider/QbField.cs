using System;

namespace MiveRa.cs.EVDEFEN.Custom_QuickBooks_Data_Provider
{
	internal abstract class QbField : OwnedNode
	{
		public GFq GetOwner()
		{
			GFq gFq = this.owner;
			return gFq;
		}

		protected internal void SetOwner(object owner)
		{
			if (owner is GFq)
			{
				this.owner = (GFq)owner;
			}
		}

		/// <summary>
		/// The owner accessors below return false without an owner, except IsOwnerDefault, which
		/// returns true.
		/// </summary>
		public bool IsSecondaryNaming()
		{
			bool flag;
			if (this.owner != null)
			{
				flag = (this.owner as GFq).i();
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		public bool IsAlternateNaming()
		{
			bool flag;
			if (this.owner != null)
			{
				flag = (this.owner as GFq).V();
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		public bool IsOwnerOptionSet()
		{
			bool flag;
			if (this.owner != null)
			{
				flag = (this.owner as GFq).h();
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		public bool IsOwnerDefault()
		{
			bool flag;
			if (this.owner != null)
			{
				flag = (this.owner as GFq).e();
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

		internal int GetModMode()
		{
			int num = this.modMode;
			return num;
		}

		internal QbField() : base(new object())
		{
		}

		internal QbField(object owner, string fieldName, string xmlName, int addMode, int modMode, int filterMode) : base(owner)
		{
			this.owner = null;
			if (owner is GFq)
			{
				this.owner = (GFq)owner;
			}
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
			this.isModified = false;
		}

		internal int GetFilterMode()
		{
			int num = this.filterMode;
			return num;
		}

		internal virtual bool IsModified()
		{
			bool flag = this.isModified;
			return flag;
		}

		internal void SetModified(bool modified)
		{
			this.isModified = modified;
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

		/// <summary>
		/// Any of the EXCLUDE alternate names forces usage 2 (never sent) under alternate naming
		/// when its version condition holds. Modes 7 and 8 use addMode; modes 5 and 6 send only Id;
		/// mode 2 is always optional; mode 0 uses addMode and any other mode uses modMode.
		/// </summary>
		internal virtual int GetUsage(int mode)
		{
			int num;
			if (!this.alternateName.Equals("EXCLUDEALL") || !this.IsAlternateNaming())
			{
				if (!this.alternateName.Equals("EXCLUDE") || !this.IsAlternateNaming() || !(this.owner as GFq).G("6.0"))
				{
					if (!this.alternateName.Equals("EXCLUDEOLD") || !this.IsAlternateNaming() || !(this.owner as GFq).G("6.0"))
					{
						if (!this.alternateName.Equals("EXCLUDEUNIFIED") || !this.IsAlternateNaming() || !(this.owner as GFq).D("7.0"))
						{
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

		/// <summary>
		/// Any exception from a version check excludes the field rather than failing the request.
		/// Inclusion 0 always excludes and 2 always includes. Otherwise a field is sent when it has
		/// a value, or in modes 1 and 7 also when it was modified, so a cleared value can still be
		/// sent.
		/// </summary>
		internal virtual bool IsIncluded(int mode)
		{
			bool flag;
			try
			{
				if (this.owner != null)
				{
					if (!(this.owner as GFq).D(this.minVersion))
					{
						return false;
					}
					if (!(this.owner as GFq).G(this.maxVersion))
					{
						return false;
					}
					if (mode == 1 && !this.minModVersion.Equals(""))
					{
						if (!(this.owner as GFq).D(this.minModVersion))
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
					flag = this.HasValue() || this.isModified;
				}
				else if (mode == 1)
				{
					flag = this.HasValue() || this.isModified;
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

		internal void SetMinVersion(string version)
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
		/// requestMode is set only for the duration of ToXml and is then reset to -1. It is not
		/// restored if ToXml throws.
		/// </summary>
		internal string RenderFor(int mode)
		{
			this.requestMode = mode;
			string str = this.ToXml();
			this.requestMode = -1;
			string str1 = str;
			return str1;
		}

		internal string Render(int mode)
		{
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
					str = this.RenderFor(mode);
				}
			}
			else
			{
				str = "";
			}
			return str;
		}

		/// <summary>
		/// Throws error 201 only when the mode equals requiredMode and the field would not be
		/// included.
		/// </summary>
		internal string RenderRequired(int mode, int requiredMode)
		{
			string str;
			if (mode == requiredMode && !this.IsIncluded(mode))
			{
				throw new GKS(201, string.Concat("Required field ", this.GetFieldName(), " not specified."));
			}
			str = this.Render(mode);
			return str;
		}

		internal abstract void SetValueText(string value);

		internal abstract bool HasValue();

		internal abstract string GetValueText();

		/// <summary>
		/// From version 7.0 on, the plain xmlName always wins. Below that, a non-empty secondary
		/// name takes priority over the alternate name.
		/// </summary>
		internal virtual string GetXmlName()
		{
			string str;
			if (this.GetOwner() == null)
			{
				str = this.xmlName;
			}
			else if ((this.GetOwner() as GFq).D("7.0"))
			{
				str = this.xmlName;
			}
			else if (!this.IsSecondaryNaming() || this.secondaryName.Equals(""))
			{
				if (!this.IsAlternateNaming())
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

		internal void SetXmlName(string xmlName)
		{
			this.xmlName = xmlName;
		}

		internal virtual string GetFieldName()
		{
			string str = this.fieldName;
			return str;
		}

		private GFq owner = null;

		private string xmlName;

		protected internal string alternateName;

		protected internal string secondaryName;

		protected internal string fieldName;

		protected internal int addMode;

		protected internal int modMode;

		protected internal int filterMode;

		protected internal int inclusion;

		protected internal int requestMode = -1;

		protected internal bool isModified;

		internal string minVersion;

		internal string maxVersion = "";

		internal string minModVersion = "";

		private bool isMarked = false;

		private bool isFlagged = false;

		private bool isLocked = false;
	}
}
