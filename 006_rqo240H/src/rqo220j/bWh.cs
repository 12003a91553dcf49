/*
 * Builds a request object from the context and runs the CheckAdd flow, turning any exception into
 * a dP. The flow branches on the "writetofile" check: one path builds the request with u, then
 * either stores text from it as the batch aggregate or passes it to i; the other path builds it
 * and hands its text to sL. Cp is called before and after building.
 */
using System;

namespace rqo220j
{
    // Implements the QuickBooks CheckAdd command ...
    internal class bWh : bWg, mt
    {

        // Implements the QuickBooks CheckAdd command, 
        // entry point ...  
        public void sw(tfx context)
        {

            bxN request = new bxN(context);

            try
            {

                ProcessCheckAdd(context, request);

            }
            catch (System.Exception ex)
            {

                // An exception already wrapped as dP inside ProcessCheckAdd is wrapped a second
                // time here.
                throw new dP(ex);

            }

        }


        public string qf()
        {

            string result = String.Empty;

            return result;
        }



        // Main logic flow ... 
        private void ProcessCheckAdd(tfx context, bxN request)
        {

            t(context, request);

            if (iJ.QT(context.Px("isBatchRequest"), "true"))
            {

                request.IM(1);

            }

            Cp(context, "CheckAdd", null);

            if (iJ.QV(context.Px("writetofile")))
            {

                try
                {

                    u(context, request);

                }
                catch (System.Exception ex)
                {

                    throw new dP(ex);

                }
                finally
                {

                    // Being in a finally block, this second Cp call receives the request text even
                    // when u throws.
                    Cp(context, null, request.xP());

                }

                CC(context, "CheckAdd", null);

                V(context, request);

                if (iJ.QT(context.Px("isBatchRequest"), "true"))
                {

                    string s = request.xP();

                    // If either tag is absent, IndexOf gives -1 and that value reaches tgO.L.
                    s = tgO.L(s, s.IndexOf("<CheckAddRq>"), s.IndexOf("</QBXMLMsgsRq>"));

                    context.No("QBBatchRequestAggregate", s);

                    context.Ij();

                }
                else
                {

                    i(context, request);

                }

            }
            else
            {

                // When the writetofile check fails, nothing is sent; the request is tagged as a
                // full request, built unsent (IM(1)) and handed to sL.
                request.Ij("FullRequest=True");

                request.IM(1);

                u(context, request);

                sL(context, request.xP());

            }

        }



        /// <summary>
        /// Always returns 0.
        /// </summary>
        protected internal override int xI()
        {

            int result = 0;

            return result;            
        }
    } // End of Class
}
