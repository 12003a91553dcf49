using rqo240H;

namespace rqo240H
{
    ///<summary>
    /// A record wrapper for the BarCode object.
    ///</summary>
	internal sealed class GKW : Gqo 
	{

		#region Fields

		internal StringField fhe; // BarCodeValue
		internal BoolField t; // AssignEvenIfUsed
		internal BoolField x; // AllowOverride
		#endregion
		public GKW ( object owner, string name, string retName, int minVersion, int maxVersion, int side ) 
			: base ( owner, name, retName, minVersion, maxVersion, side )
		{ 
			fhe = new StringField ( this, "", "BarCodeValue", "BarCodeValue", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			t = new BoolField ( this, false, "AssignEvenIfUsed", "AssignEvenIfUsed", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			x = new BoolField ( this, false, "AllowOverride", "AllowOverride", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			// Three slots, one per field, filled in order through fad.
			o = new QbField[3];
			o[fad++] = fhe;
			o[fad++] = t;
			o[fad++] = x;
			// Bar codes need request version 12.0.
			h ( "12.0" );
			// T() runs only after the fields and version are set, because it may depend on them.
			T ();
		} //GKW

		/// <summary>
		/// The request and response tags are the same element name, so one tag serves for writing
		/// and for parsing.
		/// </summary>
		public override string UfU()
		{
			string tag;
			tag = "<BarCode>";
			return tag;
		} //UfU
	
		public override string UfR()
		{
			string tag;
			tag = "</BarCode>";
			return tag;
		} //UfR
	
		public override string UfL()
		{
			string tag;
			tag = "<BarCode>";
			return tag;
		} //UfL
	
		public override string Ufj()
		{
			string tag;
			tag = "</BarCode>";
			return tag;
		} //Ufj
	
		public void y ( string value )
		{
			fhe.V ( value );
		} //y
	
		public void F ( bool value )
		{
			t.M ( value );
		} //F
	
		public void N ( bool value )
		{
			x.M ( value );
		} //N
	
		public string G()
		{
			string result;
			result = fhe.r ();
			return result;
		} //G
	
		public bool O()
		{
			bool result;
			result = t.F ();
			return result;
		} //O
	
		public bool Q()
		{
			bool result;
			result = x.F ();
			return result;
		} //Q
	}
}
