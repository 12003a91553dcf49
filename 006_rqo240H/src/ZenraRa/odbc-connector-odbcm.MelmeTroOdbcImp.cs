/*
 * Serves an ODBC-style call surface by translating each raw handle pointer into a managed handle
 * object and forwarding the call to it. Every entry point resolves its pointer with
 * HandleManager.Lookup and an as-cast to the expected kind, then calls the matching method on
 * EnvironmentHandle, ConnectionHandle, StatementHandle, DescriptorHandle or DiagnosticsHandle. A
 * thrown exception is queued on that handle through AddError as OdbcError.General and turned into
 * SQL_ERROR. Text-carrying calls also pass an encoding value: the plain names pass the codepage
 * field and the W names pass the unicode field. SQLAllocHandle sets both fields when it allocates
 * an environment. Handles are allocated in order: environment first, then connections from it,
 * then statements and descriptors from a connection.
 */
using System;
using System.Windows.Forms;
using OdbcRuntime;
using DescriptorHandle = rqo240H.DescriptorHandle;

namespace ZenraRa
{
  /// <summary>
  /// One instance holds the two encoding values that all of its entry points share. Apart from
  /// those two fields, calls keep no state here; all handle state lives in the objects that
  /// HandleManager resolves.
  /// </summary>
  public class MelmeTroOdbcImp
  {
    /// <summary>
    /// Handle-type codes with their ODBC values. SQLAllocHandle and SQLFreeHandle switch on all
    /// four. SQLEndTran accepts only the first two.
    /// </summary>
    private const short SQL_HANDLE_ENV = 1;
    private const short SQL_HANDLE_DBC = 2;
    private const short SQL_HANDLE_STMT = 3;
    private const short SQL_HANDLE_DESC = 4;
    /// <summary>
    /// Return codes this class writes itself. Success is returned as the literal 0. SQL_NO_DATA is
    /// used only when a diagnostics lookup fails to resolve.
    /// </summary>
    private const int SQL_ERROR = -1;
    private const int SQL_INVALID_HANDLE = -2;
    private const int SQL_NO_DATA = 100;
    /// <summary>
    /// Statement attribute identifiers used only by SQLParamOptions. They turn its two ODBC 1.0
    /// arguments into two SetStmtAttr calls.
    /// </summary>
    private const int SQL_ATTR_PARAMS_PROCESSED_PTR = 21;
    private const int SQL_ATTR_PARAMSET_SIZE = 22;
    /// <summary>
    /// Parameter directions fixed by the older binding calls. SQLBindParam binds as input and
    /// SQLSetParam binds as input-output. SQLBindParameter takes the direction from its caller
    /// instead.
    /// </summary>
    private const short SQL_PARAM_INPUT = 1;
    private const short SQL_PARAM_INPUT_OUTPUT = 2;

    /// <summary>
    /// Encoding value passed by the non-W entry points. It is 0 from Init until an environment is
    /// allocated, and after that it holds EnvironmentHandle.DefaultCodePage. Every environment
    /// allocation overwrites it, so all handles served by this instance use whatever value the last
    /// allocation stored.
    /// </summary>
    private int codepage;
    /// <summary>
    /// Encoding value passed by the W entry points. It keeps the field default of 0 until
    /// SQLAllocHandle allocates an environment and copies EnvironmentHandle.UnicodeCodePage into
    /// it. A W call made before any environment exists therefore passes 0.
    /// </summary>
    private int unicode;

    public MelmeTroOdbcImp()
    {
      // Init resets only codepage. The unicode field is not touched here and stays at its default.
      this.Init();
    }

    //SQLAllocConnect (ODBC 1.0) - Obtain a database connection handle
    public int SQLAllocConnect(IntPtr environmentHandle, IntPtr connectionHandle)
    {
      // The environment pointer becomes SQLAllocHandle's input handle and its result is returned
      // unchanged. Both methods call Tracer.Enter, so one allocation made this way leaves two
      // trace entries.
      Tracer.Enter("SQLAllocConnect");
      int r = this.SQLAllocHandle(SQL_HANDLE_DBC, environmentHandle, connectionHandle);
      return r;
    }

    //SQLAllocEnv (ODBC 1.0) - Obtain an environment handle
    public int SQLAllocEnv(IntPtr environmentHandle)
    {
      // The ODBC 1.0 form has no parent, so IntPtr.Zero is passed as the input handle. The
      // environment branch of SQLAllocHandle never reads that argument.
      Tracer.Enter("SQLAllocEnv");
      int r = this.SQLAllocHandle(SQL_HANDLE_ENV, IntPtr.Zero, environmentHandle);
      return r;
    }

    //SQLAllocHandle (ODBC 3.0) - Obtains an environment, connection, statement, or descriptor handle.
    public int SQLAllocHandle(short handleType, IntPtr inputHandle, IntPtr outputHandle)
    {
      // Environments are created and registered here. Connections are delegated to the parent
      // environment, and statements and descriptors to the parent connection. Any handleType
      // outside 1 to 4 matches no case and reaches the final SQL_INVALID_HANDLE.
      Tracer.Enter("SQLAllocHandle");
      EnvironmentHandle envHandle;
      ConnectionHandle connHandle;
      switch (handleType)
      {
        case SQL_HANDLE_ENV:
          // A fresh environment object is built for each call. outputHandle is the caller's slot,
          // which HandleManager.Register ties to this object.
          envHandle = new EnvironmentHandle();
          envHandle.LogTrace(LogLevel.Trace, "SQLAllocHandle", "handleType: SQL_HANDLE_ENV(1), outputHandle: {0}",
            new object[] { outputHandle });
          // A non-null HandleError means registration failed. Its own return code goes back to the
          // caller, and both encoding fields keep their previous values because the assignments
          // below are skipped.
          HandleError registerError = HandleManager.Register(envHandle, outputHandle);
          if(registerError != null)
          {
            return registerError.GetReturnCode();
          }

          // The shared encoding fields are refreshed only after a successful registration.
          // Allocating a second environment replaces the values stored by the first.
          this.unicode = EnvironmentHandle.UnicodeCodePage;
          this.codepage = EnvironmentHandle.DefaultCodePage;
          return 0;	//SQLAllocHandle returns SQLSucceeded
        case SQL_HANDLE_DBC:
          // The input handle must resolve to an EnvironmentHandle. Any other kind fails the
          // as-cast and is reported as SQL_INVALID_HANDLE here, whereas most other entry points
          // return SQL_ERROR for an unresolved handle.
          envHandle = HandleManager.Lookup(inputHandle) as EnvironmentHandle;
          if(envHandle != null)
          {
            try
            {
              // The environment creates the connection for outputHandle, and its return code is
              // passed through unchanged.
              return envHandle.AllocConnect(outputHandle);
            }
            catch(Exception ex)
            {
              // The message is queued on the parent environment, because no connection object can
              // be relied on to hold it when the allocation throws.
              envHandle.AddError(OdbcError.General.FromMessage(ex.Message));
              return SQL_ERROR;
            }
          }
          else
          {
            return SQL_INVALID_HANDLE;
          }
        case SQL_HANDLE_STMT:
        // Statements and descriptors share one path. handleType is forwarded so that the
        // connection's AllocHandle can tell which kind to create from the same output slot.
        case SQL_HANDLE_DESC:
          connHandle = HandleManager.Lookup(inputHandle) as ConnectionHandle;
          if(connHandle != null)
          {
            try
            {
              return connHandle.AllocHandle(handleType, outputHandle);
            }
            catch(Exception ex)
            {
              // The failure is recorded on the parent connection. A later diagnostics call on that
              // connection pointer can read it.
              connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
              return SQL_ERROR;
            }
          }
          else
          {
            return SQL_INVALID_HANDLE;
          }
      }
      // Reached only when handleType is not 1, 2, 3 or 4. Unresolved parents return from inside
      // their own case before this point.
      return SQL_INVALID_HANDLE;
    }

    //SQLAllocStmt (ODBC 1.0) - Obtain a statement handle.
    public int SQLAllocStmt(IntPtr connectionHandle, IntPtr statementHandle)
    {
      Tracer.Enter("SQLAllocStmt");
      int r = this.SQLAllocHandle(SQL_HANDLE_STMT, connectionHandle, statementHandle);
      return r;
    }

    //SQLBindCol (ODBC 1.0) - Assign storage for a result set column and specify the data type.
    public int SQLBindCol(IntPtr statementHandle, UInt16 columnNumber, short targetType, IntPtr targetValue, long bufferLength, IntPtr strLen_or_Ind)
    {
      // This lookup pattern recurs throughout. Both an unregistered pointer and a pointer
      // registered as another kind give null from the as-cast, and both return SQL_ERROR without a
      // diagnostic, since there is no object to record one on.
      Tracer.Enter("SQLBindCol");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;      	
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // BindCol's return code is passed back as is. The 64-bit bufferLength and the indicator
        // pointer go through untouched, and no encoding value is needed for a binding.
        return stmtHandle.BindCol(columnNumber, targetType, targetValue, bufferLength, strLen_or_Ind);
      }
      catch(Exception ex)
      {
        // The exception becomes a general error on the same statement, and control falls to the
        // SQL_ERROR below. A managed exception from BindCol therefore never reaches the caller.
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLBindParam - Bind a buffer to a parameter marker in an SQL statement.
    public int SQLBindParam(IntPtr statementHandle, UInt16 parameterNumber, short valueType, short parameterType, UInt64 lengthPrecision, short parameterScale, IntPtr parameterValue,
      IntPtr strLen_or_Ind)
    {
      // This is the ODBC 3 form that carries no direction or buffer size of its own. Both values
      // are fixed in the call below.
      Tracer.Enter("SQLBindParam");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // Bound with SQL_PARAM_INPUT and a buffer length of 0. For comparison, SQLSetParam binds
        // the same arguments as input-output with -1, and SQLBindParameter takes both values from
        // its caller.
        return stmtHandle.BindParameter(parameterNumber, SQL_PARAM_INPUT, valueType,
          parameterType, lengthPrecision, parameterScale, parameterValue, 0, strLen_or_Ind);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLCancel (ODBC 1.0) - Cancel statement execution.
    public int SQLCancel(IntPtr statementHandle)
    {
      // Cancel needs nothing but the statement object, so only the handle is resolved and
      // forwarded.
      Tracer.Enter("SQLCancel");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The statement's Cancel result is returned directly. A throw is recorded on this
        // statement and ends in SQL_ERROR.
        return stmtHandle.Cancel();
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLCloseCursor (ODBC 3.x) - Closes a cursor that has been opened on a statement and discards pending results.
    public int SQLCloseCursor(IntPtr statementHandle)
    {
      // Only the statement handle is resolved. Closing the cursor takes no further arguments.
      Tracer.Enter("SQLCloseCursor");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // CloseCursor's code is returned unchanged. The catch below names its exception e instead
        // of ex but behaves the same as the other wrappers.
        return stmtHandle.CloseCursor();
      }
      catch(Exception e)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(e.Message));
      }
      return SQL_ERROR;
    }

