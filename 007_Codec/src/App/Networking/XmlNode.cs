/*
 * A tree node in a document model with children in a doubly linked sibling list and a lazily built
 * child array. It also holds its own attribute buffers. The parent sits in links.G, the name (a
 * ResourceLocation) in links.f and the forward sibling link in links.J. base.Position is used as
 * the child count. SelectNode evaluates one path step against this node or its children and
 * recurses for the steps that follow. The step text may carry a numeric, @attribute or last()
 * predicate and a namespace prefix resolved through GetAttributeValue.
 */
using System;

namespace App.Networking {
    sealed class XmlNode : CertificateBase {
        /// <summary>
        /// Backward sibling link; it is walked by last() predicates.
        /// </summary>
        private XmlNode previousSibling;
        private XmlNode firstChild;
        private XmlNode lastChild;
        internal DataBuffer attributes;
        internal DataBuffer childNodes;
        /// <summary>
        /// Child array built on demand by GetChildList and dropped by every insert so it is
        /// rebuilt.
        /// </summary>
        internal DataBuffer childCache;
        internal string nodeText;
        internal int level;
        internal int position;
        internal int ordinal;
        internal int size;
        private LI.V links;

        public XmlNode () {
            this.attributes = new DataBuffer ();
            this.childNodes = new DataBuffer ();
            this.links.f = new ResourceLocation ();
            base.IsDirty = true;
            this.nodeText = "";
        }

        /// <summary>
        /// attr becomes childNodes, which HasAttribute searches for QualifiedAttribute items, and
        /// xmlns becomes attributes, which GetAttributeValue searches for XmlAttribute items.
        /// </summary>
        internal XmlNode (XmlNode ta, ResourceLocation qname, DataBuffer attr, DataBuffer xmlns, int num, int s) {
            this.links.G = ta;
            this.links.f = qname;
            base.IsDirty = false;
            this.childNodes = attr;
            this.attributes = xmlns;
            this.level = num;
            this.ordinal = s;
            this.nodeText = "";
        }

        public string GetLocalName () {
            object r = this.links.f.Name;
            return (r as string);
        }

        /// <summary>
        /// Builds a slash-separated path by recursing to the root; a root "a" with a child "b"
        /// gives "/a/b" for the child.
        /// </summary>
        public string GetOsMajorVersion () {
            object v = "";
            if (this.links.G != null) {
                v = this.links.G.GetOsMajorVersion ();
            }
            return (v as string) + "/" + this.GetLocalName ();
        }

        public XmlNode GetParent () {
            CertificateBase value = this.links.G;
            return ((value as XmlNode));
        }

        /// <summary>
        /// Returns base.Position, which InsertAfter raises once per added child, so it is the child
        /// count.
        /// </summary>
        public int GetNewLine () {
            return base.Position;
        }

        public DataBuffer GetChildList () {
            if (this.childCache == null) {
                // The child count is the initial capacity, and children are added in sibling
                // order.
                this.childCache = new DataBuffer ((base.Position));
                CertificateBase ta = this.firstChild;
                while ((ta as XmlNode) != null) {
                    this.childCache.Add (ta as XmlNode);
                    ta = ((XmlNode) ta).links.J;
                }
            }
            object value = this.childCache;
            return ((DataBuffer) value);
        }

        /// <summary>
        /// The first attribute whose prefix or value equals the argument gives its value. Failing
        /// that, the parent is asked, and a root with no match returns "".
        /// </summary>
        public string GetAttributeValue (string prefix) {
            for (int i = 0; i < (this.attributes.ItemCount ()); i++) {
                CertificateBase value = (this.attributes.GetAt (i) as XmlAttribute);
                if (((value as XmlAttribute).GetPrefix ().Equals (prefix)) || ((value as XmlAttribute).GetValue ().Equals (prefix))) {
                    return (value as XmlAttribute).GetValue ();
                }
            }
            object v = (this.links.G != null) ? (this.links.G.GetAttributeValue (prefix)) : "";
            return (v as string);
        }

