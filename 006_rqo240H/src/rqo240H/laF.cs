/*
 * Generates a report schema script (.rsd) for the report type named by the ReportType input. Run
 * prepares the connection and calls i, which checks the type against ReportTypeList, maps it to a
 * category name, copies the non-empty inputs that category accepts into operationInput, and runs a
 * nested operation for that category with this object as row receiver. ReceiveRow stores each
 * arriving row in returnedRecords. i then derives column names and types from the leading
 * TitleData rows and builds XML with column attrs, input elements and a GET script. The result
 * goes to the FileStream object if one is set, else to a file under Location.
 */
using System;
using System.IO;

namespace rqo240H
{
    /// <summary>
    /// The class implements RowReceiver so that i can pass itself as the third argument of
    /// RunNestedInto. ReceiveRow is the only method shown that adds to base.returnedRecords, and i
    /// reads that list right after the nested run returns.
    /// </summary>
    internal class laF : ExecutorBase, Operation, RowReceiver
    {
        /// <summary>
        /// Returns an empty string on every call.
        /// </summary>
        public string mj()
        {
            String cu = "";
            return cu;
        }
    
        /// <summary>
        /// Runs the schema build, and errors of type OperationException are passed to ExecutorBase.PassError instead of propagating.
        /// </summary>
        public virtual void Run(OperationContext v1)
        {
            // ReadConnection, the CheckPermission call and ReadStatement all run before the try
            // block, so an OperationException thrown by any of them reaches the caller instead of
            // ExecutorBase.PassError. i uses driverConnection and operationInput, so it comes
            // after these calls.
            ReadConnection(v1);
            driverConnection.CheckPermission(Pl.a, "CreateReportSchema");
            ReadStatement(v1);

            try
            {
                // The work is all done in i, called once. Only OperationException is caught here;
                // any other exception type thrown inside i leaves Run unchanged.
                i(v1);
            }
            catch (OperationException E) {
              ExecutorBase.PassError(E);
            }
        }
    
