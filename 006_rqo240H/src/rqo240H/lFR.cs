using System;
using System.Data;
using rqo240H;
namespace rqo240H
{
    class lFR : EmployeeExecutorBase, Operation
    {
        #region MM Members
        /// <summary>
        /// Validate and generate the request depending on the StatementType : INSERT.
        /// </summary>
        /// <param name="c">The request needs to be sent to quickbook server and response needs to be captured.</param>
        public void Run(OperationContext c)
        {
            EmployeeWrapper requestinfo = new EmployeeWrapper(c);
            try
            {
                GenerateAddRequest(c, requestinfo);
            }
            catch (Exception ex)
            {

                // Any failure while building is rethrown wrapped in iG.
                throw new OperationFailedException(ex);
            }
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public string mj()
        {
            string actual = "";

            return actual;

        }


        #endregion

        private void GenerateAddRequest(OperationContext request, EmployeeWrapper requestinfo)
        {
            bool hasErrors;
            string innerStr;
            // A request without a name is rejected before any request text is built.
            hasErrors = !TextHelper.IsEmpty(request.GetInput("name"));
            if (hasErrors == false)
            {
                throw CodedErrors.Create("500", "Employee name is missing.", new object[] { });
            }

            base.N(request, requestinfo);
            // Batch requests are marked on requestinfo before the "EmployeeAdd" body is started,
            // so the marking is in place for everything built after it.
            hasErrors = !TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true");
            if (hasErrors == false)
            {
                requestinfo.Sd(1);
            }

            LogRequest(request, "EmployeeAdd", null);
            // Without "writetofile" the request is sent; with it, the whole request is marked as a
            // full request and written to that file.
            hasErrors = !TextHelper.IsEmpty(request.GetInput("writetofile"));
            if (hasErrors == false)
            {
                try
                {
                    b(request, requestinfo);
                }
                catch (Exception ex)
                {
                    throw new OperationFailedException(ex);
                }
                finally
                {
                    // Runs even when the write fails, so the request always gets the text built so
                    // far from requestinfo.
                    LogRequest(request, null, requestinfo.Hq());
                }
                LogResponse(request, "EmployeeAdd", null);
                y(request, requestinfo);
                hasErrors = !TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true");
                if (hasErrors == false)
                {
                    innerStr = requestinfo.Hq();
                    // On a batch request, only the text from the first "<EmployeeAddRq>" up to
                    // "</QBXMLMsgsRq>" is kept and added to the shared batch aggregate, so the
                    // envelope is not repeated per item.
                    innerStr = StringParts.Between(innerStr, innerStr.IndexOf("<EmployeeAddRq>"), innerStr.IndexOf("</QBXMLMsgsRq>"));
                    request.SetValue("QBBatchRequestAggregate", innerStr);
                    // The batch item is finished here; O is not called for batch items.
                    request.EndRow();
                }
                else
                {
                    O(request, requestinfo);
                }
            }
            else
            {
                requestinfo.Sk("FullRequest=True");
                requestinfo.Sd(1);
                b(request, requestinfo);
                this.WriteRequestToFile(request, requestinfo.Hq());
            }

        }

        /// <summary>
        /// get no of record could be inserted for Employee
        /// </summary>
        protected internal override int EditMode()
        {
            int NoOfObjects = 0;

            return NoOfObjects;

        }

    }
}
