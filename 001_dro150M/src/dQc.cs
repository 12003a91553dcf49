/*
 * Has only a private constructor, so nothing outside the class can create instances.
 */
namespace dro150M{
  internal class dQc {

    private dQc() {
    }
  }
}
