/*
 * Keeps one shared System.Random, created when the class is initialized.
 */
namespace dro150M{
  internal class dQA {

    private static System.Random random = new System.Random();
  }
}
