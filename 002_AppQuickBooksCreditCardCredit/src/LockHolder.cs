/*
 * Keeps one ReaderWriterLock per instance, created when the object is constructed and held in a
 * private field.
 */
using System.Threading;

namespace App.QuickBooks.CreditCardCredit
{
    internal class LockHolder
    {
        private ReaderWriterLock readerWriterLock = new ReaderWriterLock();

        public LockHolder()
        {
            this.readerWriterLock = new ReaderWriterLock();
        }
    }

}
