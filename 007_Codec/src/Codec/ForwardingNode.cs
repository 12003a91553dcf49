/*
 * ForwardingNode carries two numbers as request arguments. Head sits in a private field and tail
 * sits inside a ContextHolder created for each node, while the Tail field stays null unless a
 * subclass sets it. ConnectionState is a plain group of connection fields with no behaviour of its
 * own.
 */
namespace Codec
{
    internal class ForwardingNode : IRequestArgs {
        private BigNumber head;
        private TextFileWriter.ContextHolder holder;
        internal BigNumber Tail;

        public ForwardingNode (BigNumber head, BigNumber tail)
		{
			holder = new TextFileWriter.ContextHolder();
			this.head = null;
			holder.Context = null;
			this.head = head;
			// Storing tail in the holder keeps it separate from Tail, which ExtendedNode fills
			// with a different value.
			holder.Context = tail;
        }

        public BigNumber GetHead() {
            return head;
        }

        public BigNumber GetTail()
		{
			return holder.Context;
        }

        static ForwardingNode()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

        internal sealed class ConnectionState {
            internal byte[] Payload;
            internal string Name;
            internal bool IsOpen;
            internal bool IsClosed;
            internal string Host;
            internal string Address;
            internal string User;
            internal StreamWrapper Options;
            internal bool IsSecure;
            internal int Port;
            internal long BytesSent;
            internal long BytesReceived;
            internal int Timeout;
            internal int Retries;
            internal bool IsConnected;
            internal bool IsReady;
            internal nsoftware.core.INetcodeEvents Events;
            internal bool IsBusy;
        }
    }
}
