/*
 * Two small subclasses of FlQ that add no members of their own and only pass their constructor
 * arguments on to FlQ.
 */
using System;
using EvdeFen.QuickBooksPOS;

namespace dro150P
{
    internal class FlV : FlQ
    {
        public FlV(int a, String b) :base(a, b)
        {
        }
    }
    internal class FlS : FlQ
    {
        /// <summary>
        /// Builds an FlS with no arguments by handing the literal 0 to a single-argument FlQ
        /// constructor.
        /// </summary>
        public FlS() :base(0)
        {
        }
        public FlS(int a, String b) :base(a, b)
        {
        }
        public FlS(String a) :base(a)
        {
        }
    }
}
