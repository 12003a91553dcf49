using System;
using System.Text;

namespace rqo150a
{
  internal class HVP : HVq, kqG, kHx
  {
    public string IG() {
      StringBuilder info = new StringBuilder();

      info.Append("<rsb:info                     \t          desc='Creates a schema for the report.'/>");
      info.Append(@"<input name='ReportName'                 desc='The name of the report. If this is not specified the ReportType will be used as the name.'/>");
      info.Append(@"<input name='ReportDescription'          desc='A description for the report. If one is not specified, a description based on the ReportType will be selected.'/>");
      info.Append(@"<input name='ReportType'                 desc='The type of report to create a schema for.'  values='" + ReportTypes.ToUpper() + @"' required='true' />");
      info.Append(@"<input name='IncludeRowtype'             desc='A boolean determining if the rowtype column should be included in the output schema.'  values='TRUE,FALSE' default='FALSE' />");
      info.Append(WithDefault(ReportPeriodInput, ""));
      info.Append(WithDefault(ReportDateRangeMacroInput, ""));
      info.Append(WithDefault(AccountTypeInput, ""));
      info.Append(WithDefault(AccountListInput, ""));
      info.Append(WithDefault(AccountListTypeInput, ""));
      info.Append(WithDefault(EntityTypeInput, ""));
      info.Append(WithDefault(EntityListInput, ""));
      info.Append(WithDefault(EntityListTypeInput, ""));
      info.Append(WithDefault(ItemTypeInput, ""));
      info.Append(WithDefault(ItemListInput, ""));
      info.Append(WithDefault(ItemListTypeInput, ""));
      info.Append(WithDefault(ClassListInput, ""));
      info.Append(WithDefault(ClassListTypeInput, ""));
      info.Append(WithDefault(ModifiedDateRangeInput, ""));
      info.Append(WithDefault(ModifiedDateRangeMacroInput, ""));
      info.Append(WithDefault(DetailLevelInput, ""));
      info.Append(WithDefault(SummarizeColumnsByInput, ""));
      info.Append(WithDefault(IncludeSubColumnsInput, ""));
      info.Append(WithDefault(IncludeColumnsInput, ""));
      info.Append(WithDefault(IncludeAccountsInput, ""));
      info.Append(WithDefault(SummarizeRowsByInput, ""));
      info.Append(WithDefault(ReportCalendarInput, ""));
      info.Append(WithDefault(ReturnRowsInput, ""));
      info.Append(WithDefault(ReturnColumnsInput, ""));
      info.Append(WithDefault(PostingStatusInput, ""));
      info.Append(WithDefault(ReportAsOfInput, ""));
      info.Append(WithDefault(TransactionTypesInput, ""));
      info.Append(WithDefault(ReportBasisInput, ""));
      info.Append(WithDefault(BudgetCriterionInput, ""));
      info.Append(WithDefault(SummarizeBudgetColumnsByInput, ""));
      info.Append(WithDefault(SummarizeBudgetRowsByInput, ""));
      info.Append(WithDefault(FiscalYearInput, ""));
      info.Append("<output name=\"Result\" \t\t\t  desc=\"Success or Failure.\"/>");
      info.Append("<output name=\"SchemaFile\" \t\tdesc=\"The generated schema file.\"/>");
      info.Append("<output name=\"Columns\" \t\t  desc=\"The number of columns found.\"/>");
      info.Append("</rsb:info>");

      return info.ToString();
    }

