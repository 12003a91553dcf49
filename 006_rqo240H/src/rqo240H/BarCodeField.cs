/*
 * Groups a bar-code string and two flags into one BarCode element for add and modify requests. The
 * constructor creates the three child fields, registers them in order in the inherited o array
 * through fieldCount, then calls h with "12.0" and then Mark. Add and modify both wrap the content
 * in the same BarCode tags. The setters y, F and N write to the children through V or M, and G, O
 * and Q read the stored values back.
 */
using rqo240H;

namespace rqo240H
{
    ///<summary>
    /// A record wrapper for the BarCode object.
    ///</summary>
	internal sealed class BarCodeField : QbFieldGroup 
	{

		#region Fields

		internal StringField barCodeValue; // BarCodeValue
		internal BoolField assignEvenIfUsed; // AssignEvenIfUsed
		internal BoolField allowOverride; // AllowOverride
		#endregion
		public BarCodeField ( object owner, string name, string retName, int minVersion, int maxVersion, int side ) 
			: base ( owner, name, retName, minVersion, maxVersion, side )
		{ 
			// Each child has QBXML1 as both its minimum and maximum version and applies to both
			// sides; the string starts empty and both flags start false.
			barCodeValue = new StringField ( this, "", "BarCodeValue", "BarCodeValue", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			assignEvenIfUsed = new BoolField ( this, false, "AssignEvenIfUsed", "AssignEvenIfUsed", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			allowOverride = new BoolField ( this, false, "AllowOverride", "AllowOverride", (int) QBVERSIONS.QBXML1, (int) QBVERSIONS.QBXML1, (int) QBSIDES.BOTH_SIDES );
			// Three slots, one per field, filled in order through fieldCount.
			o = new QbField[3];
			o[fieldCount++] = barCodeValue;
			o[fieldCount++] = assignEvenIfUsed;
			o[fieldCount++] = allowOverride;
			h ( "12.0" );
			Mark ();
		} //BarCodeField

		/// <summary>
		/// Add and modify use identical tags, so renaming the element means changing all four tag
		/// methods together.
		/// </summary>
		public override string GetAddOpenTag()
		{
			string tag;
			tag = "<BarCode>";
			return tag;
		} //GetAddOpenTag
	
		public override string GetAddCloseTag()
		{
			string tag;
			tag = "</BarCode>";
			return tag;
		} //GetAddCloseTag
	
		public override string GetModOpenTag()
		{
			string tag;
			tag = "<BarCode>";
			return tag;
		} //GetModOpenTag
	
		public override string GetModCloseTag()
		{
			string tag;
			tag = "</BarCode>";
			return tag;
		} //GetModCloseTag
	
		public void y ( string value )
		{
			barCodeValue.V ( value );
		} //y
	
		public void F ( bool value )
		{
			assignEvenIfUsed.M ( value );
		} //F
	
		public void N ( bool value )
		{
			allowOverride.M ( value );
		} //N
	
		public string G()
		{
			string result;
			result = barCodeValue.GetValue ();
			return result;
		} //G
	
		public bool O()
		{
			bool result;
			result = assignEvenIfUsed.GetValue ();
			return result;
		} //O
	
		public bool Q()
		{
			bool result;
			result = allowOverride.GetValue ();
			return result;
		} //Q
	}
}
