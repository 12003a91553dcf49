/*
 * rv declares a single required connectionid input, and UG hands that value to dQg.s without
 * pushing any output.
 */
using System;


namespace dro150M{
  internal class dQM : gy {

    /// <summary>
    /// Gets the function information.
    /// </summary>
    /// <returns>The info.</returns>
    public string rv() {
      String retString = "<rsb:info desc='Close the alive http connections.'>" + 
                         "<input name='connectionid' desc='The connection id.' required='true' />" + 
                         "</rsb:info>";

      return retString;
    }

    public void UG(dPz context) {
      dQg.s(context.ml("connectionid"));
    }
  }
}