        /// <summary>
        /// Steps run in a fixed order: validate ReportType and build the report name, resolve the
        /// output target, pick the category, validate and forward inputs, run the nested report,
        /// derive columns from its TitleData rows, then build and write the script. Each step reads
        /// values set by the earlier ones, so reordering breaks later steps; for example, the
        /// columns are empty if the XML is built before RunNestedInto.
        /// </summary>
        public void i(OperationContext v1)
        {
            // report_name may be empty here. The lookup loop below then replaces it with "Report"
            // plus the matched list entry.
            string report_name  = v1.GetInput("ReportName");
            string report_type  = v1.GetInput("ReportType");
        
            // if FileStream is set this get Set
            OperationStream fs = (OperationStream)v1.GetObject("stream:FileStream");
            // Stays "" until the Location branch below sets it to report_name plus ".rsd". That
            // bare file name, not the full path, is what TextFiles.Write receives at the end.
            String rsdFilename = "";
                        
            ObjectList columnCaptions   = new ObjectList();
            ObjectList columns          = new ObjectList();
            AttributeBag message; 
            string col_caption;
            ReportColumn col;
      
            int j, i;
      
            String reportDescription;
        
            // Determine the operationName from the input reportType
            String operationName = "", grandFatherParentName;
            String reportPeriod, transactionTypes, summarizeColumnsBy, accountType,
                accountList, accountListType, entityType, entityList, entityListType,
                itemType, itemList, itemListType, classList, classListType, 
                modifiedDateRange, detailLevel, includeSubColumns, includeColumns,
                includeAccounts, summarizeRowsBy, reportCalendar, returnRows,
                returnColumns, postingStatus, reportAsOf, reportBasis, fiscalYear,
                budgetCriterion, summarizeBudgetColumnsBy, summarizeBudgetRowsBy;
                  
            // An empty ReportType is rejected here, before the list lookup, with code "500".
            if (TextHelper.IsEmpty(report_type))
            {
                throw CodedErrors.Create("500", "The ReportType is missing", new Object[0]);
            }

            // Validate the report type
            String[] reportTypes = StringParts.Split(ReportTypeList, ",");
            // The match ignores case and stops at the first hit. With ReportType "trialbalance"
            // and no ReportName, report_name becomes "ReportTrialBalance" and operationName
            // becomes "TrialBalance".
            for (j = 0; j < reportTypes.Length; j++) {
              if (TextHelper.EqualsIgnoreCase(report_type, reportTypes[j])) {
                if (TextHelper.IsEmpty(report_name)) {
                  report_name = "Report" + reportTypes[j];
                }
                operationName = reportTypes[j];
                break;
              }
            }
              
            // operationName is still "" only when no entry in ReportTypeList matched, so this
            // throw covers every unknown type.
            if (TextHelper.IsEmpty(operationName)) {
              throw CodedErrors.Create("500", "The ReportType is not valid", new Object[0]);
            }
            
            // The '%' and '#' characters are spelled out before ToIdentifier runs, so a name such
            // as "Sales%Q" becomes "SalesPercentQ" and "Item#" becomes "ItemNumber". The final
            // report_name feeds the file name, the script title and the closing message.
            if (report_name.IndexOf("%") > 0) {
              report_name = report_name.Replace("%", "Percent");
            }
            
            if (report_name.IndexOf("#") > 0) {
              report_name = report_name.Replace("#", "Number");
            }
            
            //Checked for illegal chars in the ReportName
            report_name = TextHelper.ToIdentifier(report_name);
        
            // The Location property of the connection is the folder for schema files. It is
            // combined with report_name below into the full path that is reported back.
            String filePath = driverConnection.GetLocation();
            // This second permission check runs only when the output is a file under Location,
            // that is, when no FileStream object is set and Location is non-empty.
            if (fs == null && !TextHelper.IsEmpty(filePath)) {
              driverConnection.CheckPermission(Pl.bkt, "CreateReportSchema");
            }
        
            // Fails only when both targets are missing. If fs is set, the else branch still runs
            // and builds filePath, but that value is cleared again after writing to fs.
            if (TextHelper.IsEmpty(filePath) && fs == null) {
              throw CodedErrors.Create("500", "Please set the Location connection string property. "
                  + "The Location is the folder where schema files are created and it must be specified to define new schemas or set FileStream.", new Object[0]);
            }else {
              rsdFilename = report_name + ".rsd";
              // The string from lTS.y() is appended only if filePath does not already end with it,
              // so it appears exactly once between the folder and rsdFilename.
              if (!filePath.EndsWith(lTS.y())) {
                filePath += lTS.y();
              }
              filePath += rsdFilename;  
            }
        
            // These two entries are set on operationInput before the nested run. The column loop
            // later reads a "datatype" value for every column cell of each TitleData row.
            operationInput.Set("reporttype", report_type);
            operationInput.Set("includedatatypes", "true");
            
            // Maps the report type to one of nine category names by fixed, case-insensitive lists.
            // Any type not named in a branch falls to qbReportGeneralDetail; for example
            // "Journal", "GeneralLedger" and "MissingChecks" all land there, and "TrialBalance"
            // lands in qbReportGeneralSummary. The category decides the validation, the forwarded
            // inputs, the nested operation and the inputs written into the schema.
            grandFatherParentName = "";
            
            if (TextHelper.EqualsIgnoreCase(report_type, "APAGINGDETAIL") || TextHelper.EqualsIgnoreCase(report_type, "APAGINGSUMMARY")
                  || TextHelper.EqualsIgnoreCase(report_type, "ARAGINGDETAIL") || TextHelper.EqualsIgnoreCase(report_type, "ARAGINGSUMMARY")
                  || TextHelper.EqualsIgnoreCase(report_type, "COLLECTIONSREPORT")) {
                  grandFatherParentName = "qbReportAging";
                } else if (TextHelper.EqualsIgnoreCase(report_type, "BALANCESHEETBUDGETOVERVIEW") || TextHelper.EqualsIgnoreCase(report_type, "BALANCESHEETBUDGETVSACTUAL")
                  || TextHelper.EqualsIgnoreCase(report_type, "PROFITANDLOSSBUDGETOVERVIEW")
                  || TextHelper.EqualsIgnoreCase(report_type, "PROFITANDLOSSBUDGETPERFORMANCE")
                  || TextHelper.EqualsIgnoreCase(report_type, "PROFITANDLOSSBUDGETVSACTUAL")) {
                  grandFatherParentName = "qbReportBudgetSummary";
                } else if (TextHelper.EqualsIgnoreCase(report_type, "TIMEBYITEM") || TextHelper.EqualsIgnoreCase(report_type, "TIMEBYJOBDETAIL")
                  || TextHelper.EqualsIgnoreCase(report_type, "TIMEBYJOBSUMMARY") || TextHelper.EqualsIgnoreCase(report_type, "TIMEBYNAME")) {
                  grandFatherParentName = "qbReportTime";
                } else if (TextHelper.EqualsIgnoreCase(report_type, "ITEMESTIMATESVSACTUALS")
                  || TextHelper.EqualsIgnoreCase(report_type, "ITEMPROFITABILITY") || TextHelper.EqualsIgnoreCase(report_type, "JOBESTIMATESVSACTUALSDETAIL")
                  || TextHelper.EqualsIgnoreCase(report_type, "JOBESTIMATESVSACTUALSSUMMARY") || TextHelper.EqualsIgnoreCase(report_type, "JOBPROFITABILITYDETAIL")
                  || TextHelper.EqualsIgnoreCase(report_type, "JOBPROFITABILITYSUMMARY")) {
                  grandFatherParentName = "qbReportJob";
                } else if (TextHelper.EqualsIgnoreCase(report_type, "EMPLOYEESTATETAXESDETAIL")
                  || TextHelper.EqualsIgnoreCase(report_type, "PAYROLLITEMDETAIL") || TextHelper.EqualsIgnoreCase(report_type, "PAYROLLREVIEWDETAIL")
                  || TextHelper.EqualsIgnoreCase(report_type, "PAYROLLTRANSACTIONDETAIL") || TextHelper.EqualsIgnoreCase(report_type, "PAYROLLTRANSACTIONSBYPAYEE")) {
                  grandFatherParentName = "qbReportPayrollDetail";
                } else if (TextHelper.EqualsIgnoreCase(report_type, "EMPLOYEEEARNINGSSUMMARY")
                  || TextHelper.EqualsIgnoreCase(report_type, "PAYROLLLIABILITYBALANCES") || TextHelper.EqualsIgnoreCase(report_type, "PAYROLLSUMMARY")) {
                  grandFatherParentName = "qbReportPayrollSummary";
                } else if (TextHelper.EqualsIgnoreCase(report_type, "BALANCESHEETPREVYEARCOMP")
                  || TextHelper.EqualsIgnoreCase(report_type, "BALANCESHEETSTANDARD") || TextHelper.EqualsIgnoreCase(report_type, "BALANCESHEETSUMMARY")
                  || TextHelper.EqualsIgnoreCase(report_type, "CUSTOMERBALANCESUMMARY") || TextHelper.EqualsIgnoreCase(report_type, "EXPENSEBYVENDORSUMMARY")
                  || TextHelper.EqualsIgnoreCase(report_type, "INCOMEBYCUSTOMERSUMMARY") || TextHelper.EqualsIgnoreCase(report_type, "INVENTORYSTOCKSTATUSBYITEM")
                  || TextHelper.EqualsIgnoreCase(report_type, "INVENTORYSTOCKSTATUSBYVENDOR") || TextHelper.EqualsIgnoreCase(report_type, "INCOMETAXSUMMARY")
                  || TextHelper.EqualsIgnoreCase(report_type, "INVENTORYVALUATIONSUMMARY") || TextHelper.EqualsIgnoreCase(report_type, "PHYSICALINVENTORYWORKSHEET")
                  || TextHelper.EqualsIgnoreCase(report_type, "PROFITANDLOSSBYCLASS") || TextHelper.EqualsIgnoreCase(report_type, "PROFITANDLOSSBYJOB")
                  || TextHelper.EqualsIgnoreCase(report_type, "PROFITANDLOSSPREVYEARCOMP") || TextHelper.EqualsIgnoreCase(report_type, "PROFITANDLOSSSTANDARD")
                  || TextHelper.EqualsIgnoreCase(report_type, "PROFITANDLOSSYTDCOMP") || TextHelper.EqualsIgnoreCase(report_type, "PURCHASEBYITEMSUMMARY")
                  || TextHelper.EqualsIgnoreCase(report_type, "PURCHASEBYVENDORSUMMARY") || TextHelper.EqualsIgnoreCase(report_type, "SALESBYCUSTOMERSUMMARY")
                  || TextHelper.EqualsIgnoreCase(report_type, "SALESBYITEMSUMMARY") || TextHelper.EqualsIgnoreCase(report_type, "SALESBYREPSUMMARY")
                  || TextHelper.EqualsIgnoreCase(report_type, "SALESTAXLIABILITY") || TextHelper.EqualsIgnoreCase(report_type, "SALESTAXREVENUESUMMARY")
                  || TextHelper.EqualsIgnoreCase(report_type, "TRIALBALANCE") || TextHelper.EqualsIgnoreCase(report_type, "VENDORBALANCESUMMARY")) {
                  grandFatherParentName = "qbReportGeneralSummary";
                } else if (TextHelper.EqualsIgnoreCase(report_type, "CUSTOMDETAIL")) {
                  grandFatherParentName = "qbReportCustomDetail";
                } else if (TextHelper.EqualsIgnoreCase(report_type, "CUSTOMSUMMARY")) {
                  grandFatherParentName = "qbReportCustomSummary";
                } else {
                  grandFatherParentName = "qbReportGeneralDetail";
                }
            
            // An empty ReportPeriod stays "" and skips the validation below. Otherwise the value
            // is split on ':' and each part must be either a date DateValue.Parse accepts or an
            // entry of ReportPeriodMacros.
            reportPeriod = (TextHelper.IsEmpty(v1.GetInput("ReportPeriod"))) ? "" : v1.GetInput("ReportPeriod");
            if (!(TextHelper.IsEmpty(reportPeriod))) {
              String[] reportPeriodArray = TextHelper.Split(reportPeriod, ":");
              String[] macroValuesArray = TextHelper.Split(ReportPeriodMacros, ",");
              // A part that makes DateValue.Parse throw OperationFailedException is accepted only
              // if it is listed in ReportPeriodMacros; anything else throws. A lone date is
              // widened into a one-day range, so "2020-01-31" becomes "2020-01-31:2020-01-31". A
              // lone macro such as "THISMONTH" and two-part ranges are kept as given.
              foreach (string value in reportPeriodArray)
              {
                try
                {
                  DateValue.Parse(value);
                  if ((reportPeriodArray.Length == 1))
                  {
                    reportPeriod = value + ":" + value;
                    break;
                  }
                }
                catch (OperationFailedException) {
                  if (!(TextHelper.ListContains(macroValuesArray, value, true))) {
                    throw new OperationFailedException(
                        "The operation CreateReportSchema.rsb expects one of the following as a value for the attribute ReportPeriod. "
                            + "Supported date format: yyyy-MM-dd OR Supported Macro values are " + ReportPeriodMacros);
                  }
                }
              }
            }
          
        
            // Each optional input is reduced to "" when empty, so the forwarding block and
            // AddDefaultValue test one uniform value. A missing and an empty input both end up as
            // "" and are then neither forwarded nor written as a default.
            transactionTypes = (TextHelper.IsEmpty(v1.GetInput("TransactionTypes"))) ? "" : v1.GetInput("TransactionTypes");
            summarizeColumnsBy = (TextHelper.IsEmpty(v1.GetInput("SummarizeColumnsBy"))) ? "" : v1.GetInput("SummarizeColumnsBy");
            accountType = (TextHelper.IsEmpty(v1.GetInput("AccountType"))) ? "" : v1.GetInput("AccountType");
            accountList = (TextHelper.IsEmpty(v1.GetInput("AccountList"))) ? "" : v1.GetInput("AccountList");
            accountListType = (TextHelper.IsEmpty(v1.GetInput("AccountListType"))) ? "" : v1.GetInput("AccountListType");
            entityType = (TextHelper.IsEmpty(v1.GetInput("EntityType"))) ? "" : v1.GetInput("EntityType");
            entityList = (TextHelper.IsEmpty(v1.GetInput("EntityList"))) ? "" : v1.GetInput("EntityList");
            entityListType = (TextHelper.IsEmpty(v1.GetInput("EntityListType"))) ? "" : v1.GetInput("EntityListType");
            itemType = (TextHelper.IsEmpty(v1.GetInput("ItemType"))) ? "" : v1.GetInput("ItemType");
            itemList = (TextHelper.IsEmpty(v1.GetInput("ItemList"))) ? "" : v1.GetInput("ItemList");
            itemListType = (TextHelper.IsEmpty(v1.GetInput("ItemListType"))) ? "" : v1.GetInput("ItemListType");
            classList = (TextHelper.IsEmpty(v1.GetInput("ClassList"))) ? "" : v1.GetInput("ClassList");
            classListType = (TextHelper.IsEmpty(v1.GetInput("ClassListType"))) ? "" : v1.GetInput("ClassListType");
            modifiedDateRange = (TextHelper.IsEmpty(v1.GetInput("ModifiedDateRange"))) ? "" : v1.GetInput("ModifiedDateRange");
            detailLevel = (TextHelper.IsEmpty(v1.GetInput("DetailLevel"))) ? "" : v1.GetInput("DetailLevel");
            includeSubColumns = (TextHelper.IsEmpty(v1.GetInput("IncludeSubColumns"))) ? "" : v1.GetInput("IncludeSubColumns");
            includeColumns = (TextHelper.IsEmpty(v1.GetInput("IncludeColumns"))) ? "" : v1.GetInput("IncludeColumns");
            includeAccounts = (TextHelper.IsEmpty(v1.GetInput("IncludeAccounts"))) ? "" : v1.GetInput("IncludeAccounts");
            summarizeRowsBy = (TextHelper.IsEmpty(v1.GetInput("SummarizeRowsBy"))) ? "" : v1.GetInput("SummarizeRowsBy");
            reportCalendar = (TextHelper.IsEmpty(v1.GetInput("ReportCalendar"))) ? "" : v1.GetInput("ReportCalendar");
            returnRows = (TextHelper.IsEmpty(v1.GetInput("ReturnRows"))) ? "" : v1.GetInput("ReturnRows");
            returnColumns = (TextHelper.IsEmpty(v1.GetInput("ReturnColumns"))) ? "" : v1.GetInput("ReturnColumns");
            postingStatus = (TextHelper.IsEmpty(v1.GetInput("PostingStatus"))) ? "" : v1.GetInput("PostingStatus");
            reportAsOf = (TextHelper.IsEmpty(v1.GetInput("ReportAsOf"))) ? "" : v1.GetInput("ReportAsOf");
            reportBasis = (TextHelper.IsEmpty(v1.GetInput("ReportBasis"))) ? "" : v1.GetInput("ReportBasis");
            fiscalYear = (TextHelper.IsEmpty(v1.GetInput("FiscalYear"))) ? "" : v1.GetInput("FiscalYear");
            budgetCriterion = (TextHelper.IsEmpty(v1.GetInput("BudgetCriterion"))) ? "" : v1.GetInput("BudgetCriterion");
            summarizeBudgetColumnsBy = (TextHelper.IsEmpty(v1.GetInput("SummarizeBudgetColumnsBy"))) ? "" : v1.GetInput("SummarizeBudgetColumnsBy");
            summarizeBudgetRowsBy = (TextHelper.IsEmpty(v1.GetInput("SummarizeBudgetRowsBy"))) ? "" : v1.GetInput("SummarizeBudgetRowsBy");

            //- Parameter validation based on Report Type/report_name
            if (TextHelper.EqualsIgnoreCase(report_type, "JOBESTIMATESVSACTUALSDETAIL") || TextHelper.EqualsIgnoreCase(report_type, "JOBPROFITABILITYDETAIL")) {
              // The throw needs both EntityList and EntityListType to be empty, so supplying
              // either one of them lets these two report types through.
              if (TextHelper.IsEmpty(v1.GetInput("EntityList")) && TextHelper.IsEmpty(v1.GetInput("EntityListType"))) {
                throw CodedErrors.Create("500", "The {0} and {1} inputs must be specified to execute the report {2}.", new Object[] {"EntityList", "EntityListType",
                  report_type});
              }
            } else if (TextHelper.EqualsIgnoreCase(report_type, "MISSINGCHECKS") && TextHelper.IsEmpty(v1.GetInput("AccountList"))
                && TextHelper.IsEmpty(v1.GetInput("AccountListType"))) {
              // MissingChecks has the same rule with AccountList and AccountListType: it throws
              // only when both are empty.
              throw CodedErrors.Create("500", "The {0} and {1} inputs must be specified to execute the report {2}.", new Object[] {"AccountList", "AccountListType",
                  report_type});
            } else if (grandFatherParentName.Equals("qbReportBudgetSummary")
                && TextHelper.IsEmpty(fiscalYear)) {
              // Every type in the qbReportBudgetSummary category needs FiscalYear. The else-if
              // chain cannot skip it, because the types tested before it are not budget types.
              throw CodedErrors.Create("500", "A default fiscal year must be specified for the report {0}.", new Object[] {report_type});
            }

            //- qbReportAging, qbReportGeneralDetail, qbReportBudgetSummary and
            //qbReportCustomDetail do not support the SummarizeColumnsBy input.
            if ((TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportGeneralDetail") || TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportAging")
                || TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportBudgetSummary") || TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportCustomDetail")) && !(TextHelper.IsEmpty(summarizeColumnsBy))) {
              // The test uses the category, so it also covers every type that fell to the
              // qbReportGeneralDetail default.
              throw CodedErrors.Create("500", "QuickBooks does not support SummarizeColumnsBy input in the Report Type: " + report_type, new Object[0]);
            }

