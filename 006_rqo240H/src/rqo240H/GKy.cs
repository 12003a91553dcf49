/*
 * Holds one line-item group of a transaction. It keeps a reference to the item group, a quantity
 * and a nested collection of item lines, plus plain strings for the line id, description, total
 * amount and unit of measure. ZP builds the child fields, and i sets the group type, which also
 * renames the nested collection's elements. w writes the group as a modify element, while y reads
 * a returned group from XML, works out the type from the root name and passes the document to the
 * nested lines. Hj serves row-indexed reads and writes on the nested lines and hands any other
 * column to the base class.
 */
using System;

namespace rqo240H
{
   /// <summary>
	/// Class for field in LineItemGroup
	/// </summary>
	internal sealed class GKy : GFq
	{

		internal GZn H; //LineItemGroup.ItemGroupRef(ItemGroupRef)
		internal GZy R; //LineItemGroup.Quantity(Quantity)
		internal GKh fit; // LineItemGroup.LineItemGroupItem(ItemLineGroup)
		/// <summary>
		/// Group type, 0 through 6, set only through i; w reads it through M() to pick the wrapper
		/// tags and the nested line class.
		/// </summary>
		internal int L = 0;
		internal string a = "";// TxnLineID of vLineItemGroup 
		internal string q = "";// Desc of vLineItemGroup
		/// <summary>
		/// Reset to false by ZP and returned by h().
		/// </summary>
		internal bool fiu = false;
		/// <summary>
		/// TotalAmount text taken from y and returned by C(); w does not write it back.
		/// </summary>
		internal string b = "";
		/// <summary>
		/// UnitOfMeasure text; w emits the element only when this is non-empty.
		/// </summary>
		internal string n = "";
		public GKy( Object parent, Object owner ) : base( owner )
		{
			Zc();
		}	//LineItemGroup()
		/// <summary>
		/// Every call creates fresh child fields and clears the strings and group type, so any
		/// earlier values are dropped; fit starts with the ItemLine names, the same names i gives
		/// the default type.
		/// </summary>
		protected internal override void ZP()
		{
			R =
				new GZy( this, "", "Quantity", "Quantity",
				1, 1, 2 );
			H =
				new GZn( this, "", "ItemGroupRef", "ItemGroupRef",
				1, 1, 2 );
			fit =
				new GKh( this, "ItemLine", "ItemLineGroup", "ItemLineRet", "ItemLineGroupRet",
				1, 1, 2 );
			fiu = false;
			L = 0;
			q = "";// Desc of vLineItemGroup
			a = "";// TxnLineID of vLineItemGroup 
			b = "";
			n = "";
		}	//ZP()
		/// <summary>
		/// ZB, Zd, Zt, Zv and Zo all return an empty string for this class.
		/// </summary>
		internal override String ZB()
		{
			String value = "";
			return value;
		}	//ZB()
		internal override String Zd()
		{
			String value = "";
			return value;
		}	//Zd()
		internal override String Zt()
		{
			String value = "";
			return value;
		}	//Zt()
		internal override String Zv()
		{
			String value = "";
			return value;
		}	//Zv()
		internal override String Zo()
		{
			String value = "";
			return value;
		}	//Zo()
		public void l( String value )
		{
			H.i( value );
		}	//l
		public void G( String value )
		{
			H.M( value );
		}	//G
		public void u( String value )
		{
			R.b( value );
		}	//u
		public void T( String value )
		{
			a = value;
		}	//T
		public void V( String value )
		{
			q = value;
		}	//V
		/// <summary>
		/// Example: i((int)Gvd.invoice) stores the invoice value in L and renames fit's elements to
		/// InvoiceLineRet and InvoiceLine; any other valid value that matches none of the six named
		/// cases gets the ItemLine names.
		/// </summary>
		public void i( Int32 groupType )
		{
			bool isValid;
			// Accepts 0 through 6; values such as -1 or 7 throw GKS 104 before L or fit change.
			isValid = ( groupType >= 0 ) && ( groupType < 7 );
			if( !isValid )
				throw new GKS( 104, "Invalid value for GroupType." );

			L = groupType;
			switch( L )
			{
				case ( int )Gvd.purchaseOrder:
					fit.b( "PurchaseOrderLineRet" );
					fit.N( "PurchaseOrderLine" );
					break;
				case ( int )Gvd.estimate:
					fit.b( "EstimateLineRet" );
					fit.N( "EstimateLine" );
					break;
				case ( int )Gvd.salesOrder:
					fit.b( "SalesOrderLineRet" );
					fit.N( "SalesOrderLine" );
					break;
				case ( int )Gvd.salesReceipt:
					fit.b( "SalesReceiptLineRet" );
					fit.N( "SalesReceiptLine" );
					break;
				case ( int )Gvd.invoice:
					fit.b( "InvoiceLineRet" );
					fit.N( "InvoiceLine" );
					break;
				case ( int )Gvd.creditMemo:
					fit.b( "CreditMemoLineRet" );
					fit.N( "CreditMemoLine" );
					break;
				default:
					fit.b( "ItemLineRet" );
					fit.N( "ItemLine" );
					break;
			}//switch
		}	//i
		public void h( String value )
		{
			n = value;
		}	//h