        /// <summary>
        /// With _new true the step is tested against this node itself rather than its children, and
        /// this node is returned if the test passes. Any steps that follow are then resolved among
        /// children with _new false.
        /// </summary>
        public XmlNode SelectNode (PathSegments P, bool _new) {
            XmlNode tn = null;
            object st = P.j ();
            // "." keeps this node and ".." moves to the parent; no predicate is looked at in
            // either case.
            if ((true == (st as string).Equals ("."))) {
                tn = this;
            }
            else if ((true == (st as string).Equals (".."))) {
                tn = this.links.G;
            }
            else {
                int Y = 0, hel = 0;
                object str = "";
                // "item[2]" is split into the name "item" and the predicate "2".
                if ((Y = ((string) st).IndexOf ("[")) > -1) {
                    hel = ((string) st).IndexOf ("]", Y);
                    str = ByteUtil.Slice ((string) st, (Y + 1), hel).Trim ();
                    st = ByteUtil.Slice ((string) st, 0, Y).Trim ();
                }
                // The text before the colon must be a declared prefix, or null is returned.
                // "p:item" with p declared as "urn:x" becomes "urn:x/item", which MatchesName
                // compares with the child's full path.
                if ((Y = ((string) st).IndexOf (":")) != -1) {
                    object value = this.GetAttributeValue (ByteUtil.Slice ((string) st, 0, Y).Trim ());
                    if (((string) value).Length == 0) {
                        return null;
                    }
                    if (((string) value).EndsWith ("/") == false) {
                        value = (((string) value) + "/");
                    }
                    st = (((string) value) + ByteUtil.SubstringFrom ((string) st, (Y + 1)).Trim ());
                }

                if (_new && ((st as string).Length > 0) && (this.MatchesName ((string) st) == false)) {
                    return null;
                }
                // Predicates are evaluated only when there are children or in _new mode; otherwise
                // the step ends with tn null.
                if ((((string) str).Length > 0) && ((this.firstChild != null) || (_new == true))) {
                    if (XmlNode.IsNumber ((string) str) == true) {
                        Y = XmlNode.ParseNumber ((string) str);

                        // A node with no children can satisfy only [1] in _new mode.
                        if ((this.firstChild == null) && (_new == true)) {
                            if (Y != 1) {
                                return null;
                            }
                        }
                        else {
                            // Positions are 1-based and checked against the total child count. If
                            // fewer named children exist, the loop below ends with tn null.
                            if ((Y < 1) || (Y > (this.GetNewLine ()))) {
                                return null;
                            }

                            if (_new == false) {
                                if ((st as string).Length == 0) {
                                    tn = (((XmlNode) this.GetChildList ().GetAt ((Y - 1))));
                                }
                                else {
                                    tn = this.firstChild;
                                    while (tn != null) {
                                        if ((tn.MatchesName ((string) st) == true) && ((--Y) == 0)) {
                                            break;
                                        }
                                        tn = tn.links.J;
                                    }
                                }
                            }
                            else if (Y != 1) {
                                return null;
                            }
                        }
                    }
                    else if ((str as string).StartsWith ("@") == true) {
                        object key = "";
                        object val = "";
                        if ((Y = ((string) str).IndexOf ("=", 1)) > 1) {
                            key = ByteUtil.Slice ((string) str, 1, Y).Trim ();
                            Y += 1;
                            hel = (((string) str).Length - 1);
                            char kk = ((string) str) [hel];
                            // Quoting is stripped only when the last character is a quote, and
                            // that same character is then skipped from both ends.
                            if ((kk == '\"') || (kk == '\'')) {
                                while ((((string) str) [Y] == kk)) {
                                    Y++;
                                }
                            }
                            kk = ((string) str) [hel];
                            if ((kk == '\"') || (kk == '\'')) {
                                while ((((string) str) [hel] == kk)) {
                                    hel--;
                                }
                            }
                            val = ByteUtil.Slice ((string) str, Y, (hel + 1)).Trim ();
                        }
                        else {
                            key = ByteUtil.SubstringFrom ((string) str, 1).Trim ();
                        }

                        if ((_new == false)) {
                            tn = this.firstChild;
                            while (tn != null) {
                                if ((tn.MatchesName ((string) st) == true) && (tn.HasAttribute ((key as string), ((string) val)) == true)) {
                                    break;
                                }
                                tn = tn.links.J;
                            }
                        }
                        else {
                            // In _new mode this node itself must carry the attribute.
                            if ((this.HasAttribute ((string) key, ((string) val)) == false)) {
                                return null;
                            }
                        }
                    }
                    else if ((str as string).StartsWith ("last()") == true) {
                        hel = 0;
                        if ((Y = ((string) str).IndexOf ("-")) > -1) {
                            object lastIndex = (ByteUtil.SubstringFrom ((string) str, (Y + 1))).Trim ();
                            if (XmlNode.IsNumber ((lastIndex as string)) == true) {
                                hel = XmlNode.ParseNumber ((string) lastIndex);
                            }
                            else {
                                return null;
                            }
                        }

                        tn = (lastChild);
                        while (tn != null) {
                            if ((tn.MatchesName ((st as string)) == true)) {
                                if (hel == 0) {
                                    break;
                                }
                                hel--;
                            }
                            tn = tn.previousSibling;
                        }
                    }
                    else {
                        // Any other predicate form matches nothing.
                        return null;
                    }
                }
                else if (_new == false) {
                    tn = this.firstChild;
                    while (tn != null) {
                        if ((tn.MatchesName (((string) st)) == true)) {
                            break;
                        }
                        tn = tn.links.J;
                    }
                }
            }
            if (_new == true) {
                tn = this;
            }
            // Recursion continues only while P.L() is true and a node was found.
            if ((P.L () == true) && (tn != null)) {
                return tn.SelectNode (P, false);
            }
            return tn ;
        }

