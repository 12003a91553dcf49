/*
 * Declares FIb, an empty class with no members.
 */
namespace dro150P
{
    class FIb
    {
    }
}
