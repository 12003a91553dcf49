using System;

namespace rqo240H
{
    internal class lPG : lSn, MM
    {
        public void mU(llT request)
        {
            Goh client = new Goh(request);
            client.Sk("WarningCodes=500");
            try
            {
                p(request);
                this.q = request.Wk("stream:Content") != null;
                bool handled = this.F(client);
                if (!handled)
                {
                    this.Retrieve(this.djt, client);
                }
            }
            catch (Exception ex)
            {
                bool isBatch = Ro.uN(this.djt.Wo("isbatchrequest"), "true");
                if (isBatch)
                {
                    lay.Ij(client, request, this.djt.Wo("rawxml"));
                    djt.aZ("RawXMLResponse", client.HX());
                    this.djt.SY();
                }
                else
                {
                    throw new iG(ex);
                }
            }
        }

        public string mj()
        {
            string result = "";
            return result;
        }

        private void Retrieve(llT request, Goh client)
        {
            string id = request.Wo("id");
            bool hasId = id != null && !id.Equals("");
            if (!hasId)
            {
                throw Goy.F("500", "The id must be specified.");
            }
            bool enabled = Ro.uE(request.Wo("includelineitems"), false);
            if (enabled)
            {
                client.Sk("IncludeLineItems=True");
            }
            enabled = Ro.uE(request.Wo(""), false);
            if (enabled)
            {
                client.Sk("IncludeLinkedTxns=True");
            }

            r(request, client.M() + "Query", null);
            try
            {
                this.V(request, client, id);
            }
            catch (Exception ex)
            {
                throw new iG(ex);
            }
            finally
            {
                r(request, null, client.Hq());
            }

            this.G(request, client, false, "Query");
        }
    }

    internal class lPu : lSx, MM
    {
        public void mU(llT request)
        {
            lSh client = new lSh(request);
            client.Sk("WarningCodes=500");
            Retrieve(request, client);
        }

        public string mj()
        {
            string result = "";
            return result;
        }

        private void Retrieve(llT request, lSh client)
        {
            string id = request.Wo("id");
            string name = request.Wo("name");
            bool hasKey = !Ro.bo(id) || !Ro.bo(name);
            if (!hasKey)
            {
                throw Goy.F("500", "Either id or name must be provided.");
            }

            r(request, "AccountQuery", null);
            try
            {
                bool idMissing = Ro.bo(id);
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
                throw new iG(ex);
            }
            finally
            {
                r(request, null, client.Hq());
            }

            b(request, "AccountQuery", null);
            this.G(request, client);
        }
    }

    internal class lPB : lSa, MM
    {
        public void mU(llT request)
        {
            lqM client = new lqM(request);
            client.Sk("WarningCodes=500");
            client.Mi(true);
            Retrieve(request, client);
        }

        public string mj()
        {
            string result = "";
            return result;
        }

        private void Retrieve(llT request, lqM client)
        {
            string id = request.Wo("id");
            bool hasId = !Ro.bo(id);
            if (!hasId)
            {
                throw Goy.F("500", "Please enter the ID of the {0} you want to retrieve.", "Bill");
            }

            r(request, "BillQuery", null);
            try
            {
                this.G(request, client, id);
            }
            catch (Exception ex)
            {
                throw new iG(ex);
            }
            finally
            {
                r(request, null, client.Hq());
            }

            b(request, "BillQuery", null);
            y(request, client);
        }
    }

    internal class lPT : lSF, MM
    {
        public string mj()
        {
            string result = "";
            return result;
        }

        public void mU(llT request)
        {
            lqZ client = new lqZ(request);
            client.Sk("WarningCodes=500");
            Retrieve(request, client);
        }

        private void Retrieve(llT request, lqZ client)
        {
            string id = request.Wo("id");
            bool hasId = !Ro.bo(id);
            if (!hasId)
            {
                throw Goy.F("500", "Please enter the ID of the {0} you want to retrieve.", "BillPayment");
            }

            r(request, "BillPaymentCheckQuery", null);
            try
            {
                Q(request, client, id);
            }
            catch (Exception ex)
            {
                throw new iG(ex);
            }
            finally
            {
                r(request, null, client.Hq());
            }

            b(request, "BillPaymentCheckQuery", null);
            A(request, client, "Get BillPayment Success.");
        }
    }

    internal class lPV : lSF, MM
    {
        public string mj()
        {
            string result = "";
            return result;
        }

        public void mU(llT request)
        {
            lqZ client = new lqZ(request);
            client.Sk("WarningCodes=500");
            Retrieve(request, client);
        }

        private void Retrieve(llT request, lqZ client)
        {
            string id = request.Wo("id");
            bool hasId = !Ro.bo(id);
            if (!hasId)
            {
                throw Goy.F("500", "Please enter the ID of the {0} you want to retrieve.", "BillPayment");
            }

            r(request, "BillPaymentCreditCardQuery", null);
            try
            {
                Q(request, client, id);
            }
            catch (Exception ex)
            {
                throw new iG(ex);
            }
            finally
            {
                r(request, null, client.Hq());
            }

            b(request, "BillPaymentCreditCardQuery", null);
            A(request, client, "Get BillPayment Success.");
        }
    }

    internal class lPi : lSK, MM
    {
        public void mU(llT request)
        {
            lMu client = new lMu(request);
            client.Sk("WarningCodes=500");
            Retrieve(request, client);
        }

        public string mj()
        {
            string result = "";
            return result;
        }

        private void Retrieve(llT request, lMu client)
        {
            string id = request.Wo("id");
            bool hasId = !Ro.bo(id);
            if (!hasId)
            {
                throw Goy.F("500", "Please enter the ID of the {0} you want to retrieve.", "Check");
            }

            r(request, "CheckQuery", null);
            try
            {
                D(request, client, id);
            }
            catch (Exception ex)
            {
                throw new iG(ex);
            }
            finally
            {
                r(request, null, client.Hq());
            }

            b(request, "CheckQuery", null);
            this.K(request, client);
        }
    }
}
