using System;

namespace rqo240H
{
    internal class lPG : ObjectExecutorBase, Operation
    {
        public void Run(OperationContext request)
        {
            RawRequestWrapper client = new RawRequestWrapper(request);
            client.Sk("WarningCodes=500");
            try
            {
                p(request);
                this.q = request.GetObject("stream:Content") != null;
                bool handled = this.F(client);
                if (!handled)
                {
                    this.Retrieve(this.command, client);
                }
            }
            catch (Exception ex)
            {
                bool isBatch = TextHelper.EqualsIgnoreCase(this.command.GetInput("isbatchrequest"), "true");
                if (isBatch)
                {
                    ExchangeSteps.AfterExchange(client, request, this.command.GetInput("rawxml"));
                    command.SetValue("RawXMLResponse", client.HX());
                    this.command.EndRow();
                }
                else
                {
                    throw new OperationFailedException(ex);
                }
            }
        }

        public string mj()
        {
            string result = "";
            return result;
        }

        private void Retrieve(OperationContext request, RawRequestWrapper client)
        {
            string id = request.GetInput("id");
            bool hasId = id != null && !id.Equals("");
            if (!hasId)
            {
                throw CodedErrors.Create("500", "The id must be specified.");
            }
            bool enabled = TextHelper.ToBoolean(request.GetInput("includelineitems"), false);
            if (enabled)
            {
                client.Sk("IncludeLineItems=True");
            }
            enabled = TextHelper.ToBoolean(request.GetInput(""), false);
            if (enabled)
            {
                client.Sk("IncludeLinkedTxns=True");
            }

            LogRequest(request, client.M() + "Query", null);
            try
            {
                this.V(request, client, id);
            }
            catch (Exception ex)
            {
                throw new OperationFailedException(ex);
            }
            finally
            {
                LogRequest(request, null, client.Hq());
            }

            this.G(request, client, false, "Query");
        }
    }
}
