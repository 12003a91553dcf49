/*
 * Forwards protocol log output to an HttpTransport, prefixing each message with "[Kerberos]" and
 * filing it under the "Kerberos" category. After Detach clears the transport, later log calls are
 * silently dropped.
 */
namespace App.Networking
{
    internal sealed class KerberosLogger : IFrameProtocol
    {
        public KerberosLogger(object owner, object context, HttpTransport transport)
            : base(owner, context)
        {

            this.amv = null;

            this.amv = transport;

        }

        /// <summary>
        /// The caller's category is ignored and only its level passes through.
        /// </summary>
        public override void LogMessage(int level, string message, string category)
        {

            if (this.amv != null)
                this.amv.r(level, "[Kerberos] " + message, "Kerberos");
        }

        public override void LogDetail(int direction, string description)
        {

            // Direction details are always sent at level 3.
            if (this.amv != null)
                this.amv.r(3, "[Kerberos] Direction: " + direction + ", Description: " + description, "Kerberos");

        }

        public void Detach()
        {
            this.amv = null;

        }

        internal sealed class LogState
        {
            internal bool isEnabled;
            internal int severity;
            internal int categoryId;
            internal IRequestProcessorV2 options;
        }

    }
}
