using System;

namespace MiveRa.cs.EVDEFEN.Custom_QuickBooks_Data_Provider
{
	internal class QbRefAggregateField : QbAggregateField
	{
		internal QbRefAggregateField(object owner, string fieldName, string xmlName, int addMode, int modMode, int filterMode) : base(owner, fieldName, xmlName, addMode, modMode, filterMode)
		{
			this.InitializeFields();
		}

		internal QbRefAggregateField()
		{
			this.Configure("", 1, 1, 2);
		}

		public string GetBaseName()
		{
			string str = this.baseName;
			return str;
		}

		public virtual string GetElementName()
		{
			string str = this.elementName;
			return str;
		}

		public string GetReferenceName()
		{
			string str = this.referenceName;
			return str;
		}

		internal override string GetXmlName()
		{
			string str = this.GetElementName();
			return str;
		}

		public void SetBaseName(string name)
		{
			this.baseName = name;
		}

		public void SetElementName(string name)
		{
			this.elementName = name;
		}

		public void SetReferenceName(string name)
		{
			this.referenceName = name;
		}

		public void SetExtraName(string name)
		{
			this.extraName = name;
		}

		protected internal bool HasReference()
		{
			bool flag;
			if (this.refField == null)
			{
				flag = false;
			}
			else if (!this.refField.HasValue())
			{
				flag = false;
			}
			else
			{
				flag = true;
			}
			return flag;
		}

		/// <summary>
		/// The tag prefix switches to referenceName whenever refField has a value. For example,
		/// with baseName "X" and a set reference, the tag is built from referenceName plus "Add"
		/// rather than "XAdd".
		/// </summary>
		public override string GetAddStartTag()
		{
			string str = string.Concat("<", (this.HasReference() ? this.GetReferenceName() : this.GetBaseName()), "Add>");
			return str;
		}

		public override string GetAddEndTag()
		{
			string str = string.Concat("</", (this.HasReference() ? this.GetReferenceName() : this.GetBaseName()), "Add>");
			return str;
		}

		public override string GetModStartTag()
		{
			string str = string.Concat("<", (this.HasReference() ? this.GetReferenceName() : this.GetBaseName()), "Mod>");
			return str;
		}

		public override string GetModEndTag()
		{
			string str = string.Concat("</", (this.HasReference() ? this.GetReferenceName() : this.GetBaseName()), "Mod>");
			return str;
		}

		/// <summary>
		/// Once any child is modified, the assigned XML is discarded for good and the output is
		/// rebuilt.
		/// </summary>
		internal override string ToXml()
		{
			string str;
			if (this.assignedXml.Length <= 0 || this.IsModified())
			{
				this.assignedXml = "";
				if (!this.HasReference())
				{
					str = base.ToXml();
				}
				else
				{
					str = this.RenderReference();
				}
			}
			else
			{
				str = this.assignedXml;
			}
			return str;
		}

		/// <summary>
		/// Element order is fixed: lead, ref, extra, trail. Any mode other than 0 uses the Mod
		/// tags.
		/// </summary>
		protected internal string RenderReference()
		{
			string str = "";
			str = (this.requestMode == 0 ? string.Concat(str, this.GetAddStartTag()) : string.Concat(str, this.GetModStartTag()));
			if (this.leadField.HasValue() && this.leadField.IsIncluded(this.requestMode))
			{
				str = string.Concat(str, this.leadField.ToXml());
			}
			if (this.refField.HasValue())
			{
				str = string.Concat(str, this.refField.ToXml());
			}
			if (this.extraField.HasValue())
			{
				str = string.Concat(str, this.extraField.ToXml());
			}
			if (this.trailField.HasValue() && this.trailField.IsIncluded(this.requestMode))
			{
				str = string.Concat(str, this.trailField.ToXml());
			}
			str = (this.requestMode == 0 ? string.Concat(str, this.GetAddEndTag()) : string.Concat(str, this.GetModEndTag()));
			string str1 = str;
			return str1;
		}

		/// <summary>
		/// Unlike the group version, this parses the value as a whole document and reads the
		/// children of its root. Each matched field is then marked unmodified, so loading returned
		/// data does not count as an edit.
		/// </summary>
		internal override void SetValueText(string value)
		{
			if (value.Length != 0)
			{
				GPj parser = new GPj();
				parser.UfW();
				try
				{
					parser.Sp(true);
					parser.gt(value);
				}
				catch (GKa)
				{
					throw new GKS(901, "Unable to parse input string.");
				}
				if (parser.SV("/[1]"))
				{
					uGy nodes = parser.Ag();
					for (int i = 0; i < nodes.Count; i++)
					{
						uni item = (uni)nodes[i];
						for (int j = 0; j < this.fieldCount; j++)
						{
							if (item.u().Equals(this.fields[j].GetXmlName()))
							{
								if (item.M() == 0)
								{
									this.fields[j].SetValueText(item.WG());
								}
								else
								{
									this.fields[j].SetValueText(parser.l(item));
								}
								this.fields[j].SetModified(false);
								break;
							}
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < this.fieldCount; i++)
				{
					this.fields[i].SetValueText("");
				}
			}
		}

		public string GetLeadValue()
		{
			string str = this.leadField.r();
			return str;
		}

		public void SetLeadValue(string value)
		{
			this.leadField.V(value);
		}

		protected internal GZn refField;

		protected internal GZu leadField;

		protected internal GZu trailField;

		protected internal GZy extraField;

		internal string baseName;

		internal string referenceName;

		internal string elementName;

		internal string extraName;
	}
}
