/*
 * Counts the items QW returns for one attribute value with "+": Tz throws Rq for more than one
 * value, a missing or null value, or any parameter, and otherwise returns QN of the count.
 */
#define QA1
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJA : tbW
	{
		public string Tz(string[] values,string[] parameters)
		{
			if(values.Length > 1)
			{
				throw new Rq(iJ.xJ(this),"This formatter accepts only single valued attributes.");
			}
			if(!(values.Length >= 1 && values[0] != null))
			{
				throw new Rq(iJ.xJ(this),"The attribute does not exist. This formatter cannot be called with non-existant attributes.");
			}
			if(parameters.Length > 0)
			{
				throw new Rq(iJ.xJ(this),"Formatter accepts no parameters.");
			}
			string[] items = iJ.QW(values[0],false,"+");
			string result;
			// A null from QW is reported as "0" instead of an error.
			if(items == null)
			{
				result = "0";
			}
			else
			{
				result = iJ.QN(items.Length);
			}
			return result;
		}
		public string Ez()
		{
			string result = "";
			return result;
		}
	}
}
