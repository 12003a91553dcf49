/*
 * A field made of child fields held in o, with the first fieldCount entries in use. It renders the
 * children inside a wrapper tag chosen by renderMode, reports a value when any child has one, and
 * loads an XML fragment back into the children by matching element names. GetFieldText and
 * SetFieldText find children by oM.
 */
using System;

namespace rqo240H
{
	internal class QbFieldGroup : QbField
	{
		public QbField[] o = null;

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
				if (!this.o[i].HasValue())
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

		internal override string GetText()
		{
			string empty;
			try
			{
				// A ComponentException from rendering yields an empty string instead of
				// propagating.
				empty = this.ToXml();
			}
			catch (ComponentException)
			{
				empty = "";
			}
			return empty;
		}

		public string GetFieldText(string name)
		{
			// Linear search by oM where the first match wins; an unknown name gives an empty
			// string here but error 211 in SetFieldText.
			int index = 0;
			while (index < this.fieldCount)
			{
				if (name.Equals(this.o[index].oM()))
				{
					string str = this.o[index].GetText();
					return str;
				}
				index++;
			}
			string str1 = "";
			return str1;
		}

		public void SetFieldText(string name, string value)
		{
			int index = 0;
			while (index < this.fieldCount)
			{
				if (name.Equals(this.o[index].oM()))
				{
					this.o[index].SetText(value);
					return;
				}
				index++;
			}
			throw new QbxmlException(211, "Unsupported field: ", name);
		}

		protected internal virtual string RenderFields()
		{
			string empty = "";
			int i = 0;
			while (i < this.fieldCount)
			{
				if (this.o[i] != null)
				{
					// Children are rendered with the group's own renderMode. A required child
					// (usage 0) with no value aborts the whole group with error 201.
					int num = this.o[i].GetUsage(this.renderMode);
					if (num == 0 && !this.o[i].HasValue())
					{
						throw new QbxmlException(201, string.Concat("Required field ", this.o[i].oM(), " not specified."));
					}
					if ((num == 1 || num == 0) && this.o[i].IsIncluded(this.renderMode))
					{
						empty = string.Concat(empty, this.o[i].e(this.renderMode));
					}
				}
				i++;
			}
			string str = empty;
			return str;
		}

		internal override string ToXml()
		{
			TextBuffer bqh = new TextBuffer();
			// Modes 0 and 1 use the add and modify tags, which subclasses may override; 7 and 8
			// use the plain element name; any other mode emits the children with no wrapper.
			switch (this.renderMode)
			{
				case 0:
				{
					bqh.Append(this.GetAddOpenTag());
					break;
				}
				case 1:
				{
					bqh.Append(this.GetModOpenTag());
					break;
				}
				case 7:
				case 8:
				{
					bqh.Append(string.Concat("<", this.GetXmlName(), ">"));
					break;
				}
			}
			bqh.Append(this.RenderFields());
			switch (this.renderMode)
			{
				case 0:
				{
					bqh.Append(this.GetAddCloseTag());
					break;
				}
				case 1:
				{
					bqh.Append(this.GetModCloseTag());
					break;
				}
				case 7:
				case 8:
				{
					bqh.Append(string.Concat("</", this.GetXmlName(), ">"));
					break;
				}
			}
			string str = bqh.GetText();
			return str;
		}

		public virtual string GetAddOpenTag()
		{
			string str = string.Concat("<", this.GetXmlName(), ">");
			return str;
		}

		public virtual string GetAddCloseTag()
		{
			string str = string.Concat("</", this.GetXmlName(), ">");
			return str;
		}

		public virtual string GetModOpenTag()
		{
			string str = this.GetAddOpenTag();
			return str;
		}

		public virtual string GetModCloseTag()
		{
			string str = this.GetAddCloseTag();
			return str;
		}

		internal override void SetText(string value)
		{
			// An empty value clears every child; a null value throws at Length.
			if (value.Length != 0)
			{
				ExpandedXmlStreamParser parser = new ExpandedXmlStreamParser();
				parser.Reset();
				try
				{
					parser.SetBuildDom(true);
					// Wrapping in DummyTag lets a fragment with several sibling elements parse as
					// one document; a parse failure becomes error 901.
					parser.Parse(string.Concat("<DummyTag>", value, "</DummyTag>"));
				}
				catch (ComponentException)
				{
					throw new QbxmlException(901, "Unable to parse input string.");
				}
				if (parser.TrySelectPath("/DummyTag"))
				{
					ItemList nodes = parser.GetChildren();
					for (int i = 0; i < nodes.Count; i++)
					{
						ParsedElement item = (ParsedElement)nodes[i];
						for (int j = 0; j < this.fieldCount; j++)
						{
							// Each top-level element goes to the first child with the same XML
							// name. Leaf elements pass their text, nested ones pass their inner
							// markup for a group child to parse again, and unmatched elements are
							// ignored.
							if (item.GetName().Equals(this.o[j].GetXmlName()))
							{
								if (item.GetChildCount() == 0)
								{
									this.o[j].SetText(item.GetText());
								}
								else
								{
									this.o[j].SetText(parser.GetContent(item));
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
					this.o[i].SetText("");
				}
			}
		}
	}
}
