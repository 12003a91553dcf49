/*
 * Plain holder of four strings and one int; f and g start as "string".
 */
namespace rqo150S
{
  using System.Data.SqlTypes;
  using System.Web;

  sealed internal class DDi
  {

    public string W = "";
    public string n = "";
    public string f = "string";
    public string g = "string";
    public int B = 0;

  }

}
