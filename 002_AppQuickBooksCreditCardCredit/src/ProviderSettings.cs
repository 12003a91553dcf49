using System.Configuration;
namespace App.QuickBooks.CreditCardCredit
{
    /// <summary>
    /// The provider-wide settings, read from the appSettings of the program's configuration file.
    /// </summary>
    internal class ProviderSettings
    {
        internal static readonly ProviderSettings Current = new ProviderSettings();

        internal string GetValue(string name)
        {
            return ConfigurationManager.AppSettings[name];
        }
    }
}
