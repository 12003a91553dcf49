using System;

namespace rqo200N
{

    /// <summary>
    /// Translates the columns, values and criteria of statements into the parameters
    /// of QuickBooks requests.
    /// </summary>
    /// <exclude />
    internal class ccM:Hz
    {

        private string nameFilter;
        private string refNumberFilter;
        private string entityFilter;
        private string itemFilter;
        private string accountFilter;
        private string classFilter;
        private string entityFilterType;
        private string accountFilterType;
        private string itemFilterType;
        private string classFilterType;




        #region Protected methods

        /// <summary>
        /// Parses the statement for select operations.
        /// </summary>
        /// <param name="entityObject">The entityObject being processed.</param>
        /// <param name="request">The HttpRequest.</param>
        public void D(Sun entityObject, Boa request)
        {
            this.includeColumns = BuildIncludeColumns(entityObject);
            ParseFilter(entityObject, false, request);
            DetectCountMode(entityObject);
            AddAggregates(entityObject, request);
        }


        /// <summary>
        /// Parses the column values of the statement.
        /// </summary>
        /// <param name="entityObject">The entityObject being processed.</param>
        /// <param name="request">The HttpRequest.</param>
        public void K(SrE entityObject, Boa request)
        {
            this.includeColumns = BuildIncludeColumns(entityObject);
            this.AppendAggregateColumns(this.aggregateColumns);
            this.AddColumnValues(entityObject, request);
            this.AddCustomFields(request,entityObject,"customfields","CustomField","customfield_name","customfield_value",this.customFieldFormat);
            this.AddCustomFields(request,entityObject,"additionalcontactinfo","ContactInfo","contactinfo_name","contactinfo_value","XML");
            AddAggregates((Sun)entityObject, request);
        }




        /// <summary>
        /// Parses the statement for update operations.
        /// </summary>
        /// <param name="entityObject">The UpdateEntityObject being processed.</param>
        /// <param name="request">The HttpRequest.</param>
        public void F(SGf entityObject, Boa request)
        {
            this.includeColumns = BuildIncludeColumns(entityObject);
            this.AppendAggregateColumns(this.aggregateColumns);
            this.AddColumnValues(entityObject, request);
            this.AddCustomFields(request,entityObject,"customfields","CustomField","customfield_name","customfield_value",this.customFieldFormat);
            this.AddCustomFields(request,entityObject,"additionalcontactinfo","ContactInfo","contactinfo_name","contactinfo_value","XML");
            this.AddAggregates((Sun)entityObject, request);
            this.ParseFilter((Sun)entityObject, false, request);
        }


        /// <summary>
        /// Parses the criteria of the statement.
        /// </summary>
        /// <param name="entityObject">The entityObject being processed.</param>
        public void e(Sri entityObject)
        {
            this.ParseFilter((Sun)entityObject, false, null);
        }



        /// <summary>
        /// Parses the criteria of the statement.
        /// </summary>
        /// <param name="entityObject">The entityObject being processed.</param>
        public void D(Srf entityObject)
        {
            this.ParseFilter((Sun)entityObject, false, null);
        }




        /// <summary>
        /// Parses the criteria and adds all of them to the request.
        /// </summary>
        /// <param name="entityObject">The QueryEntityObject being processed.</param>
        /// <param name="request">The HttpRequest.</param>
        public void i(Sun entityObject, Boa request)
        {
            this.ParseFilter(entityObject, true, request);
        }
        

        #endregion


        #region Public methods


        /// <summary>
        /// Returns the columns to include in the response.
        /// </summary>
        /// <returns>The columns to include.</returns>
        public string H()
        {
            string result = this.includeColumns;
            return result;
        }

        /// <summary>
        /// Returns the id given in the criteria.
        /// </summary>
        /// <returns>The id.</returns>
        public string s()
        {
            string result = this.idValue;
            return result;
        }

        /// <summary>
        /// Returns the lower bound of the modified time filter.
        /// </summary>
        /// <returns>The lower bound of the modified time.</returns>
        public string i()
        {
            string result = this.modifiedFrom;
            return result;
        }

        /// <summary>
        /// Returns the upper bound of the modified time filter.
        /// </summary>
        /// <returns>The upper bound of the modified time.</returns>
        public string D()
        {
            string result = this.modifiedTo;
            return result;
        }

        /// <summary>
        /// Returns the lower bound of the date filter.
        /// </summary>
        /// <returns>The lower bound of the date.</returns>
        public string x()
        {
            string result = this.dateFrom;
            return result;
        }

        /// <summary>
        /// Returns the upper bound of the date filter.
        /// </summary>
        /// <returns>The upper bound of the date.</returns>
        public string l()
        {
            string result = this.dateTo;
            return result;
        }

        /// <summary>
        /// Returns the match criterion of the name filter.
        /// </summary>
        /// <returns>The match criterion of the name filter.</returns>
        public string N()
        {
            string result = this.nameMatch;
            return result;
        }

        /// <summary>
        /// Returns the match criterion of the reference number filter.
        /// </summary>
        /// <returns>The match criterion of the reference number filter.</returns>
        public string m()
        {
            string result = this.refNumberMatch;
            return result;
        }

        /// <summary>
        /// Returns the balance that must be matched exactly.
        /// </summary>
        /// <returns>The exact balance.</returns>
        public string F()
        {
            string result = this.balanceEquals;
            return result;
        }

