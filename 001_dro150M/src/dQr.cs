/*
 * Empty class with a public parameterless constructor and no other members.
 */
namespace dro150M{
  internal class dQr {

    public dQr() {
    }
  }
}
