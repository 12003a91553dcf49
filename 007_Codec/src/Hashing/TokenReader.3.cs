/*
 * Flushes collected error text through RaiseComment, finds QualifiedName entries by name, and
 * hands the attributes list to a lookup helper.
 */
namespace Hashing
{
    using System.Collections;

    internal sealed partial class TokenReader : ChannelBase
    {
        private void ProcessStream()
        {
            this.WriteCharacterRun(0);
            this.RaiseComment(errorSink.ToText());
            errorSink.EnsureCapacity(0);
        }

        private QualifiedName FindEntry(string name)
        {
            // A stored value of another type throws InvalidCastException here, while null passes
            // through.
            object entry = (QualifiedName)SystemHelpers.GetDictionaryValue(entries, name);
            return (QualifiedName)entry;
        }

        private void ClearItems()
        {
            LookupHelpers.AddOrLocate<System.Collections.ArrayList, object>(attributes, null, 'Ƌ', 'ƨ');
        }
    }
}