            // Only non-empty values are forwarded, so an empty input leaves any existing entry for
            // that key in operationInput untouched. The eight categories here share period,
            // entity, item and class inputs, and narrower branches add the rest. The qbReportTime
            // category skips the account group and the transaction, modified-date, detail-level
            // and posting-status group.
            if (grandFatherParentName.Equals("qbReportAging") || grandFatherParentName.Equals(
                "qbReportGeneralDetail") || grandFatherParentName.Equals(
                    "qbReportGeneralSummary") || grandFatherParentName.Equals("qbReportJob")
                || grandFatherParentName.Equals("qbReportPayrollDetail") || grandFatherParentName.Equals(
                    "qbReportPayrollSummary") || grandFatherParentName.Equals(
                        "qbReportTime") || grandFatherParentName.Equals("qbReportCustomSummary")) {
              if (!(TextHelper.IsEmpty(reportPeriod))) {
                operationInput.Set("ReportPeriod", reportPeriod);
              }

              // The account inputs are forwarded for every category in this block except
              // qbReportTime.
              if (!(grandFatherParentName.Equals("qbReportTime"))) {
                if (!(TextHelper.IsEmpty(accountType))) {
                  operationInput.Set("AccountType", accountType);
                }
                if (!(TextHelper.IsEmpty(accountList))) {
                  operationInput.Set("AccountList", accountList);
                }
                if (!(TextHelper.IsEmpty(accountListType))) {
                  operationInput.Set("AccountListType", accountListType);
                }
              }
              if (!(TextHelper.IsEmpty(entityType))) {
                operationInput.Set("EntityType", entityType);
              }
              if (!(TextHelper.IsEmpty(entityList))) {
                operationInput.Set("EntityList", entityList);
              }
              if (!(TextHelper.IsEmpty(entityListType))) {
                operationInput.Set("EntityListType", entityListType);
              }
              if (!(TextHelper.IsEmpty(itemType))) {
                operationInput.Set("ItemType", itemType);
              }
              if (!(TextHelper.IsEmpty(itemList))) {
                operationInput.Set("ItemList", itemList);
              }
              if (!(TextHelper.IsEmpty(itemListType))) {
                operationInput.Set("ItemListType", itemListType);
              }
              if (!(TextHelper.IsEmpty(classList))) {
                operationInput.Set("ClassList", classList);
              }
              if (!(TextHelper.IsEmpty(classListType))) {
                operationInput.Set("ClassListType", classListType);
              }
              // TransactionTypes, ModifiedDateRange, DetailLevel and PostingStatus are withheld
              // for qbReportTime in the same way as the account group.
              if (!(grandFatherParentName.Equals("qbReportTime"))) {
                if (!(TextHelper.IsEmpty(transactionTypes))) {
                  operationInput.Set("TransactionTypes", transactionTypes);
                }
                if (!(TextHelper.IsEmpty(modifiedDateRange))) {
                  operationInput.Set("ModifiedDateRange", modifiedDateRange);
                }
                if (!(TextHelper.IsEmpty(detailLevel))) {
                  operationInput.Set("DetailLevel", detailLevel);
                }
                if (!(TextHelper.IsEmpty(postingStatus))) {
                  operationInput.Set("PostingStatus", postingStatus);
                }
              }
              // ReportAsOf is forwarded for all categories in this block except
              // qbReportPayrollSummary and qbReportTime.
              if (!(grandFatherParentName.Equals("qbReportPayrollSummary") || grandFatherParentName.Equals(
                  "qbReportTime")) && !(TextHelper.IsEmpty(reportAsOf))) {
                operationInput.Set("ReportAsOf", reportAsOf);
              }

              // Both summary categories get the column-shaping inputs. Of the two, only
              // qbReportCustomSummary also gets SummarizeRowsBy.
              if (grandFatherParentName.Equals("qbReportGeneralSummary") || grandFatherParentName.Equals(
                  "qbReportCustomSummary")) {
                if (!(TextHelper.IsEmpty(summarizeColumnsBy))) {
                  operationInput.Set("SummarizeColumnsBy", summarizeColumnsBy);
                }
                if (!(TextHelper.IsEmpty(includeSubColumns))) {
                  operationInput.Set("IncludeSubColumns", includeSubColumns);
                }
                if (!(TextHelper.IsEmpty(reportBasis))) {
                  operationInput.Set("ReportBasis", reportBasis);
                }
                if (!(TextHelper.IsEmpty(returnColumns))) {
                  operationInput.Set("ReturnColumns", returnColumns);
                }
                if (!(TextHelper.IsEmpty(returnRows))) {
                  operationInput.Set("ReturnRows", returnRows);
                }
                if (!(TextHelper.IsEmpty(reportCalendar))) {
                  operationInput.Set("ReportCalendar", reportCalendar);
                }
                if ((grandFatherParentName.Equals("qbReportCustomSummary") && !(
                    TextHelper.IsEmpty(summarizeRowsBy)))) {
                  operationInput.Set("SummarizeRowsBy", summarizeRowsBy);
                }
              } else if (grandFatherParentName.Equals("qbReportGeneralDetail")) {
                if (!(TextHelper.IsEmpty(includeAccounts))) {
                  operationInput.Set("IncludeAccounts", includeAccounts);
                }
                if (!(TextHelper.IsEmpty(reportBasis))) {
                  operationInput.Set("ReportBasis", reportBasis);
                }
                if (!(TextHelper.IsEmpty(includeColumns))) {
                  operationInput.Set("IncludeColumns", includeColumns);
                }
                if (!(TextHelper.IsEmpty(summarizeRowsBy))) {
                  operationInput.Set("SummarizeRowsBy", summarizeRowsBy);
                }
              } else if (grandFatherParentName.Equals("qbReportJob")) {
                if (!(TextHelper.IsEmpty(summarizeColumnsBy))) {
                  operationInput.Set("SummarizeColumnsBy", summarizeColumnsBy);
                }
                if (!(TextHelper.IsEmpty(includeSubColumns))) {
                  operationInput.Set("IncludeSubColumns", includeSubColumns);
                }
              } else if ((grandFatherParentName.Equals("qbReportAging"))) {
                if (!(TextHelper.IsEmpty(includeColumns))) {
                  operationInput.Set("IncludeColumns", includeColumns);
                }
              } else if (grandFatherParentName.Equals("qbReportPayrollDetail")) {
                if (!(TextHelper.IsEmpty(summarizeColumnsBy))) {
                  operationInput.Set("SummarizeColumnsBy", summarizeColumnsBy);
                }
                if (!(TextHelper.IsEmpty(includeColumns))) {
                  operationInput.Set("IncludeColumns", includeColumns);
                }
                if (!(TextHelper.IsEmpty(includeAccounts))) {
                  operationInput.Set("IncludeAccounts", includeAccounts);
                }
                if (!(TextHelper.IsEmpty(summarizeRowsBy))) {
                  operationInput.Set("SummarizeRowsBy", summarizeRowsBy);
                }
              } else if (grandFatherParentName.Equals("qbReportPayrollSummary") || grandFatherParentName.Equals(
                  "qbReportTime")) {
                if (!(TextHelper.IsEmpty(summarizeColumnsBy))) {
                  operationInput.Set("SummarizeColumnsBy", summarizeColumnsBy);
                }
                if (!(TextHelper.IsEmpty(includeSubColumns))) {
                  operationInput.Set("IncludeSubColumns", includeSubColumns);
                }
                if (!(TextHelper.IsEmpty(reportCalendar))) {
                  operationInput.Set("ReportCalendar", reportCalendar);
                }
                if (!(TextHelper.IsEmpty(returnRows))) {
                  operationInput.Set("ReturnRows", returnRows);
                }
                if (!(TextHelper.IsEmpty(returnColumns))) {
                  operationInput.Set("ReturnColumns", returnColumns);
                }
              }
            } else if (grandFatherParentName.Equals("qbReportBudgetSummary")) {
              if (!(TextHelper.IsEmpty(fiscalYear))) {
                operationInput.Set("FiscalYear", fiscalYear);
              }
              if (!(TextHelper.IsEmpty(reportPeriod))) {
                operationInput.Set("ReportPeriod", reportPeriod);
              }
              if (!(TextHelper.IsEmpty(budgetCriterion))) {
                operationInput.Set("BudgetCriterion", budgetCriterion);
              }
              if (!(TextHelper.IsEmpty(summarizeBudgetColumnsBy))) {
                operationInput.Set("SummarizeBudgetColumnsBy", summarizeBudgetColumnsBy);
              }
              if (!(TextHelper.IsEmpty(summarizeBudgetRowsBy))) {
                operationInput.Set("SummarizeBudgetRowsBy", summarizeBudgetRowsBy);
              }
              if (!(TextHelper.IsEmpty(classList))) {
                operationInput.Set("ClassList", classList);
              }
              if (!(TextHelper.IsEmpty(classListType))) {
                operationInput.Set("ClassListType", classListType);
              }
            } else if (grandFatherParentName.Equals("qbReportCustomDetail")) {
              if (!(TextHelper.IsEmpty(reportPeriod))) {
                operationInput.Set("ReportPeriod", reportPeriod);
              }
              if (!(TextHelper.IsEmpty(accountType))) {
                operationInput.Set("AccountType", accountType);
              }
              if (!(TextHelper.IsEmpty(accountListType))) {
                operationInput.Set("AccountListType", accountListType);
              }
              if (!(TextHelper.IsEmpty(accountList))) {
                operationInput.Set("AccountList", accountList);
              }
              if (!(TextHelper.IsEmpty(entityType))) {
                operationInput.Set("EntityType", entityType);
              }
              if (!(TextHelper.IsEmpty(entityListType))) {
                operationInput.Set("EntityListType", entityListType);
              }
              if (!(TextHelper.IsEmpty(entityList))) {
                operationInput.Set("EntityList", entityList);
              }
              if (!(TextHelper.IsEmpty(itemType))) {
                operationInput.Set("ItemType", itemType);
              }
              if (!(TextHelper.IsEmpty(itemListType))) {
                operationInput.Set("ItemListType", itemListType);
              }
              if (!(TextHelper.IsEmpty(itemList))) {
                operationInput.Set("ItemList", itemList);
              }
              if (!(TextHelper.IsEmpty(classListType))) {
                operationInput.Set("ClassListType", classListType);
              }
              if (!(TextHelper.IsEmpty(transactionTypes))) {
                operationInput.Set("TransactionTypes", transactionTypes);
              }
              if (!(TextHelper.IsEmpty(detailLevel))) {
                operationInput.Set("DetailLevel", detailLevel);
              }
              if (!(TextHelper.IsEmpty(postingStatus))) {
                operationInput.Set("PostingStatus", postingStatus);
              }
              if (!(TextHelper.IsEmpty(summarizeRowsBy))) {
                operationInput.Set("SummarizeRowsBy", summarizeRowsBy);
              }
              if (!(TextHelper.IsEmpty(includeColumns))) {
                operationInput.Set("IncludeColumns", includeColumns);
              }
              if (!(TextHelper.IsEmpty(includeAccounts))) {
                operationInput.Set("IncludeAccounts", includeAccounts);
              }
              if (!(TextHelper.IsEmpty(reportAsOf))) {
                operationInput.Set("ReportAsOf", reportAsOf);
              }
              if (!(TextHelper.IsEmpty(reportBasis))) {
                operationInput.Set("ReportBasis", reportBasis);
              }
            }
        
