/*
 * Keeps the namespace declarations made at each nesting depth and resolves a prefix to the
 * innermost one. EnterScope only raises a pending-depth count. A list for a depth is pushed onto
 * the scopes stack only when AddAttribute first runs there, and any depths skipped on the way are
 * pushed as null placeholders. Each EnterScope must be matched by one ExitScope, which either
 * lowers the pending count or pops the top list. FindAttribute walks the stack from the top down.
 */
using System;
using System.Collections.Generic;

namespace App.Networking {
    sealed class NamespaceScopes {
        /// <summary>
        /// Receives declarations for the innermost open depth; it is reset to null by EnterScope so
        /// the next AddAttribute starts a fresh list.
        /// </summary>
        private List<XmlAttribute> current = null;

        public List<XmlAttribute> GetCurrentScope () {
            return current;
        }

        public void Reset () {
            this.scopes.Clear ();
            this.current = null;
            this.pendingDepth = 0;
        }

        public void AddAttribute (XmlAttribute xmlns) {
            if (this.current == null) {
                // Example: three EnterScope calls followed by AddAttribute push two nulls and one
                // new list, so the stack grows by exactly the three depths entered.
                if (this.pendingDepth > 0) {
                    int t = 0;
                    while (t < (this.pendingDepth - 1)) {
                        this.scopes.Add (null);
                        t++;
                    }
                    this.pendingDepth = 0;
                }
                this.current = new List<XmlAttribute> ();
                this.scopes.Add (this.current);
            }
            this.current.Add (xmlns);
        }

        public void EnterScope () {
            this.current = null;
            this.pendingDepth++;
        }

        public void ExitScope () {
            bool _hel_new = false;
            // A depth still counted as pending was never pushed, so leaving it only lowers the
            // count. When the count reaches zero the top of the stack stays in place.
            if (this.pendingDepth > 0) {
                this.pendingDepth--;
                if (this.pendingDepth != 0) {
                    return;
                }
                _hel_new = true;
            }
            int Y = this.scopes.Count;
            if ((_hel_new == false) && (Y > 0)) {
                Y--;
                this.scopes.RemoveAt (Y);
            }
            // Current becomes the new top entry, which may be a null placeholder, or null when the
            // stack is empty.
            this.current = ((Y <= 0) ? null : scopes[Y - 1]);
        }

        public XmlAttribute FindAttribute (string prefix) {
            // A null prefix is looked up as the empty prefix.
            if (((object) prefix) == null) {
                prefix = "";
            }
            // The innermost depth is searched first and, within a depth, the earliest declaration
            // wins; null is returned when nothing matches.
            for (int i = this.scopes.Count - 1; i >= 0; i--) {
                List<XmlAttribute> hash = this.scopes [i];
                if (hash != null) {
                    int t = 0;
                    while (t < hash.Count) {
                        XmlAttribute value = hash [t];
                        if (prefix.Equals (value.GetPrefix ())) {
                            return value;
                        }
                        t++;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// One entry per materialized depth, outermost first; null entries stand for depths that
        /// declared nothing.
        /// </summary>
        private List<List<XmlAttribute>> scopes = new List<List<XmlAttribute>>();
        private int pendingDepth = 0;
    }
}