		public String r()
		{
			String value = H.F();
			return value;
		}	//r
		public String e()
		{
			String value = H.A();
			return value;
		}	//e
		public String y()
		{
			String value = a;
			return value;
		}	//y
		public Int32 M()
		{
			Int32 value = L;
			return value;
		}	//M
		public Boolean h()
		{
			Boolean value = fiu;
			return value;
		}	//h
		public String C()
		{
			String value = b;
			return value;
		}	//C
		/// <summary>
		/// The returned list is the same one Hj indexes by row.
		/// </summary>
		public uGy V()
		{
			uGy lines = fit.A();
			return lines;
		}	//GetItemGroupLineMod

		/// <summary>
		/// This switch and GetModCloseTag list the same cases, so the open and close tags always
		/// come in matching pairs.
		/// </summary>
		private String GetModOpenTag()
		{
			string tag;
			switch( M() )
			{
				case ( int )Gvd.purchaseOrder:
					tag = "<PurchaseOrderLineGroupMod>";
					break;
				case ( int )Gvd.estimate:
					tag = "<EstimateLineGroupMod>";
					break;
				case ( int )Gvd.salesOrder:
					tag = "<SalesOrderLineGroupMod>";
					break;
				case ( int )Gvd.salesReceipt:
					tag = "<SalesReceiptLineGroupMod>";
					break;
				case ( int )Gvd.invoice:
					tag = "<InvoiceLineGroupMod>";
					break;
				case ( int )Gvd.creditMemo:
					tag = "<CreditMemoLineGroupMod>";
					break;
				default:
					tag = "<ItemGroupLineMod>";
					break;
			}//switch
			return tag;
		}	//GetModOpenTag
		private String GetModCloseTag()
		{
			string tag;
			switch( M() )
			{
				case ( int )Gvd.purchaseOrder:
					tag = "</PurchaseOrderLineGroupMod>";
					break;
				case ( int )Gvd.estimate:
					tag = "</EstimateLineGroupMod>";
					break;
				case ( int )Gvd.salesOrder:
					tag = "</SalesOrderLineGroupMod>";
					break;
				case ( int )Gvd.salesReceipt:
					tag = "</SalesReceiptLineGroupMod>";
					break;
				case ( int )Gvd.invoice:
					tag = "</InvoiceLineGroupMod>";
					break;
				case ( int )Gvd.creditMemo:
					tag = "</CreditMemoLineGroupMod>";
					break;
				default:
					tag = "</ItemGroupLineMod>";
					break;
			}//switch
			return tag;
		}	//GetModCloseTag
		/// <summary>
		/// Builds the modify element by string concatenation in a fixed order: open tag, TxnLineID,
		/// ItemGroupRef, then optional Quantity, UnitOfMeasure and nested lines, and finally the
		/// close tag. TxnLineID is written even when a is empty.
		/// </summary>
		public String w()
		{
			String xml = "";
			xml = xml + GetModOpenTag();
			xml = xml + "<TxnLineID>" + a + "</TxnLineID>";
			xml = xml + H.Zg();
			GPj doc;
			GKP purchaseOrderLine;
			GMS estimateLine;
			GPc salesOrderLine;
			GqZ salesReceiptLine, invoiceLine, creditMemoLine;
			GZK itemLine;

			// Because of the double negation, Quantity is written when R.ZX() or R.ezx is true.
			bool flag = !R.ZX() && !R.ezx;
			if( !flag )
			{
				xml = xml + R.Zg();
			}
			flag = n.Length > 0;
			if( flag )
			{
				xml = xml + "<UnitOfMeasure>" + n + "</UnitOfMeasure>";
			}
			// Nested lines are written only when fit.ZX() is true.
			flag = !( fit.ZX() );
			if( !flag )
			{
				// fit's output is wrapped in a Dummy root so it loads as one document; a per-type
				// line object then reads that document and emits it again in its Mod form.
				doc = new GPj();
				doc.Sp( true );
				doc.gt( "<Dummy>" + fit.e( 1 ) + "</Dummy>" );

				// The line class must follow the group type; sales receipt, invoice and credit
				// memo share GqZ and differ only in their element names, for example
				// InvoiceLineMod.
				switch( M() )
				{
					case ( int )Gvd.purchaseOrder:
						purchaseOrderLine = new GKP( this, "PurchaseOrderLine", "", "PurchaseOrderLineMod",
							"", 1, 1, 2 );
						purchaseOrderLine.G( doc );
						xml = xml + purchaseOrderLine.e( 1 );
						break;
					case ( int )Gvd.estimate:
						estimateLine = new GMS( this, "EstimateLine", "", "EstimateLineMod",
							"", 1, 1, 2 );
						estimateLine.G( doc );
						xml = xml + estimateLine.e( 1 );
						break;
					case ( int )Gvd.salesOrder:
						salesOrderLine = new GPc( this, "SalesOrderLine", "", "SalesOrderLineMod",
							"", 1, 1, 2 );
						salesOrderLine.G( doc );
						xml = xml + salesOrderLine.e( 1 );
						break;
					case ( int )Gvd.salesReceipt:
						salesReceiptLine = new GqZ( this, "SalesReceiptLine", "", "SalesReceiptLineMod",
							"", 1, 1, 2 );
						salesReceiptLine.G( doc );
						xml = xml + salesReceiptLine.e( 1 );
						break;
					case ( int )Gvd.invoice:
						invoiceLine = new GqZ( this, "InvoiceLine", "", "InvoiceLineMod",
							"", 1, 1, 2 );
						invoiceLine.G( doc );
						xml = xml + invoiceLine.e( 1 );
						break;
					case ( int )Gvd.creditMemo:
						creditMemoLine = new GqZ( this, "CreditMemoLine", "", "CreditMemoLineMod",
							"", 1, 1, 2 );
						creditMemoLine.G( doc );
						xml = xml + creditMemoLine.e( 1 );
						break;
					default:
						itemLine = new GZK( this, "ItemLine", "", "ItemLineMod",
							"", 1, 1, 2 );
						itemLine.G( doc );
						xml = xml + itemLine.e( 1 );
						break;
				}//end of switch
			}//if( fit.ZX() )
			xml = xml + GetModCloseTag();
			String result;
			result = xml;
			return result;
		}	//w

