/*
 * Declares LUm with only a private constructor, so code outside the class cannot create one.
 */
namespace dro150A {
internal class LUm {
	private LUm() {
	}
}
}
