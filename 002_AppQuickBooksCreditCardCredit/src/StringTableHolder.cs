/*
 * Keeps a static map of string-keyed string maps shared by all instances, plus one string map per
 * instance.
 */
namespace App.QuickBooks.CreditCardCredit
{
    internal partial class StringTableHolder
    {
        private static KeyValueMap<string, KeyValueMap<string, string>> tables;
        private KeyValueMap<string, string> entries = new KeyValueMap<string, string>();

        /// <summary>
        /// Being private, this constructor lets only code inside the class create instances.
        /// </summary>
        private StringTableHolder()
        {
        }
    }
}
