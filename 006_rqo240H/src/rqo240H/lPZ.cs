using System;

namespace rqo240H
{
/// <summary>
/// A class which handles implementing the list.value formatter
/// function.  It is used to determine the value of the element in a list at index "i"  
/// You would express it as:
/// quickbooks.listvalue(x,i)
/// Where x is an attribute returned by the formatted mapping table.
/// </summary>
internal class lPZ: jcR
{
   #region " Yj() "
   /// <summary>
/// Implements the quickbooks.listvalue formatter function.
/// It expects 1 atribute.  It then expects 1 parameter that
   /// is the index of the item, value you want.
   ///</summary>
/// <param name="attributes">The list of attributes.</param>
/// <param name="parameters">The formatter parameters. Expects the index.</param>
/// <returns>any string value you want as the displayed column value</returns>
   public string Yj(string[] attributes, string[] parameters)
   {
      //VERIFY INPUTS
      //QUERYIMPL ONLY PERMITS FORMATTERS WITH A SINGLE ATTRIBUTE
      if (attributes.Length > 1)
      {
         throw new Tc(Ro.oq(this), "This formatter accepts only single valued attributes.");
      }
      if ((attributes.Length < 1) || (attributes[0] == null))
      {
         throw new Tc(Ro.oq(this), "The attribute does not exist. This formatter cannot be called with non-existant attributes.");
      }
      if (parameters.Length != 1)
      {
         throw new Tc(Ro.oq(this), "Formatter accepts only one parameter");
      }

      //FORMATTER SPECIFIC VALIDATIONS
      int index = int.Parse(parameters[0]);
      string[] items = Ro.Mh(attributes[0], false, "+");
      // The index is 1-based. Index 1 reads items[0], and any value below 1 or above the item
      // count throws.
      if ((items == null) || (items.Length < index) || (index < 1))
      {
         throw new Tc(Ro.oq(this), "Index was outside the bounds of the items attribute.");
      }

      //DO WORK
      string item = items[index - 1];

      //DO ACTIONS
      string[] parts = Ro.Mh(item, false, "*");
      // The element must split on "*" into exactly two parts. The value is the first part.
      if (parts.Length != 2)
      {
         throw new Tc(Ro.oq(this), "Format of item indexed is not valid.");
      }
      string itemValue;
      // Only a first part that parses as an int or a double is returned. Anything else gives an
      // empty string, not an error. For example, "12.5*ABC" gives "12.5" and "abc*ABC" gives "".
      if (T(parts[0]) || x(parts[0]))
      {
         itemValue = parts[0];
      }
      else
      {
         itemValue = "";
      }

      //RETURN
      return itemValue;
   }
   /// <summary>
/// Determines whether the provided key and value are an int
/// </summary>
/// <param name="value">A string which represents an key.value.</param>
/// <returns>true if it is an int</returns>
   public bool T(string value)
   {
      //CONVERT VALUE TO TYPE SPECIFIC SYSTEM TYPE
      try
      {
         // Only success or failure of the parse matters here. The parsed number is discarded, and
         // any exception means "not an int".
         int.Parse(value);
      }
      catch (System.Exception)
      {
         return false;
      }
      //RETURN TRUE
      return true;
   }
   /// <summary>
/// Determines whether the provided key and value are an double
   ///</summary>
/// <param name="value">A string which represents an key.value.</param>
/// <returns>true if it is a double</returns>
   public bool x(string value)
   {
      //CONVERT VALUE TO TYPE SPECIFIC SYSTEM TYPE
      try
      {
         // Any exception, including one for a null input, is turned into false.
         double.Parse(value);
      }
      catch (System.Exception)
      {
         return false;
      }
      //RETURN TRUE
      return true;
   }
   #endregion " Yj() "

   #region " Bv() "
   /// <summary>
/// listvalue has no Initialize Routine
/// </summary>
   public string Bv()
   {
      // There is no initialization, so an empty string is returned.
      string result = "";
      return result;
   }
   #endregion " Bv() "
}
}