    //SQLColAttribute (ODBC 3.x) - Returns descriptor information for a column in a result set.
    public int SQLColAttribute(IntPtr statementHandle, UInt16 columnNumber, UInt16 fieldIdentifier, IntPtr characterAttribute, 
      Int16 bufferLength, IntPtr stringLength, IntPtr numericAttribute)
    {
      // Both output shapes are forwarded together: a character buffer with its length and length
      // pointer, and a numeric pointer. ColAttribute decides which one it fills for
      // fieldIdentifier.
      Tracer.Enter("SQLColAttribute");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The codepage field goes along, so any character attribute is produced with the non-W
        // encoding value. SQLColAttributeW makes the same call with unicode.
        return stmtHandle.ColAttribute(columnNumber, fieldIdentifier, characterAttribute, bufferLength, stringLength,
          numericAttribute, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLColumns (ODBC 1.0) - Returns a list of column names in specified tables.
    public int SQLColumns(IntPtr statementHandle, IntPtr catalogName, Int16 nameLength1, IntPtr schemaName, Int16 nameLength2,
      IntPtr tableName, Int16 nameLength3, IntPtr columnName, Int16 nameLength4)
    {
      // Each catalog, schema, table and column name arrives as a pointer paired with an Int16
      // length. The pairs are forwarded in that order.
      Tracer.Enter("SQLColumns");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The lengths are passed unchanged, so however the length value marks the end of a string
        // is up to Columns working with codepage.
        return stmtHandle.Columns(catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3, columnName, nameLength4, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLConnect (ODBC 1.0) - Establish a connection to a driver and a data source.
    public int SQLConnect(IntPtr connectionHandle, IntPtr serverName, Int16 nameLength1, IntPtr userName, Int16 nameLength2, 
      IntPtr authentication, Int16 nameLength3)
    {
      // The connection pointer must already come from SQLAllocHandle with type 2, or from
      // SQLAllocConnect, so that the lookup finds a ConnectionHandle.
      Tracer.Enter("SQLConnect");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;      	
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // Server name, user name and authentication are three pointer and length pairs read with
        // codepage. The connection's result, success or failure, is returned as is.
        return connHandle.Connect(serverName, nameLength1, userName, nameLength2, authentication, nameLength3,
          this.codepage);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLCopyDesc (ODBC 3.0) - Copies descriptor information from one descriptor handle to another.
    public int SQLCopyDesc(IntPtr sourceDescHandle, IntPtr targetDescHandle)
    {
      // Both descriptors are resolved before either is checked.
      Tracer.Enter("SQLCopyDesc");
      DescriptorHandle srcDescHandle = HandleManager.Lookup(sourceDescHandle) as DescriptorHandle;
      DescriptorHandle tgtDescHandle = HandleManager.Lookup(targetDescHandle) as DescriptorHandle;
      
      // If either one fails to resolve, SQL_ERROR is returned without recording anything, even
      // when the other handle is valid.
      if(srcDescHandle == null || tgtDescHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The copy is driven from the source object. An exception is recorded on the source, not
        // on the target.
        return srcDescHandle.CopyDesc(tgtDescHandle);
      }
      catch(Exception ex)
      {
        srcDescHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLDataSources (ODBC 2.0) - Returns the list of available data sources.
    public int SQLDataSources(IntPtr environmentHandle, UInt16 direction, IntPtr serverName, Int16 bufferLength1,
      IntPtr nameLength1, IntPtr description, Int16 bufferLength2, IntPtr nameLength2)
    {
      // Data-source listing is an environment-level call, so the pointer must resolve to an
      // EnvironmentHandle.
      Tracer.Enter("SQLDataSources");
      EnvironmentHandle envHandle = HandleManager.Lookup(environmentHandle) as EnvironmentHandle;
      if(envHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // direction and both buffer and length pairs go through unchanged with codepage. The
        // environment decides which entry comes next.
        return envHandle.DataSources(direction, serverName, bufferLength1, nameLength1, 
          description, bufferLength2, nameLength2, this.codepage);
      }
      catch(Exception ex)
      {
        envHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLDescribeCol (ODBC 1.0) - Returns the result descriptor for one column in the
    //result set. This information includes column name, type, column size,
    //decimal digits, and whether the column allows NULLs.
    public int SQLDescribeCol(IntPtr statementHandle, UInt16 columnNumber, IntPtr columnName, Int16 bufferLength,
      IntPtr nameLength, IntPtr dataType, IntPtr columnSize, IntPtr decimalDigits, IntPtr nullable)
    {
      // One column is described per call. columnNumber is forwarded without range checking at this
      // layer.
      Tracer.Enter("SQLDescribeCol");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The name goes to columnName with bufferLength and nameLength using codepage. Type, size,
        // digits and nullability are written through their own pointers by DescribeCol.
        return stmtHandle.DescribeCol(columnNumber, columnName, bufferLength, nameLength,
          dataType, columnSize, decimalDigits, nullable, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLDisconnect (ODBC 1.0) - Close a connection with a data source.
    public int SQLDisconnect(IntPtr connectionHandle)
    {
      // Only the connection is resolved. Statements allocated under it are not looked at here.
      Tracer.Enter("SQLDisconnect");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // Disconnect's result is returned directly. A throw is recorded on the connection, which
        // stays registered as far as this method is concerned.
        return connHandle.Disconnect();
      }
      catch(Exception e)
      {
        connHandle.AddError(OdbcError.General.FromMessage(e.Message));
      }
      return SQL_ERROR;
    }

    //SQLEndTran (ODBC 3.x) - Transaction. Call to explicitly commit or abort all queries
    //associated on a specified connection or on all connections associated with an
    //environment.
    public int SQLEndTran(short handleType, IntPtr handle, short completionType)
    {
      // Only environment and connection types are accepted. Any other type returns
      // SQL_INVALID_HANDLE before any lookup takes place.
      Tracer.Enter("SQLEndTran");

      switch(handleType)
      {
        case SQL_HANDLE_ENV:
          EnvironmentHandle envHandle = HandleManager.Lookup(handle) as EnvironmentHandle;
          if(envHandle == null)
          {
            return SQL_ERROR;
          }
          try
          {
            // Completion for a whole environment is left to EnvironmentHandle.EndTran. This layer
            // does not visit the connections itself.
            return envHandle.EndTran(completionType);
          }
          catch(Exception e)
          {
            envHandle.AddError(OdbcError.General.FromMessage(e.Message));
          }
          // After a caught exception, the break leads to the shared SQL_ERROR at the end of the
          // method.
          break;
        case SQL_HANDLE_DBC:
          ConnectionHandle connHandle = HandleManager.Lookup(handle) as ConnectionHandle;
          if(connHandle == null)
          {
            return SQL_ERROR;
          }
          try
          {
            // completionType is already a short here, so no narrowing is needed, unlike in
            // SQLTransact.
            return connHandle.EndTran(completionType);
          }
          catch(Exception e)
          {
            connHandle.AddError(OdbcError.General.FromMessage(e.Message));
          }
          break;
        default:
          return SQL_INVALID_HANDLE;
      }
      return SQL_ERROR;
    }

    //SQLError (ODBC 1.0) - Returns the driver-specific error information in the form of an SQLSTATE value, native error code, and error message text.
    public int SQLError(IntPtr environmentHandle, IntPtr connectionHandle, IntPtr statementHandle, IntPtr sqlstate,
      IntPtr nativeError, IntPtr messageText, Int16 bufferLength, IntPtr textLength)
    {
      // The three handles are tried in a fixed order: environment, then connection, then
      // statement. The first that resolves answers alone, so a valid environment pointer hides any
      // errors queued on the connection or statement passed with it.
      Tracer.Enter("SQLError");
      EnvironmentHandle envHandle = HandleManager.Lookup(environmentHandle) as EnvironmentHandle;
      if(envHandle != null)
      {
        try
        {
          // The environment writes the state, native code and message through the supplied
          // pointers using codepage, and returns its own code.
          return envHandle.Error(sqlstate, nativeError, messageText, bufferLength, textLength, 
            this.codepage);
        }
        catch(Exception e)
        {
          envHandle.AddError(OdbcError.General.FromMessage(e.Message));
        }
        return  SQL_ERROR;
      }
      // The connection is consulted only when the environment pointer did not resolve.
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle != null)
      {
        try
        {
          return connHandle.Error(sqlstate, nativeError, messageText, bufferLength, textLength,
            this.codepage);
        }
        catch(Exception e)
        {
          connHandle.AddError(OdbcError.General.FromMessage(e.Message));
        }
        return  SQL_ERROR;
      }
      // The statement is consulted last, only when neither of the other two pointers resolved.
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle != null)
      {
        try
        {
          return stmtHandle.Error(sqlstate, nativeError, messageText, bufferLength, textLength,
            this.codepage);
        }
        catch(Exception e)
        {
          stmtHandle.AddError(OdbcError.General.FromMessage(e.Message));
        }
        return  SQL_ERROR;
      }
      // None of the three resolved. This gives SQL_ERROR, whereas SQLGetDiagRec returns
      // SQL_NO_DATA for an unresolved handle.
      return  SQL_ERROR;
    }

    //SQLExecDirect (ODBC 1.0) - Prepare and execute a statement.
    public int SQLExecDirect(IntPtr statementHandle, IntPtr statementText, int textLength)
    {
      // Direct execution goes straight from text to execution; nothing has to be prepared first on
      // this statement.
      Tracer.Enter("SQLExecDirect");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;      	
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // textLength is an int here, not the Int16 used for names elsewhere, and is passed
        // unchanged with codepage.
        return stmtHandle.ExecDirect(statementText, textLength, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLExecute (ODBC 1.0) - Executes statement (prepared by SQLPrepare).
    public int SQLExecute(IntPtr statementHandle)
    {
      // This needs a statement that already holds prepared text. Whether that holds is checked
      // inside Execute, not here.
      Tracer.Enter("SQLExecute");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;      	
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // Unlike Prepare and ExecDirect, Execute receives no encoding value.
        return stmtHandle.Execute();
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLFetch (ODBC 1.0) - Advance cursor to next row and retrieve bound columns.
    public int SQLFetch(IntPtr statementHandle)
    {
      // Fetch takes only the statement and reports through its return code, for example when no
      // rows remain.
      Tracer.Enter("SQLFetch");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The statement's code is passed straight back, so a caller's fetch loop sees exactly what
        // Fetch returned.
        return stmtHandle.Fetch();
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLFetchScroll (ODBC 3.0) - Fetches the specified rowset of data from the result set and returns data for all bound columns.
    public int SQLFetchScroll(IntPtr statementHandle, Int16 fetchOrientation, Int64 fetchOffset)
    {
      // The scrolling fetch differs from SQLFetch only in the orientation and offset it carries.
      Tracer.Enter("SQLFetchScroll");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // fetchOffset is 64-bit and goes through unchanged. How orientation and offset combine is
        // left to FetchScroll.
        return stmtHandle.FetchScroll(fetchOrientation, fetchOffset);
      }
      catch(Exception e)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(e.Message));
      }
      return SQL_ERROR;
    }

    //SQLFreeConnect (ODBC 1.0) - Frees connection handle.
    public int SQLFreeConnect(IntPtr connectionHandle)
    {
      // This delegates to SQLFreeHandle with type 2. An unresolved pointer therefore yields
      // SQL_INVALID_HANDLE here, not the SQL_ERROR most connection calls return.
      Tracer.Enter("SQLFreeConnect");
      int retv = this.SQLFreeHandle(SQL_HANDLE_DBC, connectionHandle);
      return retv;
    }
    //SQLFreeEnv (ODBC 1.0) - Frees environment handle.
    public int SQLFreeEnv(IntPtr environmentHandle)
    {
      // This delegates to SQLFreeHandle with type 1, which calls FreeHandle on the environment.
      // The encoding fields are left as they are.
      Tracer.Enter("SQLFreeEnv");
      int retv = this.SQLFreeHandle(SQL_HANDLE_ENV, environmentHandle);
      return retv;
    }

    //SQLFreeHandle (ODBC 3.0) - Frees resources associated with a specific environment, connection, statement, or descriptor handle.
    public int SQLFreeHandle(short handleType, IntPtr handle)
    {
      // These four locals are filled only inside their own case. The switch never reads them
      // outside.
      Tracer.Enter("SQLFreeHandle");
      EnvironmentHandle envHandle;
      ConnectionHandle connHandle;
      StatementHandle stmtHandle;
      DescriptorHandle descHandle;
      // Each case resolves the pointer as its own kind. A pointer that does not match breaks out
      // of the switch and, like an unknown type, ends in SQL_INVALID_HANDLE.
      switch (handleType)
      {
        case SQL_HANDLE_ENV:
          envHandle = HandleManager.Lookup(handle) as EnvironmentHandle;
          if(envHandle != null)
          {
            try
            {
              // The environment's FreeHandle result is returned directly.
              return envHandle.FreeHandle();
            }
            catch(Exception ex)
            {
              envHandle.AddError(OdbcError.General.FromMessage(ex.Message));
            }
            // After a caught exception the method returns SQL_ERROR, not SQL_INVALID_HANDLE,
            // because the handle did resolve.
            return SQL_ERROR;
          }
          break;
        case SQL_HANDLE_DBC:
          connHandle = HandleManager.Lookup(handle) as ConnectionHandle;
          if(connHandle != null)
          {
            try
            {
              // Connections are released through FreeConnect, whereas the other three kinds use
              // FreeHandle.
              return connHandle.FreeConnect();
            }
            catch(Exception ex)
            {
              connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
            }
            return SQL_ERROR;
          }
          break;
        case SQL_HANDLE_STMT:
          stmtHandle = HandleManager.Lookup(handle) as StatementHandle;
          if(stmtHandle != null)
          {
            try
            {
              // This FreeHandle is a separate method from FreeStmt, which SQLFreeStmt calls with
              // an option.
              return stmtHandle.FreeHandle();
            }
            catch(Exception ex)
            {
              stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
            }
            return SQL_ERROR;
          }
          break;
        case SQL_HANDLE_DESC:
          descHandle = HandleManager.Lookup(handle) as DescriptorHandle;
          if(descHandle != null)
          {
            try
            {
              // A descriptor is released through its own FreeHandle. Any failure is recorded on
              // the descriptor being freed.
              return descHandle.FreeHandle();
            }
            catch(Exception ex)
            {
              descHandle.AddError(OdbcError.General.FromMessage(ex.Message));
            }
            return SQL_ERROR;
          }
          break;
      }
      // Reached for an unknown type, or for a known type whose pointer did not resolve to that
      // kind.
      return SQL_INVALID_HANDLE;
    }

    //SQLFreeStmt (ODBC 1.0) - Stops processing associated with a statement, closes its cursor, unbinds buffers or frees the statement handle.
    public int SQLFreeStmt(IntPtr statementHandle, UInt16 option)
    {
      // FreeStmt covers several actions chosen by option, so releasing the statement outright is
      // only one of its outcomes.
      Tracer.Enter("SQLFreeStmt");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // option goes through unchanged. Interpreting it and rejecting unknown values is left to
        // the statement.
        return stmtHandle.FreeStmt(option);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLGetConnectAttr (ODBC 3.x) - Returns the value of a connection attribute.
    public int SQLGetConnectAttr(IntPtr connectionHandle, int attribute, IntPtr value, int bufferLength, IntPtr stringLength)
    {
      // Attribute reads resolve the connection and pass the int attribute identifier without
      // checking it.
      Tracer.Enter("SQLGetConnectAttr");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The value buffer, its length and the length pointer are forwarded with codepage, so
        // string-valued attributes use the non-W encoding.
        return connHandle.GetConnectAttr(attribute, value, bufferLength, stringLength,
          this.codepage);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLGetConnectOption (ODBC 1.0) - Returns the value of a connection option.
    public int SQLGetConnectOption(IntPtr connectionHandle, UInt16 option, IntPtr value)
    {
      // This is the ODBC 1.0 read, redirected to the same GetConnectAttr used by
      // SQLGetConnectAttr.
      Tracer.Enter("SQLGetConnectOption");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The UInt16 option widens to the int attribute. The buffer length is -1 and no length
        // output pointer is supplied. SQLGetStmtOption passes 0 in the same position.
        return connHandle.GetConnectAttr(option, value, -1, IntPtr.Zero,
          this.codepage);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLGetCursorName (ODBC 1.0) - Returns the cursor name associated with a statement handle.
    public int SQLGetCursorName(IntPtr statementHandle, IntPtr cursorName, Int16 bufferLength, IntPtr nameLength)
    {
      // Reads back the cursor name through the same statement lookup.
      Tracer.Enter("SQLGetCursorName");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The name is written to cursorName within bufferLength, and its length is reported
        // through nameLength, using codepage.
        return stmtHandle.GetCursorName(cursorName, bufferLength, nameLength,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLGetData (ODBC 1.0) - Retrieves data for a single column in the result set. It can used to retrieve large data values in pieces.
    public int SQLGetData(IntPtr statementHandle, UInt16 columnNumber, short targetType,
      IntPtr targetValue, long bufferLength, IntPtr strLen_or_Ind)
    {
      // GetData returns one column per call. Calling it again on the same column is how long
      // values can be read in pieces.
      Tracer.Enter("SQLGetData");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // bufferLength is a long and strLen_or_Ind is a pointer the statement may write. Both go
        // through untouched along with targetType and codepage.
        return stmtHandle.GetData(columnNumber, targetType, targetValue, bufferLength, strLen_or_Ind,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLGetDescField (ODBC 3.x) - Returns the current setting or value of a single field of a descriptor record.
    public int SQLGetDescField(IntPtr descriptorHandle, short recNumber, short fieldIdentifier, IntPtr value, int bufferLength,
      IntPtr stringLength)
    {
      // The descriptor pointer must resolve to a DescriptorHandle, whether it was allocated
      // explicitly through SQLAllocHandle type 4 or by some other route.
      Tracer.Enter("SQLGetDescField");
      DescriptorHandle descHandle = HandleManager.Lookup(descriptorHandle) as DescriptorHandle;
      if(descHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // recNumber and fieldIdentifier go through unchanged. String fields are produced with
        // codepage into value within bufferLength.
        return descHandle.GetDescField(recNumber, fieldIdentifier, value, bufferLength, stringLength,
          this.codepage);
      }
      catch(Exception e)
      {
        descHandle.AddError(OdbcError.General.FromMessage(e.Message));
      }
      return SQL_ERROR;
    }

    //SQLGetDescRec (ODBC 3.x) - Returns the current settings or values of multiple fields
    //of a descriptor record. The fields returned describe the name, data type, and
    //storage of column or parameter data.
    public int SQLGetDescRec(IntPtr descriptorHandle, short recNumber, IntPtr name, short bufferLength,
      IntPtr stringLength, IntPtr type, IntPtr subType, IntPtr length, IntPtr precision, IntPtr scale, IntPtr nullable)
    {
      // Several fields of one record are returned in a single call, each through its own output
      // pointer.
      Tracer.Enter("SQLGetDescRec");
      DescriptorHandle descHandle = HandleManager.Lookup(descriptorHandle) as DescriptorHandle;
      if(descHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // All output pointers go through unchanged with codepage. DescriptorHandle.GetDescRec
        // decides which fields apply to the record.
        return descHandle.GetDescRec(recNumber, name, bufferLength, stringLength,
          type, subType, length, precision, scale, nullable, this.codepage);
      }
      catch(Exception ex)
      {
        descHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLGetDiagField (ODBC 3.x) - Returns current setting or value of a single diagnostic field of a diagnostic data structure (record or header).
    public int SQLGetDiagField(short handleType, IntPtr handle, short recNumber, short diagIdentifier,
      IntPtr diagInfo, short bufferLength, IntPtr stringLength)
    {
      // Diagnostics use the shared DiagnosticsHandle type, so any registered object of that type
      // is served whatever its kind. The handleType argument is not read.
      Tracer.Enter("SQLGetDiagField");
      DiagnosticsHandle diag = HandleManager.Lookup(handle) as DiagnosticsHandle;
      if(diag == null)
      {
        // An unresolved handle reports SQL_NO_DATA (100) instead of SQL_ERROR. A caller that reads
        // records until SQL_NO_DATA therefore stops at once.
        return SQL_NO_DATA;
      }
      try
      {
        return diag.GetDiagField(recNumber, diagIdentifier, diagInfo, bufferLength, stringLength,
          this.codepage);
      }
      catch(Exception e)
      {
        // A failure while reading diagnostics adds one more record to the same handle and returns
        // SQL_ERROR.
        diag.AddError(OdbcError.General.FromMessage(e.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLGetDiagRec (ODBC 3.x) - Returns information about ODBC errors or warnings.
    public int SQLGetDiagRec(short handleType, IntPtr handle, short recNumber, IntPtr sqlstate, IntPtr nativeError,
      IntPtr messageText, short bufferLength, IntPtr textLength)
    {
      // This is the record-level counterpart of SQLGetDiagField. Here too handleType is ignored
      // and only the pointer matters.
      Tracer.Enter("SQLGetDiagRec");
      DiagnosticsHandle diag = HandleManager.Lookup(handle) as DiagnosticsHandle;
      if(diag == null)
      {
        // As in SQLGetDiagField, an unknown pointer reads as having no records rather than as an
        // error.
        return SQL_NO_DATA;
      }
      try
      {
        // recNumber selects the record. The state, native error and message are written through
        // the pointers with codepage.
        return diag.GetDiagRec(recNumber, sqlstate, nativeError, messageText, bufferLength, textLength,
          this.codepage);
      }
      catch(Exception ex)
      {
        diag.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLGetEnvAttr (ODBC 3.x) - Returns the current value of an environment attribute.
    public int SQLGetEnvAttr(IntPtr environmentHandle, int attribute, IntPtr value, int bufferLength, IntPtr stringLength)
    {
      // Environment attribute reads follow the same lookup. This is the only environment getter
      // here that receives an encoding value.
      Tracer.Enter("SQLGetEnvAttr");
      EnvironmentHandle envHandle = HandleManager.Lookup(environmentHandle) as EnvironmentHandle;
      if(envHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The attribute identifier and buffers go through unchanged. Attribute-specific handling
        // is left to GetEnvAttr.
        return envHandle.GetEnvAttr(attribute, value, bufferLength, stringLength,
          this.codepage);
      }
      catch(Exception ex)
      {
        envHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLGetFunctions (ODBC 1.0) - Returns the functions supported by the driver.
    public int SQLGetFunctions(IntPtr connectionHandle, UInt16 functionId, IntPtr supported)
    {
      // The trace entry is written before the throw, so a call is still visible in the trace.
      Tracer.Enter("SQLGetFunctions");
      // This always throws NotImplementedException. There is no try block, so the exception leaves
      // this method instead of becoming SQL_ERROR.
      throw new NotImplementedException(Messages.Format("All functions should be returned in native code.", new object[0]));
    }

    //SQLGetInfo (ODBC 1.0) - Returns general information about the driver.
    //and data source associated with a connection.
    public int SQLGetInfo(IntPtr connectionHandle, UInt16 infoType, IntPtr infoValue, Int16 bufferLength, IntPtr stringLength)
    {
      // Driver information is read through the connection, so SQLGetInfo requires an allocated
      // connection handle.
      Tracer.Enter("SQLGetInfo");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // infoType widens from UInt16. String answers are produced with codepage into infoValue
        // within bufferLength.
        return connHandle.GetInfo(infoType, infoValue, bufferLength, stringLength,
          this.codepage);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLGetStmtAttr (ODBC 3.x) - Returns the current setting of a statement attribute.
    public int SQLGetStmtAttr(IntPtr statementHandle, int attribute, IntPtr value, int bufferLength, IntPtr stringLength)
    {
      // Statement attribute reads mirror SQLGetConnectAttr, but on a statement.
      Tracer.Enter("SQLGetStmtAttr");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The attribute, buffer, length and codepage go through unchanged. Unknown attributes are
        // left for the statement to reject.
        return stmtHandle.GetStmtAttr(attribute, value, bufferLength, stringLength,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLGetStmtOption (ODBC 1.0) - Returns the current setting for a statement option.
    public int SQLGetStmtOption(IntPtr statementHandle, UInt16 option, IntPtr value)
    {
      // This is the ODBC 1.0 form, redirected to GetStmtAttr.
      Tracer.Enter("SQLGetStmtOption");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The option widens to int. The buffer length is 0 and no length pointer is supplied,
        // unlike the -1 that SQLGetConnectOption passes.
        return stmtHandle.GetStmtAttr(option, value, 0, IntPtr.Zero,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLGetTypeInfo (ODBC 1.0) - Returns information about the supported data types for the data source.
    public int SQLGetTypeInfo(IntPtr statementHandle, Int16 dataType)
    {
      // Type information is requested by SQL type code, and the result is produced on the
      // statement itself.
      Tracer.Enter("SQLGetTypeInfo");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // dataType goes through unchanged with codepage. Selecting all types or a single one is
        // left to GetTypeInfo.
        return stmtHandle.GetTypeInfo(dataType, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLNumResultCols (ODBC 1.0) - Returns the number of columns in a result set.
    public int SQLNumResultCols(IntPtr statementHandle, IntPtr columnCount)
    {
      // Only an output pointer is needed. No encoding value is involved.
      Tracer.Enter("SQLNumResultCols");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // NumResultCols writes the count through columnCount and returns its own code.
        return stmtHandle.NumResultCols(columnCount);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLParamData (ODBC 1.0) - Used in conjunction with SQLPutData to supply parameter data at execution time. Useful when a parameter has a long amount of data to be passed.
    public int SQLParamData(IntPtr statementHandle, IntPtr value)
    {
      // SQLParamData and SQLPutData take turns on the same statement while parameter data is
      // supplied at execution time.
      Tracer.Enter("SQLParamData");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // value is handed on as is. ParamData decides what to report through it.
        return stmtHandle.ParamData(value);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLPrepare (ODBC 1.0) - Prepares an SQL string for execution.
    public int SQLPrepare(IntPtr statementHandle, IntPtr statementText, int textLength)
    {
      // Prepare stores the text on the statement so that SQLExecute can later run it without
      // receiving the text again.
      Tracer.Enter("SQLPrepare");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // textLength is an int and goes with codepage, the same as in SQLExecDirect.
        return stmtHandle.Prepare(statementText, textLength,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLPutData (ODBC 1.0) - Send data for a parameter. Use after SQLParamData.
    public int SQLPutData(IntPtr statementHandle, IntPtr data, long strLen_or_Ind)
    {
      // Supplies one piece of parameter data. It is used after SQLParamData has pointed to the
      // parameter that needs it.
      Tracer.Enter("SQLPutData");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // strLen_or_Ind is a length or indicator value here, not a pointer as in SQLBindCol and
        // SQLGetData.
        return stmtHandle.PutData(data, strLen_or_Ind);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLRowCount (ODBC 1.0) - Returns the number of rows affected by an UPDATE, INSERT, or DELETE statement.
    public int SQLRowCount(IntPtr statementHandle, IntPtr rowCount)
    {
      // The affected-row count is written by the statement through rowCount.
      Tracer.Enter("SQLRowCount");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // RowCount's code is returned unchanged. No encoding is involved.
        return stmtHandle.RowCount(rowCount);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLSetConnectAttr (ODBC 3.x) - Sets attributes related to a connection.
    public int SQLSetConnectAttr(IntPtr connectionHandle, int attribute, IntPtr value, int stringLength)
    {
      // Attribute writes resolve the connection and forward the int attribute without checking it.
      Tracer.Enter("SQLSetConnectAttr");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // value and stringLength are forwarded as received with codepage, so reading value as a
        // number or as a string pointer is up to SetConnectAttr.
        return connHandle.SetConnectAttr(attribute, value, stringLength, 
          this.codepage);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLSetConnectOption (ODBC 1.0) - Sets options that affect a connection.
    public int SQLSetConnectOption(IntPtr connectionHandle, UInt16 option, UInt64 value)
    {
      // This is the ODBC 1.0 write, redirected to SetConnectAttr.
      Tracer.Enter("SQLSetConnectOption");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The 64-bit value is cast to long and wrapped in an IntPtr, so the number itself travels
        // in the pointer slot. For example, 1 becomes an IntPtr whose value is 1. The length is 0.
        return connHandle.SetConnectAttr(option, new IntPtr((long)value), 0,
          this.codepage);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLSetCursorName (ODBC 1.0) - Specifies a cursor name.
    public int SQLSetCursorName(IntPtr statementHandle, IntPtr cursorName, Int16 nameLength)
    {
      // Names the cursor of a statement through the usual lookup.
      Tracer.Enter("SQLSetCursorName");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // nameLength goes with the pointer and codepage. SetCursorName decides how the length
        // marks the end of the name.
        return stmtHandle.SetCursorName(cursorName, nameLength,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLSetDescField (ODBC 3.x) - Sets the value of a single field of a descriptor record.
    public int SQLSetDescField(IntPtr descriptorHandle, Int16 recNumber, Int16 fieldIdentifier, IntPtr value,
      long bufferLength)
    {
      // Single descriptor fields are set through DescriptorHandle, the same kind SQLGetDescField
      // reads.
      Tracer.Enter("SQLSetDescField");
      DescriptorHandle descHandle = HandleManager.Lookup(descriptorHandle) as DescriptorHandle;
      if(descHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // bufferLength is a long here, while the getter uses int. Both go through unchanged with
        // codepage.
        return descHandle.SetDescField(recNumber, fieldIdentifier, value, bufferLength,
          this.codepage);
      }
      catch(Exception ex)
      {
        descHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLSetDescRec (ODBC 3.x) - Sets multiple descriptor fields that affect the
    //data type and buffer bound to a column or parameter data.
    public int SQLSetDescRec(IntPtr descriptorHandle, Int16 recNumber, Int16 type, Int16 subType,
      Int64 length, Int16 precision, Int16 scale, IntPtr data, IntPtr stringLength, IntPtr indicator)
    {
      // Several fields of one record are set together, including the data, length and indicator
      // pointers.
      Tracer.Enter("SQLSetDescRec");
      DescriptorHandle descHandle = HandleManager.Lookup(descriptorHandle) as DescriptorHandle;
      if(descHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The pointers are passed as given. Whether the descriptor keeps them for later fetches is
        // decided inside SetDescRec.
        return descHandle.SetDescRec(recNumber, type, subType, length,
          precision, scale, data, stringLength, indicator, this.codepage);
      }
      catch(Exception ex)
      {
        descHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLSetEnvAttr (ODBC 3.x) - Sets attributes that govern aspects of environments.
    public int SQLSetEnvAttr(IntPtr environmentHandle, int attribute, IntPtr value, int stringLength)
    {
      // Environment attributes are set through the same lookup as the getter.
      Tracer.Enter("SQLSetEnvAttr");
      EnvironmentHandle envHandle = HandleManager.Lookup(environmentHandle) as EnvironmentHandle;
      if(envHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // Unlike every other setter here, SetEnvAttr is given no encoding value.
        return envHandle.SetEnvAttr(attribute, value, stringLength);
      }
      catch(Exception ex)
      {
        envHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLSetParam (ODBC 1.0) - Binds a buffer to a parameter marker in an SQL
    //statement. This function is provided for backward compatibility with ODBC
    //1.0. New applications should use SQLBindParameter instead.
    public int SQLSetParam(IntPtr statementHandle, UInt16 parameterNumber, short valueType, short parameterType, 
      UInt64 lengthPrecision, short parameterScale, IntPtr parameterValue, IntPtr strLen_or_Ind)
    {
      // This is the ODBC 1.0 binding, routed to the same BindParameter that SQLBindParameter uses.
      Tracer.Enter("SQLSetParam");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The direction is fixed to SQL_PARAM_INPUT_OUTPUT and the buffer length to -1, where
        // SQLBindParam uses input and 0.
        return stmtHandle.BindParameter(parameterNumber, SQL_PARAM_INPUT_OUTPUT, 
          valueType, parameterType, lengthPrecision, parameterScale, parameterValue, -1, strLen_or_Ind);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLSetStmtAttr (ODBC 3.x) - Sets attributes related to a statement.
    public int SQLSetStmtAttr(IntPtr statementHandle, int attribute, IntPtr value, int stringLength)
    {
      // Statement attribute writes follow the same shape as the connection version.
      Tracer.Enter("SQLSetStmtAttr");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // value and stringLength go through unchanged with codepage. SQLParamOptions also relies
        // on this method.
        return stmtHandle.SetStmtAttr(attribute, value, stringLength,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLSetStmtOption (ODBC 1.0) - Sets options related to a statement.
    public int SQLSetStmtOption(IntPtr statementHandle, UInt16 option, UInt64 value)
    {
      // This is the ODBC 1.0 write, redirected to SetStmtAttr.
      Tracer.Enter("SQLSetStmtOption");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // As in SQLSetConnectOption, the numeric value is wrapped in an IntPtr with length 0.
        return stmtHandle.SetStmtAttr(option, new IntPtr((long)value), 0,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLSpecialColumns (ODBC 1.0) - Returns information about the optimal set of columns
    //that uniquely identifies a row in a table.
    public int SQLSpecialColumns(IntPtr statementHandle, UInt16 identifierType, IntPtr catalogName,
      Int16 nameLength1, IntPtr schemaName, Int16 nameLength2, IntPtr tableName, Int16 nameLength3, 
      UInt16 scope, UInt16 nullable)
    {
      // A catalog call whose result is produced on the statement.
      Tracer.Enter("SQLSpecialColumns");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // Three name pairs and the identifier type, scope and nullable arguments are forwarded in
        // order with codepage.
        return stmtHandle.SpecialColumns(identifierType, catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3,
          scope, nullable, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLStatistics (ODBC 1.0) - Returns statistics about a single table and the indexes associated with the table.
    public int SQLStatistics(IntPtr statementHandle, IntPtr catalogName, Int16 nameLength1, IntPtr schemaName,
      Int16 nameLength2, IntPtr tableName, Int16 nameLength3, UInt16 unique, UInt16 reserved)
    {
      // Table statistics come back on the statement as a result.
      Tracer.Enter("SQLStatistics");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // unique and reserved are forwarded as received, together with the three name pairs and
        // codepage.
        return stmtHandle.Statistics(catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3,
          unique, reserved, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLTables (ODBC 1.0) - Returns the list of table names stored in a specific data source.
    public int SQLTables(IntPtr statementHandle, IntPtr catalogName, Int16 nameLength1, IntPtr schemaName,
      Int16 nameLength2, IntPtr tableName, Int16 nameLength3, IntPtr tableType, Int16 nameLength4)
    {
      // Table listing uses four name pairs, the last one for the table type.
      Tracer.Enter("SQLTables");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // All pairs go through unchanged with codepage. Pattern handling happens in Tables.
        return stmtHandle.Tables(catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3,
          tableType, nameLength4, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLTransact (ODBC 1.0) - Transaction. Call to explicitly commit or abort all queries
    //associated on a specified connection or on all connections associated with an
    //environment.
    public int SQLTransact(IntPtr environmentHandle, IntPtr connectionHandle, UInt16 completionType)
    {
      // Both pointers are looked up before either one is tested.
      Tracer.Enter("SQLTransact");
      EnvironmentHandle envHandle = HandleManager.Lookup(environmentHandle) as EnvironmentHandle;
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      // A resolved connection handle is used and the environment is then ignored; otherwise a
      // resolved environment is used. If neither resolves, the call returns SQL_ERROR without
      // recording anything. completionType is narrowed from UInt16 to short for
      // EndTran; the ODBC completion values fit.
      if(envHandle != null && connHandle == null)
      {
        try
        {
          return envHandle.EndTran((short)completionType);
        }
        catch(Exception e)
        {
          envHandle.AddError(OdbcError.General.FromMessage(e.Message));
        }
        return SQL_ERROR;
      }
      if(connHandle != null)
      {
        try
        {
          return connHandle.EndTran((short)completionType);
        }
        catch(Exception e)
        {
          connHandle.AddError(OdbcError.General.FromMessage(e.Message));
        }
        return SQL_ERROR;
      }
      return SQL_ERROR;
    }

    //SQLBrowseConnect (ODBC 1.0) - Returns successive levels of connection attributes and
    //valid attribute values. When a value has been specified for each connection
    //attribute, this function returns all attributes and attribute values needed to connect
    //to a data source.
    public int SQLBrowseConnect(IntPtr hdbc, IntPtr szConnStrIn, Int16 cbConnStrIn, IntPtr szConnStrOut,
      Int16 cbConnStrOutMax, IntPtr pcbConnStrOut)
    {
      // Connection browsing works on a connection handle, in the same way as SQLDriverConnect.
      Tracer.Enter("SQLBrowseConnect");
      ConnectionHandle connHandle = HandleManager.Lookup(hdbc) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The input string and its Int16 length go in, and the output buffer, its maximum and the
        // length pointer come back, all with codepage.
        return connHandle.BrowseConnect(szConnStrIn, cbConnStrIn, szConnStrOut, cbConnStrOutMax, pcbConnStrOut,
          this.codepage);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLBulkOperations (ODBC 3.0) - Performs bulk insertions and bulk bookmark operations.
    public int SQLBulkOperations(IntPtr statementHandle, Int16 operation)
    {
      // Bulk operations are driven by a single code on the statement.
      Tracer.Enter("SQLBulkOperations");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // operation goes through unchanged to BulkOperations, whose code is returned.
        return stmtHandle.BulkOperations(operation);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLColAttributes (ODBC 1.0) - Returns descriptor information for a column in a result set.
    public int SQLColAttributes(IntPtr hstmt, UInt16 icol, UInt16 fDescType, IntPtr rgbDesc, 
      Int16 cbDescMax, IntPtr pcbDesc, IntPtr pfDesc)
    {
      // The ODBC 1.0 call goes to ColAttributes, a separate method from the ColAttribute that
      // SQLColAttribute uses.
      Tracer.Enter("SQLColAttributes");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The descriptor type, buffer, maximum, length pointer and numeric pointer go through in
        // order with codepage.
        return stmtHandle.ColAttributes(icol, fDescType, rgbDesc, 
          cbDescMax, pcbDesc, pfDesc, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLColumnPrivileges (ODBC 1.0) - Returns a list of columns and associated privileges for one or more tables.
    public int SQLColumnPrivileges(IntPtr hstmt, IntPtr szCatalogName, Int16 cbCatalogName, IntPtr szSchemaName,
      Int16 cbSchemaName, IntPtr szTableName, Int16 cbTableName, IntPtr szColumnName, Int16 cbColumnName)
    {
      // Column privileges are requested by four name pairs.
      Tracer.Enter("SQLColumnPrivileges");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The pairs are forwarded in order: catalog, schema, table, column, then codepage.
        return stmtHandle.ColumnPrivileges(szCatalogName, cbCatalogName, szSchemaName, cbSchemaName, szTableName, cbTableName,
          szColumnName, cbColumnName, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLDescribeParam (ODBC 1.0) - Returns the description for a specific parameter in a statement.
    public int SQLDescribeParam(IntPtr hstmt, UInt16 ipar, IntPtr pfSqlType, IntPtr pcbParamDef,
      IntPtr pibScale, IntPtr pfNullable)
    {
      // Parameter description writes only through pointers, so no encoding value is passed.
      Tracer.Enter("SQLDescribeParam");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // ipar goes through unchanged. Numbering and range checks are left to DescribeParam.
        return stmtHandle.DescribeParam(ipar, pfSqlType, pcbParamDef,
          pibScale, pfNullable);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLExtendedFetch (ODBC 2.0) - Returns multiple result rows. SQLFetchScroll supersedes SQLExtendedFetch.
    public int SQLExtendedFetch(IntPtr hstmt, UInt16 fFetchType, Int64 irow, IntPtr pcrow, IntPtr rgfRowStatus)
    {
      // The ODBC 2.0 block fetch keeps its own ExtendedFetch method on the statement.
      Tracer.Enter("SQLExtendedFetch");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // irow is 64-bit. pcrow and rgfRowStatus are output pointers that ExtendedFetch may fill.
        return stmtHandle.ExtendedFetch(fFetchType, irow, pcrow, rgfRowStatus);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLForeignKeys (ODBC 1.0) - Returns a list of foreign keys in the specified table.
    public int SQLForeignKeys(IntPtr hstmt, IntPtr szPkCatalogName, Int16 cbPkCatalogName, IntPtr szPkSchemaName,
      Int16 cbPkSchemaName, IntPtr szPkTableName, Int16 cbPkTableName, IntPtr szFkCatalogName, Int16 cbFkCatalogName,
      IntPtr szFkSchemaName, Int16 cbFkSchemaName, IntPtr szFkTableName, Int16 cbFkTableName)
    {
      // Foreign keys take two groups of three name pairs.
      Tracer.Enter("SQLForeignKeys");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The primary-key group comes first, then the foreign-key group, then codepage, in the
        // order received.
        return stmtHandle.ForeignKeys(szPkCatalogName, cbPkCatalogName, szPkSchemaName, cbPkSchemaName, szPkTableName, cbPkTableName,
          szFkCatalogName, cbFkCatalogName, szFkSchemaName, cbFkSchemaName, szFkTableName, cbFkTableName, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLMoreResults (ODBC 1.0) - Determines whether more results are available on a statement containing SELECT, UPDATE, INSERT, or DELETE statements and, if so, initializes processing for those results.
    public int SQLMoreResults(IntPtr hstmt)
    {
      // Moves the statement to its next result, if there is one.
      Tracer.Enter("SQLMoreResults");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // MoreResults' code is returned as is, so a caller's loop over result sets depends on it
        // alone.
        return stmtHandle.MoreResults();
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLNativeSql (ODBC 1.0) - Returns the text of an SQL statement as translated by the driver.
    public int SQLNativeSql(IntPtr hdbc, IntPtr szSqlStrIn, int cchSqlStrIn, IntPtr szSqlStr,
      int cchSqlStrMax, IntPtr pcbSqlStr)
    {
      // SQL translation is served by the connection, not by a statement.
      Tracer.Enter("SQLNativeSql");
      ConnectionHandle connHandle = HandleManager.Lookup(hdbc) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The lengths here are ints, cchSqlStrIn for the input and cchSqlStrMax for the output.
        // They go with pcbSqlStr and codepage to NativeSql.
        return connHandle.NativeSql(szSqlStrIn, cchSqlStrIn, szSqlStr, cchSqlStrMax, pcbSqlStr, this.codepage);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    //SQLNumParams (ODBC 1.0) - Returns the number of parameters in an SQL statement.
    public int SQLNumParams(IntPtr hstmt, IntPtr pcpar)
    {
      // The parameter count is written through pcpar.
      Tracer.Enter("SQLNumParams");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // NumParams' code is returned unchanged. No encoding is needed.
        return stmtHandle.NumParams(pcpar);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLParamOptions (ODBC 1.0) - Specifies the use of multiple values for parameters.
    public int SQLParamOptions(IntPtr hstmt, UInt64 crow, IntPtr pirow)
    {
      // retv holds each SetStmtAttr result so that a nonzero one can be returned from inside
      // either try block.
      Tracer.Enter("SQLParamOptions");
      int retv = 0;
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      /* just pass them */
      try
      {
        // The paramset size is set first and the processed-rows pointer second. Any nonzero
        // result, including a with-info or error result, is returned at once and the second
        // attribute is not set.
        // Example: crow 10 becomes an IntPtr holding 10 for SQL_ATTR_PARAMSET_SIZE.
        if ((retv = stmtHandle.SetStmtAttr(SQL_ATTR_PARAMSET_SIZE, new IntPtr((long)crow), 0,
          this.codepage)) != 0)
        {
          return retv;
        }
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
        // Unlike the single-call wrappers, this catch returns at once, so an exception on the
        // first attribute skips the second.
        return SQL_ERROR;
      }
      try
      {
        // pirow is passed as the attribute value itself. The pointer is handed over, not a number
        // read from it.
        if ((retv = stmtHandle.SetStmtAttr(SQL_ATTR_PARAMS_PROCESSED_PTR, pirow, 0,
          this.codepage)) != 0)
        {
          return retv;
        }
      }
      catch(Exception ex)
      {
        // Any exception on the second call is recorded on the statement. The paramset size set
        // just before is not undone.
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
        return SQL_ERROR;
      }
      // 0 is returned only when both SetStmtAttr calls returned 0.
      return 0;  	                
    }

    //SQLPrimaryKeys (ODBC 1.0) - Returns the column names that make up the primary key for a table.
    public int SQLPrimaryKeys(IntPtr hstmt, IntPtr szCatalogName, Int16 cbCatalogName, IntPtr szSchemaName,
      Int16 cbSchemaName, IntPtr szTableName, Int16 cbTableName)
    {
      // Primary keys are requested by three name pairs.
      Tracer.Enter("SQLPrimaryKeys");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // Catalog, schema and table pairs go through with codepage. PrimaryKeys builds the result
        // on the statement.
        return stmtHandle.PrimaryKeys(szCatalogName, cbCatalogName, szSchemaName, cbSchemaName, szTableName, cbTableName,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLProcedureColumns (ODBC 1.0) - Returns the list of input and output parameters, as well as the columns that make up the result set for the specified procedures.
    public int SQLProcedureColumns(IntPtr hstmt, IntPtr szCatalogName, Int16 cbCatalogName, IntPtr szSchemaName,
      Int16 cbSchemaName, IntPtr szProcName, Int16 cbProcName, IntPtr szColumnName, Int16 cbColumnName)
    {
      // Procedure columns are requested by four name pairs.
      Tracer.Enter("SQLProcedureColumns");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The pairs are forwarded in order with codepage, ending with the column name pair.
        return stmtHandle.ProcedureColumns(szCatalogName, cbCatalogName, szSchemaName, cbSchemaName, szProcName, cbProcName,
          szColumnName, cbColumnName, this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLProcedures (ODBC 1.0) - Returns the list of procedure names stored in a specific data source.
    public int SQLProcedures(IntPtr hstmt, IntPtr szCatalogName, Int16 cbCatalogName, IntPtr szSchemaName,
      Int16 cbSchemaName, IntPtr szProcName, Int16 cbProcName)
    {
      // Procedure listing uses three name pairs.
      Tracer.Enter("SQLProcedures");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The pairs go through unchanged with codepage to Procedures.
        return stmtHandle.Procedures(szCatalogName, cbCatalogName, szSchemaName, cbSchemaName, szProcName, cbProcName,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLSetPos (ODBC 1.0) - Sets the cursor position in a rowset and allows an application to refresh data in a rowset or to update or delete data in the result set.
    public int SQLSetPos(IntPtr hstmt, UInt64 irow, UInt16 fOption, UInt16 fLock)
    {
      // Positioning and row operations on the current rowset go through one statement method.
      Tracer.Enter("SQLSetPos");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // irow is UInt64, and fOption and fLock are UInt16. All three reach SetPos unchanged.
        return stmtHandle.SetPos(irow, fOption, fLock);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLTablePrivileges (ODBC 1.0) - Returns a list of tables and the privileges associated with each table.
    public int SQLTablePrivileges(IntPtr hstmt, IntPtr szCatalogName, Int16 cbCatalogName, IntPtr szSchemaName,
      Int16 cbSchemaName, IntPtr szTableName, Int16 cbTableName)
    {
      // Table privileges are requested by three name pairs.
      Tracer.Enter("SQLTablePrivileges");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // The pairs go through unchanged with codepage.
        return stmtHandle.TablePrivileges(szCatalogName, cbCatalogName, szSchemaName, cbSchemaName, szTableName, cbTableName,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLDrivers (ODBC 2.0) - Lists driver descriptions and driver attribute keywords.
    public int SQLDrivers(IntPtr henv, UInt16 fDirection, IntPtr szDriverDesc, Int16 cbDriverDescMax, IntPtr pcbDriverDesc,
      IntPtr szDriverAttributes, Int16 cbDrvrAttrMax, IntPtr pcbDrvrAttr)
    {
      // Driver listing is served by the environment, in the same way as SQLDataSources.
      Tracer.Enter("SQLDrivers");
      EnvironmentHandle envHandle = HandleManager.Lookup(henv) as EnvironmentHandle;
      if(envHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // fDirection, both buffer pairs and the length pointers go through with codepage.
        return envHandle.Drivers(fDirection, szDriverDesc, cbDriverDescMax, pcbDriverDesc,
          szDriverAttributes, cbDrvrAttrMax, pcbDrvrAttr, this.codepage);
      }
      catch(Exception ex)
      {
        envHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLBindParameter (ODBC 2.0) - Binds a buffer to a parameter marker in an SQL
    //statement. SQLBindParameter supports binding to a Unicode C data type, even
    //if the underlying driver does not support Unicode data.
    public int SQLBindParameter(IntPtr hstmt, UInt16 ipar, short fParamType, short fCType, short fSqlType,
      UInt64 cbColDef, short ibScale, IntPtr rgbValue, Int64 cbValueMax, IntPtr pcbValue)
    {
      // This is the full binding call. The caller supplies the direction, types, column size,
      // scale, buffer, buffer length and indicator.
      Tracer.Enter("SQLBindParameter");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // Everything is passed as received. Unlike SQLBindParam and SQLSetParam, nothing is fixed
        // here.
        return stmtHandle.BindParameter(ipar, fParamType, fCType, fSqlType, cbColDef, ibScale,
            rgbValue, cbValueMax, pcbValue);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLDriverConnect (ODBC 2.0) - Connects to a specific driver by connection string or
    //requests that the Driver Manager and driver display connection dialog boxes for
    //the user.
    public int SQLDriverConnect(IntPtr hdbc, IntPtr hwnd, IntPtr szConnStrIn, Int16 cbConnStrIn, IntPtr szConnStrOut,
      Int16 cbConnStrOutMax, IntPtr pcbConnStrOut, UInt16 fDriverCompletion)
    {
      // Connecting by connection string works on an allocated connection, like SQLConnect.
      Tracer.Enter("SQLDriverConnect");
      ConnectionHandle connHandle = HandleManager.Lookup(hdbc) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // hwnd and fDriverCompletion go through unchanged. This method does not use the window
        // handle itself.
        return connHandle.DriverConnect(hwnd, szConnStrIn, cbConnStrIn, szConnStrOut,
          cbConnStrOutMax, pcbConnStrOut, fDriverCompletion, this.codepage);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    //SQLSetScrollOptions (ODBC 1.0) - Sets options that control cursor behavior. This
    //function has been superseded by SQLSetStmtAttr.
    public int SQLSetScrollOptions(IntPtr hstmt, UInt16 fConcurrency, Int64 crowKeyset, UInt16 crowRowset)
    {
      // Scroll options are set through a dedicated statement method, not through SetStmtAttr.
      Tracer.Enter("SQLSetScrollOptions");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        // fConcurrency, the 64-bit keyset size and the rowset size go through with codepage.
        return stmtHandle.SetScrollOptions(fConcurrency, crowKeyset, crowRowset,
          this.codepage);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide-character form of SQLColAttribute. The forwarding is identical, but the unicode field
    /// is passed instead of codepage.
    /// </summary>
    public int SQLColAttributeW(IntPtr statementHandle, UInt16 columnNumber, UInt16 fieldIdentifier, IntPtr characterAttribute,
      Int16 bufferLength, IntPtr stringLength, IntPtr numericAttribute)
    {
      Tracer.Enter("SQLColAttributeW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.ColAttribute(columnNumber, fieldIdentifier, characterAttribute, bufferLength, stringLength,
          numericAttribute, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLColumns. Same four name pairs, encoded with unicode.
    /// </summary>
    public int SQLColumnsW(IntPtr statementHandle, IntPtr catalogName, Int16 nameLength1, IntPtr schemaName, Int16 nameLength2,
      IntPtr tableName, Int16 nameLength3, IntPtr columnName, Int16 nameLength4)
    {
      Tracer.Enter("SQLColumnsW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.Columns(catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3, columnName, nameLength4, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLConnect. The three credential pairs are read with unicode.
    /// </summary>
    public int SQLConnectW(IntPtr connectionHandle, IntPtr serverName, Int16 nameLength1, IntPtr userName, Int16 nameLength2,
      IntPtr authentication, Int16 nameLength3)
    {
      Tracer.Enter("SQLConnectW");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return connHandle.Connect(serverName, nameLength1, userName, nameLength2, authentication, nameLength3,
          this.unicode);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLDataSources. The listing is written with unicode.
    /// </summary>
    public int SQLDataSourcesW(IntPtr environmentHandle, UInt16 direction, IntPtr serverName, Int16 bufferLength1,
      IntPtr nameLength1, IntPtr description, Int16 bufferLength2, IntPtr nameLength2)
    {
      Tracer.Enter("SQLDataSourcesW");
      EnvironmentHandle envHandle = HandleManager.Lookup(environmentHandle) as EnvironmentHandle;
      if(envHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return envHandle.DataSources(direction, serverName, bufferLength1, nameLength1, 
          description, bufferLength2, nameLength2, this.unicode);
      }
      catch(Exception ex)
      {
        envHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLDescribeCol. The column name is written with unicode.
    /// </summary>
    public int SQLDescribeColW(IntPtr statementHandle, UInt16 columnNumber, IntPtr columnName, Int16 bufferLength,
      IntPtr nameLength, IntPtr dataType, IntPtr columnSize, IntPtr decimalDigits, IntPtr nullable)
    {
      Tracer.Enter("SQLDescribeColW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.DescribeCol(columnNumber, columnName, bufferLength, nameLength,
          dataType, columnSize, decimalDigits, nullable, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLError. It has the same environment, connection, statement order, and the
    /// first handle that resolves answers.
    /// </summary>
    public int SQLErrorW(IntPtr environmentHandle, IntPtr connectionHandle, IntPtr statementHandle, IntPtr sqlstate,
      IntPtr nativeError, IntPtr messageText, Int16 bufferLength, IntPtr textLength)
    {
      Tracer.Enter("SQLErrorW");
      EnvironmentHandle envHandle = HandleManager.Lookup(environmentHandle) as EnvironmentHandle;
      if(envHandle != null)
      {
        try
        {
          return envHandle.Error(sqlstate, nativeError, messageText, bufferLength, textLength, 
            this.unicode);
        }
        catch(Exception e)
        {
          envHandle.AddError(OdbcError.General.FromMessage(e.Message));
        }
        return  SQL_ERROR;
      }
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle != null)
      {
        try
        {
          return connHandle.Error(sqlstate, nativeError, messageText, bufferLength, textLength,
            this.unicode);
        }
        catch(Exception e)
        {
          connHandle.AddError(OdbcError.General.FromMessage(e.Message));
        }
        return  SQL_ERROR;
      }
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle != null)
      {
        try
        {
          return stmtHandle.Error(sqlstate, nativeError, messageText, bufferLength, textLength,
            this.unicode);
        }
        catch(Exception e)
        {
          stmtHandle.AddError(OdbcError.General.FromMessage(e.Message));
        }
        return  SQL_ERROR;
      }
      return  SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLExecDirect. The statement text is read with unicode and its int length is
    /// forwarded unchanged.
    /// </summary>
    public int SQLExecDirectW(IntPtr statementHandle, IntPtr statementText, int textLength)
    {
      Tracer.Enter("SQLExecDirectW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.ExecDirect(statementText, textLength, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLGetConnectAttr. String attributes are produced with unicode.
    /// </summary>
    public int SQLGetConnectAttrW(IntPtr connectionHandle, int attribute, IntPtr value, int bufferLength, IntPtr stringLength)
    {
      Tracer.Enter("SQLGetConnectAttrW");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return connHandle.GetConnectAttr(attribute, value, bufferLength, stringLength,
          this.unicode);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLGetConnectOption. It keeps the -1 buffer length and the missing length
    /// pointer, and uses unicode.
    /// </summary>
    public int SQLGetConnectOptionW(IntPtr connectionHandle, UInt16 option, IntPtr value)
    {
      Tracer.Enter("SQLGetConnectOptionW");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return connHandle.GetConnectAttr(option, value, -1, IntPtr.Zero,
          this.unicode);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLGetCursorName. The name is written with unicode.
    /// </summary>
    public int SQLGetCursorNameW(IntPtr statementHandle, IntPtr cursorName, Int16 bufferLength, IntPtr nameLength)
    {
      Tracer.Enter("SQLGetCursorNameW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.GetCursorName(cursorName, bufferLength, nameLength,
          this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLGetDescField. Here recNumber and fieldIdentifier are declared Int16, the
    /// same width as short.
    /// </summary>
    public int SQLGetDescFieldW(IntPtr descriptorHandle, Int16 recNumber, Int16 fieldIdentifier, IntPtr value, int bufferLength,
      IntPtr stringLength)
    {
      Tracer.Enter("SQLGetDescFieldW");
      DescriptorHandle descHandle = HandleManager.Lookup(descriptorHandle) as DescriptorHandle;
      if(descHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return descHandle.GetDescField(recNumber, fieldIdentifier, value, bufferLength, stringLength,
          this.unicode);
      }
      catch(Exception ex)
      {
        descHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLGetDescRec. The record name is written with unicode.
    /// </summary>
    public int SQLGetDescRecW(IntPtr descriptorHandle, Int16 recNumber, IntPtr name, Int16 bufferLength,
      IntPtr stringLength, IntPtr type, IntPtr subType, IntPtr length, IntPtr precision, IntPtr scale, IntPtr nullable)
    {
      Tracer.Enter("SQLGetDescRecW");
      DescriptorHandle descHandle = HandleManager.Lookup(descriptorHandle) as DescriptorHandle;
      if(descHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return descHandle.GetDescRec(recNumber, name, bufferLength, stringLength,
          type, subType, length, precision, scale, nullable, this.unicode);
      }
      catch(Exception ex)
      {
        descHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLGetDiagField. handleType is again ignored, and an unresolved handle gives
    /// SQL_NO_DATA.
    /// </summary>
    public int SQLGetDiagFieldW(Int16 handleType, IntPtr handle, Int16 recNumber, Int16 diagIdentifier,
      IntPtr diagInfo, Int16 bufferLength, IntPtr stringLength)
    {
      Tracer.Enter("SQLGetDiagFieldW");
      DiagnosticsHandle diag = HandleManager.Lookup(handle) as DiagnosticsHandle;
      if(diag == null)
      {
        return SQL_NO_DATA;
      }
      try
      {
        return diag.GetDiagField(recNumber, diagIdentifier, diagInfo, bufferLength, stringLength,
          this.unicode);
      }
      catch(Exception e)
      {
        diag.AddError(OdbcError.General.FromMessage(e.Message));
      }
      return SQL_ERROR;
    }
  	
    /// <summary>
    /// Wide form of SQLGetDiagRec. The state and message are written with unicode.
    /// </summary>
    public int SQLGetDiagRecW(Int16 handleType, IntPtr handle, Int16 recNumber, IntPtr sqlstate, 
      IntPtr nativeError, IntPtr messageText, Int16 bufferLength, IntPtr textLength)
    {
      Tracer.Enter("SQLGetDiagRecW");
      DiagnosticsHandle diag = HandleManager.Lookup(handle) as DiagnosticsHandle;
      if(diag == null)
      {
        return SQL_NO_DATA;
      }
      try
      {
        return diag.GetDiagRec(recNumber, sqlstate, nativeError, messageText, bufferLength, 
          textLength, this.unicode);
      }
      catch(Exception ex)
      {
        diag.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLGetInfo. String answers are written with unicode.
    /// </summary>
    public int SQLGetInfoW(IntPtr connectionHandle, UInt16 infoType, IntPtr infoValue, Int16 bufferLength, IntPtr stringLength)
    {
      Tracer.Enter("SQLGetInfoW");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return connHandle.GetInfo(infoType, infoValue, bufferLength, stringLength,
          this.unicode);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLGetStmtAttr, passing unicode.
    /// </summary>
    public int SQLGetStmtAttrW(IntPtr statementHandle, int attribute, IntPtr value, int bufferLength, IntPtr stringLength)
    {
      Tracer.Enter("SQLGetStmtAttrW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.GetStmtAttr(attribute, value, bufferLength, stringLength,
          this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLGetTypeInfo. Only the encoding value differs from the plain form.
    /// </summary>
    public int SQLGetTypeInfoW(IntPtr statementHandle, Int16 dataType)
    {
      Tracer.Enter("SQLGetTypeInfoW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.GetTypeInfo(dataType, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLPrepare. The text is read with unicode.
    /// </summary>
    public int SQLPrepareW(IntPtr statementHandle, IntPtr statementText, int textLength)
    {
      Tracer.Enter("SQLPrepareW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.Prepare(statementText, textLength,
          this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLSetConnectAttr, passing unicode.
    /// </summary>
    public int SQLSetConnectAttrW(IntPtr connectionHandle, int attribute, IntPtr value, int stringLength)
    {
      Tracer.Enter("SQLSetConnectAttrW");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return connHandle.SetConnectAttr(attribute, value, stringLength, 
          this.unicode);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLSetConnectOption. The numeric value is wrapped in an IntPtr in the same way.
    /// </summary>
    public int SQLSetConnectOptionW(IntPtr connectionHandle, UInt16 option, UInt64 value)
    {
      Tracer.Enter("SQLSetConnectOptionW");
      ConnectionHandle connHandle = HandleManager.Lookup(connectionHandle) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      // The IntPtr is built into a local before the call. For example, value 5 becomes an IntPtr
      // holding 5, passed with length 0.
      IntPtr addr = new IntPtr((long)value);
      try
      {
        return connHandle.SetConnectAttr(option, addr, 0,
          this.unicode);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLSetCursorName. The name is read with unicode.
    /// </summary>
    public int SQLSetCursorNameW(IntPtr statementHandle, IntPtr cursorName, Int16 nameLength)
    {
      Tracer.Enter("SQLSetCursorNameW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.SetCursorName(cursorName, nameLength,
          this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLSetDescField, keeping the long bufferLength.
    /// </summary>
    public int SQLSetDescFieldW(IntPtr descriptorHandle, Int16 recNumber, Int16 fieldIdentifier, IntPtr value, long bufferLength)
    {
      Tracer.Enter("SQLSetDescFieldW");
      DescriptorHandle descHandle = HandleManager.Lookup(descriptorHandle) as DescriptorHandle;
      if(descHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return descHandle.SetDescField(recNumber, fieldIdentifier, value, bufferLength,
          this.unicode);
      }
      catch(Exception ex)
      {
        descHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    /// <summary>
    /// Wide form of SQLSetStmtAttr, passing unicode.
    /// </summary>
    public int SQLSetStmtAttrW(IntPtr statementHandle, int attribute, IntPtr value, int stringLength)
    {
      Tracer.Enter("SQLSetStmtAttrW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.SetStmtAttr(attribute, value, stringLength,
          this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLSpecialColumns, with the same argument order and unicode.
    /// </summary>
    public int SQLSpecialColumnsW(IntPtr statementHandle, UInt16 identifierType, IntPtr catalogName, Int16 nameLength1, IntPtr schemaName, Int16 nameLength2,
      IntPtr tableName, Int16 nameLength3, UInt16 scope, UInt16 nullable)
    {
      Tracer.Enter("SQLSpecialColumnsW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.SpecialColumns(identifierType, catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3,
          scope, nullable, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    /// <summary>
    /// Wide form of SQLStatistics, with the same argument order and unicode.
    /// </summary>
    public int SQLStatisticsW(IntPtr statementHandle, IntPtr catalogName, Int16 nameLength1, IntPtr schemaName,
      Int16 nameLength2, IntPtr tableName, Int16 nameLength3, UInt16 unique, UInt16 reserved)
    {
      Tracer.Enter("SQLStatisticsW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.Statistics(catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3,
          unique, reserved, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLTables. Its four name pairs are read with unicode.
    /// </summary>
    public int SQLTablesW(IntPtr statementHandle, IntPtr catalogName, Int16 nameLength1, IntPtr schemaName,
      Int16 nameLength2, IntPtr tableName, Int16 nameLength3, IntPtr tableType, Int16 nameLength4)
    {
      Tracer.Enter("SQLTablesW");
      StatementHandle stmtHandle = HandleManager.Lookup(statementHandle) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.Tables(catalogName, nameLength1, schemaName, nameLength2, tableName, nameLength3,
          tableType, nameLength4, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLBrowseConnect. The input and output strings use unicode.
    /// </summary>
    public int SQLBrowseConnectW(IntPtr hdbc, IntPtr szConnStrIn, Int16 cbConnStrIn, IntPtr szConnStrOut,
      Int16 cbConnStrOutMax, IntPtr pcbConnStrOut)
    {
      Tracer.Enter("SQLBrowseConnectW");
      ConnectionHandle connHandle = HandleManager.Lookup(hdbc) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return connHandle.BrowseConnect(szConnStrIn, cbConnStrIn, szConnStrOut, cbConnStrOutMax, pcbConnStrOut,
          this.unicode);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }
  	
    /// <summary>
    /// Wide form of SQLColAttributes, again routed to ColAttributes, not ColAttribute.
    /// </summary>
    public int SQLColAttributesW(IntPtr hstmt, UInt16 icol, UInt16 fDescType, IntPtr rgbDesc, 
      Int16 cbDescMax, IntPtr pcbDesc, IntPtr pfDesc)
    {
      Tracer.Enter("SQLColAttributesW");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.ColAttributes(icol, fDescType, rgbDesc, 
          cbDescMax, pcbDesc, pfDesc, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLColumnPrivileges. The four name pairs are read with unicode.
    /// </summary>
    public int SQLColumnPrivilegesW(IntPtr hstmt, IntPtr szCatalogName, Int16 cbCatalogName, IntPtr szSchemaName,
      Int16 cbSchemaName, IntPtr szTableName, Int16 cbTableName, IntPtr szColumnName, Int16 cbColumnName)
    {
      Tracer.Enter("SQLColumnPrivilegesW");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.ColumnPrivileges(szCatalogName, cbCatalogName, szSchemaName, cbSchemaName, szTableName, cbTableName,
          szColumnName, cbColumnName, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLForeignKeys. Both groups of name pairs are read with unicode.
    /// </summary>
    public int SQLForeignKeysW(IntPtr hstmt, IntPtr szPkCatalogName, Int16 cbPkCatalogName, IntPtr szPkSchemaName,
      Int16 cbPkSchemaName, IntPtr szPkTableName, Int16 cbPkTableName, IntPtr szFkCatalogName, Int16 cbFkCatalogName,
      IntPtr szFkSchemaName, Int16 cbFkSchemaName, IntPtr szFkTableName, Int16 cbFkTableName)
    {
      Tracer.Enter("SQLForeignKeysW");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.ForeignKeys(szPkCatalogName, cbPkCatalogName, szPkSchemaName, cbPkSchemaName, szPkTableName, cbPkTableName,
          szFkCatalogName, cbFkCatalogName, szFkSchemaName, cbFkSchemaName, szFkTableName, cbFkTableName, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLNativeSql, with int lengths and unicode.
    /// </summary>
    public int SQLNativeSqlW(IntPtr hdbc, IntPtr szSqlStrIn, int cchSqlStrIn, IntPtr szSqlStr, int cchSqlStrMax, IntPtr pcbSqlStr)
    {
      Tracer.Enter("SQLNativeSqlW");
      ConnectionHandle connHandle = HandleManager.Lookup(hdbc) as ConnectionHandle;      
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return connHandle.NativeSql(szSqlStrIn, cchSqlStrIn, szSqlStr, cchSqlStrMax, pcbSqlStr, this.unicode);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLPrimaryKeys, passing unicode.
    /// </summary>
    public int SQLPrimaryKeysW(IntPtr hstmt, IntPtr szCatalogName, Int16 cbCatalogName, IntPtr szSchemaName,
      Int16 cbSchemaName, IntPtr szTableName, Int16 cbTableName)
    {
      Tracer.Enter("SQLPrimaryKeysW");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.PrimaryKeys(szCatalogName, cbCatalogName, szSchemaName, cbSchemaName, szTableName, cbTableName,
          this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLProcedureColumns, passing unicode.
    /// </summary>
    public int SQLProcedureColumnsW(IntPtr hstmt, IntPtr szCatalogName, Int16 cbCatalogName, IntPtr szSchemaName,
      Int16 cbSchemaName, IntPtr szProcName, Int16 cbProcName, IntPtr szColumnName, Int16 cbColumnName)
    {
      Tracer.Enter("SQLProcedureColumnsW");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.ProcedureColumns(szCatalogName, cbCatalogName, szSchemaName, cbSchemaName, szProcName, cbProcName,
          szColumnName, cbColumnName, this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLProcedures, passing unicode.
    /// </summary>
    public int SQLProceduresW(IntPtr hstmt, IntPtr szCatalogName, Int16 cbCatalogName, IntPtr szSchemaName,
      Int16 cbSchemaName, IntPtr szProcName, Int16 cbProcName)
    {
      Tracer.Enter("SQLProceduresW");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.Procedures(szCatalogName, cbCatalogName, szSchemaName, cbSchemaName, szProcName, cbProcName,
          this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLTablePrivileges, passing unicode.
    /// </summary>
    public int SQLTablePrivilegesW(IntPtr hstmt, IntPtr szCatalogName, Int16 cbCatalogName, IntPtr szSchemaName,
      Int16 cbSchemaName, IntPtr szTableName, Int16 cbTableName)
    {
      Tracer.Enter("SQLTablePrivilegesW");
      StatementHandle stmtHandle = HandleManager.Lookup(hstmt) as StatementHandle;
      if(stmtHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return stmtHandle.TablePrivileges(szCatalogName, cbCatalogName, szSchemaName, cbSchemaName, szTableName, cbTableName,
          this.unicode);
      }
      catch(Exception ex)
      {
        stmtHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLDrivers. Descriptions and attributes are written with unicode.
    /// </summary>
    public int SQLDriversW(IntPtr henv, UInt16 fDirection, IntPtr szDriverDesc, Int16 cbDriverDescMax, IntPtr pcbDriverDesc,
      IntPtr szDriverAttributes, Int16 cbDrvrAttrMax, IntPtr pcbDrvrAttr)
    {
      Tracer.Enter("SQLDriversW");
      EnvironmentHandle envHandle = HandleManager.Lookup(henv) as EnvironmentHandle;
      if(envHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return envHandle.Drivers(fDirection, szDriverDesc, cbDriverDescMax, pcbDriverDesc,
          szDriverAttributes, cbDrvrAttrMax, pcbDrvrAttr, this.unicode);
      }
      catch(Exception ex)
      {
        envHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Wide form of SQLDriverConnect. hwnd and the completion mode are forwarded with unicode.
    /// </summary>
    public int SQLDriverConnectW(IntPtr hdbc, IntPtr hwnd, IntPtr szConnStrIn, Int16 cbConnStrIn, IntPtr szConnStrOut,
      Int16 cbConnStrOutMax, IntPtr pcbConnStrOut, UInt16 fDriverCompletion)
    {
      Tracer.Enter("SQLDriverConnectW");
      ConnectionHandle connHandle = HandleManager.Lookup(hdbc) as ConnectionHandle;
      if(connHandle == null)
      {
        return SQL_ERROR;
      }
      try
      {
        return connHandle.DriverConnect(hwnd, szConnStrIn, cbConnStrIn, szConnStrOut,
          cbConnStrOutMax, pcbConnStrOut, fDriverCompletion, this.unicode);
      }
      catch(Exception ex)
      {
        connHandle.AddError(OdbcError.General.FromMessage(ex.Message));
      }
      return SQL_ERROR;
    }

    /// <summary>
    /// Called from the constructor. It sets codepage to 0 and leaves unicode at its default, so
    /// both stay 0 until SQLAllocHandle allocates an environment.
    /// </summary>
    private void Init()
    {
      this.codepage = 0;
    }
  }
}
