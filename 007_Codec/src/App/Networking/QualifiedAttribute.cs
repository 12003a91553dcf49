/*
 * Holds an attribute's name, namespace, prefix and value as strings and compares it either with a
 * name string or with another attribute. Equality between two attributes uses only namespace and
 * name, and the hash uses only the name, so attributes that are equal always hash alike.
 */
using System;

namespace App.Networking {
    sealed class QualifiedAttribute : CertificateBase {
        internal string Name;
        internal string Namespace;
        internal string Prefix;
        internal string Value;

        public QualifiedAttribute (string nm, string ns, string pr, string vl) {
            this.Name = nm;
            this.Namespace = ns;
            this.Prefix = pr;
            this.Value = vl;
        }

        public QualifiedAttribute () {
            this.Name = "";
            this.Namespace = "";
            this.Prefix = "";
            this.Value = "";
        }

        public string GetName () {
            object bh = this.Name;
            return (bh as string);
        }

        public void SetNamespace (string nm) {
            this.Namespace = nm;
        }

        public string GetPrefix () {
            object bh = this.Prefix;
            return (bh as string);
        }

        public string GetValue () {
            object bh = this.Value;
            return (bh as string);
        }

        /// <summary>
        /// A colon at index 0 or absent means the key is unqualified and is compared with Name
        /// alone. Otherwise it is compared with "Prefix:Name"; for example "a:id" matches Prefix
        /// "a" and Name "id".
        /// </summary>
        public bool MatchesQualified (string key) {
            if ((key .IndexOf (":", 0) <= 0)) {
                return key.Equals (this.Name);
            }
            return key.Equals (this.Prefix + ":" + this.Name);
        }

        public override bool Equals (object obj) {
            if (obj is string) {
                return this.MatchesQualified ((string) obj);
            }

            if (obj is QualifiedAttribute) {
                QualifiedAttribute attr = (QualifiedAttribute)obj;
                // Prefix and Value are ignored here.
                return (this.Namespace.Equals (attr.Namespace) && this.Name.Equals (attr.Name));
            }
            return base.Equals (obj);
        }

        public override int GetHashCode () {
            return this.Name.GetHashCode ();
        }

        public override string ToString () {
            object buf = new TextBuilder ();
            if (this.Prefix.Length > 0) {
                (buf as TextBuilder).Add ((this.Prefix + ":"));
            }
            // Single quotes are chosen when IndexOf finds a double quote past position 0; for
            // example, Value b"c is written as name='b"c'.
            char quote = (Value .IndexOf ("\"", 0) > 0) ? '\'' : '\"';
            (buf as TextBuilder).Add ((this.Name + "=" + quote.ToString () + this.Value + quote));
            return (buf as TextBuilder).Text ();
        }

        public override object Clone () {
            // The shallow copy is independent because every field is an immutable string.
            return MemberwiseClone ();
        }
    }
}