        /// <summary>
        /// Returns the lower bound of the balance filter.
        /// </summary>
        /// <returns>The lower bound of the balance.</returns>
        public string K()
        {
            string result = this.balanceFrom;
            return result;
        }

        /// <summary>
        /// Returns the upper bound of the balance filter.
        /// </summary>
        /// <returns>The upper bound of the balance.</returns>
        public string V()
        {
            string result = this.balanceTo;
            return result;
        }

        /// <summary>
        /// Returns the value of the name filter.
        /// </summary>
        /// <returns>The value of the name filter.</returns>
        public string j()
        {
            string result = this.nameFilter;
            return result;
        }

        /// <summary>
        /// Returns the value of the reference number filter.
        /// </summary>
        /// <returns>The value of the reference number filter.</returns>
        public string o()
        {
            string result = this.refNumberFilter;
            return result;
        }

        /// <summary>
        /// Returns the value of the entity filter.
        /// </summary>
        /// <returns>The value of the entity filter.</returns>
        public string Hb()
        {
            string result = this.entityFilter;
            return result;
        }

        /// <summary>
        /// Returns the value of the item filter.
        /// </summary>
        /// <returns>The value of the item filter.</returns>
        public string HH()
        {
            string result = this.itemFilter;
            return result;
        }

        /// <summary>
        /// Returns the value of the account filter.
        /// </summary>
        /// <returns>The value of the account filter.</returns>
        public string HU()
        {
            string result = this.accountFilter;
            return result;
        }

        /// <summary>
        /// Returns the value of the class filter.
        /// </summary>
        /// <returns>The value of the class filter.</returns>
        public string Hw()
        {
            string result = this.classFilter;
            return result;
        }

        /// <summary>
        /// Returns the type of the entity filter.
        /// </summary>
        /// <returns>The type of the entity filter.</returns>
        public string Hr()
        {
            string result = this.entityFilterType;
            return result;
        }

        /// <summary>
        /// Returns the type of the account filter.
        /// </summary>
        /// <returns>The type of the account filter.</returns>
        public string HA()
        {
            string result = this.accountFilterType;
            return result;
        }

        /// <summary>
        /// Returns the type of the item filter.
        /// </summary>
        /// <returns>The type of the item filter.</returns>
        public string Hs()
        {
            string result = this.itemFilterType;
            return result;
        }

        /// <summary>
        /// Returns the type of the class filter.
        /// </summary>
        /// <returns>The type of the class filter.</returns>
        public string Hi()
        {
            string result = this.classFilterType;
            return result;
        }

        /// <summary>
        /// Returns the deleted types as a comma-separated string.
        /// </summary>
        /// <returns>The deleted types as a comma-separated string.</returns>
        public string HD()
        {
            string result = this.deletedTypes.ToString();
            return result;
        }

        /// <summary>
        /// Returns the types as a comma-separated string.
        /// </summary>
        /// <returns>The types as a comma-separated string.</returns>
        public string Hx()
        {
            string result = this.types.ToString();
            return result;
        }

        /// <summary>
        /// Returns the paid status.
        /// </summary>
        /// <returns>The paid status.</returns>
        public string Hq()
        {
            string result = this.paidStatus;
            return result;
        }

        /// <summary>
        /// Returns the active status.
        /// </summary>
        /// <returns>The active status.</returns>
        public string HC()
        {
            string result = this.activeStatus;
            return result;
        }

        /// <summary>
        /// Returns the DetailLevel.
        /// </summary>
        /// <returns>The DetailLevel.</returns>
        public string Hl()
        {
            string result = this.detailLevel;
            return result;
        }

       
        /// <summary>
        /// Returns whether the id was given with the column prefix.
        /// </summary>
        /// <returns>Whether the id was given with the column prefix.</returns>
        public bool Hg()
        {
            bool result = this.isPrefixedId;
            return result;
        }

        /// <summary>
        /// Returns the count mode of the statement.
        /// </summary>
        /// <returns>The count mode.</returns>
        public string HE()
        {
            string mode;
            if (this.countMode == CountMode.InlineCount)
            {
                mode = "InlineCount";
            }
            else if (this.countMode == CountMode.CountOnly)
            {
                mode = "CountOnly";
            }
            else
            {
                mode = "None";
            }

            string result = mode;
            return result;
        }

        /// <summary>
        /// Returns the aggregate maps that the Processor creates.
        /// </summary>
        /// <returns>The aggregate maps.</returns>
        public Bfj HN()
        {
            Bfj result = this.aggregateMaps;
            return result;
        }

        /// <summary>
        /// Sets the prefix of the id column.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void P(string value)
        {
            this.columnPrefix = value;
        }

        /// <summary>
        /// Sets the metaData.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void R(jG value)
        {
            this.metadata = value;
        }

        /// <summary>
        /// Sets the column selection mode.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void V(string value)
        {
            bool isNull = value == null;
            if (!(isNull))
            {
                this.columnSelectionMode = value;
            }
        }

        /// <summary>
        /// Sets the MetaVersion.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void x(double value)
        {
            this.metaVersion = value;
        }

        /// <summary>
        /// Sets whether the column values are passed as property entries.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void K(bool value)
        {
            this.usePropertyEntries = value;
        }

