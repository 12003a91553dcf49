/*
 * Holds one namespace declaration as a value string plus a prefix string. GetPrefix is what
 * NamespaceScopes.FindAttribute and XmlNode.GetAttributeValue match against.
 */
using System;

namespace App.Networking {
    sealed class XmlAttribute : CertificateBase {
        private string value;
        private string prefix;

        public XmlAttribute () : this ("", "") {
        }

        /// <summary>
        /// The first argument becomes the value and the second the prefix.
        /// </summary>
        public XmlAttribute (string ns, string p) {
            this.value = ns;
            this.prefix = p;
        }

        public string GetValue () {
            object U = this.value;
            return (U as string);
        }

        public string GetPrefix () {
            object U = this.prefix;
            return (U as string);
        }

        public override bool Equals (object obj) {
            if (!(obj is string)) {
                return base.Equals (obj);
            }
            string str = (string) obj;
            // Both branches compare the string with the stored value alone.
            if ((str .IndexOf (":", 0) > 0)) {
                return (this.prefix + ":" + str ).Equals (this.prefix + ":" + this.value);
            }
            return str .Equals (this.value);
        }

        public override int GetHashCode () {
            return base.GetHashCode ();
        }

        public override string ToString () {
            object buf = new TextBuilder ();
            (buf as TextBuilder).Add ("");
            // For the prefix "xmlns" only ="value" is written; any other prefix p is written as
            // :p="value".
            if (!prefix.Equals ("xmlns")) {
                (buf as TextBuilder).Add (":" + prefix);
            }
            (buf as TextBuilder).Add ("=\"" + this.value + "\"");
            return (buf as TextBuilder).Text ();
        }

        public override object Clone () {
            // The copy shares the same string references, which cannot change.
            return base.MemberwiseClone ();
        }

        internal sealed class ValueHolder {
            internal AesCipher2 Owner;
        }
    }
}
