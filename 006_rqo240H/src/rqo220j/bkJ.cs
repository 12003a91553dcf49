/*
 * Builds a bkJ, optionally set up from a context through bWJ.st.
 */
#define QA1
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bkJ : bkq,bWx
	{
		public bkJ()
		{
		}
		public bkJ(tfx context)
		{
			bWJ.st(context,this);
		}
	}
}