        /// <summary>
        /// Sets the format of the custom fields (XML when empty).
        /// </summary>
        /// <param name="value">The new value.</param>
        public void t(string value)
        {
            this.customFieldFormat = uk.cR(value) ? "XML" : value;
        }

        /// <summary>
        /// Sets the aggregate column names.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void s(string value)
        {
            this.aggregateColumns = value;
        }

        /// <summary>
        /// Sets the root element names of the aggregate columns.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void B(string value)
        {
            this.aggregateElements = value;
        }

        /// <summary>
        /// Sets the key column names of the aggregate columns.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void ey(string value)
        {
            this.aggregateKeys = value;
        }

        /// <summary>
        /// Sets whether whitespace is preserved when parsing aggregates.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void ee(bool value)
        {
            this.preserveWhitespace = value;
        }

        /// <summary>
        /// Sets the prefixes of the indexed columns.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void eD(string value)
        {
            this.indexedPrefixes = value;
        }

        #endregion

       

        #region Private methods

        /// <summary>
        /// Appends the fixed columns and the select columns of the aggregates to the include columns.
        /// </summary>
        /// <param name="names">The aggregate column names.</param>
        private void AppendAggregateColumns(string names)
        {
            this.includeColumns += ",ListID,TxnID,EditSequence,";
            if (!(uk.cR(names)))
            {
                string[] nameList = uk.gm(names, true);
                foreach (string name in nameList)
                {
                    this.includeColumns = this.includeColumns + "," + this.metadata.D(name).bM("other:selectcolumnname");
                }
            }
        }

        /// <summary>
        /// Detects whether the statement asks for a count only or for a count with the rows.
        /// </summary>
        /// <param name="entityObject">The entityObject being processed.</param>
        private void DetectCountMode(Sun entityObject)
        {
            bool hasCount = false;
            bool hasOther = false;
            using (Suq<Suz> enumerator = entityObject.vL().i())
            {
                while (enumerator.MoveNext())
                {
                    Suz column = enumerator.Current;
                    if (column is SrX && uk.Db(column.W(), "count"))
                    {
                        hasCount = true;
                    }
                    else
                    {
                        hasOther = true;
                    }
                }
            }
            if (hasCount && !hasOther)
            {
                this.countMode = CountMode.CountOnly;
            }
            else if (hasCount)
            {
                this.countMode = CountMode.InlineCount;
            }
        }

