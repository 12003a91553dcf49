using System;
using System.Collections.Generic;
namespace rqo230M
{
	/// <summary>
	/// The Line Mod for an Item Group Line or Item Inventory Assembly Line
	/// </summary>
	internal sealed class sYY : sAP, ICloneable
	{
		/// <summary>
		/// Its tag is switched between ItemRef and ItemInventoryRef by l, so it must exist before l
		/// is called.
		/// </summary>
		private sHm itemRef;

		public sYY() : base()
		{
			fs("ItemGroupLine", 1 , 1 , 2);
		}

		/// <summary>
		/// bGroup true gives an ItemInventoryAssemblyLine, false an ItemGroupLine.
		/// </summary>
		public sYY(string s, bool bGroup)
			: this()
		{
			// The line kind is chosen before Iy receives s.
			l(bGroup);
			Iy(s);
		}

		/// <summary>
		/// Returns a shallow copy of this object.
		/// </summary>
		public object Clone()
		{
			// Shallow copy creates a new object, and copies all non-static fields.
			// Reference type values in the original and the copy are shared references.
			object o;
			// The clone shares itemRef, y, ewo and Q with the original; they are the same objects,
			// not copies.
			o = this.MemberwiseClone();
			return o;
		}

        // ** Element [(this)] creation
        protected internal override void zO()
        {
            // ** Create child (Element) Elements
            this.itemRef = new sHm(null, "", "Item", "ItemRef", 0x1,0x0,2);

            y = new sHO(null, "", "Quantity", "Quantity", 0x1,0x1,2);

            ewo = new sXY(null, "", "UnitOfMeasure", "UnitOfMeasure", 0x1,0x1,2);

            // ** Populate the element array
            A = 0;
            // Sized for exactly the three entries below; their order is the order of the children.
            Q = new sAt[3] ;

            Q[A++] = itemRef;
            Q[A++] = y;
            Q[A++] = ewo;

            // ** Construct element attributes
            ewo.K("7.0");
            // ** Construct element attributes
            l(false);
        }

        /// <summary>
        /// gets the Qty of this Line
        /// </summary>
        /// <returns>string</returns>
        public string K()
		{
			string ret;

			ret = y.az();

			return ret;
		}

		/// <summary>
		/// gets the List ID of this Line
		/// </summary>
		/// <returns>string</returns>
		public string H()
		{
			string ret;

			ret = itemRef.M();

			return ret;
		}

		/// <summary>
		/// gets the List FullName of this Line
		/// </summary>
		/// <returns>string</returns>
		public string q()
		{
			string ret;

			ret = itemRef.H();

			return ret;
		}

		/// <summary>
		/// gets the UOM of this Line
		/// </summary>
		/// <returns>string</returns>
		public string C()
		{
			string ret;

			ret = ewo.g();

			return ret;
		}

		/// <summary>
		/// sets the Qty of this Line
		/// </summary>
		/// <param name="s">pass as string</param>
		public void g(string s)
		{
			y.v(s);
		}

		/// <summary>
		/// sets the List ID of this Line
		/// </summary>
		/// <param name="s">pass as string</param>
		public void R(string s)
		{
			itemRef.M(s);
		}

		/// <summary>
		/// sets the List FullName of this Line
		/// </summary>
		/// <param name="s">pass as string</param>
		public void b(string s)
		{
			itemRef.H(s);
		}

		/// <summary>
		/// sets the UOM of this Line
		/// </summary>
		/// <param name="s">pass as string</param>
		public void e(string s)
		{
			ewo.Y(s);
		}

		/// <summary>
		/// Sets a flag that sets the type of ItemLine, Group or Inventory Assembly
		/// </summary>
		/// <param name="b">pass as boolean</param>
		public void l(bool b)
		{
			// zO ends with l(false), so a newly built line is an ItemGroupLine until l(true) is
			// called. True switches the name, the other name and the reference tag together.
			if (b == true)
			{
				i("ItemInventoryAssemblyLine");
				K("ItemInventoryAssemblyLine");
				itemRef.BD("ItemInventoryRef");
			}
			else
			{
				i("ItemGroupLine");
				K("ItemGroupLine");
				itemRef.BD("ItemRef");
			}
		}

		public override string zt()
		{
			string ret;

			// The open tag comes from zX(); a name X gives "<X>".
			ret = "<" + this.zX() + ">";

			return ret;
		}
		public override string zN()
		{
			string ret;

			ret = "</" + this.zX() + ">";

			return ret;
		}
		public override string zs()
		{
			string ret;

			// The Mod wrapper tag is the line's own tag here, unlike the journal line, whose
			// wrapper is always JournalLineMod.
			ret = this.zt();

			return ret;
		}
		public override string zk()
		{
			string ret;

			ret = this.zN();

			return ret;
		}
	}
}
