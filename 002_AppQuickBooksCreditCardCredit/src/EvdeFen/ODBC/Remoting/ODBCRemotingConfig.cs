/*
 * Static settings for an ODBC driver's remoting layer: a service name derived from the mutable
 * protocol type, plus fixed driver names, a registry key, a connection-builder type and an empty
 * list of encrypted fields.
 */
using System;

namespace EvdeFen.ODBC.Remoting
{
    internal static class ODBCRemotingConfig
    {
        public static int PROTOCOL_TYPE = 1;

        public static string REMOTING_SERVICE_NAME
        {
            get
            {
                // Evaluated on each read, so changing PROTOCOL_TYPE changes the result: 1 picks
                // the first name and any other value, such as 2, picks the second.
                return (ODBCRemotingConfig.PROTOCOL_TYPE == 1) ? "EvdeFen QuickBooks MySQL Remoting" : "EvdeFen QuickBooks TDS Remoting";
            }
        }
        public static readonly string DRIVER_FULL_NAME = "\r\nEvdeFen ODBC Driver for QuickBooks 2015 (Build: 15.0.5886.0)\r\nCopyright (c) 2016 EvdeFen Software, Inc. - All rights reserved.";
        public static readonly string SQL_DRIVER_NAME = "EvdeFen ODBC Driver For QuickBooks 2015";
        public static readonly string REG_KEY = "EvdeFen";
        public static readonly Type RSB_ODBC_CONNNECTION_BUILDER = typeof(App.QuickBooks.CreditCardCredit.ConnectionBuilder);
        public static readonly string[] EncryptedFields = new string[] { };
    }
}
