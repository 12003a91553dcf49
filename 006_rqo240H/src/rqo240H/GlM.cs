using System;
using System.Data.Common;

namespace rqo240H {
  internal class GlM:OperationBase, Operation {
  public void Run(OperationContext rows) {
    RawRequestWrapper client=new RawRequestWrapper(rows) ;
    client.Sk("WarningCodes=500") ;
    string version=rows.GetInput("qbxmlversion") ;
    RequireVersion(version,4.0) ;

    /// Build qbXML query
    /// QBXML-Version Prolog
    string request="<?xml version=\"1.0\" ?><?qbxml version=\"" + version + "\"?>" ;
    /// Start of QBXML element
    request+="<QBXML>" ;
    /// Message Set Request
    request+="<QBXMLMsgsRq onError=\"stopOnError\">" ;
    /// Select End Point
    request+="<TransactionQueryRq>" ;
    try {
      /// Get Txn ID
      string id=rows.GetInput("id") ;
      bool isEmpty=TextHelper.IsEmpty(id) ;
      /// If Txn ID is not null add it to filter
      if (!isEmpty) {
        request+=this.ElementXml("TxnID",id) ;
      } else {
        /// Otherwise return all transactions filtered by max results
        int maxResults=0 ;
        isEmpty=TextHelper.IsEmpty(rows.GetInput("maxresults")) ;
        if (!isEmpty) {
          maxResults=(int)InputParser.ToNumber(rows.GetInput("maxresults")) ;
        }
        request+=BuildTransactionFilters(rows,maxResults) ;
      }
      /// Close End Point
      request+="</TransactionQueryRq>" ;
      /// Close Message Set Request
      request+="</QBXMLMsgsRq>" ;
      /// Close QBXML element
      request+="</QBXML>" ;
    } catch (System.Exception ex) {
      throw new OperationFailedException(ex) ;
    }
    /// Call API
    string response=this.T(rows,client,request) ;
    /// Parse returned qbXML as Xml Document and load appropriate portion into RowSetInfo
    u(rows,response) ;
  }

  protected internal string T(OperationContext rows,RawRequestWrapper client,string request) {
    string response=null ;
    bool skip=!(client.T() == 0) ;
    if (!skip) {
      response=client.p(request) ;
    }
    ExchangeSteps.AfterExchange(client,rows,request) ;
    skip=!(client.T() == 1) ;
    if (!skip) {
      response=client.HX() ;
    }
    string result=response ;
    return result ;
  }

  public string mj() {
    string result="" ;
    return result ;
  }

  internal void u(OperationContext rows,string response) {
    RawRequestWrapper reader=new RawRequestWrapper() ;
    reader.Sk("EnforceMaxLength=False") ;
    reader.SB(response) ;
    string path="/QBXML/QBXMLMsgsRs/TransactionQueryRs/" ;
    reader.Q(path) ;
    int count=reader.N() ;
    /// Start the counter at '1' to start with the first element in the list.
    for (int index=1 ; index <= count ; index++) {
      string item=path + "[" + index + "]" ;
      rows.SetValue("id",s(reader,item + "/TxnID")) ;
      rows.SetValue("timecreated",s(reader,item + "/TimeCreated")) ;
      rows.SetValue("timemodified",s(reader,item + "/TimeModified")) ;
      string type=s(reader,item + "/TxnType") ;
      rows.SetValue("type",type) ;
      rows.SetValue("entity",s(reader,item + "/EntityRef/FullName")) ;
      rows.SetValue("entityid",s(reader,item + "/EntityRef/ListID")) ;
      rows.SetValue("accountname",s(reader,item + "/AccountRef/FullName")) ;
      rows.SetValue("accountid",s(reader,item + "/AccountRef/ListID")) ;
      rows.SetValue("date",s(reader,item + "/TxnDate")) ;
      string referenceNumber=s(reader,item + "/RefNumber") ;
      rows.SetValue("referencenumber",referenceNumber) ;
      rows.SetValue("amount",s(reader,item + "/Amount")) ;
      rows.SetValue("currencyname",s(reader,item + "/CurrencyRef/FullName")) ;
      rows.SetValue("currencyid",s(reader,item + "/CurrencyRef/ListID")) ;
      rows.SetValue("exchangerate",s(reader,item + "/ExchangeRate")) ;
      rows.SetValue("memo",s(reader,item + "/Memo")) ;
      /// Add the row.
      rows.EndRow() ;
    }
  }

  internal string s(RawRequestWrapper reader,string path) {
    try {
      reader.Q(path) ;
      return reader.D() ;
    } catch (System.Exception) {
      return "" ;
    }
  }
  private static string Q="searchtransactions" ;
  }
}
