/*
 * Builds a bkV, optionally set up from a context through bWJ.st.
 */
#define QA1
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bkV : bkf,bWx
	{
		public bkV()
		{
		}
		public bkV(tfx context)
		{
			bWJ.st(context,this);
		}
	}
}
