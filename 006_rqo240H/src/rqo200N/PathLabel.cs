/*
 * Holds a label with an optional category and path prefix, joins prefix and label into a full
 * path, and tests a name against the old label, the label and that path.
 */
namespace rqo200N
{
    using System;

    internal sealed class PathLabel
    {
        public string Label;
        public string CategoryName;
        public string PathPrefix;
        public string OldLabel;

        public PathLabel()
        {
            this.Label = "";
            this.CategoryName = "";
            this.PathPrefix = "";
            this.OldLabel = "";
        }

        /// <summary>
        /// OldLabel starts equal to the label, so Matches still checks the original value if the
        /// public Label field is later reassigned.
        /// </summary>
        public PathLabel(string label)
        {
            this.Label = label;
            this.CategoryName = "";
            this.PathPrefix = "";
            this.OldLabel = label;
        }

        public PathLabel(string category, string label, string pathPrefix, string oldLabel)
        {
            this.Label = label;
            this.CategoryName = category;
            this.PathPrefix = pathPrefix;
            this.OldLabel = oldLabel;
        }

        public string GetFullPath()
        {
            string str = this.Label;
            // A slash is added only for a non-empty prefix without one: "a" plus "b" gives "a/b",
            // "a/" gives "a/b", and an empty prefix gives "b".
            string str2 = this.PathPrefix.Length <= 0 || this.PathPrefix.EndsWith("/") ? "" : "/";
            return (this.PathPrefix + str2 + str);
        }

        public bool Matches(string name)
        {
            // In the third check the name is passed first, the reverse of the first two.
            return Bar.F(OldLabel, name) || Bar.F(this.Label, name) || Bar.F(name, this.GetFullPath());
        }
    }
}
