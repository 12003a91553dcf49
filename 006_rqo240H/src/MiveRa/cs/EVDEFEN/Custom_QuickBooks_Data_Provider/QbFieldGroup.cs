using System;

namespace MiveRa.cs.EVDEFEN.Custom_QuickBooks_Data_Provider
{
	internal class QbFieldGroup : QbField
	{
		public QbField[] fields = null;

		public int fieldCount = 0;

		internal QbFieldGroup()
		{
		}

		internal QbFieldGroup(object owner, string fieldName, string xmlName, int addMode, int modMode, int filterMode) : base(owner, fieldName, xmlName, addMode, modMode, filterMode)
		{
		}

		internal override bool HasValue()
		{
			int i = 0;
			while (i < this.fieldCount)
			{
				if (!this.fields[i].HasValue())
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

		internal override string GetValueText()
		{
			string empty;
			try
			{
				empty = this.ToXml();
			}
			catch (GKa)
			{
				empty = "";
			}
			return empty;
		}

		public string GetFieldValue(string name)
		{
			int index = 0;
			while (index < this.fieldCount)
			{
				if (name.Equals(this.fields[index].GetFieldName()))
				{
					string str = this.fields[index].GetValueText();
					return str;
				}
				index++;
			}
			string str1 = "";
			return str1;
		}

		public void SetFieldValue(string name, string value)
		{
			int index = 0;
			while (index < this.fieldCount)
			{
				if (name.Equals(this.fields[index].GetFieldName()))
				{
					this.fields[index].SetValueText(value);
					return;
				}
				index++;
			}
			throw new GKS(211, "Unsupported field: ", name);
		}

		protected internal virtual string RenderChildren()
		{
			string empty = "";
			int i = 0;
			while (i < this.fieldCount)
			{
				if (this.fields[i] != null)
				{
					// Children are rendered with the group's own requestMode. A required child
					// (usage 0) with no value aborts the whole group with error 201.
					int num = this.fields[i].GetUsage(this.requestMode);
					if (num == 0 && !this.fields[i].HasValue())
					{
						throw new GKS(201, string.Concat("Required field ", this.fields[i].GetFieldName(), " not specified."));
					}
					if ((num == 1 || num == 0) && this.fields[i].IsIncluded(this.requestMode))
					{
						empty = string.Concat(empty, this.fields[i].RenderFor(this.requestMode));
					}
				}
				i++;
			}
			string str = empty;
			return str;
		}

		internal override string ToXml()
		{
			Bqh bqh = new Bqh();
			// Modes other than 0, 1, 7 and 8 emit the children with no wrapping element.
			switch (this.requestMode)
			{
				case 0:
				{
					bqh.UtI(this.GetAddStartTag());
					break;
				}
				case 1:
				{
					bqh.UtI(this.GetModStartTag());
					break;
				}
				case 7:
				case 8:
				{
					bqh.UtI(string.Concat("<", this.GetXmlName(), ">"));
					break;
				}
			}
			bqh.UtI(this.RenderChildren());
			switch (this.requestMode)
			{
				case 0:
				{
					bqh.UtI(this.GetAddEndTag());
					break;
				}
				case 1:
				{
					bqh.UtI(this.GetModEndTag());
					break;
				}
				case 7:
				case 8:
				{
					bqh.UtI(string.Concat("</", this.GetXmlName(), ">"));
					break;
				}
			}
			string str = bqh.u();
			return str;
		}

		public virtual string GetAddStartTag()
		{
			string str = string.Concat("<", this.GetXmlName(), ">");
			return str;
		}

		public virtual string GetAddEndTag()
		{
			string str = string.Concat("</", this.GetXmlName(), ">");
			return str;
		}

		public virtual string GetModStartTag()
		{
			string str = this.GetAddStartTag();
			return str;
		}

		public virtual string GetModEndTag()
		{
			string str = this.GetAddEndTag();
			return str;
		}

		/// <summary>
		/// Input is wrapped in DummyTag so a list of sibling elements parses as one document.
		/// Unknown element names are ignored. An empty string clears every child instead of
		/// parsing.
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
					parser.gt(string.Concat("<DummyTag>", value, "</DummyTag>"));
				}
				catch (GKa)
				{
					throw new GKS(901, "Unable to parse input string.");
				}
				if (parser.SV("/DummyTag"))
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
	}
}
