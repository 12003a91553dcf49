/*
 * Pushes two integers and an item onto a stack capped at 100 slots, passing the stack and item to
 * IE once the incremented counter reaches 100.
 */
using System.Data.Odbc;
using EvdeFen.ExcelAddIn.Exceptions;


namespace dro150M
{
    internal partial class dWd
    {
        private static void gm(dWd.ek stack, int first, int second, dWd.IA item)
        {
            dWd.ej entry = new dWd.ej();
            // The counter rises before the check, so a counter of 99 becomes 100 and takes the IE
            // branch.
            stack.L++;
            bool hasRoom = stack.L < 100;
            if (!hasRoom)
            {
                IE(stack, item);
            }
            else
            {
                stack.btv[stack.L] = entry;
                entry.g = first;
                entry.t = second;
                entry.i = item;
            }
        }
    }
}
