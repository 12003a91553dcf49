/*
 * Holds the shared state of a session: a request handle, a response entry and an integer state,
 * each starting as null or 0 and read through simple getters. Subclasses fill these fields and
 * supply GetCode. Resolve chooses how a loader is obtained from a name and an optional argument.
 */
namespace Codec {
    internal abstract class SessionBase {
        public Handle GetRequest() {
            return Request;
        }
        //-------------------------------------------------------------------
        public IEntryInfo GetResponse() {
            return Response;
        }
        //-------------------------------------------------------------------
        public int GetState() {
            return State;
        }
        //-------------------------------------------------------------------
        protected internal static LoaderBase Resolve(string name, string argument) {
            LoaderBase loader;
            // A null argument and a zero-length argument both fall back to Load, which uses the
            // name alone.
            if (argument == null || TextFileWriter.MeasureLength<string>(argument, 606, 515) <= 0) {
                loader = LoaderBase.Load(name);
            } else {
                loader = LoaderBase.Create(name, argument);
            }
            return loader;
        }
        protected internal Handle Request = null;
        protected internal IEntryInfo Response = null;
        protected internal int State = 0;
        protected SessionBase() {
        }
        //-------------------------------------------------------------------
        public abstract int GetCode();
        //-------------------------------------------------------------------
        static SessionBase() {
            // Runs once before the type is first used, so initialization happens before any
            // session is built.
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
    }
}
