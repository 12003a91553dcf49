/*
 * Picks one item out of a single attribute value and returns the second of the two pieces QW
 * yields for it with "*". Tz takes exactly one non-null value and exactly one parameter, a 1-based
 * index, and throws Rq for anything else.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJg : tbW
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
			if(parameters.Length != 1)
			{
				throw new Rq(iJ.xJ(this),"Formatter accepts only one parameter");
			}
			// int.Parse throws FormatException for a non-numeric parameter. That exception is not
			// turned into Rq.
			int index = int.Parse(parameters[0]);
			string[] items = iJ.QW(values[0],false,"+");
			// The index is 1-based: with parameter "2" and three items the check passes and
			// items[1] is used, while "0" or "4" throws Rq.
			if(!(items != null && items.Length >= index && index >= 1))
			{
				throw new Rq(iJ.xJ(this),"Index was outside the bounds of the items attribute.");
			}
			string item = items[index - 1];
			string[] parts = iJ.QW(item,false,"*");
			// An item must yield exactly two pieces, otherwise Rq is thrown.
			if(parts.Length != 2)
			{
				throw new Rq(iJ.xJ(this),"Format of item indexed is not valid.");
			}
			string result = parts[1];
			return result;
		}
		public string Ez()
		{
			string result = "";
			return result;
		}
	}
}
