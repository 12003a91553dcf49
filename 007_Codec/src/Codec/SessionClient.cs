/*
 * Builds a session from up to eight big-number fields, which callers set before calling
 * Initialize. Initialize requires Name plus either Value or Label. It then sets Response, Request
 * or both through a loader.
 */
namespace Codec {
    using System;
    internal abstract class SessionClient : SessionBase {
        protected internal BigNumber Name = null;
        protected internal BigNumber Value = null;
        protected internal BigNumber Label = null;
        protected internal BigNumber Detail = null;
        protected internal BigNumber Summary = null;
        protected internal BigNumber Note = null;
        protected internal BigNumber Extra = null;
        protected internal BigNumber Tag = null;
        protected internal SessionClient() {
            // State 1 marks a client session, replacing the base default of 0.
            State = 1;
        }
        //-------------------------------------------------------------------
        protected internal void Initialize(string text) {
            if (Name == null) {
                // Both validation failures, and any failure inside the try block below, use error
                // code 280.
                throw new CodedException(280, StringDecoder.DecryptString(text, 5, 1527742053));
            }
            if (Value == null && Label == null) {
                throw new CodedException(280, ErrorText.Ⴃ(null, 1, 'J', 1841367945));
            }
            try {
                // The text argument also selects the loader: null or empty text uses Load,
                // otherwise Create.
                LoaderBase loader = SessionBase.Resolve(NativeStrings.DecodeString(5, 818730683, typeof(ConnectionSettings)), text);
                if (Value != null) {
                    // Value and Label are handled independently, so when both are set, Response
                    // and Request are both filled.
                    base.Response = loader.ResolveToken(new ChainedPair(Name, Value));
                }
                if (Label != null) {
                    // The full node needs Value, Detail and Summary. If any one of them is
                    // missing, only Name and Label are used.
                    if (Value == null || Detail == null || Summary == null) {
                        base.Request = loader.ResolveHandle(new ForwardingNode(Name, Label));
                    } else {
                        // The three derived fields are computed only when the caller left them
                        // null, so values the caller supplied are kept.
                        if (Note == null) {
                            Note = Label.ႨႣ(Detail.ႨႰ(BigNumber.gv));
                        }
                        if (Extra == null) {
                            Extra = Label.ႨႣ(Summary.ႨႰ(BigNumber.gv));
                        }
                        if (Tag == null) {
                            Tag = Summary.ႠႳ(Detail);
                        }
                        base.Request = loader.ResolveHandle(new ExtendedNode(Name, Value, Label, Detail, Summary, Note, Extra, Tag));
                    }
                }
            } catch (System.Exception) {
                throw new CodedException(280, CertificateTransform.DecodeString(699238550, null, 12, 8));
            }
        }
        //-------------------------------------------------------------------
        public override int GetCode() {
            // Returns 0 before Name is set, so calling GetCode never requires Initialize to have
            // run.
            if (Name == null) {
                return 0;
            }
            return Name.ႥႤ();
        }
        //-------------------------------------------------------------------
    }
}
