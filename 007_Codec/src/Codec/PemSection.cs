/*
 * Holds one parsed entry: its payload, a Subject that loading replaces with the algorithm name,
 * and an Issuer string.
 */
namespace Codec
{
	internal sealed class PemSection
	{
		internal string Subject = Resources.GetString(1631142466, null, 6);
		
		internal string Issuer = Resources.GetString(1631142464, null, 4);
		
		internal IntLookup Payload = null;
		
		internal bool IsComplete = false;

	    static PemSection()
	    {
	        Bootstrap.Initialize();
	    }
	}
}