    public void Jm(kOf context) {
      dct = context.pv();

      HVV.k(context, dct);
      HVV.T(context, dct);

      string reportName = context.px("ReportName");
      string reportType = context.px("ReportType");
      string reportTypeName = reportType;

      string[] types = kGi.j(ReportTypes, ",");

      for (int i = 0; i < types.Length; i++) {
        if (types[i].Trim().ToUpper().Equals(reportType)) {
          if (kry.Rl(reportName)) {
            reportName = "Report" + types[i].Trim();
          }
          reportTypeName = types[i].Trim();
          break;
        }
      }

      if (reportName.IndexOf("%") > 0) {
        reportName = reportName.Replace("%", "Percent");
      }
      if (reportName.IndexOf("#") > 0) {
        reportName = reportName.Replace("#", "Number");
      }
      reportName = kry.RT(reportName);

      kxq languageService = (kxq)context.ps("language.service");
      kyi connectionItem = languageService.pp("_connection");

      string location = connectionItem.GetAttr("location");
      if (kry.Rl(location)) {
        throw new krt("Please set the Location connection string property. The Location is the folder where schema files are created and it must be specified to define new schemas.");
      }

      string fileName = reportName + ".rsd";
      if (!location.EndsWith(kme.A())) {
        location += kme.A();
      }
      location += fileName;

      dct.SetAttr("reporttype", reportType);

      string operation = "";
      if (reportType.Equals("APAGINGDETAIL") || reportType.Equals("APAGINGSUMMARY") || reportType.Equals("ARAGINGDETAIL") || reportType.Equals("ARAGINGSUMMARY") || reportType.Equals("COLLECTIONSREPORT")) {
        operation = "qbReportAging";
      }
      else if (reportType.Equals("BALANCESHEETBUDGETOVERVIEW") || reportType.Equals("BALANCESHEETBUDGETVSACTUAL") || reportType.Equals("PROFITANDLOSSBUDGETOVERVIEW") || reportType.Equals("PROFITANDLOSSBUDGETPERFORMANCE") || reportType.Equals("PROFITANDLOSSBUDGETVSACTUAL")) {
        operation = "qbReportBudgetSummary";
      }
      else if (reportType.Equals("TIMEBYITEM") || reportType.Equals("TIMEBYJOBDETAIL") || reportType.Equals("TIMEBYJOBSUMMARY") || reportType.Equals("TIMEBYNAME")) {
        operation = "qbReportTime";
      }
      else if (reportType.Equals("ITEMESTIMATESVSACTUALS") || reportType.Equals("ITEMPROFITABILITY") || reportType.Equals("JOBESTIMATESVSACTUALSDETAIL") || reportType.Equals("JOBESTIMATESVSACTUALSSUMMARY") || reportType.Equals("JOBPROFITABILITYDETAIL") || reportType.Equals("JOBPROFITABILITYSUMMARY")) {
        operation = "qbReportJob";
      }
      else if (reportType.Equals("EMPLOYEESTATETAXESDETAIL") || reportType.Equals("PAYROLLITEMDETAIL") || reportType.Equals("PAYROLLREVIEWDETAIL") || reportType.Equals("PAYROLLTRANSACTIONDETAIL") || reportType.Equals("PAYROLLTRANSACTIONSBYPAYEE")) {
        operation = "qbReportPayrollDetail";
      }
      else if (reportType.Equals("EMPLOYEEEARNINGSSUMMARY") || reportType.Equals("PAYROLLLIABILITYBALANCES") || reportType.Equals("PAYROLLSUMMARY")) {
        operation = "qbReportPayrollSummary";
      }
      else if (reportType.Equals("BALANCESHEETPREVYEARCOMP") || reportType.Equals("BALANCESHEETSTANDARD") || reportType.Equals("BALANCESHEETSUMMARY") || reportType.Equals("CUSTOMERBALANCESUMMARY") || reportType.Equals("EXPENSEBYVENDORSUMMARY") || reportType.Equals("INCOMEBYCUSTOMERSUMMARY") || reportType.Equals("INVENTORYSTOCKSTATUSBYITEM") || reportType.Equals("INVENTORYSTOCKSTATUSBYVENDOR") || reportType.Equals("INCOMETAXSUMMARY") || reportType.Equals("INVENTORYVALUATIONSUMMARY") || reportType.Equals("PHYSICALINVENTORYWORKSHEET") || reportType.Equals("PROFITANDLOSSBYCLASS") || reportType.Equals("PROFITANDLOSSBYJOB") || reportType.Equals("PROFITANDLOSSPREVYEARCOMP") || reportType.Equals("PROFITANDLOSSSTANDARD") || reportType.Equals("PROFITANDLOSSYTDCOMP") || reportType.Equals("PURCHASEBYITEMSUMMARY") || reportType.Equals("PURCHASEBYVENDORSUMMARY") || reportType.Equals("SALESBYCUSTOMERSUMMARY") || reportType.Equals("SALESBYITEMSUMMARY") || reportType.Equals("SALESBYREPSUMMARY") || reportType.Equals("SALESTAXLIABILITY") || reportType.Equals("SALESTAXREVENUESUMMARY") || reportType.Equals("TRIALBALANCE") || reportType.Equals("VENDORBALANCESUMMARY")) {
        operation = "qbReportGeneralSummary";
      }
      else if (reportType.Equals("CUSTOMDETAIL")) {
        operation = "qbReportCustomDetail";
      }
      else {
        operation = "qbReportGeneralDetail";
      }

      string transactionTypes = kry.Rl(context.px("TransactionTypes")) ? "" : context.px("TransactionTypes");
      string summarizeColumnsBy = kry.Rl(context.px("SummarizeColumnsBy")) ? "" : context.px("SummarizeColumnsBy");
      string reportPeriod = kry.Rl(context.px("ReportPeriod")) ? "" : context.px("ReportPeriod");
      string reportDateRangeMacro = kry.Rl(context.px("ReportDateRangeMacro")) ? "" : context.px("ReportDateRangeMacro");
      string accountType = kry.Rl(context.px("AccountType")) ? "" : context.px("AccountType");
      string accountList = kry.Rl(context.px("AccountList")) ? "" : context.px("AccountList");
      string accountListType = kry.Rl(context.px("AccountListType")) ? "" : context.px("AccountListType");
      string entityType = kry.Rl(context.px("EntityType")) ? "" : context.px("EntityType");
      string entityList = kry.Rl(context.px("EntityList")) ? "" : context.px("EntityList");
      string entityListType = kry.Rl(context.px("EntityListType")) ? "" : context.px("EntityListType");
      string itemType = kry.Rl(context.px("ItemType")) ? "" : context.px("ItemType");
      string itemList = kry.Rl(context.px("ItemList")) ? "" : context.px("ItemList");
      string itemListType = kry.Rl(context.px("ItemListType")) ? "" : context.px("ItemListType");
      string classList = kry.Rl(context.px("ClassList")) ? "" : context.px("ClassList");
      string classListType = kry.Rl(context.px("ClassListType")) ? "" : context.px("ClassListType");
      string modifiedDateRange = kry.Rl(context.px("ModifiedDateRange")) ? "" : context.px("ModifiedDateRange");
      string modifiedDateRangeMacro = kry.Rl(context.px("ModifiedDateRangeMacro")) ? "" : context.px("ModifiedDateRangeMacro");
      string detailLevel = kry.Rl(context.px("DetailLevel")) ? "" : context.px("DetailLevel");
      string includeSubColumns = kry.Rl(context.px("IncludeSubColumns")) ? "" : context.px("IncludeSubColumns");
      string includeColumns = kry.Rl(context.px("IncludeColumns")) ? "" : context.px("IncludeColumns");
      string includeAccounts = kry.Rl(context.px("IncludeAccounts")) ? "" : context.px("IncludeAccounts");
      string summarizeRowsBy = kry.Rl(context.px("SummarizeRowsBy")) ? "" : context.px("SummarizeRowsBy");
      string reportCalendar = kry.Rl(context.px("ReportCalendar")) ? "" : context.px("ReportCalendar");
      string returnRows = kry.Rl(context.px("ReturnRows")) ? "" : context.px("ReturnRows");
      string returnColumns = kry.Rl(context.px("ReturnColumns")) ? "" : context.px("ReturnColumns");
      string postingStatus = kry.Rl(context.px("PostingStatus")) ? "" : context.px("PostingStatus");
      string reportAsOf = kry.Rl(context.px("ReportAsOf")) ? "" : context.px("ReportAsOf");
      string reportBasis = kry.Rl(context.px("ReportBasis")) ? "" : context.px("ReportBasis");
      string fiscalYear = kry.Rl(context.px("FiscalYear")) ? "" : context.px("FiscalYear");
      string budgetCriterion = kry.Rl(context.px("BudgetCriterion")) ? "" : context.px("BudgetCriterion");
      string summarizeBudgetColumnsBy = kry.Rl(context.px("SummarizeBudgetColumnsBy")) ? "" : context.px("SummarizeBudgetColumnsBy");
      string summarizeBudgetRowsBy = kry.Rl(context.px("SummarizeBudgetRowsBy")) ? "" : context.px("SummarizeBudgetRowsBy");

      if (reportType.Equals("JOBESTIMATESVSACTUALSDETAIL") || reportType.Equals("JOBPROFITABILITYDETAIL")) {
        if (kry.Rl(context.px("EntityList")) && kry.Rl(context.px("EntityListType"))) {
          throw new krt("The EntityList and EntityListType inputs must be specified to execute the report " + reportType + ".");
        }
      }
      else if (reportType.Equals("MISSINGCHECKS")) {
        if (kry.Rl(context.px("AccountList")) && kry.Rl(context.px("AccountListType"))) {
          throw new krt("The AccountList and AccountListType inputs must be specified to execute the report " + reportType + ".");
        }
      }

      if (operation.Equals("qbReportBudgetSummary")) {
        if (kry.Rl(fiscalYear)) {
          throw new krt("A default fiscal year must be specified for the report " + reportType + ".");
        }
      }

      if (operation.Equals("qbReportAging") || operation.Equals("qbReportGeneralDetail") || operation.Equals("qbReportGeneralSummary") || operation.Equals("qbReportJob") || operation.Equals("qbReportPayrollDetail") || operation.Equals("qbReportPayrollSummary") || operation.Equals("qbReportTime")) {
        if (!kry.Rl(reportPeriod)) {
          dct.SetAttr("ReportPeriod", reportPeriod);
        }
        if (!reportType.Equals("PHYSICALINVENTORYWORKSHEET")) {
          if (!kry.Rl(reportDateRangeMacro)) {
            dct.SetAttr("ReportDateRangeMacro", reportDateRangeMacro);
          }
        }
        if (!operation.Equals("qbReportTime")) {
          if (!kry.Rl(accountType)) {
            dct.SetAttr("AccountType", accountType);
          }
          if (!kry.Rl(accountList)) {
            dct.SetAttr("AccountLists", accountList);
          }
          if (!kry.Rl(accountListType)) {
            dct.SetAttr("AccountListType", accountListType);
          }
        }
        if (!kry.Rl(entityType)) {
          dct.SetAttr("EntityType", entityType);
        }
        if (!kry.Rl(entityList)) {
          dct.SetAttr("EntityLists", entityList);
        }
        if (!kry.Rl(entityListType)) {
          dct.SetAttr("EntityListType", entityListType);
        }
        if (!kry.Rl(itemType)) {
          dct.SetAttr("ItemType", itemType);
        }
        if (!kry.Rl(itemList)) {
          dct.SetAttr("ItemLists", itemList);
        }
        if (!kry.Rl(itemListType)) {
          dct.SetAttr("ItemListType", itemListType);
        }
        if (!kry.Rl(classList)) {
          dct.SetAttr("ClassLists", classList);
        }
        if (!kry.Rl(classListType)) {
          dct.SetAttr("ClassListType", classListType);
        }
        if (!operation.Equals("qbReportTime")) {
          if (!kry.Rl(transactionTypes)) {
            dct.SetAttr("TransactionTypes", transactionTypes);
          }
          if (!kry.Rl(modifiedDateRange)) {
            dct.SetAttr("ModifiedDateRange", modifiedDateRange);
          }
          if (!kry.Rl(modifiedDateRangeMacro)) {
            dct.SetAttr("ModifiedDateRangeMacro", modifiedDateRangeMacro);
          }
          if (!kry.Rl(detailLevel)) {
            dct.SetAttr("DetailLevel", detailLevel);
          }
          if (!kry.Rl(postingStatus)) {
            dct.SetAttr("PostingStatus", postingStatus);
          }
        }
        if (!operation.Equals("qbReportPayrollSummary") && !operation.Equals("qbReportTime")) {
          if (!kry.Rl(reportAsOf)) {
            dct.SetAttr("ReportAsOf", reportAsOf);
          }
        }
        if (operation.Equals("qbReportGeneralSummary")) {
          if (!kry.Rl(summarizeColumnsBy)) {
            dct.SetAttr("SummarizeColumnsBy", summarizeColumnsBy);
          }
          if (!kry.Rl(includeSubColumns)) {
            dct.SetAttr("IncludeSubColumns", includeSubColumns);
          }
          if (!kry.Rl(reportBasis)) {
            dct.SetAttr("ReportBasis", reportBasis);
          }
          if (!kry.Rl(returnColumns)) {
            dct.SetAttr("ReturnColumns", returnColumns);
          }
          if (!kry.Rl(returnRows)) {
            dct.SetAttr("ReturnRows", returnRows);
          }
          if (!kry.Rl(reportCalendar)) {
            dct.SetAttr("ReportCalendar", reportCalendar);
          }
        }
        else if (operation.Equals("qbReportGeneralDetail")) {
          if (!kry.Rl(includeAccounts)) {
            dct.SetAttr("IncludeAccounts", includeAccounts);
          }
          if (!kry.Rl(reportBasis)) {
            dct.SetAttr("ReportBasis", reportBasis);
          }
          if (!kry.Rl(includeColumns)) {
            dct.SetAttr("IncludeColumns", includeColumns);
          }
          if (!kry.Rl(summarizeRowsBy)) {
            dct.SetAttr("SummarizeRowsBy", summarizeRowsBy);
          }
        }
        else if (operation.Equals("qbReportJob")) {
          if (!kry.Rl(summarizeColumnsBy)) {
            dct.SetAttr("SummarizeColumnsBy", summarizeColumnsBy);
          }
          if (!kry.Rl(includeSubColumns)) {
            dct.SetAttr("IncludeSubColumns", includeSubColumns);
          }
        }
        else if (operation.Equals("qbReportAging")) {
          if (!kry.Rl(includeColumns)) {
            dct.SetAttr("IncludeColumns", includeColumns);
          }
        }
        else if (operation.Equals("qbReportPayrollDetail")) {
          if (!kry.Rl(summarizeColumnsBy)) {
            dct.SetAttr("SummarizeColumnsBy", summarizeColumnsBy);
          }
          if (!kry.Rl(includeColumns)) {
            dct.SetAttr("IncludeColumns", includeColumns);
          }
          if (!kry.Rl(includeAccounts)) {
            dct.SetAttr("IncludeAccounts", includeAccounts);
          }
          if (!kry.Rl(summarizeRowsBy)) {
            dct.SetAttr("SummarizeRowsBy", summarizeRowsBy);
          }
        }
        else if (operation.Equals("qbReportPayrollSummary") || operation.Equals("qbReportTime")) {
          if (!kry.Rl(summarizeColumnsBy)) {
            dct.SetAttr("SummarizeColumnsBy", summarizeColumnsBy);
          }
          if (!kry.Rl(includeSubColumns)) {
            dct.SetAttr("IncludeSubColumns", includeSubColumns);
          }
          if (!kry.Rl(reportCalendar)) {
            dct.SetAttr("ReportCalendar", reportCalendar);
          }
          if (!kry.Rl(returnRows)) {
            dct.SetAttr("ReturnRows", returnRows);
          }
          if (!kry.Rl(returnColumns)) {
            dct.SetAttr("ReturnColumns", returnColumns);
          }
        }
      }
      else if (operation.Equals("qbReportBudgetSummary")) {
        if (!kry.Rl(fiscalYear)) {
          dct.SetAttr("FiscalYear", fiscalYear);
        }
        if (!kry.Rl(budgetCriterion)) {
          dct.SetAttr("BudgetCriterion", budgetCriterion);
        }
        if (!kry.Rl(summarizeBudgetColumnsBy)) {
          dct.SetAttr("SummarizeBudgetColumnsBy", summarizeBudgetColumnsBy);
        }
        if (!kry.Rl(summarizeBudgetRowsBy)) {
          dct.SetAttr("SummarizeBudgetRowsBy", summarizeBudgetRowsBy);
        }
      }
      else if (operation.Equals("qbReportCustomDetail")) {
        if (!kry.Rl(reportPeriod)) {
          dct.SetAttr("ReportPeriod", reportPeriod);
        }
        else if (!kry.Rl(reportDateRangeMacro)) {
          dct.SetAttr("ReportDateRangeMacro", reportDateRangeMacro);
        }
        if (!kry.Rl(accountType)) {
          dct.SetAttr("AccountType", accountType);
        }
        if (!kry.Rl(accountListType)) {
          dct.SetAttr("AccountListType", accountListType);
        }
        if (!kry.Rl(accountList)) {
          dct.SetAttr("AccountLists", accountList);
        }
        if (!kry.Rl(entityType)) {
          dct.SetAttr("EntityType", entityType);
        }
        if (!kry.Rl(entityListType)) {
          dct.SetAttr("EntityListType", entityListType);
        }
        if (!kry.Rl(entityList)) {
          dct.SetAttr("EntityLists", entityList);
        }
        if (!kry.Rl(itemType)) {
          dct.SetAttr("ItemType", itemType);
        }
        if (!kry.Rl(itemListType)) {
          dct.SetAttr("ItemListType", itemListType);
        }
        if (!kry.Rl(itemList)) {
          dct.SetAttr("ItemLists", itemList);
        }
        if (!kry.Rl(classListType)) {
          dct.SetAttr("ClassListType", classListType);
        }
        if (!kry.Rl(transactionTypes)) {
          dct.SetAttr("TransactionTypes", transactionTypes);
        }
        if (!kry.Rl(modifiedDateRange)) {
          dct.SetAttr("ModifiedDateRange", modifiedDateRange);
        }
        if (!kry.Rl(detailLevel)) {
          dct.SetAttr("DetailLevel", detailLevel);
        }
        if (!kry.Rl(postingStatus)) {
          dct.SetAttr("PostingStatus", postingStatus);
        }
        if (!kry.Rl(summarizeRowsBy)) {
          dct.SetAttr("SummarizeRowsBy", summarizeRowsBy);
        }
        if (!kry.Rl(includeColumns)) {
          dct.SetAttr("IncludeColumns", includeColumns);
        }
        if (!kry.Rl(includeAccounts)) {
          dct.SetAttr("IncludeAccounts", includeAccounts);
        }
        if (!kry.Rl(reportAsOf)) {
          dct.SetAttr("ReportAsOf", reportAsOf);
        }
        if (!kry.Rl(reportBasis)) {
          dct.SetAttr("ReportBasis", reportBasis);
        }
      }

      ((kOP)context).to(HVq.K.R(operation), dct, this);

      kmd columnNames = new kmd();
      kmd columns = new kmd();
      for (int i = 0; i < t.B(); i++) {
        kyi row = (kyi)t.j(i);
        string rowType = row.GetAttr("rowtype");

        if (!rowType.Equals("TitleData")) {
          break;
        }

        for (int col = 0; col < row.GetAttrCount("column_value"); col++) {
          string columnName = "";

          if (i == 0 || columns.B() <= col || ((HVe)columns.j(col)).W.StartsWith("Label")) {
            columnName = row.GetAttr("column_value", col);
          }
          else if (!kry.Rl(row.GetAttr("column_value", col))) {
            columnName = ((HVe)columns.j(col)).W + "_" + row.GetAttr("column_value", col);
          }

          if (!columnName.Equals("")) {
            HVe column = new HVe();
            column.q = columnName;

            if (columnName.IndexOf("#") > -1) {
              columnName = columnName.Replace("#", "Number");
            }
            if (columnName.IndexOf("%") > -1) {
              columnName = columnName.Replace("%", "Percent");
            }
            if (columnName.IndexOf(" > ") > -1) {
              columnName = columnName.Replace(" > ", " Greater Than ");
            }
            if (columnName.IndexOf(" < ") > -1) {
              columnName = columnName.Replace(" < ", " Less Than ");
            }

            columnName = kry.RT(columnName);

            int suffix = 2;
            string uniqueName = columnName;
            while (columnNames.Contains(uniqueName)) {
              uniqueName = columnName + "_" + suffix;
              suffix++;
            }
            columnName = uniqueName;

            column.W = columnName;
            column.B = row.GetAttr("datatype", col);
            column.U = ToSchemaType(column.B);
            column.l = col + 1;
            if (columns.B() > col) {
              columns.u(column, col);
              columnNames.u(column.W, col);
            }
            else {
              columns.Add(column);
              columnNames.Add(column.W);
            }
          }
          else {
            HVe column = new HVe();
            columnName = "Label";

            int suffix = 2;
            string uniqueName = columnName;
            while (columnNames.Contains(uniqueName)) {
              uniqueName = columnName + "_" + suffix;
              suffix++;
            }
            columnName = uniqueName;

            column.W = columnName;
            column.B = row.GetAttr("datatype", col);
            column.U = ToSchemaType(column.B);
            column.l = col + 1;
            if (columns.B() > col) {
              columns.u(column, col);
              columnNames.u(column.W, col);
            }
            else {
              columns.Add(column);
              columnNames.Add(column.W);
            }
          }
        }
      }

      string description = context.px("ReportDescription");
      if (kry.Rl(description)) {
        string[] typeNames = kGi.j(ReportTypes, ",");
        string[] typeDescriptions = kGi.j(ReportDescriptions, ",");
        for (int i = 0; i < typeNames.Length; i++) {
          if (reportType.Equals(typeNames[i].Trim().ToUpper())) {
            description = typeDescriptions[i].Trim() + " Report";
            break;
          }
        }
      }

      StringBuilder schema = new StringBuilder();
      schema.Append("");

      schema.Append("  <rsb:info title=\"" + reportName + "\" description=\"" + kry.Rm(description) + ".\">\r\n");

      string indent = "    ";
      schema.Append(indent + "<attr name=\"ID\" xs:type=\"integer\" readonly=\"true\" key=\"true\" desc=\"The row number.\" />\r\n");

      for (int i = 0; i < columns.B(); i++) {
        HVe column = (HVe)columns.j(i);
        schema.Append(indent + "<attr name=\"" + column.W + "\" xs:type=\"" + column.U + "\" readonly=\"true\" desc=\"The " + column.W + " column of the " + reportTypeName + " report.\" />\r\n");
      }

      if (kry.nO(context.px("IncludeRowtype"), false)) {
        schema.Append(indent + "<attr name=\"RowType\" xs:type=\"string\" readonly=\"true\" desc=\"The type of data in the row. For example, Text, Data, Subtotal, or Total.\" />\r\n");
      }

      schema.Append("\r\n");
      if (operation.Equals("qbReportAging") || operation.Equals("qbReportGeneralDetail") || operation.Equals("qbReportGeneralSummary") || operation.Equals("qbReportJob") || operation.Equals("qbReportPayrollDetail") || operation.Equals("qbReportPayrollSummary") || operation.Equals("qbReportTime")) {
        schema.Append(WithDefault(indent + ReportPeriodInput, reportPeriod));
        if (!reportType.Equals("PHYSICALINVENTORYWORKSHEET")) {
          schema.Append(WithDefault(indent + ReportDateRangeMacroInput, reportDateRangeMacro));
        }
        if (!operation.Equals("qbReportTime")) {
          schema.Append(WithDefault(indent + AccountTypeInput, accountType));
          schema.Append(WithDefault(indent + AccountListInput, accountList));
          schema.Append(WithDefault(indent + AccountListTypeInput, accountListType));
        }
        schema.Append(WithDefault(indent + EntityTypeInput, entityType));
        schema.Append(WithDefault(indent + EntityListInput, entityList));
        schema.Append(WithDefault(indent + EntityListTypeInput, entityListType));
        schema.Append(WithDefault(indent + ItemTypeInput, itemType));
        schema.Append(WithDefault(indent + ItemListInput, itemList));
        schema.Append(WithDefault(indent + ItemListTypeInput, itemListType));
        schema.Append(WithDefault(indent + ClassListInput, classList));
        schema.Append(WithDefault(indent + ClassListTypeInput, classListType));
        if (!operation.Equals("qbReportTime")) {
          schema.Append(WithDefault(indent + TransactionTypesInput, transactionTypes));
          schema.Append(WithDefault(indent + ModifiedDateRangeInput, modifiedDateRange));
          schema.Append(WithDefault(indent + ModifiedDateRangeMacroInput, modifiedDateRangeMacro));
          schema.Append(WithDefault(indent + DetailLevelInput, detailLevel));
          schema.Append(WithDefault(indent + PostingStatusInput, postingStatus));
        }
        if (!operation.Equals("qbReportPayrollSummary") && !operation.Equals("qbReportTime")) {
          schema.Append(WithDefault(indent + ReportAsOfInput, reportAsOf));
        }
        if (operation.Equals("qbReportGeneralSummary")) {
          schema.Append(WithDefault(indent + SummarizeColumnsByInput, summarizeColumnsBy));
          schema.Append(WithDefault(indent + IncludeSubColumnsInput, includeSubColumns));
          schema.Append(WithDefault(indent + ReportBasisInput, reportBasis));
          schema.Append(WithDefault(indent + ReturnColumnsInput, returnColumns));
          schema.Append(WithDefault(indent + ReturnRowsInput, returnRows));
          schema.Append(WithDefault(indent + ReportCalendarInput, reportCalendar));
        }
        else if (operation.Equals("qbReportGeneralDetail")) {
          schema.Append(WithDefault(indent + IncludeAccountsInput, includeAccounts));
          schema.Append(WithDefault(indent + ReportBasisInput, reportBasis));
          schema.Append(WithDefault(indent + IncludeColumnsInput, includeColumns));
          schema.Append(WithDefault(indent + SummarizeRowsByInput, summarizeRowsBy));
        }
        else if (operation.Equals("qbReportJob")) {
          schema.Append(WithDefault(indent + SummarizeColumnsByInput, summarizeColumnsBy));
          schema.Append(WithDefault(indent + IncludeSubColumnsInput, includeSubColumns));
        }
        else if (operation.Equals("qbReportAging")) {
          schema.Append(WithDefault(IncludeColumnsInput, includeColumns));
        }
        else if (operation.Equals("qbReportPayrollDetail")) {
          schema.Append(WithDefault(indent + SummarizeColumnsByInput, summarizeColumnsBy));
          schema.Append(WithDefault(indent + IncludeColumnsInput, includeColumns));
          schema.Append(WithDefault(indent + IncludeAccountsInput, includeAccounts));
          schema.Append(WithDefault(indent + SummarizeRowsByInput, summarizeRowsBy));
        }
        else if (operation.Equals("qbReportPayrollSummary") || operation.Equals("qbReportTime")) {
          schema.Append(WithDefault(indent + SummarizeColumnsByInput, summarizeColumnsBy));
          schema.Append(WithDefault(indent + IncludeSubColumnsInput, includeSubColumns));
          schema.Append(WithDefault(indent + ReportCalendarInput, reportCalendar));
          schema.Append(WithDefault(indent + ReturnRowsInput, returnRows));
          schema.Append(WithDefault(indent + ReturnColumnsInput, returnColumns));
        }
      }
      else if (operation.Equals("qbReportBudgetSummary")) {
        schema.Append(WithDefault(indent + FiscalYearInput, fiscalYear));
        schema.Append(WithDefault(indent + BudgetCriterionInput, budgetCriterion));
        schema.Append(WithDefault(indent + SummarizeBudgetColumnsByInput, summarizeBudgetColumnsBy));
        schema.Append(WithDefault(indent + SummarizeBudgetRowsByInput, summarizeBudgetRowsBy));
      }
      else if (operation.Equals("qbReportCustomDetail")) {
        schema.Append(WithDefault(indent + DetailLevelInput, detailLevel));
        schema.Append(WithDefault(indent + IncludeColumnsInput, includeColumns));
        schema.Append(WithDefault(indent + ReportPeriodInput, reportPeriod));
        schema.Append(WithDefault(indent + ReportDateRangeMacroInput, reportDateRangeMacro));
        schema.Append(WithDefault(indent + AccountTypeInput, accountType));
        schema.Append(WithDefault(indent + AccountListTypeInput, accountListType));
        schema.Append(WithDefault(indent + AccountListInput, accountList));
        schema.Append(WithDefault(indent + EntityTypeInput, entityType));
        schema.Append(WithDefault(indent + EntityListTypeInput, entityListType));
        schema.Append(WithDefault(indent + EntityListInput, entityList));
        schema.Append(WithDefault(indent + ItemTypeInput, itemType));
        schema.Append(WithDefault(indent + ItemListTypeInput, itemListType));
        schema.Append(WithDefault(indent + ItemListInput, itemList));
        schema.Append(WithDefault(indent + ClassListTypeInput, classListType));
        schema.Append(WithDefault(indent + ClassListInput, classList));
        schema.Append(WithDefault(indent + TransactionTypesInput, transactionTypes));
        schema.Append(WithDefault(indent + ModifiedDateRangeInput, modifiedDateRange));
        schema.Append(WithDefault(indent + ModifiedDateRangeMacroInput, modifiedDateRangeMacro));
        schema.Append(WithDefault(indent + PostingStatusInput, postingStatus));
        schema.Append(WithDefault(indent + SummarizeRowsByInput, summarizeRowsBy));
        schema.Append(WithDefault(indent + IncludeAccountsInput, includeAccounts));
        schema.Append(WithDefault(indent + ReportAsOfInput, reportAsOf));
        schema.Append(WithDefault(indent + ReportBasisInput, reportBasis));
      }
      schema.Append("\r\n");
      schema.Append("  </rsb:info>\r\n");
      schema.Append("\r\n");
      schema.Append("  <!-- Table specific information -->\r\n");
      schema.Append("  <rsb:set attr=\"operationname\" value=\"" + operation + "\"/>\r\n");
      schema.Append("  <rsb:set attr=\"reporttype\" value=\"" + reportType + "\"/>\r\n");
      schema.Append("  <rsb:set attr=\"pushtitlecolumns\" value=\"false\"/>\r\n");
      schema.Append("\r\n");

      schema.Append("<!-- Operation definitions -->\r\n");
      schema.Append("<rsb:script method=\"GET\">\r\n");
      schema.Append("\r\n");
      schema.Append("  <rsb:check attr=\"_input.accountlist\">\r\n");
      schema.Append("    <rsb:set attr=\"_input.accountlists\" value=\"[_input.accountlist]\"/>\r\n");
      schema.Append("  </rsb:check>\r\n");
      schema.Append("  <rsb:check attr=\"_input.entitylist\">\r\n");
      schema.Append("    <rsb:set attr=\"_input.entitylists\" value=\"[_input.entitylist]\"/>\r\n");
      schema.Append("  </rsb:check>\r\n");
      schema.Append("  <rsb:check attr=\"_input.itemlist\">\r\n");
      schema.Append("    <rsb:set attr=\"_input.itemlists\" value=\"[_input.itemlist]\"/>\r\n");
      schema.Append("  </rsb:check>\r\n");
      schema.Append("  <rsb:check attr=\"_input.classlist\">\r\n");
      schema.Append("    <rsb:set attr=\"_input.classlists\" value=\"[_input.classlist]\"/>\r\n");
      schema.Append("  </rsb:check>\r\n");
      schema.Append("\r\n");
      schema.Append("  <rsb:call op=\"quickbooksadoDesktopExecuteReport\">\r\n");

      for (int i = 0; i < columns.B(); i++) {
        HVe column = (HVe)columns.j(i);
        schema.Append("    <rsb:set attr=\"" + column.W + "\" value=\"[ColumnValue" + (column.l) + " | def()]\" />\r\n");
      }

      schema.Append("    <rsb:push />\r\n");
      schema.Append("  </rsb:call>\r\n");
      schema.Append("</rsb:script>\r\n");
      schema.Append("\r\n");
      schema.Append("</rsb:script>");

      kry.k(context, schema.ToString(), fileName, false);

      context.mf("result", "success");
      context.mf("schemafile", location);
      context.mf("columns", "" + columns.B());
      context.mK("Schema: " + reportName + ".rsd", "The schema " + location + " was created.");
    }

