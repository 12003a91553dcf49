/*
 * Asks the host for the request versions it supports and returns the last one listed. p swaps a
 * fixed HostQueryRq request into the caller's input, clears maxresults and sets objecttype to
 * List. It then runs DsQ with itself as receiver, so items reach results through CQ. Afterwards it
 * puts back the three original values, which the caller keeps using.
 */
namespace rqo150S
{
  using System.Collections.Generic;
  using System.Web;

  using Conversion = Microsoft.VisualBasic.CompilerServices.Conversion;

  internal class DrM : aDM
  {

    private aQx results = new aQx();

    public string p(aLH context, aVu input)
    {
      string maxResults = input.GetAttr("maxresults");

      input.SetAttr("maxresults", "");
      string hostQuery = "<?xml version=\"1.0\" ?><?qbxml version=\"6.0\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><HostQueryRq/></QBXMLMsgsRq></QBXML>";
      string rawXml = input.GetAttr("rawxml");
      string objectType = input.GetAttr("objecttype");
      input.SetAttr("rawxml", hostQuery);
      input.SetAttr("objecttype", "List");

      ((aLE)context).DO(new DsQ(), input, this);

      input.SetAttr("rawxml", rawXml);
      input.SetAttr("objecttype", objectType);
      
      input.SetAttr("maxresults", maxResults);

      if (results.q() > 0)
      {
        var host = (aVu)results.Y(0);
        int count = host.GetAttrCount("qb:supportedqbxmlversion");
        if (count > -1)
          return host.GetAttr("qb:supportedqbxmlversion", count - 1);
      }

      // Fallback used when results.q() is not positive.
      return "8.0";
    }

    public void CQ(aVu item)
    {
      results.Add(item);
    }

   }
}