            //- GetReportOpPackage call to get the operation package based on the report category
            v1.RunNestedInto(ExecutorBase.registry.Create(grandFatherParentName), operationInput, this);
            
          //Building Schema XML
          columnCaptions = new ObjectList();
          // columns and columnCaptions are built in step, so index k in both always refers to cell
          // k of the title rows. Each cell position j adds or replaces exactly one entry, which
          // keeps the two lists aligned.
          columns = new ObjectList();
          // Only the leading rows whose rowtype is "TitleData" shape the columns, and the loop
          // stops at the first other row. If no rows arrived, columns stays empty and the schema
          // has no column attrs.
          for (i = 0; i < base.returnedRecords.Size(); i++) {
            message = (AttributeBag)(base.returnedRecords.ItemAt(i));
            String tableName = message.Get("rowtype");
            if (!tableName.Equals("TitleData")) {
              break;
            }
            // Get Column Names for the report
            for (j = 0; j < message.ValueCount("column_value"); j++) {
              col_caption = "";
              // In title rows after the first, a non-empty cell is joined to the existing name at
              // that position unless that name starts with "Label". For example, "Amount" in row
              // one and "Total" in row two give "Amount_Total". A first-row blank gives "Label",
              // and a second-row "Sub" over it yields just "Sub".
              if (i != 0 && columns.Size() > j && !((ReportColumn)(columns.r(j))).T.StartsWith("Label")) {
                if (!TextHelper.IsEmpty(message.GetAt("column_value", j))) {
                  col_caption = ((ReportColumn)(columns.r(j))).T
                      + "_" + message.GetAt("column_value", j);
                }
              } else {
                col_caption = message.GetAt("column_value", j);
              }
              // A non-empty caption makes a named column and an empty one makes a Label column.
              // Both branches finish with the same field assignments and the same set-or-append
              // step.
              if ((!(col_caption.Equals("")))) {
                col = new ReportColumn();
                // col.H is assigned the caption before the replacements and ToIdentifier below;
                // col.T later receives the adjusted name.
                col.H = col_caption;
                // Replace the # char
                if (col_caption.IndexOf("#") > -1) {
                  col_caption = col_caption.Replace("#", "Number");
                }
                // Replace the % char
                if (col_caption.IndexOf("%") > -1) {
                  col_caption = col_caption.Replace("%", "Percent");
                }
                // Replace the > char
                if (col_caption.IndexOf(" > ") > -1) {
                  col_caption = col_caption.Replace(" > ", " Greater Than ");
                }
                // Replace the < char
                if (col_caption.IndexOf(" < ") > -1) {
                  col_caption = col_caption.Replace(" < ", " Less Than ");
                }
                col_caption = TextHelper.ToIdentifier(col_caption);
                // Duplicates get numeric suffixes starting at 2. If "Amount" is already in
                // columnCaptions, the new name becomes "Amount_2", then "Amount_3" if that is
                // taken too. The check runs against every caption collected so far.
                int i2 = 2;
                String modifiedCoulumn = col_caption;
                while (columnCaptions.Contains(modifiedCoulumn)) {
                  modifiedCoulumn = col_caption + "_" + i2;
                  i2 += 1;
                }
                col_caption = modifiedCoulumn;
                col.T = col_caption;
                // The type string for cell j comes from the row's "datatype" values and is turned
                // into the xs:type name by GetSchemaType.
                col.q = message.GetAt("datatype", j);
                col.S = GetSchemaType(col.q);
                // col.f is the 1-based cell position used in "[ColumnValueN | def()]" in the
                // script. Cell j = 0 maps to ColumnValue1.
                col.f = j + 1;
                // An existing entry at j is overwritten by a later title row; otherwise the new
                // column is appended. Because j climbs from 0, an append always lands at index j.
                if ((columns.Size() > j)) {
                  columns.Set(col, j);
                  columnCaptions.Set(col.T, j);
                } else {
                  columns.Add(col);
                  columnCaptions.Add(col.T);
                }
              } else {
                // Empty cells become Label columns. Three empty cells in one row give "Label",
                // "Label_2" and "Label_3".
                col = new ReportColumn();
                col_caption = "Label";
                int i2 = 2;
                String modifiedCoulumn = col_caption;
                // The caption this cell replaces is not counted.
                if (columns.Size() > j) columnCaptions.Set("", j);
                while (columnCaptions.Contains(modifiedCoulumn)) {
                  modifiedCoulumn = col_caption + "_" + i2;
                  i2 += 1;
                }
                col_caption = modifiedCoulumn;
                col.T = col_caption;
                col.q = message.GetAt("datatype", j);
                col.S = GetSchemaType(col.q);
                col.f = j + 1;
                if ((columns.Size() > j)) {
                  columns.Set(col, j);
                  columnCaptions.Set(col.T, j);
                } else {
                  columns.Add(col);
                  columnCaptions.Add(col.T);
                }
              }
            }
          }
          // An explicit ReportDescription wins. Otherwise the type's entry in ReportNameList at
          // the same index as in ReportTypeList is used with " Report" appended, so "TrialBalance"
          // gives "Trial Balance Report", and the info element then adds a final period.
          reportDescription = v1.GetInput("ReportDescription");
          if (TextHelper.IsEmpty(reportDescription)) {
            // The lookup depends on ReportTypeList and ReportNameList having the same number of
            // entries in the same order, and on no name containing a comma.
            String[] reportType = StringParts.Split(ReportTypeList, ",");
            String[] reportName = StringParts.Split(ReportNameList, ",");
            for (i = 0; i < reportType.Length; i++) {
              if (TextHelper.EqualsIgnoreCase(report_type, reportType[i].Trim().ToUpper())) {
                reportDescription = reportName[i].Trim() + " Report";
                break;
              }
            }
          }
          //- Schema File Construction.
          TextAppender XMLBufferToBeSet1_2 = new TextAppender();
          XMLBufferToBeSet1_2.Append("<api:script xmlns:api=\""
              + "http://apiscript.com/ns?v1\">\r\n\r\n");
          // The info element carries the title, the fixed version value "20" and the description.
          // A period is always appended after the description.
          XMLBufferToBeSet1_2.Append("  <api:info title=\"" + EscapeValue(report_name, true)
                  + "\" other:version=\"" + "20" + "\" description=\""
              + EscapeValue(reportDescription, true) + ".\">\r\n");
          String XMLBufferToBeSet3;
          // Add columns info to the XML Buffer.
          XMLBufferToBeSet3 = "    ";
          for (i = 0; i < columns.Size(); i++) {
            col = (ReportColumn)(columns.r(i));
            // The type index from ScriptDataTypes.p and the three values from ScriptDataTypes.q go
            // to qB.SizeAttributes. That result is placed directly between the closing quote of
            // xs:type and "readonly", so any spacing around it comes from that call.
            int typeI = ScriptDataTypes.p(col.S);
            int[] nameRel1 = ScriptDataTypes.q(driverConnection, typeI, null, null, null, false);
            XMLBufferToBeSet1_2.Append(XMLBufferToBeSet3 + "<attr name=\"" + EscapeValue(col.T, true)
                + "\" xs:type=\"" + EscapeValue(col.S, true)
                + "\""
                + qB.SizeAttributes(typeI, nameRel1[0], nameRel1[1], nameRel1[2]) + "readonly=\"true\" desc=\"The " + EscapeValue(col.T, true) + " column of the " +  EscapeValue(operationName, true) + " report.\" />\r\n");
          }
          // The RowType attr is added only when IncludeRowtype parses as true; a missing value
          // counts as false.
          if (TextHelper.ToBoolean(v1.GetInput("IncludeRowtype"), false)) {
            XMLBufferToBeSet1_2
                .Append(
                    XMLBufferToBeSet3 + "<attr name=\"RowType\" xs:type=\"string\" readonly=\"true\" desc=\"The type of data in the row. For example, Text, Data, Subtotal, or Total.\" />\r\n");
          }
          XMLBufferToBeSet1_2.Append("\r\n");
        
