/*
 * Holds three cfy fields, filled either with new instances or with ones passed in.
 */
namespace rqo200N

{

    internal sealed class cfM
    {

        public cfy v, J, U;

        public cfM()
        {
            v = new cfy();
            J = new cfy();
            U = new cfy();
        }

        /// <summary>
        /// Keeps the given references as they are, so v, J and U may be null or shared with the
        /// caller.
        /// </summary>
        public cfM(cfy first, cfy second, cfy third)
        {
            v = first;
            J = second;
            U = third;
        }
    }
}