        /// <summary>
        /// Adds the column values of the statement to the request, in the order of the metadata.
        /// </summary>
        /// <param name="entityObject">The entityObject being processed.</param>
        /// <param name="request">The Http request.</param>
        private void AddColumnValues(Sun entityObject, Boa request)
        {
            string[] aggregateNames = new string[] { "" };
            if (!(uk.cR(this.aggregateColumns)))
            {
                aggregateNames = uk.gg(this.aggregateColumns, ",");
            }
            string[] prefixes = new string[] { "" };
            if (!(uk.cR(this.indexedPrefixes)))
            {
                prefixes = uk.gg(this.indexedPrefixes, ",");
            }
            Sut<Suz> sortedColumns = new Sut<Suz>();
            Bao positions = new Bao();
            for (int position = 0; position < entityObject.vL().l(); position++)
            {
                Suz column = entityObject.vL().N(position);
                string name = column.W();
                name = name.IndexOf('#') > 0 ? Bar.Q(name, 0, name.IndexOf('#')) : name;
                positions.Jy(this.metadata.D(name).a()).Jy(':').Jy(position).Jy(',');
            }
            positions.K(positions.m() - 1);
            string[] entries = uk.gu(positions.ToString(), ',');
            for (int first = 0; first < entries.Length; first++)
            {
                for (int second = first + 1; second < entries.Length; second++)
                {
                    if (uk.cq(entries[first].Substring(0, entries[first].IndexOf(':'))) > uk.cq(entries[second].Substring(0, entries[second].IndexOf(':'))))
                    {
                        string entry = entries[first];
                        entries[first] = entries[second];
                        entries[second] = entry;
                    }
                }
            }
            foreach (string entry in entries)
            {
                sortedColumns.Add(entityObject.vL().N(uk.cq(uk.gg(entry, ":")[1])));
            }
            using (Suq<Suz> enumerator = sortedColumns.i())
            {
                while (enumerator.MoveNext())
                {
                    Suz column = enumerator.Current;
                    string name = column.W();
                    int index = 0;
                    if (name.IndexOf('#') > 0 && name.IndexOf('#') < name.Length - 1)
                    {
                        string suffix = Bar.G(name, name.IndexOf('#') + 1);
                        if (uk.sp(suffix))
                        {
                            index = uk.cq(suffix) - 1;
                            name = Bar.Q(name, 0, name.IndexOf('#'));
                        }
                    }
                    if (this.metadata.Y(name))
                    {
                        string value = "";
                        try
                        {
                            SGt expression = column.P();
                            if (expression.t() != SGq.Null)
                            {
                                value = expression.W("", System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        if (this.usePropertyEntries)
                        {
                            string property = this.metadata.c(name);
                            string type = GetTypeName(this.metadata.P(name));
                            foreach (string aggregateName in aggregateNames)
                            {
                                if (aggregateName.Equals(name))
                                {
                                    type = "aggregate";
                                    if (name.EndsWith("Aggregate"))
                                    {
                                        property = ccG.F(property, "Aggregate", "Ret");
                                    }
                                }
                            }
                            foreach (string prefix in prefixes)
                            {
                                if (name.StartsWith(prefix))
                                {
                                    property = ccG.F(property, prefix, prefix + "#" + (index + 1));
                                    break;
                                }
                            }
                            request.Xk("property#", property);
                            request.Xk("propertytype#", type);
                            if (type.Equals("date"))
                            {
                                request.Xk("propertyvalue#", ccG.UM(value));
                            }
                            else if (type.Equals("datetime"))
                            {
                                request.Xk("propertyvalue#", ccG.Uw(value));
                            }
                            else
                            {
                                request.Xk("propertyvalue#", value);
                            }
                        }
                        else
                        {
                            request.Ab(uk.cD(name), value, index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the list of columns to include from the columns of the statement.
        /// </summary>
        /// <param name="entityObject">The entityObject being processed.</param>
        /// <returns>The columns to include.</returns>
        private string BuildIncludeColumns(Sun entityObject)
        {
            Spq<string> columns = new Spq<string>();
            bool selectAll = false;
            string result = "";
            if (this.metadata != null)
            {
                using (Suq<Suz> enumerator = entityObject.vL().i())
                {
                    while (enumerator.MoveNext())
                    {
                        Suz column = enumerator.Current;
                        if (column is SGE)
                        {
                            columns.Clear();
                            selectAll = true;
                            break;
                        }
                        this.CollectColumnNames(columns, column);
                    }
                }
                result = BuildColumnList(entityObject, columns, selectAll);
            }
            return result;
        }

        /// <summary>
        /// Collects the lower-case names of the columns used by an expression.
        /// </summary>
        /// <param name="names">The set to add the names to.</param>
        /// <param name="expression">The expression.</param>
        private void CollectColumnNames(Spq<string> names, SuM expression)
        {
            if (expression is SGE)
            {
                return;
            }
            if (expression is Srt)
            {
                Srt column = (Srt)expression;
                if (!(names.Contains(column.W().ToLower())))
                {
                    names.Add(column.W().ToLower());
                }
            }
            else if (expression is SrX)
            {
                SrX function = (SrX)expression;
                using (Suq<SuM> enumerator = function.H().i())
                {
                    while (enumerator.MoveNext())
                    {
                        this.CollectColumnNames(names, enumerator.Current);
                    }
                }
            }
            else if (expression is Skl || expression is SkX)
            {
                SkX operation = null;
                if (expression is SkX)
                {
                    operation = (SkX)expression;
                }
                else if (expression is Skl)
                {
                    operation = (SkX)((Skl)expression).vn();
                }
                this.CollectColumnNames(names, operation.m());
                this.CollectColumnNames(names, operation.i());
            }
        }

        /// <summary>
        /// Starting point for parsing the criteria.
        /// </summary>
        /// <param name="entityObject">The entityObject being processed.</param>
        /// <param name="doQuery">Whether a query is being processed.</param>
        /// <param name="request">The Http request.</param>
        private void ParseFilter(Sun entityObject, bool doQuery, Boa request)
        {
            if (!(entityObject.vI() == null))
            {
                ParseCriteria(entityObject.vI(),doQuery,  request);
            }
        }


        /// <summary>
        /// Recursive method for parsing the criteria.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <param name="doQuery">Whether a query is being processed.</param>
        /// <param name="request">The Http request.</param>
        private void ParseCriteria(SuM criteria, bool doQuery,  Boa request)
        {
            if ((criteria is SrD))
            {
                SrD logical = (SrD)criteria;
                if (logical.j() != SkV.Or)
                {
                    ParseCriteria(logical.m(),doQuery,request);
                    ParseCriteria(logical.s(), doQuery,request);
                }
            }
            else if ((criteria is Sru))
            {
                Sru comparison = (Sru)criteria;
                if (comparison.c() is Srt && comparison.D() is SGi || comparison.c() is SGi && comparison.D() is Srt)
                {
                    string column = "";
                    string value = "";
                    SVf criteriaOperator = comparison.R();
                    if ((comparison.c() is Srt))
                    {
                        column = ((Srt)(comparison.c())).W();
                        value = ((SGi)(comparison.D())).vX().H("");
                    }
                    else
                    {
                        column = ((Srt)(comparison.D())).W();
                        value = ((SGi)(comparison.c())).vX().H("");
                        if (criteriaOperator == SVf.GreaterThan)
                        {
                            criteriaOperator = SVf.LessThan;
                        }
                        else if (criteriaOperator == SVf.LessThan)
                        {
                            criteriaOperator = SVf.GreaterThan;
                        }
                        else if (criteriaOperator == SVf.GreaterThanOrEqual)
                        {
                            criteriaOperator = SVf.LessThanOrEqual;
                        }
                        else if (criteriaOperator == SVf.LessThanOrEqual)
                        {
                            criteriaOperator = SVf.GreaterThanOrEqual;
                        }
                    }
                    if (doQuery || (uk.Db(column,"classname") || uk.Db(column,"classid")) && criteriaOperator == SVf.Equal)
                    {
                        request.Xk(column, value);
                    }
                    else if ((Bar.F(column,"id") || Bar.F(column,this.columnPrefix + "id")) && criteriaOperator == SVf.Equal)
                    {
                        this.idValue = value;
                        this.isPrefixedId = Bar.F(column, this.columnPrefix + "id");
                    }
                    else if (Bar.F(column,"timemodified"))
                    {
                        if (criteriaOperator == SVf.GreaterThan || criteriaOperator == SVf.GreaterThanOrEqual)
                        {
                            if (criteriaOperator == SVf.GreaterThan)
                            {
                                Df date = Df.a(value);
                                date.H(1);
                                value = date.Ih("");
                            }
                            this.modifiedFrom = value;
                        }
                        else if (criteriaOperator == SVf.LessThan || criteriaOperator == SVf.LessThanOrEqual)
                        {
                            if (criteriaOperator == SVf.LessThan)
                            {
                                Df date = Df.a(value);
                                date.H(-1);
                                value = date.Ih("");
                            }
                            this.modifiedTo = value;
                        }
                    }
                    else if (Bar.F(column,"date") || Bar.F(column,"txndate"))
                    {
                        if (criteriaOperator == SVf.GreaterThan || criteriaOperator == SVf.GreaterThanOrEqual)
                        {
                            this.dateFrom = value;
                        }
                        else if (criteriaOperator == SVf.LessThan || criteriaOperator == SVf.LessThanOrEqual)
                        {
                            this.dateTo = value;
                        }
                    }
                    else if ((Bar.F(column,"name") || Bar.F(column,"fullname") || Bar.F(column,"parentname") || Bar.F(column,"Initial")) && (criteriaOperator == SVf.Equal || criteriaOperator == SVf.Like))
                    {
                        if (Bar.F(column,"parentname"))
                        {
                            if (criteriaOperator == SVf.Equal)
                            {
                                this.nameMatch = "STARTSWITH";
                                if (!(value.EndsWith(":")))
                                {
                                    value = value + ":";
                                }
                            }
                        }
                        else if (criteriaOperator == SVf.Equal)
                        {
                            this.nameMatch = "EXACT";
                        }
                        else if (criteriaOperator == SVf.Like)
                        {
                            this.nameMatch = this.GetMatchCriterion(value);
                            value = this.StripWildcards(value);
                        }
                        this.nameFilter = value;
                    }
                    else if ((Bar.F(column,"referencenumber") || Bar.F(column,"refnumber")) && (criteriaOperator == SVf.Equal || criteriaOperator == SVf.Like))
                    {
                        if (criteriaOperator == SVf.Equal)
                        {
                            this.refNumberMatch = "EXACT";
                        }
                        else if (criteriaOperator == SVf.Like)
                        {
                            this.refNumberMatch = this.GetMatchCriterion(value);
                            value = this.StripWildcards(value);
                        }
                        this.refNumberFilter = value;
                    }
                    else if (Bar.F(column,"balance"))
                    {
                        if (criteriaOperator == SVf.Equal)
                        {
                            this.balanceEquals = value;
                        }
                        else if (criteriaOperator == SVf.GreaterThan || criteriaOperator == SVf.GreaterThanOrEqual)
                        {
                            this.balanceFrom = value;
                        }
                        else if (criteriaOperator == SVf.LessThan || criteriaOperator == SVf.LessThanOrEqual)
                        {
                            this.balanceTo = value;
                        }
                    }
                    else if ((Bar.F(column,"entity") || Bar.F(column,"entityid")) && (criteriaOperator == SVf.Equal || criteriaOperator == SVf.Like))
                    {
                        this.entityFilter = this.GetFilterValue(column, value, "entity", "entityid", criteriaOperator);
                        this.entityFilterType = this.GetFilterType(column, value, "entity", "entityid", criteriaOperator);
                    }
                    else if ((Bar.F(column,"item") || Bar.F(column,"itemid")) && (criteriaOperator == SVf.Equal || criteriaOperator == SVf.Like))
                    {
                        this.itemFilter = this.GetFilterValue(column, value, "item", "itemid", criteriaOperator);
                        this.itemFilterType = this.GetFilterType(column, value, "item", "itemid", criteriaOperator);
                    }
                    else if ((Bar.F(column,"account") || Bar.F(column,"accountid")) && (criteriaOperator == SVf.Equal || criteriaOperator == SVf.Like))
                    {
                        this.accountFilter = this.GetFilterValue(column, value, "account", "accountid", criteriaOperator);
                        this.accountFilterType = this.GetFilterType(column, value, "account", "accountid", criteriaOperator);
                    }
                    else if ((Bar.F(column,"class") || Bar.F(column,"classid")) && (criteriaOperator == SVf.Equal || criteriaOperator == SVf.Like))
                    {
                        this.classFilter = this.GetFilterValue(column, value, "class", "classid", criteriaOperator);
                        this.classFilterType = this.GetFilterType(column, value, "class", "classid", criteriaOperator);
                    }
                    else if (Bar.F(column,"PaidStatus") && criteriaOperator == SVf.Equal)
                    {
                        if (value.Equals("1") || uk.Db(value, "true") || uk.Db(value, "t"))
                        {
                            this.paidStatus = "PAID";
                        }
                        else if (value.Equals("0") || uk.Db(value, "false") || uk.Db(value, "f"))
                        {
                            this.paidStatus = "UNPAID";
                        }
                    }
                    else if (Bar.F(column,"ActiveStatus") && criteriaOperator == SVf.Equal)
                    {
                        if (value.Equals("1") || uk.Db(value, "true") || uk.Db(value, "t"))
                        {
                            this.activeStatus = "ACTIVE";
                        }
                        else if (value.Equals("0") || uk.Db(value, "false") || uk.Db(value, "f"))
                        {
                            this.activeStatus = "INACTIVE";
                        }
                    }
                    else if ((Bar.F(column,"TxnDelType") || Bar.F(column,"ListDelType")) && criteriaOperator == SVf.Equal)
                    {
                        this.deletedTypes.Jy((this.deletedTypes.m() > 0 ? "," + value : value));
                    }
                    else if (Bar.F(column,"Type") && criteriaOperator == SVf.Equal)
                    {
                        this.types.Jy((this.types.m() > 0 ? "," + value : value));
                    }
                    else if (Bar.F(column,"DetailLevel") && criteriaOperator == SVf.Equal)
                    {
                        this.detailLevel = value;
                    }
                }
            }
        }

        /// <summary>
        /// Get the Operator corresponding to LIKE criteria.
        /// </summary>
        /// <param name="value">The value being processed.</param>
        /// <returns>The operator.</returns>
        private string GetMatchCriterion(string value)
        {
            string criterion = "EXACT";
            if ((value.StartsWith("%") && value.EndsWith("%")))
            {
                criterion = "CONTAINS";
            }
            else if (value.StartsWith("%"))
            {
                criterion = "ENDSWITH";
            }
            else if (value.EndsWith("%"))
            {
                criterion = "STARTSWITH";
            }
            else
            {
                criterion = "EXACT";
            }
            string result = criterion;
            return result;
        }

        /// <summary>
        /// Strips out LIKE operator from a value.
        /// </summary>
        /// <param name="value">The value being processed.</param>
        /// <returns>The embedded value.</returns>
        private string StripWildcards(string value)
        {
            string stripped;
            if ((value.StartsWith("%") && value.EndsWith("%")))
            {
                stripped = Bar.Q(value, 1, value.Length - 1);
            }
            else if (value.StartsWith("%"))
            {
                stripped = Bar.G(value, 1);
            }
            else if (value.EndsWith("%"))
            {
                stripped = Bar.Q(value, 0, value.Length - 1);
            }
            else
            {
                stripped = value;
            }
            string result = stripped;
            return result;
        }
        
        /// <summary>
        /// Returns the filter value: the value for a name or ID column compared by equality, the value
        /// without its ending ":%" for a name column compared with LIKE to it; otherwise an empty string.
        /// </summary>
        /// <param name="column">The column name.</param>
        /// <param name="value">The string value of the key.</param>
        /// <param name="nameColumn">The string name value to use in comparison.</param>
        /// <param name="idColumn">The string ID value to use in comparison.</param>
        /// <param name="criteriaOperator">The operator.</param>
        /// <returns>The new value.</returns>
        private string GetFilterValue(string column, string value, string nameColumn, string idColumn, SVf criteriaOperator)
        {
            string filterValue = "";
            if ((Bar.F(column,nameColumn) || Bar.F(column,idColumn)) && criteriaOperator == SVf.Equal)
            {
                filterValue = value;
            }
            else if ((Bar.F(column,nameColumn) && criteriaOperator == SVf.Like && value.EndsWith(":%")))
            {
                filterValue = Bar.Q(value, 0, value.Length - 2);
            }
            string result = filterValue;
            return result;
        }

        /// <summary>
        /// Converts the key into the appropriate "Name", "NameWithChildren" or "ID"
        /// filter type if identified as an entity, item, account, or class.
        /// </summary>
        /// <param name="column">The column name.</param>
        /// <param name="value">The string value of the key.</param>
        /// <param name="nameColumn">The string name value to use in comparison.</param>
        /// <param name="idColumn">The string ID value to use in comparison.</param>
        /// <param name="criteriaOperator">The operator.</param>
        /// <returns>The new value.</returns>
        private string GetFilterType(string column, string value, string nameColumn, string idColumn, SVf criteriaOperator)
        {
            string filterType = "";
            if ((Bar.F(column,nameColumn) && criteriaOperator == SVf.Equal))
            {
                filterType = "Name";
            }
            else if ((Bar.F(column,nameColumn) && criteriaOperator == SVf.Like && value.EndsWith(":%")))
            {
                filterType = "NameWithChildren";
            }
            else if (Bar.F(column,idColumn) && criteriaOperator == SVf.Equal)
            {
                filterType = "ID";
            }
            string result = filterType;
            return result;
        }

        /// <summary>
        /// Gets the metadata property that the column corresponds to.
        /// Strips off the index suffix from the column name.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <returns>The metadata property corresponding to the column.</returns>
        private SaD GetProperty(string name)
        {
            if (name.IndexOf('#') > 0)
            {
                name = Bar.Q(name, 0, name.IndexOf('#'));
            }
            SaD property = rqo200N.Hi.m(name, this.metadata);
            return property;
        }

        /// <summary>
        /// Adds the name and value pairs of a list column to the request.
        /// </summary>
        /// <param name="request">The HttpRequest.</param>
        /// <param name="entityObject">The entityObject.</param>
        /// <param name="tagname">The metadata field which relates to this column.</param>
        /// <param name="node">The qbxml tag which corresponds to this list.</param>
        /// <param name="namePrefix">The request key for the names.</param>
        /// <param name="valuePrefix">The request key for the values.</param>
        /// <param name="format">The format of the list (XML or JSON).</param>
        private void AddCustomFields(Boa request, Sun entityObject, string tagname, string node, string namePrefix, string valuePrefix, string format)
        {
            string keysList = rqo200N.Hi.HY(entityObject.vL(),tagname);
            if (!(uk.cR(keysList)))
            {
                if (Bar.F(format, "JSON"))
                {
                    Bc json = new Bc();
                    json.D(keysList);
                    json.e("/json/");
                    int count = json.F();
                    for (int index = 1; index < count + 1; index++)
                    {
                        json.e("/json/[" + index + "]");
                        string name = json.d();
                        if (!(uk.cR(name)))
                        {
                            request.Xk(namePrefix + "#", Unquote(uk.eU(name)));
                        }
                        string value = json.c();
                        if (uk.cR(value))
                        {
                            request.Xk(valuePrefix + "#", "");
                        }
                        else
                        {
                            request.Xk(valuePrefix + "#", Unquote(uk.eU(value)));
                        }
                    }
                }
                else
                {
                    pqq xml = new pqq();
                    xml.wV("<Item>" + keysList + "</Item>");
                    xml.Xu("/");
                    int count = xml.i();
                    try
                    {
                        for (int index = 1; index < count + 1; index++)
                        {
                            xml.Xu("/Item/"+node+"["+index+"]/Name");
                            string name = xml.D();
                            if (uk.cR(name))
                            {
                                continue;
                            }
                            request.Xk(namePrefix + "#", uk.es(name));
                            xml.Xu("/Item/"+node+"["+index+"]/Value");
                            string value = xml.D();
                            if (uk.cR(value))
                            {
                                request.Xk(valuePrefix + "#", "");
                            }
                            else
                            {
                                request.Xk(valuePrefix + "#", uk.es(value));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw cri.c("500", "The custom fields have an invalid format.");
                    }
                }
            }
        }

        /// <summary>
        /// Removes the wrapping quotes around a value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The new value.</returns>
        private string Unquote(string value)
        {
            string unquoted;
            if (!uk.cR(value) && value.IndexOf('"') == 0 && value.LastIndexOf('"') == value.Length - 1)
            {
                unquoted = Bar.Q(value, 1, value.Length - 1);
            }
            else
            {
                unquoted = value;
            }
            string result = unquoted;
            return result;
        }

        /// <summary>
        /// Adds the aggregate columns of the entity to the request.
        /// </summary>
        /// <param name="entityObject">The entityObject.</param>
        /// <param name="request">The HttpRequest.</param>
        private void AddAggregates(Sun entityObject, Boa request)
        {
            if (!(uk.cR(this.aggregateColumns) || uk.cR(this.aggregateElements)))
            {
                string presentElements = "";
                string[] columns = uk.gg(aggregateColumns, ",");
                string[] elements = uk.gg(aggregateElements, ",");
                string[] keys = uk.gg(aggregateKeys, ",");
                if (columns.Length >= 1 && columns.Length == elements.Length)
                {
                    for (int index = 0; index < elements.Length; index++)
                    {
                        cco map = new cco();
                        map.w = elements[index];
                        map.b = columns[index];
                        map.G = keys[index];
                        for (int propertyIndex = 0; propertyIndex < this.metadata.F(); propertyIndex++)
                        {
                            SaD property = this.metadata.R(propertyIndex);
                            string propertyName = property.u();
                            if (uk.Ds(property.bM("IsArray"), false))
                            {
                                map.v.Y(propertyName.ToLower(), propertyName);
                            }
                        }
                        string aggregateValue = rqo200N.Hi.HY(entityObject.vL(), map.b);
                        if (!(uk.cR(aggregateValue)))
                        {
                            presentElements = presentElements + map.w + ",";
                            ParseAggregate(request, map.w, map.b, aggregateValue, map.G);
                            request.Jw(map.b);
                        }
                        this.aggregateMaps.Add((object) map);
                    }
                }
                request.Xk("deleteabsentlines", presentElements);
            }
        }

        /// <summary>
        /// Adds the rows of an aggregate value to the request.
        /// </summary>
        /// <param name="request">The HttpRequest.</param>
        /// <param name="element">The root element of the aggregate.</param>
        /// <param name="columnName">The aggregate column as requested in the request.</param>
        /// <param name="xmlValue">The value.</param>
        /// <param name="keyColumn">The key column of the rows.</param>
        private void ParseAggregate(Boa request, string element, string columnName, string xmlValue, string keyColumn)
        {
            pqq xml = new pqq();
            if (this.preserveWhitespace)
            {
                xml.wa("PreserveWhitespace=true");
            }
            xml.wV(xmlValue);
            keyColumn = keyColumn.ToLower();
            string operationKey = ccG.o(keyColumn);
            try
            {
                string root = "/" + element;
                xml.Xu(root);
                int rowCount = xml.i() + 1;
                for (int row = 1; row < rowCount; row++)
                {
                    xml.Xu(root + "/Row[" + row + "]");
                    int fieldCount = xml.i() + 1;
                    bool hasKey = false;
                    for (int field = 1; field < fieldCount; field++)
                    {
                        xml.Xu(root + "/Row[" + row + "]/[" + field + "]");
                        request.Ab(xml.o(), uk.es(xml.D()), row - 1);
                        if (xml.o().ToLower().Equals(keyColumn))
                        {
                            hasKey = true;
                        }
                    }
                    if (!(operationKey.Equals("")))
                    {
                        if (hasKey)
                        {
                            request.Ab(operationKey, "UPDATE", row - 1);
                        }
                        else
                        {
                            request.Ab(operationKey, "ADD", row - 1);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw cri.c("500", "The input for {0} could not be parsed.", columnName);
            }
        }

        /// <summary>
        /// Converts an integer into a type.
        /// </summary>
        /// <param name="dataType">The integer value as in the internal metadata.</param>
        /// <returns>The string representation of the type.</returns>
        private static string GetTypeName(int dataType)
        {
            string typeName = "string";
            if (dataType == 8)
            {
                typeName = "double";
            }
            else if (dataType == 7)
            {
                typeName = "decimal";
            }
            else if (dataType == 3)
            {
                typeName = "boolean";
            }
            else if (dataType == 17)
            {
                typeName = "time";
            }
            else if (dataType == 5)
            {
                typeName = "date";
            }
            else if (dataType == 6)
            {
                typeName = "datetime";
            }
            else if (dataType == 11)
            {
                typeName = "integer";
            }
            else if (dataType == 12)
            {
                typeName = "long";
            }
            else
            {
                typeName = "string";
            }
            string result = typeName;
            return result;
        }


        /// <summary>
        /// Builds the comma-separated select columns for the columns of the statement.
        /// </summary>
        /// <param name="entityObject">The entityObject being processed.</param>
        /// <param name="columns">The columns used by the statement.</param>
        /// <param name="selectAll">Whether all columns were selected.</param>
        /// <returns>The new fields value for the qbxml.</returns>
        private string BuildColumnList(Sun entityObject, Spq<string> columns, bool selectAll)
        {
            Spq<string> selectColumns = new Spq<string>();
            if (this.columnSelectionMode.Equals(""))
            {
                string entityName = entityObject.j();
                if (entityName.EndsWith("shippingaddresses"))
                {
                    this.columnSelectionMode = "selectindividualcolumns";
                }
            }
            if (!selectAll)
            {
                using (BaS<string> enumerator = columns.Y())
                {
                    for (; enumerator.MoveNext();)
                    {
                        string column = enumerator.Current;

                        SaD property = this.GetProperty(column);
                        if (!(property.Ca()))
                        {
                            AddSelectColumn(property, this.metaVersion, selectColumns);
                        }
                    }
                }
            }
            else if (Bar.F(this.columnSelectionMode, "selectindividualcolumns"))
            {
                for (int index = 0; index < this.metadata.F(); )
                {
                    SaD property = this.metadata.R(index);
                    if (!(property.Ca()))
                    {
                        AddSelectColumn(property, this.metaVersion, selectColumns);
                    }
                    ++index;
                }
            }
            Bao list = new Bao();
            using (BaS<string> enumerator = selectColumns.Y())
            {
                for (; enumerator.MoveNext();)
                {
                    string selectColumn = enumerator.Current;
                    list.Jy((list.m() > 0 ? "," + selectColumn : selectColumn));
                }
            }
            string result = list.ToString();
            return result;
        }


        /// <summary>
        /// Adds the select column names of a metadata property when it is available in the version.
        /// </summary>
        /// <param name="property">The metadata property.</param>
        /// <param name="version">The version to compare with.</param>
        /// <param name="set">The set to add the column names to.</param>
        private void AddSelectColumn(SaD property, double version, Spq<string> set)
        {
            string selectColumn = property.bM("other:selectcolumnname");
            double minimumVersion = 1;
            if (!(uk.cR(property.bM(""))))
            {
                minimumVersion = uk.t(property.bM(""), 1, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (version >= minimumVersion && !uk.cR(selectColumn))
            {
                if (selectColumn.IndexOf(',') > 0)
                {
                    string[] selectColumnList = uk.gm(selectColumn, true);
                    foreach (string column in selectColumnList)
                    {
                        if (!(set.Contains(column)))
                        {
                            set.Add(column);
                        }
                    }
                }
                else
                {
                    if (!(set.Contains(selectColumn)))
                    {
                        set.Add(selectColumn);
                    }
                }
            }
        }
        #endregion


        private enum CountMode
        {
            None = 0,
            CountOnly = 1,
            InlineCount = 2
        }
        #region Private variables

        private jG metadata = null; 
        private string includeColumns = "";
        private string columnSelectionMode = "";
        private string columnPrefix = "";
        private double metaVersion = 8.00;
        private CountMode countMode = CountMode.None; 
        private bool usePropertyEntries = false; 
        private string customFieldFormat = "";
        private string aggregateColumns = "";
        private string aggregateElements = "";
        private string aggregateKeys = "";
        private bool preserveWhitespace = false; 
        private Bfj aggregateMaps = new Bfj();
        private string indexedPrefixes = "";
        private string idValue = ""; 
        private bool isPrefixedId = false; 
        private string modifiedFrom = "";
        private string modifiedTo = ""; 
        private string dateFrom = ""; 
        private string dateTo = ""; 
        private string nameMatch = ""; 
        private string refNumberMatch = ""; 
        private string balanceEquals = ""; 
        private string balanceFrom = ""; 
        private string balanceTo = ""; 
        private string paidStatus = "ALL"; 
        private string activeStatus = "ALL";
        private string detailLevel = ""; 
        private Bao deletedTypes = new Bao(); 
        private Bao types = new Bao();
        #endregion
    }
}
