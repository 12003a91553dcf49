using System;

namespace rqo240H
{
    internal class lPu : AccountExecutorBase, Operation
    {
        public void Run(OperationContext request)
        {
            AccountWrapper client = new AccountWrapper(request);
            client.Sk("WarningCodes=500");
            Retrieve(request, client);
        }

        public string mj()
        {
            string result = "";
            return result;
        }

        private void Retrieve(OperationContext request, AccountWrapper client)
        {
            string id = request.GetInput("id");
            string name = request.GetInput("name");
            bool hasKey = !TextHelper.IsEmpty(id) || !TextHelper.IsEmpty(name);
            if (!hasKey)
            {
                throw CodedErrors.Create("500", "Either id or name must be provided.");
            }

            LogRequest(request, "AccountQuery", null);
            try
            {
                bool idMissing = TextHelper.IsEmpty(id);
                if (!idMissing)
                {
                    oF(request, client, id);
                }
                else
                {
                    oL(request, client, name);
                }
            }
            catch (Exception ex)
            {
                throw new OperationFailedException(ex);
            }
            finally
            {
                LogRequest(request, null, client.Hq());
            }

            LogResponse(request, "AccountQuery", null);
            this.G(request, client);
        }
    }
}