		/// <summary>
		/// The root's direct children are matched by exact, case-sensitive name. Children that
		/// match none of the names are skipped, and a repeated name overwrites the earlier value.
		/// </summary>
		public void y( string xml )
		{
			GPj doc = new GPj();
			doc.Sp( true );
			doc.gt( xml );
			doc.Sy( "/[1]" );
			// first level: children of ItemLine repeatable element
			uni root = doc.fky;
			string rootName = root.u();
			uGy children = root.K();
			bool matched;
			for( int index = 0; index < children.Count; index++ )
			{
				uni child = ( uni )children[ index ];
				string childName = child.u();
				matched = childName.Equals( "TxnLineID" );
				if( matched )
				{
					T( child.WG() );
					continue;
				}
				matched = childName.Equals( "Quantity" );
				if( matched )
				{
					R.XW( child.WG() );
					continue;
				}
				matched = childName.Equals( "UnitOfMeasure" );
				if( matched )
				{
					n = child.WG();
					continue;
				}
				matched = childName.Equals( "TotalAmount" );
				if( matched )
				{
					b = child.WG();
					continue;
				}
				matched = childName.Equals( "Desc" );
				if( matched )
				{
					V( child.WG() );
					continue;
				}
				matched = childName.Equals( "ItemGroupRef" );
				if( matched )
				{
					// ItemGroupRef is loaded from the child's whole subtree, doc.l(child), rather
					// than from its text as the other children are.
					H.XW( doc.l( child ) );
					continue;
				}
			}//for

			R.u( false );
			// The type comes from an ordinal prefix test on the root name. For example,
			// InvoiceLineGroupRet selects invoice, and a name that matches none of the prefixes
			// selects itemGroup.
			matched = rootName.StartsWith( "PurchaseOrderLineGroup", StringComparison.Ordinal );
			if( matched )
			{
				i( ( int )Gvd.purchaseOrder );
			} else
			{
				matched = rootName.StartsWith( "EstimateLineGroup", StringComparison.Ordinal );
				if( matched )
				{
					i( ( int )Gvd.estimate );
				} else
				{
					matched = rootName.StartsWith( "SalesOrderLineGroup", StringComparison.Ordinal );
					if( matched )
					{
						i( ( int )Gvd.salesOrder );
					} else
					{
						matched = rootName.StartsWith( "SalesReceiptLineGroup", StringComparison.Ordinal );
						if( matched )
						{
							i( ( int )Gvd.salesReceipt );
						} else
						{
							matched = rootName.StartsWith( "InvoiceLineGroup", StringComparison.Ordinal );
							if( matched )
							{
								i( ( int )Gvd.invoice );
							} else
							{
								matched = rootName.StartsWith( "CreditMemoLineGroup", StringComparison.Ordinal );
								if( matched )
								{
									i( ( int )Gvd.creditMemo );
								} else
								{
									i( ( int )Gvd.itemGroup );
								}
							}
						}
					}
				}
			}

			// This runs after i, so fit already carries the element names for the detected type
			// when it reads the document.
			fit.G( doc );
		}	//y

