using System;

namespace rqo240H
{
	/// <summary>
	/// The .NET ADO.NET MSQBooks data component: line item collection component.
	/// </summary>
	internal class LineList : QbField
	{
		protected internal ItemList T;
		internal string i;
		internal string g;
		internal string S;
		internal string c;
		
		//constructors
		public LineList(object parent, string name, string secondName, string itemName, string altItemName, int usage, int access, int kind) 
			: base(parent, name, name, usage, access, kind) 
        {        
            // The base class is given name for both of its name slots; secondName and the two item
            // names are kept only here.
            this.i = name;	
			this.g = secondName;			
			this.S = itemName;
			this.c = altItemName;
			this.T = new ItemList();			
		}
		

		//our utils
		internal override string ToXml()            //for qbxml generation
		{
			string retS;
			int index;

			bool check = this.T == null;
			if(check)
				retS = "";
			else 
            {
				retS = "";

				for(index = 0; index < this.T.Count; index++) 
                {
					QbRefAggregateField item = (QbRefAggregateField) this.T[index];					
					
					// An item that holds raw text is written as it is. Otherwise an empty item is
					// skipped, and a filled one gets this collection's names and renderMode before it is
					// serialized.
					check = ((QbAggregateField)item).o.Length > 0;
					if(check)
						retS += ((QbAggregateField)item).o;
					else 
                    {						
						check = item.HasValue() == false;
						if(check)
							continue;

						item.SetBaseName(this.i);
						item.SetReferenceName(this.g);
						item.SetElementName(this.S);
						item.SetExtraName(this.c);

						item.renderMode = this.renderMode;
						retS += item.RenderWithOwner(this.V());
					}
				}
			}
			return retS;
		}
		internal override bool HasValue()              //returns true if the collection has items
		{
			bool retB;

			bool check = this.T == null;
			if(check)
				retB = false;
			else 
            {
				check = this.T.Count == 0;
				if(check)
					retB = false;
				else
					retB = true;
			}
			return retB;
		}
		internal override string GetText()
		{
			string retS = this.ToXml();
			return retS;
		}
		internal override void SetText(string value)    //adds an item from a string
		{
			AddItem(value);		
		}        
		public virtual void AddItem(string value) {

        }
		public ItemList GetItems()					        //gets the items
		{
			ItemList retU = this.T;
			return retU;
		}
		/// <summary>
		/// Replaces the whole list. Only children named S or c are added, and each one goes through
		/// XW.
		/// </summary>
		internal void G(ExpandedXmlStreamParser parser)	            //set from xml
		{
			this.T = new ItemList();
			parser.SelectPath("/[1]");
			ItemList nodes = parser.GetChildren();
			int index;
			for(index = 0; index < nodes.Count; index++) 
            {
				ParsedElement node = (ParsedElement)nodes[index];
				bool check = node.GetName().Equals(this.S) || node.GetName().Equals(this.c);
				if(check)
					SetText(parser.GetOuterXml(node));
			}
		}
		public void b(string value)
		{
			this.S = value;
		}
		public void N(string value)
		{
			this.i = value;
		}
	}
}
