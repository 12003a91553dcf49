/*
 * Runs an INSERT by picking a named nested request from the object type and feeding it attribute
 * bags. A plain INSERT ... VALUES sends one request. An INSERT with a source table reads that
 * table through the session and then either folds every row into one line-item request or rewrites
 * each row as its own single-row INSERT. ReceiveRow queues rows carrying a batch aggregate, and
 * SendBatch sends them together, switching ReceiveRow into raw-text mode meanwhile. Outcomes
 * collect in batchResults and in LastResultInfo rows on the session.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;

namespace rqo240H
{
  internal class lan : ExecutorBase, Operation, RowReceiver
  {
    /// <summary>
    /// Connection, statement and connection settings are read before h runs. Only
    /// OperationException is handed to PassError; any other exception leaves Run.
    /// </summary>
    public virtual void Run(OperationContext c)
    {
      base.operationContext = c;
      this.ReadConnection(c);
      this.ReadStatement(c);
      this.AddConnectionSettings(c);
      try
      {
        this.h(c);
        return;
      } catch (OperationException ex) {
        ExecutorBase.PassError(ex);
        return;
      }
    }
    /// <summary>
    /// Chooses the request name first, then either runs the single statement or walks the source
    /// rows. For bulk line items, the rows' keys pile up in operationInput and one request goes out
    /// after the loop.
    /// </summary>
    public void h(OperationContext c)
    {
        string requestName = "";
        bool isBulk = false;
        int lineNumber = 1;
        QuerySession session = null;
        SqlRequestBuilder builder = this.NewRequestBuilder(c);
        builder.SetSelectMode("selectindividualcolumns");
        // KnownList and KnownTransaction use "qbAdd" plus did. List, Transaction and
        // OtherCollection use plain "qbAdd" with property mode. LineItem uses "qbAdd" plus did, or
        // "qbUpdate" plus did when the statement's columns hold a prefixed id. Any other type
        // leaves the name empty and reaches the error below.
        if (this.objectType.Equals("KnownList") || this.objectType.Equals("KnownTransaction"))
        {
            requestName = "qbAdd" + this.did;
        }
        else if (!this.objectType.Equals("List") && !this.objectType.Equals("Transaction") && !this.objectType.Equals("OtherCollection"))
        {
            if (this.objectType.Equals("LineItem"))
            {
                requestName = "qbAdd" + this.did;
                string objectPrefix = ExecutorBase.ColumnPrefix(this.did);
                string existingId = qB.ColumnValue(this.parsedStatement.Statement().Columns(), objectPrefix + "id");
                if (!TextHelper.IsEmpty(existingId))
                {
                    requestName = "qbUpdate" + this.did;
                    this.operationInput.Set("id", existingId);
                }
            }
        }
        else
        {
            requestName = "qbAdd";
            builder.SetPropertyMode(true);
            // A listtype input overrides the type; otherwise List gives "List", and Transaction or
            // OtherCollection gives "Txn".
            if (!TextHelper.IsEmpty(this.operationInput.Get("listtype")))
            {
                this.operationInput.Set("objecttype", this.operationInput.Get("listtype"));
            }
            else if (!this.objectType.Equals("List"))
            {
                this.operationInput.Set("objecttype", "Txn");
            }
            else
            {
                this.operationInput.Set("objecttype", "List");
            }
            this.operationInput.Set("objectname", this.did);
        }
        if (TextHelper.IsEmpty(requestName))
        {
            string statusCode = "500";
            string arg = "Unknown {0}. Please set one of the following: {1}.";
            object[] array = new object[2];
            array[0] = "ObjectType";
            array[1] = "KnownList, KnownTransaction, LineItem, List, or Transaction.";
            throw CodedErrors.Create(statusCode, arg, array);
        }
        // Cleared so records from an earlier run cannot supply ids to this run's result rows in
        // RunRequest.
        base.returnedRecords.Clear();
        if (this.parsedStatement.AsInsert() != null && this.parsedStatement.AsInsert().Source() != null)
        {
            // An INSERT with a source table is bulk mode. Only the seven tables listed, matched
            // ignoring case, get the lookup pass.
            isBulk = true;
            bool loadsLookups = TextHelper.ListContains(new string[]
            {
                    "CreditMemos",
                    "Estimates",
                    "Invoices",
                    "SalesOrders",
                    "SalesReceipts",
                    "InventoryAdjustments",
                    "PurchaseOrders"
            }, this.parsedStatement.AsInsert().TableName(), true);
            // A missing, zero or larger-than-500 batch size falls back to 500; for example, 1000
            // becomes 500 and 200 stays 200.
            int batchSize = TextHelper.ToInt(this.driverConnection.GetSetting("batchsize"), 0);
            if (batchSize == 0 || batchSize > 500)
            {
                batchSize = 500;
            }
            this.operationInput.Set("batchsize", string.Concat(batchSize));
            session = this.driverConnection.GetSession();
            string sourceQuery = this.parsedStatement.AsInsert().Source().Table().Name();
            QueryRows rows = null;
            try
            {
                if (loadsLookups)
                {
                    // The source is queried twice because AddLookupColumns walks its own result to
                    // the end; rows is a fresh result for the main loop. A failure in either query
                    // is rethrown as OperationFailedException carrying only the message.
                    this.AddLookupColumns(session.Query(TableReference.FromText(sourceQuery).Text()), this.parsedStatement.AsInsert().TableName());
                }
                rows = session.Query(TableReference.FromText(sourceQuery).Text());
            }
            catch (Exception ex)
            {
                throw new OperationFailedException(ErrorDetails.Message(ex));
            }
            // A source with no rows sends no request and records no results.
            if (rows != null && rows.RowCount() > 0)
            {
                LookupTable singleValues = new LookupTable();
                qS schema = new qS(rows, this.parsedStatement.AsInsert().Source().Columns(), this.parsedStatement.AsInsert().Columns(), this.parsedStatement.AsInsert().Table(), this.driverConnection);
                while (rows.Next())
                {
                    AttributeBag row = base.operationContext.NewInput();
                    // Each row starts as a copy of operationInput, which for line items already
                    // holds the earlier rows' keys.
                    TextHelper.CopyAttributes(this.operationInput, row, false);
                    if (TextHelper.EqualsIgnoreCase(this.objectType, "LineItem"))
                    {
                        string lineItemName = ExecutorBase.LineBehaviorInput(this.lineItemObjectName);
                        for (int i = 0; i < schema.bja.Length; i++)
                        {
                            ColumnInfo column = schema.biz[i];
                            string columnName = column.ColumnName();
                            string value = rows.ValueAt(i);
                            bool isArray = TextHelper.ToBoolean(column.OtherValue("other:isArray"), false);
                            if (!isArray)
                            {
                                // Non-array columns act as header fields: the first row's value is
                                // stored, and every later row must match it exactly or a 500 coded
                                // error names the column.
                                if (singleValues.ContainsKey(columnName))
                                {
                                    if (!object.Equals(singleValues.Get(columnName), value))
                                    {
                                        string statusCode = "500";
                                        string arg2 = "Multiple values found for the {0} column. Please specify only a single value.";
                                        object[] array = new object[1];
                                        array[0] = columnName;
                                        throw CodedErrors.Create(statusCode, arg2, array);
                                    }
                                }
                                else
                                {
                                    row.Set(columnName, value);
                                    singleValues.Put(columnName, value);
                                }
                            }
                            else
                            {
                                // Array columns get the line number as a suffix; for example,
                                // column ItemName in the second row is stored as ItemName#2.
                                row.Set(string.Concat(new object[]
                                {
                                        columnName,
                                        "#",
                                        lineNumber
                                }), value);
                            }
                        }
                        // Marks line n as ADD and advances lineNumber, so after three rows it is
                        // 4, one past the last line.
                        row.Set(string.Concat(new object[]
                        {
                                lineItemName,
                                "#",
                                lineNumber++
                        }), "ADD");
                        // Copying back into operationInput is what gathers every line into the one
                        // request sent after the loop.
                        TextHelper.CopyAttributes(row, this.operationInput, false);
                    }
                    else
                    {
                        // Before each row, the queue is flushed once it holds exactly batchSize
                        // requests.
                        if (this.batchRequests.Size() == batchSize)
                        {
                            this.SendBatch();
                        }
                        TextAppender columns = new TextAppender();
                        TextAppender values = new TextAppender();
                        for (int j = 0; j < schema.bja.Length; j++)
                        {
                            ColumnInfo column = schema.biz[j];
                            columns.Append(column.ColumnName()).Append(", ");
                            // Every value becomes a quoted literal with single quotes doubled, so
                            // O'Neil becomes 'O''Neil'. The trailing ", " is cut from both lists
                            // below.
                            values.Append("'").Append(TextHelper.ReplaceAll(rows.ValueAt(j), "'", "''")).Append("'").Append(", ");
                        }
                        if (columns.Length() > 1)
                        {
                            columns.SetLength(columns.Length() - 2);
                        }
                        if (values.Length() > 1)
                        {
                            values.SetLength(values.Length() - 2);
                        }
                        // The row is rebuilt as a single-row INSERT into the target table and
                        // parsed, so ExecuteRequest handles it like a normal statement.
                        string sql = "INSERT INTO " + this.parsedStatement.AsInsert().Table().Name() + " (" + columns.ToString() + ") VALUES (" + values.ToString() + ")";
                        ParsedStatement statement = ParsedStatement.Parse(sql);
                        row.Set("isParentBulk", "true");
                        try
                        {
                            // A failing row is recorded as an error result carrying its values
                            // text, and the loop carries on with the next row.
                            this.ExecuteRequest(isBulk, builder, statement.AsInsert(), requestName, session, row);
                        }
                        catch (OperationException ex)
                        {
                            AttributeBag errorRow = RowFactory.NewRow();
                            errorRow.Set("Success", "false");
                            errorRow.Set("ErrorStatusCode", "500");
                            errorRow.Set("ErrorMessage", TextHelper.ErrorMessage(ex));
                            errorRow.Set("ErrorDescription", "Insert Values: " + values.ToString());
                            this.batchResults.Add(errorRow);
                        }
                    }
                }
                // Sends whatever is still queued after the last row.
                if (this.batchRequests.Size() > 0)
                {
                    this.SendBatch();
                }
                if (this.batchResults.Size() > 0)
                {
                    qB.KeepBatchResults(null, session, this.batchResults);
                }
                // The single line-item request becomes an update when the header columns held did,
                // lower-cased, plus "id". lineNumber is passed as the row count, so RunRequest
                // writes one result per source row.
                if (TextHelper.EqualsIgnoreCase(this.objectType, "LineItem"))
                {
                    if (singleValues.ContainsKey(this.did.ToLower() + "id"))
                    {
                        requestName = "qbUpdate" + this.did;
                        this.operationInput.Set("id", (string)singleValues.Get(this.did.ToLower() + "id"));
                    }
                    this.RunRequest(isBulk, requestName, lineNumber, session, this.operationInput);
                }
            }
        }
        else
        {
            // Plain INSERT ... VALUES: one non-bulk request on operationInput itself.
            this.ExecuteRequest(isBulk, builder, this.parsedStatement.AsInsert(), requestName, session, this.operationInput);
        }
    }
    /// <summary>
    /// In bulk mode the property keys are dropped first, so any in the bag afterwards come only
    /// from ReadInsert for this statement.
    /// </summary>
    private void ExecuteRequest(bool isBulk, SqlRequestBuilder builder, InsertStatement statement, string requestName, QuerySession session, AttributeBag input)
    {
        builder.connection = this.driverConnection;
        if (isBulk)
        {
            input.Remove("property");
            input.Remove("propertyvalue");
            input.Remove("propertytype");
        }
        builder.ReadInsert(statement, input);
        // Update requests mark lines as ADD and ask for the builder's select columns back.
        if (TextHelper.StartsWith(requestName, "qbUpdate", false))
        {
            this.SetLineAction(input, "ADD");
            input.Set("includeretelements", builder.SelectColumns());
        }
        // Kept for RunRequest, which chooses between the two record writers by its size.
        this.childTableList = builder.ChildTableList();
        // When the bag reports SupportsBatch, the request takes the non-bulk path with
        // isBatchRequest set, so any aggregate rows it emits are queued by ReceiveRow for
        // SendBatch.
        if (isBulk && TextHelper.ToBoolean(input.Get("SupportsBatch"), false))
        {
            isBulk = false;
            input.Set("isBatchRequest", "true");
        }
        // A row count of 2 makes RunRequest write exactly one result row in bulk mode.
        this.RunRequest(isBulk, requestName, 2, session, input);
    }
    private void RunRequest(bool isBulk, string requestName, int rowCount, QuerySession session, AttributeBag input)
    {
        // In bulk mode a failing nested run does not throw; its message and status code are kept
        // and reported in every result row.
        if (isBulk)
        {
            bool succeeded = true;
            string errorMessage = "";
            string errorCode = "";
            try
            {
                base.operationContext.RunNestedInto(ExecutorBase.registry.Create(requestName), input, this);
            }
            catch (Exception ex)
            {
                errorMessage = ErrorDetails.Message(ex);
                errorCode = string.Concat(ErrorDetails.StatusCode(ex));
                succeeded = false;
            }
            // Column positions 0 to 5 follow insertion order, Id first and AffectedRows last, and
            // must line up with the order in which values are added below.
            LookupTable resultColumns = new LookupTable();
            int index = 0;
            resultColumns.Put("Id", index++);
            resultColumns.Put("Success", index++);
            resultColumns.Put("ErrorStatusCode", index++);
            resultColumns.Put("ErrorMessage", index++);
            resultColumns.Put("ErrorDescription", index++);
            resultColumns.Put("AffectedRows", index++);
            // Writes rowCount - 1 rows. Row i takes its id from returnedRecords item i - 1 only
            // when fewer than rowCount records came back and that item exists. For example,
            // rowCount 4 with three records gives three rows, each carrying the matching record's
            // id.
            int rowIndex = 1;
            while (rowIndex < rowCount)
            {
                string id = "";
                if (base.returnedRecords.Size() < rowCount && rowIndex <= base.returnedRecords.Size())
                {
                    id = ((ResultRecord)base.returnedRecords.At(rowIndex - 1)).Value("id");
                }
                AttributeBag result = base.operationContext.NewInput();
                result.SetColumnForm(true);
                ObjectList resultValues = new ObjectList();
                resultValues.Add(TextHelper.OrFallback(id, ""));
                resultValues.Add(succeeded ? "true" : "false");
                resultValues.Add(errorCode);
                resultValues.Add(errorMessage);
                resultValues.Add("");
                // AffectedRows is "1" on success and "0" on failure, while ErrorDescription is
                // left empty.
                resultValues.Add(succeeded ? "1" : "0");
                result.SetColumnMap(resultColumns);
                result.SetColumnValues(resultValues);
                try
                {
                    // Each result is kept on the session under LastResultInfo, and a failure to
                    // keep it is rethrown as OperationException.
                    session.KeepResult("LastResultInfo", result);
                }
                catch (Exception ex)
                {
                    throw new OperationException("", ErrorDetails.Message(ex));
                }
                rowIndex++;
            }
            return;
        }
        // Errors from a non-bulk run propagate. After a successful run, one affected row is
        // recorded and output is written by object type, with child tables switching to the
        // child-aware writer.
        base.operationContext.RunNestedInto(ExecutorBase.registry.Create(requestName), input, this);
        if (!TextHelper.IsEmpty(this.lineItemObjectName))
        {
            this.lineItemObjectName = this.lineItemObjectName.ToLower();
        }
        this.SetAffectedRows(1);
        if (this.objectType.Equals("List") || this.objectType.Equals("Transaction") || this.objectType.Equals("KnownList") || this.objectType.Equals("KnownTransaction"))
        {
            if (this.childTableList.Size() >= 1)
            {
                this.WriteRecordsWithChildTables();
                return;
            }
            this.WriteRecords();
            return;
        }
        else if (this.objectType.Equals("LineItem"))
        {
            this.WriteLineItemRecords(this.lineItemObjectName, true);
            return;
        }
        else
        {
            if (this.objectType.Equals("OtherCollection"))
            {
                this.WriteCollectionRecords(this.lineItemObjectName);
            }
            return;
        }
    }
    public string mj()
    {
        string arg_21_0 = "";
        return arg_21_0;
    }
    /// <summary>
    /// While SendBatch is collecting, a row only adds its RawXMLResponse text. Otherwise a row with
    /// a batch aggregate is queued, and any other row becomes a returned record.
    /// </summary>
    public void ReceiveRow(AttributeBag c)
    {
        if (this.collectingRawResponse)
        {
            this.rawResponse.Append(c.Get("RawXMLResponse"));
            return;
        }
        if (!TextHelper.IsEmpty(c.Get("QBBatchRequestAggregate")))
        {
            this.batchRequests.Add(c.Get("QBBatchRequestAggregate"));
            return;
        }
        ResultRecord result = ((ReceivedRow)c).ToRecord();
        base.returnedRecords.Add(result);
    }
    private void SendBatch()
    {
        // Set before the nested run, so ReceiveRow gathers raw text instead of queueing or
        // recording rows.
        this.collectingRawResponse = true;
        AttributeBag request = RowFactory.NewRow();
        TextHelper.CopyAttributes(base.operationContext.Inputs(), request, false);
        ExchangeSteps.AddConnectionAttributes(base.operationContext, request);
        request.Set("qbxmlversion", this.operationInput.Get("qbxmlversion"));
        request.Set("OutputRawResponse", "true");
        request.Set("isBatchRequest", "true");
        // The version gets ".0" appended unless it already ends with it, so "13" becomes "13.0".
        // The queued requests are then concatenated inside the envelope in queue order.
        TextAppender xml = new TextAppender(TextHelper.Format("<?xml version=\"1.0\" ?>\r\n<?qbxml version=\"{0}\"?>\r\n<QBXML><QBXMLMsgsRq onError=\"continueOnError\">", TextHelper.EndsWith(this.operationInput.Get("qbxmlversion"), ".0", false) ? this.operationInput.Get("qbxmlversion") : (this.operationInput.Get("qbxmlversion") + ".0")));
        ListWalker<string> requests = this.batchRequests.Walk();
        try
        {
            while (requests.MoveNext())
            {
                xml.Append(requests.Current);
            }
        }
        finally
        {
            if (requests != null)
            {
                ((IDisposable)requests).Dispose();
            }
        }
        xml.Append("</QBXMLMsgsRq></QBXML>");
        request.Set("RawXML", xml.ToString());
        // The envelope goes out as RawXML through lPG with this object as receiver, so any rows
        // sent back add to rawResponse.
        base.operationContext.RunNestedInto(new lPG(), request, this);
        Bo parser = new Bo(base.operationContext);
        parser.y(false);
        // Each bag from parser.C() becomes one result. Error severity gives Success false with the
        // status code and message; anything else gives Success true and the Id read from the
        // column named by the batchIdcolumn input.
        parser.T(this.rawResponse.ToString(), "/QBXML/QBXMLMsgsRs/*");
        if (parser.V() > 0)
        {
            ListWalker<AttributeBag> responses = parser.C().Walk();
            try
            {
                while (responses.MoveNext())
                {
                    AttributeBag response = responses.Current;
                    AttributeBag result = RowFactory.NewRow();
                    if (TextHelper.EqualsIgnoreCase(response.Get("_@statusseverity"), "error"))
                    {
                        result.Set("Success", "false");
                        result.Set("ErrorStatusCode", response.Get("_@statuscode"));
                        result.Set("ErrorMessage", response.Get("_@statusmessage"));
                    }
                    else
                    {
                        result.Set("Id", response.Get(this.operationInput.Get("batchIdcolumn")));
                        result.Set("Success", "true");
                    }
                    this.batchResults.Add(result);
                }
            }
            finally
            {
                if (responses != null)
                {
                    ((IDisposable)responses).Dispose();
                }
            }
        }
        // Resetting the queue, the buffer and the flag lets later rows be handled normally.
        // batchResults is left intact so every batch reports together at the end.
        this.batchRequests = new WalkableList<string>();
        this.rawResponse = new TextAppender();
        this.collectingRawResponse = false;
    }
    /// <summary>
    /// Maps each lookup value in the source to "Entity;id" or "Entity;name": Customer for the five
    /// sales tables, Account for InventoryAdjustments and Vendor for PurchaseOrders. Any other
    /// table leaves lookupName empty, so the rows add nothing, but the parameter is still stored
    /// and BatchListLookup still runs.
    /// </summary>
    private void AddLookupColumns(QueryRows rows, string tableName)
    {
        if (rows != null && rows.RowCount() > 0)
        {
            string lookupName = "";
            if (TextHelper.ListContains(new string[]
            {
                    "CreditMemos",
                    "Estimates",
                    "Invoices",
                    "SalesOrders",
                    "SalesReceipts"
            }, tableName, true))
            {
                lookupName = "Customer";
            }
            else if (TextHelper.EqualsIgnoreCase("InventoryAdjustments", tableName))
            {
                lookupName = "Account";
            }
            else if (TextHelper.EqualsIgnoreCase("PurchaseOrders", tableName))
            {
                lookupName = "Vendor";
            }
            while (rows.Next())
            {
                if (!TextHelper.IsEmpty(lookupName))
                {
                    if (TextHelper.EqualsIgnoreCase(lookupName, "Account"))
                    {
                        this.lookupColumns.Put(rows.ValueAt(TextHelper.uF(rows.ColumnNames(), "account")), lookupName + ";name");
                    }
                    else
                    {
                        // An id column is preferred over a name column. For example, an Invoices
                        // row with a customerid value adds that value mapped to "Customer;id".
                        // Values are keys, so a repeated value keeps one entry.
                        int idIndex = TextHelper.uF(rows.ColumnNames(), lookupName + "id");
                        int nameIndex = TextHelper.uF(rows.ColumnNames(), lookupName + "name");
                        if (idIndex > -1)
                        {
                            this.lookupColumns.Put(rows.ValueAt(idIndex), lookupName + ";id");
                        }
                        else if (nameIndex > -1)
                        {
                            this.lookupColumns.Put(rows.ValueAt(nameIndex), lookupName + ";name");
                        }
                    }
                }
            }
            // The table is stored under lookupcolumns in the shared parameters before
            // BatchListLookup runs with operationInput.
            qB.SetParameter(qB.GetSharedParameters(base.operationContext), "lookupcolumns", this.lookupColumns);
            base.operationContext.RunNested(new BatchListLookup(), this.operationInput);
        }
    }
    // Fields

	    private WalkableList<string> batchRequests = new WalkableList<string>();

	    /// <summary>
	    /// True only while SendBatch runs; it switches ReceiveRow into raw-text mode.
	    /// </summary>
	    private bool collectingRawResponse = false;

	    /// <summary>
	    /// Outcomes from every sent batch and every failed row of a bulk insert, passed to
	    /// qB.KeepBatchResults at the end.
	    /// </summary>
	    private SimpleList<AttributeBag> batchResults = new SimpleList<AttributeBag>();

	    /// <summary>
	    /// Raw response text of the current batch, replaced after each send.
	    /// </summary>
	    private TextAppender rawResponse = new TextAppender();

	    /// <summary>
	    /// Maps lookup values to "Entity;id" or "Entity;name"; filled by AddLookupColumns.
	    /// </summary>
	    private LookupTable lookupColumns = new LookupTable();
  }
}
