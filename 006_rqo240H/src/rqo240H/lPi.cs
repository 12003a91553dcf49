using System;

namespace rqo240H
{
    internal class lPi : CheckExecutorBase, Operation
    {
        public void Run(OperationContext request)
        {
            CheckWrapper client = new CheckWrapper(request);
            client.Sk("WarningCodes=500");
            Retrieve(request, client);
        }

        public string mj()
        {
            string result = "";
            return result;
        }

        private void Retrieve(OperationContext request, CheckWrapper client)
        {
            string id = request.GetInput("id");
            bool hasId = !TextHelper.IsEmpty(id);
            if (!hasId)
            {
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", "Check");
            }

            LogRequest(request, "CheckQuery", null);
            try
            {
                D(request, client, id);
            }
            catch (Exception ex)
            {
                throw new OperationFailedException(ex);
            }
            finally
            {
                LogRequest(request, null, client.Hq());
            }

            LogResponse(request, "CheckQuery", null);
            this.K(request, client);
        }
    }
}
