/*
 * Forwards parser callbacks (character data, prefix mappings, ignorable whitespace, entities,
 * element starts and ends, processing instructions, comments, special sections, meta text and
 * errors) to the event sink held in state2.Events. Each method reads that sink on every call and
 * does nothing when it is null, so a sink can be attached or removed between callbacks. Only
 * EvalEntity takes a value back from the handler and writes it into the caller's builder.
 */
namespace Codec
{
    using System.Runtime;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Windows.Forms;

    internal sealed partial class CharacterWriter : TextBufferBase
    {
        public void Characters(string text)
        {
            if (this.state2.Events != null)
            {
                // The handler receives the result of StringOps.ႭႨ applied to the argument and this
                // writer's GetText(), not the raw argument.
                this.state2.Events.FireCharacters(StringOps.ႭႨ(text, this.GetText()));
            }
        }

        public void StartPrefixMapping(string prefix, string uri)
        {
            if (this.state2.Events != null)
            {
                this.state2.Events.FireStartPrefixMapping(prefix, uri);
            }
        }

        public void EndPrefixMapping(string prefix)
        {
            if (this.state2.Events != null)
            {
                this.state2.Events.FireEndPrefixMapping(prefix);
            }
        }

        public void IgnorableWhitespace(string text)
        {
            if (this.state2.Events != null)
            {
                this.state2.Events.FireIgnorableWhitespace(text);
            }
        }

        public void EvalEntity(string entity, TextBuilder value)
        {
            if (this.state2.Events != null)
            {
                // A one-element array acts as an in/out slot, so the handler can replace the
                // entity's value by assigning values[0].
                string[] values = new string[1];
                values[0] = value.ToString();
                this.state2.Events.FireEvalEntity(entity, values);
                // The builder is reset and then given whatever the handler left in values[0]. With
                // no sink attached, this branch is skipped and the builder keeps its original
                // contents.
                value.SetCapacity(0);
                value.AppendText(values[0]);
            }
        }

        public void StartElement(string namespaceUri, string elementName, string qualifiedName, bool isEmpty)
        {
            if (this.state2.Events != null)
            {
                this.state2.Events.FireStartElement(namespaceUri, elementName, qualifiedName, isEmpty);
            }
        }

        public void EndElement(string namespaceUri, string elementName, string qualifiedName, bool isEmpty)
        {
            if (this.state2.Events != null)
            {
                this.state2.Events.FireEndElement(namespaceUri, elementName, qualifiedName, isEmpty);
            }
        }

        public void ProcessingInstruction(string text)
        {
            if (this.state2.Events != null)
            {
                this.state2.Events.FirePI(text);
            }
        }

        public void Comment(string text)
        {
            if (this.state2.Events != null)
            {
                this.state2.Events.FireComment(text);
            }
        }

        public void SpecialSection(string sectionId, string text)
        {
            if (this.state2.Events != null)
            {
                this.state2.Events.FireSpecialSection(sectionId, text);
            }
        }

        public void Meta(string text)
        {
            if (this.state2.Events != null)
            {
                this.state2.Events.FireMeta(text);
            }
        }

        /// <summary>
        /// Overrides the base error hook. Errors are dropped silently when no sink is attached.
        /// </summary>
        public override void OnError(int errorCode, string description)
        {
            if (this.state2.Events != null)
            {
                this.state2.Events.FireError(errorCode, description);
            }
        }

        /// <summary>
        /// Runs the external EnsureInitialized call first, then sets the class-wide flags and
        /// builds defaultDispatcher from a string returned by TripleDesTransform.DecodeString.
        /// </summary>
        static CharacterWriter()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
            initialized = true;
            debugMode = false;
            defaultDispatcher = new RegexSearcher(TripleDesTransform.DecodeString(null, 424078640, 6, typeof(ႳႷႣ)));
        }


    }
}