    string ToSchemaType(string dataType) {
      string schemaType = "string";
      if (dataType.Equals("AMTTYPE")) {
        schemaType = "double";
      }
      else if (dataType.Equals("DATETYPE")) {
        schemaType = "date";
      }
      return schemaType;
    }

    string WithDefault(string input, string value) {
      if (!kry.Rl(value)) {
        input = kGi.E(input, 0, input.Length - 4) + " default=\"" + kry.Rm(value) + "\" />\r\n";
      }
      return input;
    }

    public void JI(kyi row) {
      t.Add(row);
    }

    static string ReportTypes = "1099Detail  , APAgingDetail    , APAgingSummary    , ARAgingDetail    , ARAgingSummary    , AuditTrail  , BalanceSheetBudgetOverview    , BalanceSheetBudgetVsActual , BalanceSheetDetail   , BalanceSheetPrevYearComp           , BalanceSheetStandard   , BalanceSheetSummary   , CheckDetail  , CollectionsReport  , CustomDetail ,  CustomerBalanceDetail   , CustomerBalanceSummary   , DepositDetail  , EmployeeEarningsSummary   , EmployeeStateTaxesDetail    , EstimatesByJob   , ExpenseByVendorDetail    , ExpenseByVendorSummary    , GeneralLedger  , IncomeByCustomerDetail    , IncomeByCustomerSummary    , IncomeTaxDetail   , IncomeTaxSummary   , InventoryStockStatusByItem     , InventoryStockStatusByVendor     , InventoryValuationDetail   , InventoryValuationSummary   , ItemEstimatesVsActuals    , ItemProfitability  , JobEstimatesVsActualsDetail     , JobEstimatesVsActualsSummary     , JobProfitabilityDetail   , JobProfitabilitySummary   , JobProgressInvoicesVsEstimates     , Journal , MissingChecks  , OpenInvoices  , OpenPOs              , OpenPOsByJob                , OpenSalesOrderByCustomer      , OpenSalesOrderByItem      , PayrollItemDetail   , PayrollLiabilityBalances   , PayrollReviewDetail   , PayrollSummary  , PayrollTransactionDetail   , PayrollTransactionsByPayee    , PendingSales  , PhysicalInventoryWorksheet   , ProfitAndLossBudgetOverview     , ProfitAndLossBudgetPerformance   , ProfitAndLossBudgetVsActual      , ProfitAndLossByClass   , ProfitAndLossByJob   , ProfitAndLossDetail  , ProfitAndLossPrevYearComp          , ProfitAndLossStandard  , ProfitAndLossYTDComp         , PurchaseByItemDetail    , PurchaseByItemSummary    , PurchaseByVendorDetail    , PurchaseByVendorSummary    , SalesByCustomerDetail    , SalesByCustomerSummary    , SalesByItemDetail    , SalesByItemSummary    , SalesByRepDetail    , SalesByRepSummary    , SalesTaxLiability   , SalesTaxRevenueSummary    , TimeByItem   , TimeByJobDetail    , TimeByJobSummary    , TimeByName   , TrialBalance  , TxnDetailByAccount    , TxnListByCustomer    , TxnListByDate    , TxnListByVendor    , UnbilledCostsByJob    , UnpaidBillsDetail   , VendorBalanceDetail   , VendorBalanceSummary";
    static string ReportDescriptions = "Detail 1099 , A/P Aging Detail , A/P Aging Summary , A/R Aging Detail , A/R Aging Summary , Audit Trail , Balance Sheet Budget Overview , Budget vs. Actual          , Balance Sheet Detail , Balance Sheet Prev Year Comparison , Balance Sheet Standard , Balance Sheet Summary , Check Detail , Collections Report , Custom Detail , Customer Balance Detail , Customer Balance Summary , Deposit Detail , Employee Earnings Summary , Employee State Taxes Detail , Estimates By Job , Expense By Vendor Detail , Expense By Vendor Summary , General Ledger , Income By Customer Detail , Income By Customer Summary , Income Tax Detail , Income Tax Summary , Inventory Stock Status By Item , Inventory Stock Status By Vendor , Inventory Valuation Detail , Inventory Valuation Summary , Item Estimates Vs Actuals , Item Profitability , Job Estimates Vs Actuals Detail , Job Estimates Vs Actuals Summary , Job Profitability Detail , Job Profitability Summary , Job Progress Invoices Vs Estimates , Journal , Missing Checks , Open Invoices , Open Purchase Orders , Open Purchase Orders By Job , Open Sales Orders By Customer , Open Sales Orders By Item , Payroll Item Detail , Payroll Liability Balances , Payroll Review Detail , Payroll Summary , Payroll Transaction Detail , Payroll Transactions By Payee , Pending Sales , Physical Inventory Worksheet , Budget Overview (Profit & Loss) , Profit & Loss Budget Performance , Budget vs Actual (Profit & Loss) , Profit & Loss By Class , Profit & Loss By Job , Profit & Loss Detail , Profit & Loss Prev Year Comparison , Profit & Loss Standard , Profit & Loss YTD Comparison , Purchase By Item Detail , Purchase By Item Summary , Purchase By Vendor Detail , Purchase By Vendor Summary , Sales By Customer Detail , Sales By Customer Summary , Sales By Item Detail , Sales By Item Summary , Sales By Rep Detail , Sales By Rep Summary , Sales Tax Liability , Sales Tax Revenue Summary , Time By Item , Time By Job Detail , Time By Job Summary , Time By Name , Trial Balance , Txn Detail By Account , Txn List By Customer , Txn List By Date , Txn List By Vendor , Unbilled Costs By Job , Unpaid Bills Detail , Vendor Balance Detail , Vendor Balance Summary";
    static string ReportPeriodInput = "<input name=\"ReportPeriod\"               desc=\"Report date range in the format fromdate:todate where either value may be omitted for an open-ended range (e.g., 2009-12-25:). Supported date format: yyyy-MM-dd.\" />\r\n";
    static string ReportDateRangeMacroInput = "<input name=\"ReportDateRangeMacro\"       desc=\"A macro that can be specified for the report date range.\" value=\"ALL,TODAY,THISWEEK,THISWEEKTODATE,THISMONTH,THISMONTHTODATE,THISQUARTER,THISQUARTERTODATE,THISYEAR,THISYEARTODATE,YESTERDAY,LASTWEEK,LASTWEEKTODATE,LASTMONTH,LASTMONTHTODATE,LASTQUARTER,LASTQUARTERTODATE,LASTYEAR,LASTYEARTODATE,NEXTWEEK,NEXTFOURWEEKS,NEXTMONTH,NEXTQUARTER,NEXTYEAR\" />\r\n";
    static string AccountTypeInput = "<input name=\"AccountType\"                desc=\"The specific type of account to request in the report.\" value=\"NONE,ACCOUNTSPAYABLE,ACCOUNTSRECEIVABLE,ALLOWEDFOR1099,APANDSALESTAX,APORCREDITCARD,ARANDAP,ASSET,BALANCESHEET,BANK,BANKANDARANDAPANDUF,BANKANDUF,COSTOFSALES,CREDITCARD,CURRENTASSET,CURRENTASSETANDEXPENSE,CURRENTLIABILITY,EQUITY,EQUITYANDINCOMEANDEXPENSE,EXPENSEANDOTHEREXPENSE,FIXEDASSET,INCOMEANDEXPENSE,INCOMEANDOTHERINCOME,LIABILITY,LIABILITYANDEQUITY,LONGTERMLIABILITY,NONPOSTING,ORDINARYEXPENSE,ORDINARYINCOME,ORDINARYINCOMEANDCOGS,ORDINARYINCOMEANDEXPENSE,OTHERASSET,OTHERCURRENTASSET,OTHERCURRENTLIABILITY,OTHEREXPENSE,OTHERINCOME,OTHERINCOMEOREXPENSE\" />\r\n";
    static string AccountListInput = "<input name=\"AccountList\"                desc=\"A comma separated list of account names or IDs. Also specify a value for AccountListType if specifying a value for this input.\" />\r\n";
    static string AccountListTypeInput = "<input name=\"AccountListType\"            desc=\"Allows the user to query for specific list accounts.\" value=\"LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
    static string EntityTypeInput = "<input name=\"EntityType\"                 desc=\"The specific type of entity to request in the report.\" value=\"NONE,CUSTOMER,EMPLOYEE,OTHERNAME,VENDOR\" />\r\n";
    static string EntityListInput = "<input name=\"EntityList\"                 desc=\"A comma separated list of entity names or IDs. Also specify a value for EntityListType if specifying a value for this input.\" />\r\n";
    static string EntityListTypeInput = "<input name=\"EntityListType\"             desc=\"Allows the user to query for specific list of entities.\" value=\"LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
    static string ItemTypeInput = "<input name=\"ItemType\"                   desc=\"The specific type of item to request in the report.\" value=\"NONE,ALLEXCEPTFIXEDASSET,ASSEMBLY,DISCOUNT,FIXEDASSET,INVENTORY,INVENTORYANDASSEMBLY,NONINVENTORY,OTHERCHARGE,PAYMENT,SALES,SALESTAX,SERVICE\" />\r\n";
    static string ItemListInput = "<input name=\"ItemList\"                   desc=\"A comma separated list of item names or IDs. Also specify a value for ItemListType if specifying a value for this input.\" />\r\n";
    static string ItemListTypeInput = "<input name=\"ItemListType\"               desc=\"Allows the user to query for specific list of items.\" value=\"LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
    static string ClassListInput = "<input name=\"ClassList\"                  desc=\"A comma separated list of class names or IDs. Also specify a value for ClassListType if specifying a value for this input.\" />\r\n";
    static string ClassListTypeInput = "<input name=\"ClassListType\"              desc=\"Allows the user to query for specific list of classes.\" value=\"LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
    static string ModifiedDateRangeInput = "<input name=\"ModifiedDateRange\"          desc=\"Date modified range in the format fromdate:todate where either value may be omitted for an open-ended range (e.g., 2009-12-25:). Supported date format: yyyy-MM-dd.\" />\r\n";
    static string ModifiedDateRangeMacroInput = "<input name=\"ModifiedDateRangeMacro\"     desc=\"A predefined date modified range.\" values=\"ALL,TODAY,THISWEEK,THISWEEKTODATE,THISMONTH,THISMONTHTODATE,THISQUARTER,THISQUARTERTODATE,THISYEAR,THISYEARTODATE,YESTERDAY,LASTWEEK,LASTWEEKTODATE,LASTMONTH,LASTMONTHTODATE,LASTQUARTER,LASTQUARTERTODATE,LASTYEAR,LASTYEARTODATE,NEXTWEEK,NEXTFOURWEEKS,NEXTMONTH,NEXTQUARTER,NEXTYEAR\" />\r\n";
    static string DetailLevelInput = "<input name=\"DetailLevel\"                desc=\"The level of detail to include in the report.\" values=\"ALL, ALLEXCEPTSUMMARY, SUMMARYONLY\" />\r\n";
    static string SummarizeColumnsByInput = "<input name=\"SummarizeColumnsBy\"         desc=\"Determines which data the report calculates and how the columns will be labeled across the top of the report.\" value=\"NONE,ACCOUNT,BALANCESHEET,CLASS,CUSTOMER,CUSTOMERTYPE,DAY,EMPLOYEE,FOURWEEK,HALFMONTH,INCOMESTATEMENT,ITEMDETAIL,ITEMTYPE,MONTH,PAYEE,PAYMENTMETHOD,PAYROLLITEMDETAIL,QUARTER,SALESREP,SALESTAXCODE,SHIPMETHOD,TERMS,TOTALONLY,TWOWEEK,VENDOR,VENDORTYPE,WEEK,YEAR\" />\r\n";
    static string IncludeSubColumnsInput = "<input name=\"IncludeSubColumns\"          desc=\"A boolean indicating if subcolumns should be included.\" />\r\n";
    static string IncludeColumnsInput = "<input name=\"IncludeColumns\"             desc=\"A comma separated list of columns to include. Supported values include ACCOUNT,AGING,AMOUNT,AMOUNTDIFFERENCE,AVERAGECOST,BILLEDDATE,BILLINGSTATUS,CALCULATEDAMOUNT,CLASS,CLEAREDSTATUS,COSTPRICE,CREDIT,CURRENCY,DATE,DEBIT,DELIVERYDATE,DUEDATE,ESTIMATEACTIVE,EXCHANGERATE,FOB,INCOMESUBJECTTOTAX,INVOICED,ITEM,ITEMDESC,LASTMODIFIEDBY,LATESTORPRIORSTATE,MEMO,MODIFIEDTIME,NAME,NAMEACCOUNTNUMBER,NAMEADDRESS,NAMECITY,NAMECONTACT,NAMEEMAIL,NAMEFAX,NAMEPHONE,NAMESTATE,NAMEZIP,OPENBALANCE,ORIGINALAMOUNT,PAIDAMOUNT,PAIDSTATUS,PAIDTHROUGHDATE,PAYMENTMETHOD,PAYROLLITEM,PONUMBER,PRINTSTATUS,PROGRESSAMOUNT,PROGRESSPERCENT,QUANTITY,QUANTITYAVAILABLE,QUANTITYONHAND,QUANTITYONSALESORDER,RECEIVEDQUANTITY,REFNUMBER,RUNNINGBALANCE,SALESREP,SALESTAXCODE,SHIPDATE,SHIPMETHOD,SOURCENAME,SPLITACCOUNT,SSNORTAXID,TAXLINE,TAXTABLEVERSION,TERMS,TXNID,TXNNUMBER,TXNTYPE,UNITPRICE,USEREDIT,VALUEONHAND,WAGEBASE,WAGEBASETIPS\" />\r\n";
    static string IncludeAccountsInput = "<input name=\"IncludeAccounts\"            desc=\"Indicates whether this report should include all accounts or just those that are currently in use.\" value=\"ALL,INUSE\" />\r\n";
    static string SummarizeRowsByInput = "<input name=\"SummarizeRowsBy\"            desc=\"Determines along with includecolumnlist, in most cases, what data is calculated for this report and controls how the rows are organized and labeled. For example, if you set the value to Account, the reports row labels might be Checking, Savings, and so on.\" value=\"NONE,ACCOUNT,BALANCESHEET,CLASS,CUSTOMER,CUSTOMERTYPE,DAY,EMPLOYEE,FOURWEEK,HALFMONTH,INCOMESTATEMENT,ITEMDETAIL,ITEMTYPE,MONTH,PAYEE,PAYMENTMETHOD,PAYROLLITEMDETAIL,QUARTER,SALESREP,SALESTAXCODE,SHIPMETHOD,TAXLINE,TERMS,TOTALONLY,TWOWEEK,VENDOR,VENDORTYPE,WEEK,YEAR\" />\r\n";
    static string ReportCalendarInput = "<input name=\"ReportCalendar\"             desc=\"Specifies the type of year that will be used for this report.\" values=\"NONE,CALENDARYEAR,FISCALYEAR,TAXYEAR\" />\r\n";
    static string ReturnRowsInput = "<input name=\"ReturnRows\"                 desc=\"Specifies whether you want the report to include only rows with active information, only rows with nonzero values, or all rows regardless of their content or active status.\" values=\"NONE,ACTIVEONLY,NONZERO,All\" />\r\n";
    static string ReturnColumnsInput = "<input name=\"ReturnColumns\"              desc=\"Specifies whether you want the report to include only columns with active information, only columns with nonzero values, or all columns regardless of their content or active status.\" values=\"NONE,ACTIVEONLY,NONZERO,All\" />\r\n";
    static string PostingStatusInput = "<input name=\"PostingStatus\"              desc=\"Allows you to query for posting reports, nonposting reports, or reports that are either one.\" values=\"EITHER,NONPOSTING,POSTING\" />\r\n";
    static string ReportAsOfInput = "<input name=\"ReportAsOf\"                 desc=\"The report will return open balance information up to the reportopenbalanceasof date.\" value=\"REPORTENDDATE,TODAY\" />\r\n";
    static string TransactionTypesInput = "<input name=\"TransactionTypes\"           desc=\"A comma separated list of the transaction types you want the report to cover. Values include ALL,ARREFUNDCREDITCARD,BILL,BILLPAYMENTCHECK,BILLPAYMENTCREDITCARD,BUILDASSEMBLY,CHARGE,CHECK,CREDITCARDCHARGE,CREDITCARDCREDIT,CREDITMEMO,DEPOSIT,ESTIMATE,INVENTORYADJUSTMENT,INVOICE,ITEMRECEIPT,JOURNALENTRY,LIABILITYADJUSTMENT,PAYCHECK,PAYROLLLIABILITYCHECK,PURCHASEORDER,RECEIVEPAYMENT,SALESORDER,SALESRECEIPT,SALESTAXPAYMENTCHECK,TRANSFER,VENDORCREDIT,YTDADJUSTMENT.\" />\r\n";
    static string ReportBasisInput = "<input name=\"ReportBasis\"                desc=\"If reportbasis is Cash, the report bases income and expenses on the dates when money changed hands. If Accrual, the report bases income on the dates when customers were invoiced and bases expenses on the dates when bills were entered. If None, the report uses the default report basis, which is either the QuickBooks preference setting or the QuickBooks default for a given type of report. In a report response, the SDK returns None for reports that do not support a report basis. (The 1099 report, for example, has its own basis for generation.)\" />\r\n";
    static string FiscalYearInput = "<input name=\"FiscalYear\"                 desc=\"The fiscal year of the budget to be queried. For example, 2014.\" />\r\n";
    static string BudgetCriterionInput = "<input name=\"BudgetCriterion\"            desc=\"Specifies what this budget covers.\" value=\"NONE,ACCOUNTS,ACCOUNTSANDCLASSES,ACCOUNTSANDCUSTOMERS\" />\r\n";
    static string SummarizeBudgetColumnsByInput = "<input name=\"SummarizeBudgetColumnsBy\"   desc=\"The data the report calculates and how the columns will be labeled across the top of the report.\" values=\"NONE,CLASS,CUSTOMER,DATE\" />\r\n";
    static string SummarizeBudgetRowsByInput = "<input name=\"SummarizeBudgetRowsBy\"      desc=\"How rows are to be labeled in the report. For example, if you set the value to Account, the row labels of the report might be Checking, Savings, and so on.\" values=\"NONE,CLASS,CUSTOMER,ACCOUNT\" />\r\n";
  }
}
