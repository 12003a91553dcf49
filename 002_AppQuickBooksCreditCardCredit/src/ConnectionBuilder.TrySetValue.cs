using System;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
namespace App.QuickBooks.CreditCardCredit
{
    internal partial class ConnectionBuilder
    {
        /// <summary>
        /// Sets the typed property whose DisplayName matches the keyword (spacing and case ignored);
        /// a value that does not convert to the property's type throws. A listed undocumented name
        /// goes to the extra properties. Anything else returns false.
        /// </summary>
        private bool TrySetValue(string keyword, object value)
        {
            string key = Regex.Replace(keyword, @"\s+", string.Empty);
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                DisplayNameAttribute name = (DisplayNameAttribute)Attribute.GetCustomAttribute(property, typeof(DisplayNameAttribute));
                if (name != null && comparer.Compare(key, Regex.Replace(name.DisplayName, @"\s+", string.Empty)) == 0)
                {
                    property.SetValue(this, Convert.ChangeType(value, property.PropertyType), null);
                    return true;
                }
            }
            if (GetUndocumentedProperties().Contains(key.ToLower()))
            {
                GetExtraProperties()[key.ToLower()] = Convert.ToString(value);
                return true;
            }
            return false;
        }
    }
}
