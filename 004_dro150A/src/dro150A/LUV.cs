/*
 * Declares class LUV, which holds only one private static Random instance for the type.
 */
namespace dro150A {
internal class LUV {

	static private System.Random random = new System.Random();

}
}
