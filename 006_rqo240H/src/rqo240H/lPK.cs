namespace rqo240H
{
/// <summary>
/// A class which handles implementing the quickbooks.listcount formatter
/// function.  It is used to determine how many elements are in a list 
/// where x is the name of an attribute returned by the formatted mapping table
/// it would be expressed as:
/// quickbooks.listcount(x)
/// </summary>
internal class lPK: jcR
{
   #region " Yj() "
   /// <summary>
/// Implements the quickbooks.listcount formatter function.  It only accepts 1
/// attribute.  It counts the number of elements present in a list to be returned.  
/// For more info. see the formatter and Format methods in the formatted mapping table.
   ///</summary>
/// <param name="attributes">The list of attributes passed to the formatter</param>
/// <param name="parameters">The list of params for a given formatter.  It should always be empty for this formatter.</param>
/// <returns>any string value you want as the displayed column value.</returns>
   public string Yj(string[] attributes, string[] parameters)
   {
      //VERIFY INPUTS
      //QUERYIMPL ONLY PERMITS FORMATTERS WITH A SINGLE ATTRIBUTE
      if (attributes.Length > 1)
      {
         // Exactly one non-null attribute is allowed, and no parameters. Each breach throws an OperationException.
         throw new Tc(Ro.oq(this), "This formatter accepts only single valued attributes.");
      }
      if ((attributes.Length < 1) || (attributes[0] == null))
      {
         throw new Tc(Ro.oq(this), "The attribute does not exist. This formatter cannot be called with non-existant attributes.");
      }
      if (parameters.Length > 0)
      {
         throw new Tc(Ro.oq(this), "Formatter accepts no parameters.");
      }

      //FORMATTER SPECIFIC VALIDATIONS
      string[] items = Ro.Mh(attributes[0], false, "+");

      //DO RESPONSIBILITIES
      string count;
      // The attribute is split on "+" and each piece counts as one list element.
      if (items == null)
      {
         // A null split result gives "0" rather than an error, so an attribute that yields no list
         // shows a zero count.
         count = "0"; //TO FIX CR#24140
      }
      else
      {
         // For example, "a*1+b*2+c*3" splits into three pieces and returns "3".
         count = Ro.bg(items.Length);
      }

      //RETURN
      return count;
   }
   #endregion " Yj() "

   #region " Bv() "
   /// <summary>
/// listcount has no Initialize Routine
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