		/// <summary>
		/// The row comes from column.N(). When column.A() is true the row's value is returned;
		/// otherwise column.V() is stored into that row and an empty string is returned. A row
		/// outside the list, such as 3 when there are two lines, gives an empty string and stores
		/// nothing.
		/// </summary>
		protected internal override String Hj( BFR column )
		{
			Int32 rowIndex; Gql itemLine; GPo lineValue;
			// Like the other branches, the InvoicedAmount read checks the row index
			// first.
			bool flag = column.K( "LineItems.InvoicedAmount" ) && column.A();
			String result;

			if( flag )
			{
				rowIndex = column.N();
				flag = ( rowIndex >= 0 ) && ( rowIndex < fit.A().Count );
				result = flag ? ((GKc)fit.A()[ rowIndex ]).l() : "";
			} else if( column.K( 
						"ItemLineInventorySiteName" ) || 
						column.K( "LineItems.InventorySiteName" ) )
			{
				rowIndex = column.N();
				flag = ( rowIndex >= 0 ) && ( rowIndex < fit.A().Count );
				if( !flag )
				{
					result = "";
				} else
				{
					itemLine = ( Gql )fit.A()[ rowIndex ];
					flag = column.A();
					if( flag )
					{
						result = itemLine.Ufa();
					} else
					{
						itemLine.XH( column.V() );
						result = "";
					}
				}
			} else if( column.K( "ItemLineInventorySiteId" ) || column.K(
							"LineItems.InventorySiteId" ) )
			{
				rowIndex = column.N();
				flag = ( rowIndex >= 0 ) && ( rowIndex < fit.A().Count );
				if( !flag )
				{
					result = "";
				} else
				{
					itemLine = ( Gql )fit.A()[ rowIndex ];
					flag = column.A();
					if( flag )
					{
						result = itemLine.Ufo();
					} else
					{
						itemLine.XE( column.V() );
						result = "";
					}
				}
			} else if( column.K( 
						"ItemLineInventorySiteLocationName" ) || 
						column.K( 
							"LineItems.InventorySiteLocationName" ) )
			{
				rowIndex = column.N();
				flag = ( rowIndex >= 0 ) && ( rowIndex < fit.A().Count );
				if( !flag )
				{
					result = "";
				} else
				{
					itemLine = ( Gql )fit.A()[ rowIndex ];
					flag = column.A();
					if( flag )
					{
						result = itemLine.C();
					} else
					{
						itemLine.p( column.V() );
						result = "";
					}
				}
			} else if( column.K( 
						"ItemLineInventorySiteLocationId" ) || 
						column.K( 
							"LineItems.InventorySiteLocationId" ) )
			{
				rowIndex = column.N();
				flag = ( rowIndex >= 0 ) && ( rowIndex < fit.A().Count );
				if( !flag )
				{
					result = "";
				} else
				{
					itemLine = ( Gql )fit.A()[ rowIndex ];
					flag = column.A();
					if( flag )
					{
						result = itemLine.u();
					} else
					{
						itemLine.D( column.V() );
						result = "";
					}
				}
			} else if( column.K( "ItemLineSerialNumber" ) || column.K(
							"LineItems.SerialNumber" ) )
			{
				rowIndex = column.N();
				flag = ( rowIndex >= 0 ) && ( rowIndex < fit.A().Count );
				if( !flag )
				{
					result = "";
				} else
				{
					itemLine = ( Gql )fit.A()[ rowIndex ];
					flag = column.A();
					if( flag )
					{
						result = itemLine.iE();
					} else
					{
						itemLine.An( column.V() );
						result = "";
					}
				}
			} else if( column.K( "ItemLineLotNumber" ) || column.K(
							"LineItems.LotNumber" ) )
			{
				rowIndex = column.N();
				flag = ( rowIndex >= 0 ) && ( rowIndex < fit.A().Count );
				if( !flag )
				{
					result = "";
				} else
				{
					itemLine = ( Gql )fit.A()[ rowIndex ];
					flag = column.A();
					if( flag )
					{
						result = itemLine.iW();
					} else
					{
						itemLine.Ap( column.V() );
						result = "";
					}
				}
			} else if( ( column.K( "ItemLinePartNumber" ) || column.K(
							"LineItems.PartNumber" ) ) && column.A() )
			{
				rowIndex = column.N();
				flag = ( rowIndex >= 0 ) && ( rowIndex < fit.A().Count );
				if( !flag )
				{
					result = "";
				} else
				{
					// Part number and received quantity both wrap the same UfY() value of the row
					// in GPo and read different parts of it.
					lineValue = new GPo( ( ( Gql )fit.A()[ rowIndex ] ).UfY() );
					result = lineValue.V();
				}
			} else if( ( column.K( "ItemLineReceivedQuantity" ) || column.K(
							"LineItems.ReceivedQuantity" ) ) && column.A() )
			{
				rowIndex = column.N();
				flag = ( rowIndex >= 0 ) && ( rowIndex < fit.A().Count );
				if( !flag )
				{
					result = "";
				} else
				{
					lineValue = new GPo( ( ( Gql )fit.A()[ rowIndex ] ).UfY() );
					result = lineValue.p();
				}
			} else
			{
				// Any column not matched above, including a write to InvoicedAmount, is left to
				// the base class.
				result = base.Hj( column );
			}
			return result; }

	}//GKy
}
