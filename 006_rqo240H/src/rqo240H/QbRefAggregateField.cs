/*
 * An aggregate field that renders either as a plain group or, when its ReferenceField o holds a
 * value, as a reference block with optional line id, quantity and W. Fields named o and W here
 * hide the string fields of QbAggregateField, so casts to QbAggregateField reach the cached XML
 * and casts to QbFieldGroup reach the child array. Tags are baseName or referenceName with Add or
 * Mod appended, and the element name is elementName.
 */
using System;

namespace rqo240H
{
	internal class QbRefAggregateField : QbAggregateField
	{
		internal QbRefAggregateField(object owner, string fieldName, string xmlName, int addMode, int modMode, int filterMode) : base(owner, fieldName, xmlName, addMode, modMode, filterMode)
		{
			// InitializeFields already ran in the QbAggregateField constructor, so an override
			// runs twice and must tolerate that.
			this.InitializeFields();
		}

		internal QbRefAggregateField()
		{
			this.V("", 1, 1, 2);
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

		/// <summary>
		/// Returns elementName directly, bypassing QbField's version and regional naming.
		/// </summary>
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
			// A null o counts as no reference, so the group renders through the plain path.
			if (this.o == null)
			{
				flag = false;
			}
			else if (!this.o.HasValue())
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
		/// The tag prefix switches to referenceName whenever o has a value. For example,
		/// with baseName "X" and a set reference, the tag is built from referenceName plus "Add"
		/// rather than "XAdd".
		/// </summary>
		public override string GetAddOpenTag()
		{
			string str = string.Concat("<", (this.HasReference() ? this.GetReferenceName() : this.GetBaseName()), "Add>");
			return str;
		}

		public override string GetAddCloseTag()
		{
			string str = string.Concat("</", (this.HasReference() ? this.GetReferenceName() : this.GetBaseName()), "Add>");
			return str;
		}

		public override string GetModOpenTag()
		{
			string str = string.Concat("<", (this.HasReference() ? this.GetReferenceName() : this.GetBaseName()), "Mod>");
			return str;
		}

		public override string GetModCloseTag()
		{
			string str = string.Concat("</", (this.HasReference() ? this.GetReferenceName() : this.GetBaseName()), "Mod>");
			return str;
		}

		internal override string ToXml()
		{
			string str;
			// The cached string is returned while no child is modified; otherwise it is cleared
			// before rendering, so a later GetXml falls back to W or renders again.
			if (((QbAggregateField)this).o.Length <= 0 || this.IsModified())
			{
				((QbAggregateField)this).o = "";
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
				str = ((QbAggregateField)this).o;
			}
			return str;
		}

		protected internal string RenderReference()
		{
			string str = "";
			// Mode 0 gives the Add tags and every other mode gives the Mod tags, including 7 and
			// 8. Children render through ToXml rather than e, so their renderMode is not set here,
			// and quantity is written whenever it holds a value, with no IsIncluded check.
			str = (this.renderMode == 0 ? string.Concat(str, this.GetAddOpenTag()) : string.Concat(str, this.GetModOpenTag()));
			if (this.lineId.HasValue() && this.lineId.IsIncluded(this.renderMode))
			{
				str = string.Concat(str, this.lineId.ToXml());
			}
			if (this.o.HasValue())
			{
				str = string.Concat(str, this.o.ToXml());
			}
			if (this.quantity.HasValue())
			{
				str = string.Concat(str, this.quantity.ToXml());
			}
			if (this.W.HasValue() && this.W.IsIncluded(this.renderMode))
			{
				str = string.Concat(str, this.W.ToXml());
			}
			str = (this.renderMode == 0 ? string.Concat(str, this.GetAddCloseTag()) : string.Concat(str, this.GetModCloseTag()));
			string str1 = str;
			return str1;
		}

		internal override void SetText(string value)
		{
			if (value.Length != 0)
			{
				ExpandedXmlStreamParser parser = new ExpandedXmlStreamParser();
				parser.Reset();
				try
				{
					parser.SetBuildDom(true);
					parser.Parse(value);
				}
				catch (ComponentException)
				{
					throw new QbxmlException(901, "Unable to parse input string.");
				}
				// Unlike the group version, the value is parsed without a DummyTag wrapper, and
				// matching starts from the path /[1].
				if (parser.TrySelectPath("/[1]"))
				{
					ItemList nodes = parser.GetChildren();
					for (int i = 0; i < nodes.Count; i++)
					{
						ParsedElement item = (ParsedElement)nodes[i];
						for (int j = 0; j < this.fieldCount; j++)
						{
							// Each matched child is reset to unmodified after loading, so loaded
							// values do not count as edits and the cached XML stays usable.
							if (item.GetName().Equals(((QbFieldGroup)this).o[j].GetXmlName()))
							{
								if (item.GetChildCount() == 0)
								{
									((QbFieldGroup)this).o[j].SetText(item.GetText());
								}
								else
								{
									((QbFieldGroup)this).o[j].SetText(parser.GetContent(item));
								}
								((QbFieldGroup)this).o[j].SetModified(false);
								break;
							}
						}
					}
				}
			}
			else
			{
				// An empty value clears the children but leaves their modified flags as they were.
				for (int i = 0; i < this.fieldCount; i++)
				{
					((QbFieldGroup)this).o[i].SetText("");
				}
			}
		}

		public string GetLineId()
		{
			string str = this.lineId.GetValue();
			return str;
		}

		public void SetLineId(string value)
		{
			this.lineId.V(value);
		}

		protected internal ReferenceField o;

		protected internal StringField lineId;

		protected internal StringField W;

		protected internal DecimalField quantity;

		internal string baseName;

		internal string referenceName;

		internal string elementName;

		internal string extraName;
	}
}
