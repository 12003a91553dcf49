/*
 * Selects one item of a single attribute value by a 1-based index parameter, takes the first of
 * the two pieces QW yields for it with "*", and returns that piece only if it parses as an int or
 * a double, otherwise an empty string. Tz throws Rq for more than one value, a missing value, a
 * parameter count other than one, an index out of range or an item that does not give two pieces.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	internal class bJh : tbW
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
			// A non-numeric parameter makes int.Parse throw FormatException rather than Rq.
			int index = int.Parse(parameters[0]);
			string[] items = iJ.QW(values[0],false,"+");
			if(!(items != null && items.Length >= index && index >= 1))
			{
				throw new Rq(iJ.xJ(this),"Index was outside the bounds of the items attribute.");
			}
			string item = items[index - 1];
			string[] parts = iJ.QW(item,false,"*");
			if(parts.Length != 2)
			{
				throw new Rq(iJ.xJ(this),"Format of item indexed is not valid.");
			}
			string result;
			// g is tried first and L only when g fails. For example "12" passes g, "1.5" passes L
			// where the current culture uses a point, and "abc" fails both, giving "".
			if(this.g(parts[0]) || L(parts[0]))
			{
				result = parts[0];
			}
			else
			{
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Returns true when int.Parse accepts text. Any exception, such as ArgumentNullException
		/// for null or OverflowException for "99999999999", gives false.
		/// </summary>
		public bool g(string text)
		{
			try
			{
				int.Parse(text);
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// The same test with double.Parse, which follows the current culture's number format.
		/// </summary>
		public bool L(string text)
		{
			try
			{
				double.Parse(text);
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}
		public string Ez()
		{
			string result = "";
			return result;
		}
	}
}
