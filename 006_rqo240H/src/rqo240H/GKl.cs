/*
 * Wraps each AddItem value in a GPD and stores it in the inherited T list. ToXml concatenates each
 * entry's y output in insertion order, and an empty list yields an empty string.
 */
using rqo240H;

namespace rqo240H
{
	internal sealed class GKl : LineList 
	{

		#region Constructors
		#endregion
		#region Methods

		internal GKl ( object owner, string name, string groupName, string retName, string groupRetName, int minVersion, int maxVersion, int side ) 
			: base ( owner, name, groupName, retName, groupRetName, minVersion, maxVersion, side ) { } //GKl

		public override void AddItem ( string value )
		{
			T.Add ( new GPD ( value ) );
		} //gR
	
		internal override string ToXml()
		{
			string xml = "";
			for ( int index = 0; index < T.Count; index++ )
			{
				xml += (( GPD ) T [index]).y ();
			}
			string result;
			result = xml;
			return result;
		} //Zg
		#endregion
	} //GKl
}