        public bool MatchesName (string tag) {
            // An empty step or "*" matches any node.
            if ((tag.Length == 0) || (tag.Equals ("*"))) {
                return true;
            }
            return this.links.f.MatchesPath (tag);
        }

        /// <summary>
        /// The empty string counts as a number.
        /// </summary>
        private static bool IsNumber (string str) {
            for (int i = 0; i < str.Length; i++) {
                if ((char.IsDigit (str [i])) == false) {
                    return false;
                }
            }
            return true;
        }

        private static int ParseNumber (string str) {
            int result = 0;
            for (int i = 0; i < str.Length; i++) {
                // Each character is converted by subtracting the code of '0'; for example "42"
                // gives 4 * 10 + 2.
                result = ((result * 10) + (str [i] - 48));
            }
            return result;
        }

        public bool HasAttribute (string ns, string val) {
            object prefix = "";
            int num = ns.IndexOf (":");
            if (num >= 0) {
                prefix = ByteUtil.Slice (ns, 0, num);
                ns = ByteUtil.SubstringFrom (ns, (num + 1));
            }
            // An unprefixed name matches under any prefix, while "p:name" also needs the prefix to
            // equal p.
            for (int i = 0; i < childNodes.ItemCount (); i++) {
                CertificateBase value = (childNodes.ValueAt (i) as QualifiedAttribute);
                if ((((string) prefix).Length <= 0) || ((value as QualifiedAttribute).GetPrefix ().Equals ((string) prefix))) {
                    if ((value as QualifiedAttribute).GetName ().Equals (ns) && (value as QualifiedAttribute).GetValue ().Equals (val)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public void AppendChild (XmlNode k) {
            k.links.G = this;
            // Appending always inserts after lastChild, so the new node becomes the last child.
            this.InsertAfter (this.lastChild, k);
        }

        private void InsertAfter (XmlNode tn, XmlNode k) {
            base.Position++;
            // An empty list or a null anchor sends the node to the front through InsertFirst.
            if (!((this.firstChild != null) && (this.lastChild != null) && (tn != null))) {
                this.InsertFirst (k);
            }
            else {
                XmlNode key = tn.links.J;
                tn.links.J = k;
                k.previousSibling = tn;
                k.links.J = key;
                // When the anchor was the last child, the new node takes its place as lastChild.
                if (key == null) {
                    this.lastChild = k;
                }
                this.childCache = null;
            }
        }

        private void InsertFirst (XmlNode function) {
            if (this.firstChild == null) {
                this.lastChild = function;
                this.firstChild = function;
                function.links.J = null;
                function.previousSibling = null;
            }
            else {
                function.links.J = this.firstChild;
                this.firstChild.previousSibling = function;
                this.firstChild = function;
            }
            this.childCache = null;
        }

        /// <summary>
        /// Returns the first child that MatchesName accepts, so "" or "*" returns the first child.
        /// </summary>
        public XmlNode FindChild (string key) {
            object right = this.firstChild;
            while (right != null) {
                if ((right as XmlNode).MatchesName (key)) {
                    return right as XmlNode;
                }
                right = (right as XmlNode).links.J;
            }
            return null;
        }

        public XmlNode GetNodeAt (int v) {
            XmlNode bh = this.firstChild;
            // The index is 0-based. A negative index gives the first child, and an index past the
            // end gives null.
            while (v-- > 0 && bh != null) {
                bh = bh.links.J;
            }
            return bh;
        }

        public string GetText () {
            object i_hel = this.nodeText;
            return (i_hel as string);
        }

        public void SetText (string ns) {
            this.nodeText = ns;
        }

        public override object Clone () {
            // The copy shares child links, parent and attribute buffers with the original.
            return base.MemberwiseClone ();
        }
    }
}
