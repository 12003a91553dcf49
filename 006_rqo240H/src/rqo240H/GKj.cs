/*
 * Holds entries whose element name switches between ItemInventoryAssemblyLine and ItemGroupLine. i
 * sets both names through b and N and records the choice in L. gR adds each new GKu with the
 * current L. Zg pushes the current flag into every stored entry before it calls the base Zg, so
 * entries added before a later call to i still take the latest choice.
 */
using rqo240H;

namespace rqo240H
{
    ///<summary>
    /// A record wrapper for the ItemInventoryAssemblyLine object.
    ///</summary>
	internal sealed class GKj : GqB 
	{
		internal bool L = false; // IsInventoryAssemblyLine

		#region Constructors
		#endregion
		#region Methods

		internal GKj ( object owner, string name, string groupName, string retName, string groupRetName, int minVersion, int maxVersion, int side ) 
			: base ( owner, name, groupName, retName, groupRetName, minVersion, maxVersion, side ) { } //GKj

		public override void gR ( string value )
		{
			T.Add ( new GKu ( value, L ) );
		} //gR
	
		internal override string Zg()
		{
			for ( int index = 0; index < T.Count; index++ )
			{
				(( GKu ) T [index]).V ( V () );
			}
			string result;
			result = base.Zg ();
			return result;
		} //Zg
	
		public bool V()
		{
			bool result;
			result = L;
			return result;
		} //V
	
		public void i ( bool isAssemblyLine )
		{
			if ( isAssemblyLine )
			{		
				b ( "ItemInventoryAssemblyLine" );
				N ( "ItemInventoryAssemblyLine" );
			}
			else
			{
				b ( "ItemGroupLine" );
				N ( "ItemGroupLine" );
			}
			L = isAssemblyLine;
		} //i
	
		internal void w ( GPj source, bool isAssemblyLine )
		{
			// The mode and names are set before G runs with the source.
			i ( isAssemblyLine );
			G ( source );
		} //w
		#endregion
	} //GKj
}
