/*
 * Adds an inventory adjustment. The expense or income account is resolved by name or id, header
 * fields are copied by F, and lines by A, which uses EditMode 0, so all lines come from the
 * inputs. The request is then sent with C and output through r. In batch mode the request fragment
 * is emitted instead, and when writetofile is set the full request is written to that file.
 */
namespace rqo240H
{
  using System;
  using System.Data.Odbc;
  using System.Resources;
  using System.Web;

  internal class lFx: InventoryAdjustmentExecutorBase ,Operation
    {

        /// <summary>
        /// Handles the data event of the addinventoryadjustment command.
        /// </summary>
        /// <param name="pi">a reference to the row pipeline instance. </param>
        public void Run(OperationContext pi)
        {
          InventoryAdjustmentWrapper oRows = new InventoryAdjustmentWrapper(pi);
          try
          {
              this.u(pi, oRows);
          }
          catch (Exception e)
          {
              throw new OperationFailedException(e);
          }
        }

        public string mj()
        {
          string protocol = "";
          return protocol;
        }

        /// <summary>
        /// Set the Account Information.
        /// </summary>
        /// <param name="pi">a pointer to row pipeline instance</param>
        /// <param name="oRows">Request instance where the values needs to
        /// bet set</param>
        private void u(OperationContext pi, InventoryAdjustmentWrapper oRows)
        {
          AccountWrapper accountQuery = new AccountWrapper(pi);
          string name = pi.GetInput("account");
          string id = pi.GetInput("accountid");

          // Either the account name or the id must be given; when both are given, the name is used
          // in the lookup.
          if (!this.IsGiven(name) && !this.IsGiven(id))
          {
            throw CodedErrors.Create("500",
                              "Account name or id is missing."
                              );
          }
          if (TextHelper.EqualsIgnoreCase(pi.GetInput("isBatchRequest"), "true"))
          {
            UseLookupResponse(accountQuery, pi, TextHelper.OrFallback(id, name));
          }

            this.LogRequest(pi, "AccountQuery", null);

            try
            {
                if (this.IsGiven(name))
                {
                    this.oL(pi, accountQuery, name);
                    oRows.G(name);
                }
                else
                {
                    this.oF(pi, accountQuery, id);
                    oRows.l(id);
                }
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                // Runs in finally, so the account query text is logged even when the lookup
                // throws.
                this.LogRequest(pi, null, accountQuery.Hq());
            }

            this.LogResponse(pi, "AccountQuery", accountQuery.HX());

            // F and A run after the account is set on oRows and before the batch and send steps,
            // so the request holds every field when C sends it.
            this.F(pi, oRows);
            this.A(pi, oRows);
          // Sd(1) is called here only in batch mode; the writetofile branch below calls it as
          // well.
          if (TextHelper.EqualsIgnoreCase(pi.GetInput("isBatchRequest"), "true"))
          {
            oRows.Sd(1);
          }
            this.LogRequest(pi, "InventoryAdjustmentAdd", null);

          if (TextHelper.IsEmpty(pi.GetInput("writetofile")))
          {
                try
                {
                    this.C(pi, oRows);
                }
                catch (Exception e)
                {
                    throw new OperationFailedException(e);
                }
                finally
                {
                    this.LogRequest(pi, null, oRows.Hq());
                }

                this.LogResponse(pi,"InventoryAdjustmentAdd",null);

            if (TextHelper.EqualsIgnoreCase(pi.GetInput("isBatchRequest"), "true"))
            {
              string res = oRows.Hq();
              // Keeps the text from <InventoryAdjustmentAddRq> up to </QBXMLMsgsRq> and emits it
              // as one row instead of the normal output.
              res = StringParts.Between(res, res.IndexOf("<InventoryAdjustmentAddRq>"), res.IndexOf("</QBXMLMsgsRq>"));
              pi.SetValue("QBBatchRequestAggregate", res);
              pi.EndRow();
            }
            else
            {
              this.r(pi, oRows);
            }
          }
          else
          {
            // With writetofile set, FullRequest is switched on before C runs, and the resulting
            // request text is written out with no output rows.
            oRows.Sk("FullRequest=True");
            oRows.Sd(1);
            this.C(pi, oRows);
            WriteRequestToFile(pi, oRows.Hq());
          }
        }

        /// <summary>
        /// Returning 0 makes A clear existing lines and append one line per input value.
        /// </summary>
        protected internal override int EditMode()
        {
          int inventoryadjustmentaggregatesearch = 0;
          return inventoryadjustmentaggregatesearch;
        }

    }

}