          // The category branches here follow the category grouping of the forwarding block. Each
          // input element is written whether or not a value was given, and AddDefaultValue adds a
          // default only for non-empty values.
          if (TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportAging") || TextHelper.EqualsIgnoreCase(grandFatherParentName,
              "qbReportGeneralDetail") || TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportGeneralSummary")
              || TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportJob") || TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportPayrollDetail")
              || TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportPayrollSummary") || TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportTime")
              || TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportCustomSummary")) {
            // ReportPeriod already holds the widened form here, so a single date input is written
            // as the default "d:d".
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReportPeriodInput, reportPeriod));
            if (!(TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportTime"))) {
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + AccountTypeInput, accountType));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + AccountListInput, accountList));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + AccountListTypeInput, accountListType));
            }
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + EntityTypeInput, entityType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + EntityListInput, entityList));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + EntityListTypeInput, entityListType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ItemTypeInput, itemType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ItemListInput, itemList));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ItemListTypeInput, itemListType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ClassListInput, classList));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ClassListTypeInput, classListType));
            if (!(TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportTime"))) {
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + TransactionTypesInput, transactionTypes));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ModifiedDateRangeInput, modifiedDateRange));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + DetailLevelInput, detailLevel));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + PostingStatusInput, postingStatus));
            }
            if (!(TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportPayrollSummary") || TextHelper.EqualsIgnoreCase(grandFatherParentName,
                "qbReportTime"))) {
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReportAsOfInput, reportAsOf));
            }
            if (TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportGeneralSummary") || TextHelper.EqualsIgnoreCase(grandFatherParentName,
                "qbReportCustomSummary")) {
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + SummarizeColumnsByInput, summarizeColumnsBy));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + IncludeSubColumnsInput, includeSubColumns));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReportBasisInput, reportBasis));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReturnColumnsInput, returnColumns));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReturnRowsInput, returnRows));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReportCalendarInput, reportCalendar));
              if (TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportCustomSummary")) {
                XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + SummarizeRowsByInput, summarizeRowsBy));
              }
            } else if (TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportGeneralDetail")) {
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + IncludeAccountsInput, includeAccounts));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReportBasisInput, reportBasis));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + IncludeColumnsInput, includeColumns));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + SummarizeRowsByInput, summarizeRowsBy));
            } else if (TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportJob")) {
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + SummarizeColumnsByInput, summarizeColumnsBy));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + IncludeSubColumnsInput, includeSubColumns));
            } else if (TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportAging")) {
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(IncludeColumnsInput, includeColumns));
            } else if (TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportPayrollDetail")) {
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + SummarizeColumnsByInput, summarizeColumnsBy));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + IncludeColumnsInput, includeColumns));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + IncludeAccountsInput, includeAccounts));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + SummarizeRowsByInput, summarizeRowsBy));
            } else if (TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportPayrollSummary") || TextHelper.EqualsIgnoreCase(grandFatherParentName,
                "qbReportTime")) {
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + SummarizeColumnsByInput, summarizeColumnsBy));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + IncludeSubColumnsInput, includeSubColumns));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReportCalendarInput, reportCalendar));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReturnRowsInput, returnRows));
              XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReturnColumnsInput, returnColumns));
            }
          } else if (TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportBudgetSummary")) {
            // The budget category writes its own seven inputs, and FiscalYear is written first.
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + FiscalYearInput, fiscalYear));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReportPeriodInput, reportPeriod));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + BudgetCriterionInput, budgetCriterion));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ClassListInput, classList));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ClassListTypeInput, classListType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + SummarizeBudgetColumnsByInput, summarizeBudgetColumnsBy));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + SummarizeBudgetRowsByInput, summarizeBudgetRowsBy));
          } else if (TextHelper.EqualsIgnoreCase(grandFatherParentName, "qbReportCustomDetail")) {
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + DetailLevelInput, detailLevel));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + IncludeColumnsInput, includeColumns));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReportPeriodInput, reportPeriod));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + AccountTypeInput, accountType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + AccountListTypeInput, accountListType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + AccountListInput, accountList));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + EntityTypeInput, entityType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + EntityListTypeInput, entityListType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + EntityListInput, entityList));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ItemTypeInput, itemType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ItemListTypeInput, itemListType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ItemListInput, itemList));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ClassListTypeInput, classListType));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ClassListInput, classList));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + TransactionTypesInput, transactionTypes));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ModifiedDateRangeInput, modifiedDateRange));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + PostingStatusInput, postingStatus));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + SummarizeRowsByInput, summarizeRowsBy));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + IncludeAccountsInput, includeAccounts));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReportAsOfInput, reportAsOf));
            XMLBufferToBeSet1_2.Append(this.AddDefaultValue(XMLBufferToBeSet3 + ReportBasisInput, reportBasis));
          }
          XMLBufferToBeSet1_2.Append("\r\n");
          XMLBufferToBeSet1_2.Append("  </api:info>\r\n");
          XMLBufferToBeSet1_2.Append("\r\n");
          XMLBufferToBeSet1_2
              .Append("  <!-- Table specific information -->\r\n");
          // The script records the category as operationname and the raw ReportType input, with
          // the caller's casing, as reporttype.
          XMLBufferToBeSet1_2.Append("  <api:set attr=\"operationname\" value=\""
              + EscapeValue(grandFatherParentName, true) + "\"/>\r\n");
          XMLBufferToBeSet1_2.Append("  <api:set attr=\"reporttype\" value=\""
              + EscapeValue(report_type, true) + "\"/>\r\n");
          XMLBufferToBeSet1_2.Append("\r\n");
          XMLBufferToBeSet1_2
              .Append("<!-- Operation definitions -->\r\n");
          XMLBufferToBeSet1_2.Append("<api:script method=\"GET\">\r\n");
          XMLBufferToBeSet1_2.Append("\r\n");

          // provideroperation is read back from operationInput after the nested run. If it is
          // empty, the default call op is used. Each of the two values tested below picks its own
          // call op.
          String plOperation = operationInput.Get("provideroperation");
          if (!(TextHelper.IsEmpty(plOperation))) {
            if (plOperation.Equals("reckonadoops")) {
              XMLBufferToBeSet1_2
                  .Append("  <api:call op=\"reckonadoDesktopExecuteReport\">\r\n");
            } else if (plOperation.Equals("reckonaccountshostedadoops")) {
              XMLBufferToBeSet1_2
                  .Append("  <api:call op=\"reckonaccountshostedadoExecuteReport\">\r\n");
            }
          } else {
            XMLBufferToBeSet1_2
                .Append("  <api:call op=\"quickbooksadoDesktopExecuteReport\">\r\n");
          }
          // Each column gets a set line that binds its name to ColumnValue plus its 1-based
          // position. A column "Amount" from cell 0 gives value="[ColumnValue1 | def()]".
          for (i = 0; i < columns.Size(); i++) {
            col = (ReportColumn)(columns.r(i));
            XMLBufferToBeSet1_2.Append("    <api:set attr=\"" + EscapeValue(col.T, true)
              + "\" value=\"[ColumnValue" + col.f + " | def()]\" />\r\n");
          }
          // The push closes the row mapping. Then the call, the inner GET script and the outer
          // script element are closed in that order.
          XMLBufferToBeSet1_2.Append("    <api:push />\r\n");
          XMLBufferToBeSet1_2.Append("  </api:call>\r\n");
          XMLBufferToBeSet1_2.Append("</api:script>\r\n");
          XMLBufferToBeSet1_2.Append("\r\n");
          XMLBufferToBeSet1_2.Append("</api:script>");
        
          // Create the .rsd file
          if (!(fs == null)) {
            try {
              fs.WriteBytes(TextHelper.Utf8Bytes(XMLBufferToBeSet1_2.ToString()));
            } catch (System.IO.IOException Ie) {
              throw new OperationFailedException(Ie);
            }
            filePath = "";
          } else {
          // Only the bare file name goes to TextFiles.Write, and the full path built from Location
          // is reported in schemafile.
          TextFiles.Write(v1, XMLBufferToBeSet1_2.ToString(), rsdFilename, 2, false);
          v1.SetValue("schemafile", filePath);
          }
          // The columns output is the column count plus one. For example, five derived columns
          // report "6", whether or not the RowType attr was written.
          v1.SetValue("result", "success");
          v1.SetValue("columns", (columns.Size() + 1) + "");
          v1.EndRowWithMessage("Schema: " + report_name + ".rsd", "The schema " + filePath + " was created.");
          
        }
        
        /// <summary>
        /// The match is exact and case-sensitive: "AMTTYPE" gives "double", "DATETYPE" gives
        /// "date", and every other value gives "string". A null v1 throws NullReferenceException at
        /// the first Equals.
        /// </summary>
        private String GetSchemaType(String v1) {
          String s;
          String sType = "string";
          if (v1.Equals("AMTTYPE"))
            sType = "double";
          else if (v1.Equals("DATETYPE"))
            sType = "date";
          s = sType;
          return s;
        }
    
        /// <summary>
        /// Every *Input constant ends in " /&gt;\r\n", and keeping the first v1.Length - 4
        /// characters drops "/&gt;\r\n" but keeps the space before it. A non-empty v2 is
        /// XML-escaped once and inserted as a default attribute. For example, a value "ALL" turns
        /// '... desc="d" /&gt;' into '... desc="d"  default="ALL" /&gt;'. An empty v2 returns v1
        /// unchanged.
        /// </summary>
        private String AddDefaultValue(String v1, String v2) {
          String s;
          if (!(TextHelper.IsEmpty(v2))) {
          v1 = StringParts.Between(v1, 0, v1.Length - 4) + " default=\"" + TextHelper.XmlEscape(v2) + "\" />\r\n";
          }
          s = v1;
          return s;
        }
    
        /// <summary>
        /// Every row is stored as it comes, with no filtering. i does the TitleData filtering when
        /// it reads returnedRecords.
        /// </summary>
        public void ReceiveRow(AttributeBag v1)
        {
          base.returnedRecords.Add(v1);
        }
    
        /// <summary>
        /// Returns null or empty input as it is. Otherwise the value goes through
        /// TextHelper.XmlEscape twice, and when v2 is true, backslashes and square brackets are
        /// then prefixed with a backslash. Every call site passes true.
        /// </summary>
        private String EscapeValue(String v1, Boolean v2)
        {
          String s;
          if (TextHelper.IsEmpty(v1))
          {
            s = v1;
          }
          else
          {
            v1 = TextHelper.XmlEscape(TextHelper.XmlEscape(v1));
            if (v2)
            {
              // Backslashes are doubled first so that the backslashes added before brackets are
              // not doubled again. "a[b]" becomes "a\[b\]" and "x\y" becomes "x\\y". Square
              // brackets are also the delimiters of the ColumnValue expressions written into the
              // script.
              v1 = v1
                  .Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
            }
            s = v1;
          }
          return s;
        }
    
        private ObjectList listSchemaMessages = new ObjectList();
    
        private int sequenceI = 0;
    
        private Boolean isSDGlobalMetadataHandled = false;
    
        private static int DISCOVER_COLLECTIONS_MAX_ROWS_I = 10;

        /// <summary>
        /// Comma-separated valid report types, matched without regard to case. The entry that
        /// matches becomes operationName. Its index must line up with ReportNameList, so
        /// "1099Detail" pairs with "Detail 1099" and "BalanceSheetBudgetVsActual" with "Budget vs.
        /// Actual".
        /// </summary>
        private static string ReportTypeList = "1099Detail,APAgingDetail,APAgingSummary,ARAgingDetail,ARAgingSummary,AuditTrail,BalanceSheetBudgetOverview,BalanceSheetBudgetVsActual,BalanceSheetDetail,BalanceSheetPrevYearComp,"
            + "BalanceSheetStandard,BalanceSheetSummary,CheckDetail,CollectionsReport,CustomDetail,CustomerBalanceDetail,CustomerBalanceSummary,CustomSummary,DepositDetail,"
            + "EmployeeEarningsSummary,EmployeeStateTaxesDetail,EstimatesByJob,ExpenseByVendorDetail,ExpenseByVendorSummary,GeneralLedger,IncomeByCustomerDetail,IncomeByCustomerSummary,"
            + "IncomeTaxDetail,IncomeTaxSummary,InventoryStockStatusByItem,InventoryStockStatusByVendor,InventoryValuationDetail,InventoryValuationSummary,ItemEstimatesVsActuals,"
            + "ItemProfitability,JobEstimatesVsActualsDetail,JobEstimatesVsActualsSummary,JobProfitabilityDetail,JobProfitabilitySummary,JobProgressInvoicesVsEstimates,Journal,MissingChecks,"
            + "OpenInvoices,OpenPOs,OpenPOsByJob,OpenSalesOrderByCustomer,OpenSalesOrderByItem,PayrollItemDetail,PayrollLiabilityBalances,PayrollReviewDetail,PayrollSummary,"
            + "PayrollTransactionDetail,PayrollTransactionsByPayee,PendingSales,PhysicalInventoryWorksheet,ProfitAndLossBudgetOverview,ProfitAndLossBudgetPerformance,ProfitAndLossBudgetVsActual,"
            + "ProfitAndLossByClass,ProfitAndLossByJob,ProfitAndLossDetail,ProfitAndLossPrevYearComp,ProfitAndLossStandard,ProfitAndLossYTDComp,PurchaseByItemDetail,PurchaseByItemSummary,"
            + "PurchaseByVendorDetail,PurchaseByVendorSummary,SalesByCustomerDetail,SalesByCustomerSummary,SalesByItemDetail,SalesByItemSummary,SalesByRepDetail,SalesByRepSummary,"
            + "SalesTaxLiability,SalesTaxRevenueSummary,TimeByItem,TimeByJobDetail,TimeByJobSummary,TimeByName,TrialBalance,TxnDetailByAccount,TxnListByCustomer,TxnListByDate,TxnListByVendor,"
            + "UnbilledCostsByJob,UnpaidBillsDetail,VendorBalanceDetail,VendorBalanceSummary";

        /// <summary>
        /// The display names for the default description, one per ReportTypeList entry in the same
        /// order. Inserting or removing an entry in only one of the two lists shifts every
        /// description after that point.
        /// </summary>
        private static string ReportNameList = "Detail 1099,A/P Aging Detail,A/P Aging Summary,A/R Aging Detail,A/R Aging Summary,Audit Trail,Balance Sheet Budget Overview,Budget vs. Actual,Balance Sheet Detail,"
            + "Balance Sheet Prev Year Comparison,Balance Sheet Standard,Balance Sheet Summary,Check Detail,Collections Report,Custom Detail,Customer Balance Detail,Customer Balance Summary,Custom Summary,"
            + "Deposit Detail,Employee Earnings Summary,Employee State Taxes Detail,Estimates By Job,Expense By Vendor Detail,Expense By Vendor Summary,General Ledger,Income By Customer Detail,"
            + "Income By Customer Summary,Income Tax Detail,Income Tax Summary,Inventory Stock Status By Item,Inventory Stock Status By Vendor,Inventory Valuation Detail,Inventory Valuation Summary,"
            + "Item Estimates Vs Actuals,Item Profitability,Job Estimates Vs Actuals Detail,Job Estimates Vs Actuals Summary,Job Profitability Detail,Job Profitability Summary,Job Progress Invoices Vs Estimates,"
            + "Journal,Missing Checks,Open Invoices,Open Purchase Orders,Open Purchase Orders By Job,Open Sales Orders By Customer,Open Sales Orders By Item,Payroll Item Detail,Payroll Liability Balances,"
            + "Payroll Review Detail,Payroll Summary,Payroll Transaction Detail,Payroll Transactions By Payee,Pending Sales,Physical Inventory Worksheet,Budget Overview (Profit & Loss),Profit & Loss Budget Performance,"
            + "Budget vs Actual (Profit & Loss),Profit & Loss By Class,Profit & Loss By Job,Profit & Loss Detail,Profit & Loss Prev Year Comparison,Profit & Loss Standard,Profit & Loss YTD Comparison,"
            + "Purchase By Item Detail,Purchase By Item Summary,Purchase By Vendor Detail,Purchase By Vendor Summary,Sales By Customer Detail,Sales By Customer Summary,Sales By Item Detail,Sales By Item Summary,"
            + "Sales By Rep Detail,Sales By Rep Summary,Sales Tax Liability,Sales Tax Revenue Summary,Time By Item,Time By Job Detail,Time By Job Summary,Time By Name,Trial Balance,Txn Detail By Account,"
            + "Txn List By Customer,Txn List By Date,Txn List By Vendor,Unbilled Costs By Job,Unpaid Bills Detail,Vendor Balance Detail,Vendor Balance Summary";

        /// <summary>
        /// Macros accepted for ReportPeriod when a part does not parse as a date. The same list is
        /// also quoted as literal text in the ReportPeriodInput and ModifiedDateRangeInput
        /// descriptions, so a change here must be made there as well.
        /// </summary>
        private static string ReportPeriodMacros = "ALL,TODAY,THISWEEK,THISWEEKTODATE,THISMONTH,THISMONTHTODATE,THISQUARTER,THISQUARTERTODATE,THISYEAR,THISYEARTODATE,YESTERDAY,LASTWEEK,"
            + "LASTWEEKTODATE,LASTMONTH,LASTMONTHTODATE,LASTQUARTER,LASTQUARTERTODATE,LASTYEAR,LASTYEARTODATE,NEXTWEEK,NEXTFOURWEEKS,NEXTMONTH,NEXTQUARTER,NEXTYEAR";

        /// <summary>
        /// Each *Input constant is one complete input element ending in " /&gt;\r\n".
        /// AddDefaultValue relies on that four-character "/&gt;\r\n" ending to insert a default
        /// attribute, and the caller puts the four-space indent in front.
        /// </summary>
        private static string ReportPeriodInput = "<input name=\"ReportPeriod\"               desc=\"Report date range in the format fromdate:todate where either value may be omitted for an open-ended range (e.g., 2009-12-25:) or a macro. Supported date format: yyyy-MM-dd. Support Macro values: ALL,TODAY,THISWEEK,THISWEEKTODATE,THISMONTH,THISMONTHTODATE,THISQUARTER,THISQUARTERTODATE,THISYEAR,THISYEARTODATE,YESTERDAY,LASTWEEK,LASTWEEKTODATE,LASTMONTH,LASTMONTHTODATE,LASTQUARTER,LASTQUARTERTODATE,LASTYEAR,LASTYEARTODATE,NEXTWEEK,NEXTFOURWEEKS,NEXTMONTH,NEXTQUARTER,NEXTYEAR\" />\r\n";
      
      private static string AccountTypeInput = "<input name=\"AccountType\"                desc=\"The specific type of account to request in the report. values: NONE,ACCOUNTSPAYABLE,ACCOUNTSRECEIVABLE,ALLOWEDFOR1099,APANDSALESTAX,APORCREDITCARD,ARANDAP,ASSET,BALANCESHEET,BANK,BANKANDARANDAPANDUF,BANKANDUF,COSTOFSALES,CREDITCARD,CURRENTASSET,CURRENTASSETANDEXPENSE,CURRENTLIABILITY,EQUITY,EQUITYANDINCOMEANDEXPENSE,EXPENSEANDOTHEREXPENSE,FIXEDASSET,INCOMEANDEXPENSE,INCOMEANDOTHERINCOME,LIABILITY,LIABILITYANDEQUITY,LONGTERMLIABILITY,NONPOSTING,ORDINARYEXPENSE,ORDINARYINCOME,ORDINARYINCOMEANDCOGS,ORDINARYINCOMEANDEXPENSE,OTHERASSET,OTHERCURRENTASSET,OTHERCURRENTLIABILITY,OTHEREXPENSE,OTHERINCOME,OTHERINCOMEOREXPENSE\" />\r\n";
      
      private static string AccountListInput = "<input name=\"AccountList\"                desc=\"A comma separated list of account names or IDs. Also specify a value for AccountListType if specifying a value for this input.\" />\r\n";
      
      private static string AccountListTypeInput = "<input name=\"AccountListType\"            desc=\"Allows the user to query for specific list accounts. values: LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
      
      private static string EntityTypeInput = "<input name=\"EntityType\"                 desc=\"The specific type of entity to request in the report. values: NONE,CUSTOMER,EMPLOYEE,OTHERNAME,VENDOR\" />\r\n";
      
      private static string EntityListInput = "<input name=\"EntityList\"                 desc=\"A comma separated list of entity names or IDs. Also specify a value for EntityListType if specifying a value for this input.\" />\r\n";
      
      private static string EntityListTypeInput = "<input name=\"EntityListType\"             desc=\"Allows the user to query for specific list of entities. values: LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
      
      private static string ItemTypeInput = "<input name=\"ItemType\"                   desc=\"The specific type of item to request in the report. values: NONE,ALLEXCEPTFIXEDASSET,ASSEMBLY,DISCOUNT,FIXEDASSET,INVENTORY,INVENTORYANDASSEMBLY,NONINVENTORY,OTHERCHARGE,PAYMENT,SALES,SALESTAX,SERVICE\" />\r\n";
      
      private static string ItemListInput = "<input name=\"ItemList\"                   desc=\"A comma separated list of item names or IDs. Also specify a value for ItemListType if specifying a value for this input.\" />\r\n";
      
      private static string ItemListTypeInput = "<input name=\"ItemListType\"               desc=\"Allows the user to query for specific list of items. values: LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
      
      private static string ClassListInput = "<input name=\"ClassList\"                  desc=\"A comma separated list of class names or IDs. Also specify a value for ClassListType if specifying a value for this input.\" />\r\n";
      
      private static string ClassListTypeInput = "<input name=\"ClassListType\"              desc=\"Allows the user to query for specific list of classes. values: LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
      
      /// <summary>
      /// The ModifiedDateRange value is forwarded and written as a default without the macro check
      /// that ReportPeriod gets in i.
      /// </summary>
      private static string ModifiedDateRangeInput = "<input name=\"ModifiedDateRange\"          desc=\"Date modified range in the format fromdate:todate where either value may be omitted for an open-ended range (e.g., 2009-12-25:) or a macro. Supported date format: yyyy-MM-dd. Support Macro values: ALL,TODAY,THISWEEK,THISWEEKTODATE,THISMONTH,THISMONTHTODATE,THISQUARTER,THISQUARTERTODATE,THISYEAR,THISYEARTODATE,YESTERDAY,LASTWEEK,LASTWEEKTODATE,LASTMONTH,LASTMONTHTODATE,LASTQUARTER,LASTQUARTERTODATE,LASTYEAR,LASTYEARTODATE,NEXTWEEK,NEXTFOURWEEKS,NEXTMONTH,NEXTQUARTER,NEXTYEAR\" />\r\n";
      
      private static string DetailLevelInput = "<input name=\"DetailLevel\"                desc=\"The level of detail to include in the report. values: ALL, ALLEXCEPTSUMMARY, SUMMARYONLY\" />\r\n";
      
      private static string SummarizeColumnsByInput = "<input name=\"SummarizeColumnsBy\"         desc=\"Determines which data the report calculates and how the columns will be labeled across the top of the report. values: NONE,ACCOUNT,BALANCESHEET,CLASS,CUSTOMER,CUSTOMERTYPE,DAY,EMPLOYEE,FOURWEEK,HALFMONTH,INCOMESTATEMENT,ITEMDETAIL,ITEMTYPE,MONTH,PAYEE,PAYMENTMETHOD,PAYROLLITEMDETAIL,QUARTER,SALESREP,SALESTAXCODE,SHIPMETHOD,TERMS,TOTALONLY,TWOWEEK,VENDOR,VENDORTYPE,WEEK,YEAR\" />\r\n";
      
      private static string IncludeSubColumnsInput = "<input name=\"IncludeSubColumns\"          desc=\"A boolean indicating if subcolumns should be included.\" />\r\n";
      
      private static string IncludeColumnsInput = "<input name=\"IncludeColumns\"             desc=\"A comma separated list of columns to include. Supported values include ACCOUNT,AGING,AMOUNT,AMOUNTDIFFERENCE,AVERAGECOST,BILLEDDATE,BILLINGSTATUS,CALCULATEDAMOUNT,CLASS,CLEAREDSTATUS,COSTPRICE,CREDIT,CURRENCY,DATE,DEBIT,DELIVERYDATE,DUEDATE,ESTIMATEACTIVE,EXCHANGERATE,FOB,INCOMESUBJECTTOTAX,INVOICED,ITEM,ITEMDESC,LASTMODIFIEDBY,LATESTORPRIORSTATE,MEMO,MODIFIEDTIME,NAME,NAMEACCOUNTNUMBER,NAMEADDRESS,NAMECITY,NAMECONTACT,NAMEEMAIL,NAMEFAX,NAMEPHONE,NAMESTATE,NAMEZIP,OPENBALANCE,ORIGINALAMOUNT,PAIDAMOUNT,PAIDSTATUS,PAIDTHROUGHDATE,PAYMENTMETHOD,PAYROLLITEM,PONUMBER,PRINTSTATUS,PROGRESSAMOUNT,PROGRESSPERCENT,QUANTITY,QUANTITYAVAILABLE,QUANTITYONHAND,QUANTITYONSALESORDER,RECEIVEDQUANTITY,REFNUMBER,RUNNINGBALANCE,SALESREP,SALESTAXCODE,SHIPDATE,SHIPMETHOD,SOURCENAME,SPLITACCOUNT,SSNORTAXID,TAXLINE,TAXTABLEVERSION,TERMS,TXNID,TXNNUMBER,TXNTYPE,UNITPRICE,USEREDIT,VALUEONHAND,WAGEBASE,WAGEBASETIPS\" />\r\n";
      
      private static string IncludeAccountsInput = "<input name=\"IncludeAccounts\"            desc=\"Indicates whether this report should include all accounts or just those that are currently in use. values: ALL,INUSE\" />\r\n";
      
      private static string SummarizeRowsByInput = "<input name=\"SummarizeRowsBy\"            desc=\"Determines along with includecolumnlist, in most cases, what data is calculated for this report and controls how the rows are organized and labeled. For example, if you set the value to Account, the reports row labels might be Checking, Savings, and so on. values: NONE,ACCOUNT,BALANCESHEET,CLASS,CUSTOMER,CUSTOMERTYPE,DAY,EMPLOYEE,FOURWEEK,HALFMONTH,INCOMESTATEMENT,ITEMDETAIL,ITEMTYPE,MONTH,PAYEE,PAYMENTMETHOD,PAYROLLITEMDETAIL,QUARTER,SALESREP,SALESTAXCODE,SHIPMETHOD,TAXLINE,TERMS,TOTALONLY,TWOWEEK,VENDOR,VENDORTYPE,WEEK,YEAR\" />\r\n";
      
      private static string ReportCalendarInput = "<input name=\"ReportCalendar\"             desc=\"Specifies the type of year that will be used for this report. values: NONE,CALENDARYEAR,FISCALYEAR,TAXYEAR\" />\r\n";
      
      private static string ReturnRowsInput = "<input name=\"ReturnRows\"                 desc=\"Specifies whether you want the report to include only rows with active information, only rows with nonzero values, or all rows regardless of their content or active status. values: NONE,ACTIVEONLY,NONZERO,All\" />\r\n";
      
      private static string ReturnColumnsInput = "<input name=\"ReturnColumns\"              desc=\"Specifies whether you want the report to include only columns with active information, only columns with nonzero values, or all columns regardless of their content or active status. values: NONE,ACTIVEONLY,NONZERO,All\" />\r\n";
      
      private static string PostingStatusInput = "<input name=\"PostingStatus\"              desc=\"Allows you to query for posting reports, nonposting reports, or reports that are either one. values: EITHER,NONPOSTING,POSTING\" />\r\n";
      
      private static string ReportAsOfInput = "<input name=\"ReportAsOf\"                 desc=\"The report will return open balance information up to the reportopenbalanceasof date. values: REPORTENDDATE,TODAY\" />\r\n";
      
      private static string TransactionTypesInput = "<input name=\"TransactionTypes\"           desc=\"A comma separated list of the transaction types you want the report to cover. Values include ALL,ARREFUNDCREDITCARD,BILL,BILLPAYMENTCHECK,BILLPAYMENTCREDITCARD,BUILDASSEMBLY,CHARGE,CHECK,CREDITCARDCHARGE,CREDITCARDCREDIT,CREDITMEMO,DEPOSIT,ESTIMATE,INVENTORYADJUSTMENT,INVOICE,ITEMRECEIPT,JOURNALENTRY,LIABILITYADJUSTMENT,PAYCHECK,PAYROLLLIABILITYCHECK,PURCHASEORDER,RECEIVEPAYMENT,SALESORDER,SALESRECEIPT,SALESTAXPAYMENTCHECK,TRANSFER,VENDORCREDIT,YTDADJUSTMENT.\" />\r\n";
      
      private static string ReportBasisInput = "<input name=\"ReportBasis\"                desc=\"If reportbasis is Cash, the report bases income and expenses on the dates when money changed hands. If Accrual, the report bases income on the dates when customers were invoiced and bases expenses on the dates when bills were entered. If None, the report uses the default report basis, which is either the QuickBooks preference setting or the QuickBooks default for a given type of report. In a report response, the SDK returns None for reports that do not support a report basis. (The 1099 report, for example, has its own basis for generation.)\" />\r\n";
      
      /// <summary>
      /// The budget category needs a FiscalYear value. i throws for a budget type with an empty
      /// FiscalYear before this input is ever written.
      /// </summary>
      private static string FiscalYearInput = "<input name=\"FiscalYear\"                 desc=\"The fiscal year of the budget to be queried. For example, 2014.\" />\r\n";
      
      private static string BudgetCriterionInput = "<input name=\"BudgetCriterion\"            desc=\"Specifies what this budget covers. values: NONE,ACCOUNTS,ACCOUNTSANDCLASSES,ACCOUNTSANDCUSTOMERS\" />\r\n";
      
      private static string SummarizeBudgetColumnsByInput = "<input name=\"SummarizeBudgetColumnsBy\"   desc=\"The data the report calculates and how the columns will be labeled across the top of the report. values: NONE,CLASS,CUSTOMER,DATE\" />\r\n";
      
      private static string SummarizeBudgetRowsByInput = "<input name=\"SummarizeBudgetRowsBy\"      desc=\"How rows are to be labeled in the report. For example, if you set the value to Account, the row labels of the report might be Checking, Savings, and so on. values: NONE,CLASS,CUSTOMER,ACCOUNT\" />\r\n";
    }
}
