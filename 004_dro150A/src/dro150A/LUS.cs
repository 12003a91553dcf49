/*
 * Declares an empty internal class LUS with no members or behaviour.
 */
namespace dro150A {
internal class LUS {

}
}
