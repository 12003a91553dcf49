/*
 * Checks a table's rows in a source connection against the cache side reached through
 * database.AX(false), logs each difference and, depending on flags of the Suy statement, writes
 * differences back. D picks the key columns, or a mapped identity column, and an optional
 * modified-timestamp column, then builds one query per side. ReadRecords turns each result into
 * records keyed by their key values. CompareRecords sorts mismatches into the instance lists
 * missingInCache, outdatedInCache and missingInSource, and ApplyToCache and RemoveMissingFromCache
 * replay those lists one record at a time as parameterised statements. D must set adjustTimestamps
 * before the others run, because ReadRecords and CompareRecords both read it.
 */
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Xml.XPath;

namespace rqo200N
{
    internal class Sql
    {
        private oj database;
        private kz logger;
        private bool adjustTimestamps;
        private Spq<CachedRecord> missingInCache = new Spq<CachedRecord>();
        private Spq<CachedRecord> missingInSource = new Spq<CachedRecord>();
        private Spq<CachedRecord> outdatedInCache = new Spq<CachedRecord>();
        /// <summary>
        /// One row from ReadRecords. Values holds the key values in key-column order, and Modified
        /// holds the timestamp when a modified column is read.
        /// </summary>
        internal sealed class CachedRecord
        {
            public string[] Values = null;
            public Df Modified = new Df(0L);
        }
        public Sql(oj db)
        {
            database = db;
            logger = db;
        }
        /// <exception cref="Exception" />
        public GV D(uq source, Suy statement)
        {
            Sia blockInfo;
            SGk sourceTable;
            SaD[] columns;
            Sut<Suz> keyColumns;
            string modifiedColumn;
            SaD identityColumn;
            bool mapIdentity;
            BBS<string, CachedRecord> cacheRecords;
            BBS<string, CachedRecord> sourceRecords;
            Sun sourceQuery;
            Sun cacheQuery;
            Sut<Suz> cacheKeys;
            Sut<Suz> sourceKeys;
            string[] parts;
            string sourceKeyName;
            int differences;
            GV result;
            // This assignment has to come first: ReadRecords uses adjustTimestamps for its date
            // parameters and CompareRecords for source timestamps.
            blockInfo = Sia.R(database.Ar(), null, null);
            adjustTimestamps = blockInfo.brp;
            sourceTable = statement.R();
            columns = Hi.e(database, sourceTable.W(), sourceTable.F(), sourceTable.c());
            keyColumns = GetKeyColumns(columns);
            modifiedColumn = FindModifiedColumn(columns, sourceTable);
            identityColumn = FindIdentityColumn(columns);
            mapIdentity = database.KD(Sao.MapIdentityColumn);
            // With identity mapping on and an identity column present, each side is keyed by a
            // single column. The cache uses the identity column's own name. The source uses the
            // second element that uk.Df returns for its Cb() value with ".". An array of fewer
            // than two elements makes parts[1] throw IndexOutOfRangeException.
            if (mapIdentity && identityColumn != null)
            {
                cacheKeys = new Sut<Suz>();
                cacheKeys.Add(new Srt(identityColumn.u()));
                parts = uk.Df(identityColumn.Cb(), true, ".");
                sourceKeyName = parts[1];
                sourceKeys = new Sut<Suz>();
                sourceKeys.Add(new Srt(sourceKeyName));
            }
            else
            {
                // Otherwise both sides share one key list, so rows are matched on identical column
                // names.
                cacheKeys = keyColumns;
                sourceKeys = keyColumns;
            }
            sourceQuery = BuildSourceQuery(statement, sourceKeys, modifiedColumn);
            cacheQuery = BuildCacheQuery(statement, cacheKeys, modifiedColumn);
            cacheRecords = ReadRecords(database.AX(false), cacheQuery, modifiedColumn, statement.x(), statement.W());
            sourceRecords = ReadRecords(source, sourceQuery, modifiedColumn, statement.x(), statement.W());
            differences = CompareRecords(cacheRecords, sourceRecords, sourceKeys, modifiedColumn);
            // Detection and logging always happen. Missing and outdated rows are written only when
            // G() is true and H() false, and removal needs G() true and t() false.
            if (statement.G() && !statement.H())
            {
                ApplyToCache(statement.OZ(), sourceTable, cacheKeys, missingInCache);
                ApplyToCache(statement.OZ(), sourceTable, cacheKeys, outdatedInCache);
            }
            if (statement.G() && !statement.t())
            {
                RemoveMissingFromCache(statement.OZ(), sourceTable, cacheKeys, missingInSource);
            }
            if (missingInCache.Oy() == 0 && outdatedInCache.Oy() == 0 && missingInSource.Oy() == 0) logger.Iy("No inconsistencies found. Database is in-sync.", 1);
            logger.Iy("CheckCache complete.", 1);
            result = new Sco(database, null).l(differences).D();
            return result;
        }
        /// <summary>
        /// Adds an optional date filter to query, which changes the passed object itself, then runs
        /// the Suf-compiled SQL on connection. It returns one CachedRecord per row, keyed by a
        /// length-prefixed join of its non-timestamp values.
        /// </summary>
        private BBS<string, CachedRecord> ReadRecords(uq connection, Sun query, string modifiedColumn, SuM startValue, SuM endValue)
        {
            bool hasModified;
            SjS parameters;
            Sru lowerBound;
            Sru upperBound;
            Srp condition;
            BBS<string, CachedRecord> records;
            Df start;
            Df end;
            hasModified = !uk.cR(modifiedColumn);
            parameters = new SjS();
            lowerBound = null;
            upperBound = null;
            condition = null;
            // Parameter numbering follows which bounds exist. With both bounds, lowerBound takes
            // @1 and upperBound @2. With only an end value, upperBound takes @1. With neither, no
            // filter is added. Each parameter uses type code 6, in its Ig() form when
            // adjustTimestamps is set.
            if (hasModified)
            {
                start = EvaluateDate(startValue);
                end = EvaluateDate(endValue);
                if (start != null)
                {
                    lowerBound = new Sru(new Srt(modifiedColumn), SVf.a, new SGi("@1"));
                    parameters.Add(new SjW("1", 6, (adjustTimestamps ? start.Ig() : start)));
                    if (end != null)
                    {
                        upperBound = new Sru(new Srt(modifiedColumn), SVf.c, new SGi("@2"));
                        parameters.Add(new SjW("2", 6, (adjustTimestamps ? end.Ig() : end)));
                        condition = new SrD(lowerBound, SkV.a, upperBound);
                    }
                    else condition = lowerBound;
                }
                else
                {
                    if (end != null)
                    {
                        upperBound = new Sru(new Srt(modifiedColumn), SVf.c, new SGi("@1"));
                        parameters.Add(new SjW("1", 6, (adjustTimestamps ? end.Ig() : end)));
                        condition = upperBound;
                    }
                }
                // An existing vI() filter is kept and combined with the date condition through SrD
                // and SkV.a rather than replaced.
                if (condition != null)
                {
                    if (query.vI() == null) query.bO(condition);
                    else query.bO(new SrD(query.vI(), SkV.a, condition));
                }
            }
            {
                Suf compiler;
                SkE sql;
                lW command;
                GV reader;
                compiler = Suf.u(database.Y());
                compiler.s(query);
                sql = SkE.s(compiler.j());
                command = null;
                reader = null;
                try
                {
                    command = connection.If(new Sju(sql, 1));
                    reader = connection.y(command, parameters, 0);
                    records = new BBS<string, CachedRecord>();
                    var fieldCount = reader.wJ();
                    while (reader.wC())
                    {
                        var key = "";
                        var record = new CachedRecord();
                        // The query builders put the modified column last, so the final field is
                        // the timestamp and stays out of Values and the key. Example: keys Id and
                        // Region plus a timestamp give fieldCount 3, Values of length 2, and field
                        // 2 read with type code 6.
                        record.Values = hasModified ? new string[fieldCount - 1] : new string[fieldCount];
                        for (var i = 0; i < fieldCount; i++)
                        {
                            if (hasModified && i == fieldCount - 1)
                            {
                                record.Modified = (Df)reader.gg(i, 6);
                            }
                            else
                            {
                                // In the key, a null value contributes "-1:" and an empty string
                                // "0:", so the two never collide. For example, ("7","EU") gives
                                // the key "1:72:EU".
                                record.Values[i] = (string)reader.gg(i, 16);
                                // Each value is prefixed with its length, so ("ab","c") and
                                // ("a","bc") give different keys.
                                key += (record.Values[i] == null ? -1 : record.Values[i].Length) + ":" + record.Values[i];
                            }
                        }
                        records.H(key, record);
                    }
                }
                finally
                {
                    // The reader is closed before its command, and both are closed even when
                    // reading throws.
                    if (reader != null) reader.wn();
                    if (command != null) command.EE();
                }
            }
            return records;
        }
        /// <summary>
        /// When K() is null or K().z() is true, the query selects from statement.R(); otherwise it
        /// starts from K().a(). The key columns come first and modifiedColumn last, which is the
        /// layout ReadRecords expects.
        /// </summary>
        private Sun BuildSourceQuery(Suy statement, Sut<Suz> keyColumns, string modifiedColumn)
        {
            Sun query;
            Sut<Suz> columns;
            Sun result;
            bool useTable = statement.K() == null || statement.K().z();
            if (!useTable)
            {
                query = statement.K().a();
            }
            else
            {
                query = new SGp(null);
                query.bn(statement.R());
            }
            columns = (Sut<Suz>)keyColumns.OM();
            // From here on, useTable means that uk.cR rejected modifiedColumn.
            useTable = uk.cR(modifiedColumn);
            if (!useTable)
            {
                columns.Add(new Srt(modifiedColumn));
            }
            query.bb(columns);
            result = query;
            return result;
        }
        /// <summary>
        /// Targets statement.OZ(), the table the write-back methods receive, with the same column
        /// layout as the source query so that key strings line up.
        /// </summary>
        private Sun BuildCacheQuery(Suy statement, Sut<Suz> keyColumns, string modifiedColumn)
        {
            Sun query;
            Sut<Suz> columns;
            Sun result;
            query = new SGp(null);
            query.bn(statement.OZ());
            columns = (Sut<Suz>)keyColumns.OM();
            bool noModified = uk.cR(modifiedColumn);
            if (!noModified)
            {
                columns.Add(new Srt(modifiedColumn));
            }
            query.bb(columns);
            result = query;
            return result;
        }
        private Sut<Suz> GetKeyColumns(SaD[] columns)
        {
            Sut<Suz> keys;
            string name;
            Suz key;
            keys = new Sut<Suz>();
            foreach (SaD column in columns)
            {
                name = column.u();
                if (column.Cn())
                {
                    key = new Srt(name);
                    keys.Add(key);
                }
            }
            return keys;
        }
        /// <summary>Find the identity column in the specified BlockInfo's columns.</summary>
        private SaD FindIdentityColumn(SaD[] columns)
        {
            string mapping;
            foreach (SaD column in columns)
            {
                // The first column with Cn() true and a Cb() value not rejected by uk.cR is
                // returned; null means none.
                if (column.Cn())
                {
                    mapping = column.Cb();
                    if (!uk.cR(mapping))
                    {
                        return column;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Candidates from Hi.IT are tried in order. The first one that uk.Db matches against any
        /// column name is returned in the candidate's spelling. A null array or no match gives
        /// null, which turns off all timestamp handling downstream.
        /// </summary>
        private string FindModifiedColumn(SaD[] columns, SGk table)
        {
            string[] candidates;
            string found;
            string result;
            candidates = Hi.IT(database, table, database.AS());
            found = null;
            bool hasCandidates = candidates != null;
            if (hasCandidates)
            {
                foreach (string candidate in candidates)
                {
                    foreach (SaD column in columns)
                    {
                        if (uk.Db(candidate, column.u()))
                        {
                            found = candidate;
                            break;
                        }
                    }
                    if (!uk.cR(found)) break;
                }
            }
            result = found;
            return result;
        }
        /// <summary>
        /// Visits each source key once and counts each record in at most one list. A key absent
        /// from the cache goes to missingInCache. A key present with a differing or unknown
        /// timestamp goes to outdatedInCache. Cache keys never matched go to missingInSource.
        /// Example: source A and B, cache B and C, with B's timestamps equal, give a count of 2.
        /// </summary>
        private int CompareRecords(BBS<string, CachedRecord> cacheRecords, BBS<string, CachedRecord> sourceRecords, Sut<Suz> keyColumns, string modifiedColumn)
        {
            Bft sourceKeys;
            bool hasModified;
            int count;
            string key;
            CachedRecord sourceRecord;
            CachedRecord cacheRecord;
            Bft remainingKeys;
            CachedRecord orphan;
            int result;
            sourceKeys = sourceRecords.B();
            hasModified = !uk.cR(modifiedColumn);
            count = 0;
            while (sourceKeys.kX())
            {
                key = (string)sourceKeys.kE();
                sourceRecord = sourceRecords.x(key);
                // Keys match only as whole strings, so under identity mapping the cache identity
                // value and the source key value must read back as the same text.
                if (cacheRecords.ContainsKey(key))
                {
                    if (hasModified)
                    {
                        cacheRecord = cacheRecords.x(key);
                        // Only the source record's Modified is replaced in place by its Ig() form;
                        // the cache value stays as read.
                        if (adjustTimestamps && sourceRecord.Modified != null) sourceRecord.Modified = sourceRecord.Modified.Ig();
                        // A null timestamp on either side counts as out of date. Without a
                        // modified column, a matched row is never counted.
                        if (!(cacheRecord.Modified != null && sourceRecord.Modified != null && cacheRecord.Modified.V(sourceRecord.Modified)))
                        {
                            outdatedInCache.Add(sourceRecord);
                            LogRecord("Record from source with [{0}] = '{1}' is out of date in the cache.", keyColumns, sourceRecord, 2);
                            count++;
                        }
                    }
                    // Each matched key goes to cacheRecords.V, so whatever remains in cacheRecords
                    // after the loop is treated as missing from the source.
                    cacheRecords.V(key);
                }
                else
                {
                    LogRecord("Record from source with [{0}] = '{1}' could not be found in the cache.", keyColumns, sourceRecord, 2);
                    missingInCache.Add(sourceRecord);
                    count++;
                }
            }
            if (cacheRecords.G() > 0)
            {
                remainingKeys = cacheRecords.B();
                while (remainingKeys.kX())
                {
                    key = (string)remainingKeys.kE();
                    orphan = cacheRecords.x(key);
                    missingInSource.Add(orphan);
                    LogRecord("Record from cache with [{0}] = '{1}' could not be found in the data source.", keyColumns, orphan, 2);
                    count++;
                }
            }
            result = count;
            return result;
        }
        private string BuildUpsertQuery(SGk targetTable, SGk sourceTable, Sut<Suz> keyColumns)
        {
            SGp select;
            Sut<Suz> selectColumns;
            Sun query;
            Sul insert;
            Suf compiler;
            string sql;
            select = new SGp(null);
            select.bn(sourceTable);
            selectColumns = new Sut<Suz>();
            selectColumns.Add(new SGE());
            select.bb(selectColumns);
            select.bO(BuildKeyCondition(keyColumns));
            query = select;
            insert = new Sul(null);
            insert.bn(targetTable);
            insert.F(query);
            compiler = Suf.u(database.Y());
            compiler.s(insert);
            sql = compiler.j();
            return sql;
        }
        private string BuildDeleteQuery(SGk table, Sut<Suz> keyColumns)
        {
            Srf delete;
            Suf compiler;
            string sql;

            delete = new Srf(null);
            delete.bn(table);
            delete.bO(BuildKeyCondition(keyColumns));
            compiler = Suf.u(database.Y());
            compiler.s(delete);
            sql = compiler.j();
            return sql;
        }
        /// <summary>
        /// Runs the upsert once per record, each time with a fresh command, and returns the sum of
        /// wh() over the results.
        /// </summary>
        private int ApplyToCache(SGk targetTable, SGk sourceTable, Sut<Suz> keyColumns, Spq<CachedRecord> records)
        {
            int affected;
            SjS parameters;
            string sql;
            int i;
            int index;
            CachedRecord record;
            int p;
            fj command;
            GV result;
            int total;
            affected = 0;
            parameters = new SjS();
            sql = BuildUpsertQuery(targetTable, sourceTable, keyColumns);
            {
                // Parameter p{i} matches @p{i} from BuildKeyCondition and is filled from
                // record.Values[i]. This works because Values holds only key values in key order;
                // two keys use Values[0] and Values[1].
                for (i = 0; i < keyColumns.l(); i++)
                {
                    parameters.Add(new SjW("p" + i, null));
                }
            }
            for (index = 0; index < records.Oy(); index++)
            {
                record = records.Xr(index);
                for (p = 0; p < parameters.l(); p++)
                {
                    parameters.N(p).l(record.Values[p]);
                }
                command = new Ht().Ih(database, 1, sql);
                if (command is aW)
                {
                    aW tableCommand;
                    tableCommand = (aW)command;
                    tableCommand.bas.s = "evdefen_checkcache_temporary_table";
                }
                result = null;
                try
                {
                    result = command.wU(parameters);
                    affected += result.wh();
                }
                finally
                {
                    if (result != null) result.wn();
                }
            }
            total = affected;
            return total;
        }
        /// <summary>
        /// For each record absent from the source, runs the upsert first. Only when that reports 0
        /// through wh() does it run the delete, on a database.AX(false) connection with the same
        /// parameter values.
        /// </summary>
        private int RemoveMissingFromCache(SGk targetTable, SGk sourceTable, Sut<Suz> keyColumns, Spq<CachedRecord> records)
        {
            int affected;
            SjS parameters;
            string upsertSql;
            string deleteSql;
            int i;
            int index;
            Ht factory;
            uq cacheConnection;
            CachedRecord record;
            int p;
            fj command;
            int updated;
            GV result;
            lW deleteCommand;
            int total;
            affected = 0;
            parameters = new SjS();
            upsertSql = BuildUpsertQuery(targetTable, sourceTable, keyColumns);
            deleteSql = BuildDeleteQuery(targetTable, keyColumns);
            {
                for (i = 0; i < keyColumns.l(); i++)
                {
                    parameters.Add(new SjW("p" + i, null));
                }
            }
            factory = new Ht();
            cacheConnection = database.AX(false);
            for (index = 0; index < records.Oy(); index++)
            {
                record = records.Xr(index);
                for (p = 0; p < parameters.l(); p++)
                {
                    parameters.N(p).l(record.Values[p]);
                }
                command = factory.Ih(database, 1, upsertSql);
                if (command is aW)
                {
                    aW tableCommand;
                    tableCommand = (aW)command;
                    tableCommand.bas.s = "evdefen_checkcache_temporary_table";
                }
                // updated starts at -1, so only an explicit 0 leads to the delete. An exception
                // from the upsert leaves the method before the check.
                updated = -1;
                result = null;
                try
                {
                    result = command.wU(parameters);
                    updated = result.wh();
                }
                finally
                {
                    if (result != null) result.wn();
                }
                if (updated == 0)
                {
                    deleteCommand = null;
                    try
                    {
                        deleteCommand = cacheConnection.If(new Sju(SkE.s(deleteSql), 1));
                        result = cacheConnection.y(deleteCommand, parameters, 0);
                    }
                    finally
                    {
                        if (result != null) result.wn();
                        if (deleteCommand != null) deleteCommand.EE();
                    }
                }
            }
            total = affected;
            return total;
        }
        private Srp BuildKeyCondition(Sut<Suz> keyColumns)
        {
            Srp condition;
            Suz column;
            Sru comparison;
            condition = null;
            for (int i = 0; i < keyColumns.l(); i++)
            {
                column = keyColumns.N(i);
                comparison = new Sru(column, SVf.b, new SGi("@p" + i));
                if (condition == null)
                {
                    condition = comparison;
                }
                else
                {
                    condition = new SrD(condition, SkV.a, comparison);
                }
            }
            return condition;
        }
        /// <summary>
        /// Writes only when level is -1 or not above database.pj(). {0} gets the comma-joined key
        /// names and {1} the matching values, for example [Id,Region] = '7,EU'. Values is read by
        /// key index, so it needs at least as many entries as keyColumns.
        /// </summary>
        private void LogRecord(string format, Sut<Suz> keyColumns, CachedRecord record, int level)
        {
            string names;
            string values;
            if (level == -1 || !(level > database.pj()))
            {
                names = "";
                values = "";
                for (int i = 0; i < keyColumns.l(); i++)
                {
                    if (names.Length > 0)
                    {
                        names += ",";
                        values += ",";
                    }
                    names += keyColumns.N(i).W();
                    values += record.Values[i];
                }
                logger.Iy(uk.gN(format, new string[] { names, values }), level);
            }
        }
        /// <summary>
        /// Null stays null. An SGi is parsed from its token text with Df.a. An SrX is evaluated in
        /// the database.wg() context and must yield a Df, otherwise the lH.G error names the
        /// function. Any other type raises the lH.G error with its token text, or "" when vE() is
        /// false.
        /// </summary>
        private Df EvaluateDate(SuM value)
        {
            Df result;
            SrX function;
            lV context;
            nE evaluator;
            object evaluated;
            string tokenText;
            if (value == null) result = null;
            else
            {
                if (value is SGi) result = Df.a(value.vX().K().ToString());
                else
                {
                    if (value is SrX)
                    {
                        function = (SrX)value;
                        context = database.wg();
                        evaluator = new no().wA(value);
                        evaluated = evaluator.gq(context, null);
                        if (evaluated is Df) result = (Df)evaluated;
                        else
                        {
                            throw lH.G("", "The method '{0}' is not supported yet.",
                                new object[] { function.W() });
                        }
                    }
                    else
                    {
                        tokenText = value.vE() ? value.vX().K().ToString() : "";
                        throw lH.G("", "Unexpected token encountered: [{0}].", new object[] { tokenText });
                    }
                }
            }
            return result;
        }
    }
    /// <summary>
    /// Exception that carries only a message; Sqt.bZ throws it when a named lock cannot be taken.
    /// </summary>
    internal class SqX : Exception
    {
        public SqX(string message) : base(message)
        {
        }
    }
}
