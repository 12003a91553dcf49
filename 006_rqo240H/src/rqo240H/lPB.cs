using System;

namespace rqo240H
{
    internal class lPB : BillExecutorBase, Operation
    {
        public void Run(OperationContext request)
        {
            BillWrapper client = new BillWrapper(request);
            client.Sk("WarningCodes=500");
            client.Mi(true);
            Retrieve(request, client);
        }

        public string mj()
        {
            string result = "";
            return result;
        }

        private void Retrieve(OperationContext request, BillWrapper client)
        {
            string id = request.GetInput("id");
            bool hasId = !TextHelper.IsEmpty(id);
            if (!hasId)
            {
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", "Bill");
            }

            LogRequest(request, "BillQuery", null);
            try
            {
                this.G(request, client, id);
            }
            catch (Exception ex)
            {
                throw new OperationFailedException(ex);
            }
            finally
            {
                LogRequest(request, null, client.Hq());
            }

            LogResponse(request, "BillQuery", null);
            y(request, client);
        }
    }
}
