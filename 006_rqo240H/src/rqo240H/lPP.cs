using System;

namespace rqo240H
{
/// <summary>
/// A class which handles implementing the list.id formatter
/// function.  It is used to determine the id of the element in a list at index "i" 
/// You would express it as:
/// quickbooks.listid(x,i)
/// where x is the name of an attribute returned by the formatted mapping table attribute.        
/// </summary>
internal class lPP: jcR
{
   #region " Yj() "
   /// <summary>
/// Implements the quickbooks.listid formatter function.
/// It expects 1 atribute.  It then expects 1 parameter that
   /// is the index of the item, id you want.
   ///</summary>
/// <param name="attributes">The attributes</param>	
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
      // The index is 1-based. With three items, indexes 1 to 3 are valid, and 0 or 4 throws.
      if ((items == null) || (items.Length < index) || (index < 1))
      {
         throw new Tc(Ro.oq(this), "Index was outside the bounds of the items attribute.");
      }

      //DO WORK
      string item = items[index - 1];

      //DO ACTIONS
      string[] parts = Ro.Mh(item, false, "*");
      // Each list element must split on "*" into exactly two parts. The id is the second part, so
      // "12.5*ABC" gives "ABC".
      if (parts.Length != 2)
      {
         throw new Tc(Ro.oq(this), "Format of item indexed is not valid.");
      }
      string itemId = parts[1];

      //RETURN
      return itemId;
   }
   #endregion " Yj() "

   #region " Bv() "
   /// <summary>
/// listid has no Initialize Routine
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
