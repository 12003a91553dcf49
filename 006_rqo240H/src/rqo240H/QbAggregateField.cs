/*
 * A field group whose rendered XML can be cached. SetXml parses a string into the child fields and
 * keeps the string in o. GetXml and M return o, or else W, while no child is modified, and
 * otherwise render afresh with render mode 7. RenderWithOwner attaches an owner to the group and
 * its children only while that render runs.
 */
namespace rqo240H
{
	internal class QbAggregateField : QbFieldGroup
	{
		/// <summary>
		/// Cached XML from SetXml; it hides QbFieldGroup.o, so the child array is reached through a
		/// cast to QbFieldGroup.
		/// </summary>
		protected internal string o = "";

		protected internal string W = "";

		internal QbAggregateField(object owner, string fieldName, string xmlName, int addMode, int modMode, int filterMode) : base(owner, fieldName, xmlName, addMode, modMode, filterMode)
		{
			this.InitializeFields();
		}

		internal QbAggregateField()
		{
			this.V("", 1, 1, 2);
		}

		/// <summary>
		/// Resets names, version limits and modes as the QbField constructor does, but leaves the
		/// owner alone and sets the element name through F, then lets InitializeFields build
		/// children.
		/// </summary>
		public void V(string name, int addMode, int modMode, int filterMode)
		{
			this.inclusion = 1;
			this.alternateName = "";
			this.secondaryName = "";
			this.minVersion = "";
			this.maxVersion = "";
			this.F(name);
			this.fieldName = name;
			this.addMode = addMode;
			this.modMode = modMode;
			this.filterMode = filterMode;
			this.modified = false;
			this.InitializeFields();
		}

		/// <summary>
		/// The owner is attached to the group and its children only for this render. The finally
		/// block detaches them again even when Zg throws.
		/// </summary>
		public virtual string RenderWithOwner(object owner)
		{
			this.SetOwner(owner);
			for (int i = 0; i < this.fieldCount; i++)
			{
				((QbFieldGroup)this).o[i].SetOwner(owner);
			}
			string str = "";
			try
			{
				str = this.ToXml();
			}
			finally
			{
				for (int j = 0; j < this.fieldCount; j++)
				{
					((QbFieldGroup)this).o[j].SetOwner(null);
				}
				this.SetOwner(null);
			}
			string str1 = str;
			return str1;
		}

		protected internal virtual void InitializeFields()
		{
		}

		/// <summary>
		/// Only the children's flags count; the group's own modified flag is ignored, and a group
		/// with no children reports false.
		/// </summary>
		internal override bool IsModified()
		{
			int i = 0;
			while (i < this.fieldCount)
			{
				if (!((QbFieldGroup)this).o[i].IsModified())
				{
					i++;
				}
				else
				{
					bool flag = true;
					return flag;
				}
			}
			bool flag1 = false;
			return flag1;
		}

		public virtual string GetXml()
		{
			string str;
			// Example: after SetXml(x) with no later edits, x is returned without rendering; once
			// any child is modified both caches are bypassed, and renderMode stays 7 after ToXml.
			if (this.o.Length <= 0 || this.IsModified())
			{
				if (this.W.Length <= 0 || this.IsModified())
				{
					this.renderMode = 7;
					str = this.ToXml();
				}
				else
				{
					str = this.W;
				}
			}
			else
			{
				str = this.o;
			}
			return str;
		}

		public string M(object owner)
		{
			string str;
			if (this.o.Length <= 0 || this.IsModified())
			{
				if (this.W.Length <= 0 || this.IsModified())
				{
					this.renderMode = 7;
					str = this.RenderWithOwner(owner);
				}
				else
				{
					str = this.W;
				}
			}
			else
			{
				str = this.o;
			}
			return str;
		}

		public virtual void SetXml(string xml)
		{
			this.SetText(xml);
			this.o = xml;
			this.W = "";
		}
	}
}
