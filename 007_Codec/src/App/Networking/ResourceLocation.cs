/*
 * Describes a named resource by a local Name, a Value, a Prefix and a BaseUri, and tests whether a
 * given path string refers to it. The full path joins BaseUri and Value with exactly one slash.
 * The nested classes only group fields.
 */
using System;

namespace App.Networking {
    sealed class ResourceLocation {
        public string Value;
        public string Prefix;
        public string BaseUri;
        public string Name;
        
        public ResourceLocation () {
            this.Value = "";
            this.Prefix = "";
            this.BaseUri = "";
            this.Name = "";
        }
        
        /// <summary>
        /// The single tag serves as both Name and Value, so MatchesPath accepts that tag.
        /// </summary>
        public ResourceLocation (string tag) {
            this.Value = tag;
            this.Prefix = "";
            this.BaseUri = "";
            this.Name = tag;
        }
        
        /// <summary>
        /// The arguments are stored out of order: the first becomes Prefix, the second Value, the
        /// third BaseUri and the fourth Name.
        /// </summary>
        public ResourceLocation (string uri_v, string tag_v, string V_, string tag) {
            this.Value = tag_v;
            this.Prefix = uri_v;
            this.BaseUri = V_;
            this.Name = tag;
        }

        public string GetFullPath () {
            string tag = this.Value;
            // A slash is inserted only when BaseUri is non-empty and lacks one; BaseUri "urn:x"
            // with Value "item" gives "urn:x/item", and an empty BaseUri gives "item".
            if ((this.BaseUri.Length <= 0 || this.BaseUri.EndsWith ("/")) == false) {
                tag = "/" + tag;
            }
            tag = this.BaseUri + tag;
            return tag;
        }

        public bool MatchesPath (string tag) {
            // Name and Value are tried before the built full path, each through
            // ByteUtil.SameIgnoringCase.
            if (ByteUtil.SameIgnoringCase (this.Name, tag) || ByteUtil.SameIgnoringCase (this.Value, tag)) {
                return true;
            }
            return ByteUtil.SameIgnoringCase (tag, this.GetFullPath ());
        }

        internal sealed class ResourceOptions {
            internal string Label;
            internal string Token;
            internal string Path;
            internal bool IsActive;
        }

        internal sealed class SecurityContext {
            internal nsoftware.Sys.Internal.Public.SecHandle Handle;
            internal int Flags;
            internal bool IsSecure;
        }
    }
}
