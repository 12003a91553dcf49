/*
 * Builds qbXML query requests from the search settings, sends them through the QbxmlSession base,
 * and turns each response into an ItemList of records. A caller sets the query type and criteria,
 * through the short setters, the QueryFilterValues held in n, or Config, and then calls Search or
 * SearchNext. Search runs ValidateQueryType and BuildRequest, and in send mode it also runs
 * SendRequest and ParseResponse. BuildRequest picks one filter builder by query type (time
 * tracking, vehicle mileage, list, transaction or special criteria) unless raw criteria XML
 * replaces all of them. ParseResponse hands the text to the nested pF handler, which checks status
 * codes and then collects each record element with its ListID or TxnID and its name through
 * XmlPathReader events. The iterator id and remaining count read from the response feed the next
 * SearchNext call, which continues or stops the iterator on the same session.
 */
using System;
using System.Web;

namespace rqo240H
{
	/// <summary>
	/// Builds qbXML query requests, runs them and parses the query responses.
	/// </summary>
	internal sealed class QbxmlQuery : QbxmlSession
	{
		/// <summary>
		/// Codes stored in currentQueryType. GetQueryName turns each code into the qbXML query
		/// name, while codes without a fixed name take their name from documentType.
		/// </summary>
		private const int QueryTypeNone = 0;
		private const int QueryTypeVendor = 1;
		private const int QueryTypeEmployee = 2;
		private const int QueryTypeBill = 3;
		private const int QueryTypeInvoice = 4;
		private const int QueryTypeCreditMemo = 5;
		private const int QueryTypeVendorCredit = 6;
		private const int QueryTypeSalesReceipt = 7;
		private const int QueryTypePurchaseOrder = 8;
		private const int QueryTypeCheck = 9;
		private const int QueryTypeCreditCardCredit = 10;
		private const int QueryTypeCreditCardCharge = 11;
		private const int QueryTypeCustomer = 12;
		private const int QueryTypeEstimate = 13;
		private const int QueryTypeSalesOrder = 14;
		private const int QueryTypeTimeTracking = 15;
		private const int QueryTypeReceivePayment = 16;
		private const int QueryTypeJournalEntry = 17;
		private const int QueryTypeItem = 18;
		private const int QueryTypeAccount = 19;
		private const int QueryTypeDeposit = 20;
		private const int QueryTypeInventoryAdjustment = 21;
		private const int QueryTypePriceLevel = 22;
		private const int QueryTypeClass = 23;
		private const int QueryTypeCustomerType = 24;
		private const int QueryTypeJobType = 25;
		private const int QueryTypePaymentMethod = 26;
		private const int QueryTypePayrollItemWage = 27;
		private const int QueryTypeSalesTaxCode = 28;
		private const int QueryTypeShipMethod = 29;
		private const int QueryTypeSalesRep = 30;
		private const int QueryTypeVendorType = 31;
		private const int QueryTypeBillToPay = 32;
		private const int QueryTypeItemAssembliesCanBuild = 33;
		private const int QueryTypeListDeleted = 34;
		private const int QueryTypePreferences = 35;
		private const int QueryTypeReceivePaymentToDeposit = 36;
		private const int QueryTypeSalesTaxPaymentCheck = 37;
		private const int QueryTypeTxnDeleted = 38;
		private const int QueryTypeItemReceipt = 39;
		private const int QueryTypeBillPaymentCheck = 40;
		private const int QueryTypeBillPaymentCreditCard = 41;
		private const int QueryTypeCharge = 42;
		private const int QueryTypeVehicleMileage = 43;
		/// <summary>
		/// TxnDocument and ListDocument lie outside the 1 to 43 range that
		/// SupportsIncludeRetElements accepts directly, so they go through its documentType test.
		/// IsTransactionQuery counts the first and IsListQuery counts the second.
		/// </summary>
		private const int QueryTypeTxnDocument = 100;
		private const int QueryTypeListDocument = 101;

		/// <summary>
		/// For Item queries, the value from n.jG() is compared with these codes to choose the
		/// subtype request name. For example, 1 gives ItemService, and an unmatched value falls
		/// back to documentType.
		/// </summary>
		private const int ItemTypeAll = 0;
		private const int ItemTypeService = 1;
		private const int ItemTypeInventory = 2;
		private const int ItemTypeNonInventory = 3;
		private const int ItemTypePayment = 4;
		private const int ItemTypeDiscount = 5;
		private const int ItemTypeSalesTax = 6;
		private const int ItemTypeSubtotal = 7;
		private const int ItemTypeOtherCharge = 8;
		private const int ItemTypeInventoryAssembly = 9;
		private const int ItemTypeGroup = 10;
		private const int ItemTypeSalesTaxGroup = 11;
		/// <summary>
		/// No code 12 exists. Code 13 also suppresses the OwnerID element in both BuildRequest and
		/// SearchNext.
		/// </summary>
		private const int ItemTypeSites = 13;

		/// <summary>
		/// Set through l(), which accepts only these two values. In build-only mode, Search and
		/// SearchNext store the request XML and return without sending anything.
		/// </summary>
		private const int ModeSend = 0;
		private const int ModeBuildOnly = 1;

		/// <summary>
		/// Stored in metaDataType by the MetaDataType setting, which accepts any integer.
		/// </summary>
		private const int MetaDataNone = 0;
		private const int MetaDataOnly = 1;
		private const int MetaDataAndResponseData = 2;

		/// <summary>
		/// Compared with n.T() in BuildListFilter. Any other value writes no ActiveStatus element.
		/// </summary>
		private const int ActiveStatusActiveOnly = 1;
		private const int ActiveStatusInactiveOnly = 2;
		private const int ActiveStatusAll = 3;

		private const int AccountTypeAny = 0;

		/// <summary>
		/// Compared with n.WK() for Invoice, Bill and Charge queries only. Any other value writes
		/// no PaidStatus element.
		/// </summary>
		private const int PaidStatusPaidOnly = 2;
		private const int PaidStatusNotPaidOnly = 3;

		/// <summary>
		/// Request Criteria: query type
		/// </summary>
		internal int currentQueryType;
		/// <summary>
		/// Request Criteria: name of the document type for document searches
		/// </summary>
		private string documentType;

		/// <summary>
		/// Request Criteria: maximum number of items to return
		/// </summary>
		private int maxResults;

		/// <summary>
		/// operating mode of the search
		/// </summary>
		private int mode;

		/// <summary>
		/// Request Criteria: generated request XML
		/// </summary>
		private string requestXml;

		/// <summary>
		/// Response Criteria: QB xml response
		/// </summary>
		private string responseXml;

		/// <summary>
		/// Response Criteria: result set returned by the request
		/// </summary>
		protected internal ItemList fiz;
		/// <summary>
		/// Resets all properties to their default value.
		/// </summary>
		internal void K()
		{
			// The default mode is sending, and the request and response text of an earlier search
			// are dropped.
			mode = ModeSend;
			requestXml = "";
			responseXml = "";
			// Iteration is on by default. The iterator id and count from the last response are
			// cleared so that SearchNext cannot continue an iterator that belongs to an earlier
			// search.
			iterateResults = true;
			iteratorId = "";
			// A reset does not clear includeRetElements, the filter element names or events.
			rawSearchCriteriaXml = "";
			transactionDetailLevelFilter = "";
			iteratorRemainingCount = 0;
			// The request flags return to their defaults: reference numbers are not
			// case-sensitive, linked transactions are off, and line items are included.
			refNumberCaseSensitive = false;
			includeLinkedTxns = false;
			includeLineItems = true;
			// QueryTypeNone makes ValidateQueryType throw error 201 until a query type is set
			// again.
			currentQueryType = QueryTypeNone;
			maxResults = 0;
			documentType = "";
			findWithChildren = false;

			// A new result list and a new criteria object replace the old ones. Any reference a
			// caller got earlier from D() or e() still points to the old objects and does not see
			// later searches.
			fiz = new ItemList();
			this.n = new QueryFilterValues();

			// Names-only is off, component lines are on, the iterator is not stopped, the header
			// and footer are written, no metadata is requested and the result count is zero.
			retrieveNamesOnly = false;
			includeComponentLineItems = true;
			stopIterator = false;
			fullRequest = true;
			metaDataType = MetaDataNone;
			resultCount = 0;
		}

		/// <summary>
		/// Request Criteria: Search Criteria Component
		/// </summary>
		internal QueryFilterValues n = new QueryFilterValues();

		/// <summary> storage for the CaseSensitive property </summary>
		private bool refNumberCaseSensitive = false;

		/// <summary> storage for the IncludeLinkedTxns property </summary>
		private bool includeLinkedTxns = false;

		/// <summary> storage for the IncludeLineItems property </summary>
		private bool includeLineItems = true;

		/// <summary> storage for the FindWithChildren pseudo-property </summary>
		private bool findWithChildren = false;

		/// <summary> Request Criteria: storage for the IterateResults property </summary>
		private bool iterateResults = true;

		/// <summary> Response Criteria: number of results left for the iterator </summary>
		private int iteratorRemainingCount = 0;

		/// <summary> Response Criteria: iterator id returned by the request </summary>
		private string iteratorId = "";

		/// <summary> Request Criteria: comma separated elements to include in the response </summary>
		private string includeRetElements = "";

		/// <summary> Request Criteria: XML search criteria </summary>
		private string rawSearchCriteriaXml = "";

		/// <summary> Request Criteria: transaction detail level filter </summary>
		private string transactionDetailLevelFilter = "";

		/// <summary> storage for the RetrieveNamesOnly property </summary>
		private bool retrieveNamesOnly = false;

		/// <summary> storage for the IncludeComponentLineItems property </summary>
		private bool includeComponentLineItems = true;

		/// <summary> storage for the StopIterator property </summary>
		private bool stopIterator = false;

		/// <summary> storage for the FullRequest property </summary>
		private bool fullRequest = true;

		/// <summary> storage for the MetaDataType property </summary>
		private int metaDataType = MetaDataNone;

		/// <summary> storage for the ResultCount property </summary>
		private int resultCount = 0;

		/// <summary> Request Criteria: TxnDateRangeFilterName </summary>
		private string txnDateRangeFilterName = "TxnDateRangeFilter";

		/// <summary> Request Criteria: DateRangeFilterName </summary>
		private string modifiedDateRangeFilterName = "ModifiedDateRangeFilter";

		/// <summary> Request Criteria: AccountName </summary>
		private string accountFilterName = "AccountFilter";

		/// <summary> Request Criteria: ClassName </summary>
		private string classFilterName = "ClassFilter";

		/// <summary> Request Criteria: EntityName </summary>
		private string entityFilterName = "EntityFilter";

		/// <summary> Request Criteria: ItemName </summary>
		private string itemFilterName = "ItemFilter";

		/// <summary>
		/// Passes owner to QbxmlSession and takes events from connection only when connection is a
		/// QbxmlQueryEvents.
		/// </summary>
		public QbxmlQuery(object connection, object owner) : base(owner)
		{
			// A connection of any other type leaves events unchanged.
			bool skip = !(connection is QbxmlQueryEvents);

			if (!skip)
			{
				events = (QbxmlQueryEvents)connection;
			}

			// K() runs last, so every request and response field starts from its reset value
			// whatever the connection type was.
			this.K();
		}

		/// <summary>
		/// Sets the iterator id.
		/// </summary>
		/// <param name="value">new value</param>
		public void T(string value)
		{
			// ParseResponse normally fills this from the response element. SearchNext sends it in
			// its iteratorID attribute.
			iteratorId = value;
		}

		/// <summary>
		/// Sets the number of results left for the iterator.
		/// </summary>
		/// <param name="value">new value</param>
		public void x(int value)
		{
			// ParseResponse sets this from the response. SearchNext refuses to run while this
			// value is zero or less.
			iteratorRemainingCount = value;
		}

		/// <summary>
		/// Sets true to include transactions that are linked to specified transaction.
		/// </summary>
		/// <param name="value">new value</param>
		public void F(bool value)
		{
			// Has an effect only for the transaction types listed in IncludesLinkedTxns. All other
			// types never get an IncludeLinkedTxns element.
			includeLinkedTxns = value;
		}

		/// <summary>
		/// Sets whether or not line item details are included in the response.
		/// </summary>
		/// <param name="value">new value</param>
		public void r(bool value)
		{
			// When true, transaction queries other than Charge get IncludeLineItems outside online
			// sessions. When false, BuildAssembly document queries may write
			// IncludeComponentLineItems instead.
			includeLineItems = value;
		}

		/// <summary>
		/// query-type constant for a search
		/// </summary>
		/// <param name="value">new value</param>
		public void p(int value)
		{
			// The value is not checked here. A zero or version-limited type is caught by
			// ValidateQueryType when the request is built, and an unknown code takes its query
			// name from documentType.
			currentQueryType = value;
		}

		/// <summary>
		/// maximum number of items to return
		/// </summary>
		/// <param name="value">new value</param>
		public void e(int value)
		{
			// Zero means no MaxReturned element and no iterator. A positive value is also the page
			// size that SearchNext sends on each call.
			maxResults = value;
		}

		/// <summary>
		/// Sets true to indicate whether or not iterative queries should be used
		/// </summary>
		/// <param name="value">new value</param>
		public void u(bool value)
		{
			// Read by UseIterator before it starts an iterator, and required to be true by
			// SearchNext.
			iterateResults = value;
		}

		/// <summary>
		/// Sets the name of the Document type for document searches
		/// </summary>
		/// <param name="value">new value</param>
		public void y(string value)
		{
			// Used as the query name for codes 100 and 101 and for unknown codes. It is also
			// compared with fixed names such as BuildAssembly and Transaction when filters are
			// built.
			documentType = value;
		}

		/// <summary>
		/// Sets the value indicating whether a search should return only the ListID, FullName and Name elements from the query.
		/// </summary>
		/// <param name="value">new value</param>
		public void K(bool value)
		{
			// When true, BuildListFilter adds the ListID, FullName and Name IncludeRetElement
			// entries for version 4.0 and later. The IncludeRetElements setting and the OwnerID
			// element are then skipped.
			retrieveNamesOnly = value;
		}

		/// <summary>
		/// Sets the result set from the current search
		/// </summary>
		/// <param name="value">new value</param>
		public void b(string value)
		{
			// The response is parsed before it is stored, so if ParseResponse throws, responseXml
			// keeps its previous value.
			this.ParseResponse(value);
			responseXml = value;
		}

		/// <summary>
		/// selects the operating mode for the search
		/// </summary>
		/// <param name="value">new value</param>
		public void l(int value)
		{
			// Any other value, for example 2, raises error 832 and leaves the mode unchanged.
			bool valid = value == ModeBuildOnly || value == ModeSend;

			if (!valid)
			{
				throw new QbxmlException(832, "Invalid request mode.");
			}
			this.mode = value;
		}

		/// <summary>
		/// A response criteria that gets the iterator id returned by the request
		/// </summary>
		/// <returns>the iterator id</returns>
		public string N()
		{
			return iteratorId;
		}

		/// <summary>
		/// A response criteria that gets the number of results left for the iterator
		/// </summary>
		/// <returns>the remaining count</returns>
		public int O()
		{
			return iteratorRemainingCount;
		}

		/// <summary>
		/// Gets whether or not line item details are included in the response.
		/// </summary>
		/// <returns></returns>
		public bool y()
		{
			return includeLineItems;
		}

		/// <summary>
		/// A request criteria that indicates the maximum number of items the request processor should return
		/// </summary>
		/// <returns>value of MaxResults</returns>
		public int p()
		{
			return maxResults;
		}

		/// <summary>
		/// A response criteria that gets the result set returned by the query
		/// </summary>
		/// <returns>the result set</returns>
		public ItemList D()
		{
			// ParseResponse and K() both replace this list with a new one, so a reference held
			// from an earlier call does not see later results.
			return fiz;
		}

		/// <summary>
		/// Gets the value indicating whether iterative queries should be used
		/// </summary>
		/// <returns>value of IterateResults</returns>
		public bool b()
		{
			return iterateResults;
		}

		/// <summary>
		/// Gets the search criteria
		/// </summary>
		/// <returns>value of SearchCriteria</returns>
		public QueryFilterValues e()
		{
			// Returns the live criteria object, so changes made through it affect the next request
			// that is built.
			return this.n;
		}

		/// <summary>
		/// Gets the value indicating whether a search should return only the ListID and Name elements from the query.
		/// </summary>
		/// <returns>value of RetrieveNamesOnly</returns>
		public bool i()
		{
			return retrieveNamesOnly;
		}

		/// <summary>
		/// Gets whether component line items are included in build assembly responses.
		/// </summary>
		/// <returns></returns>
		public bool r()
		{
			return includeComponentLineItems;
		}

		/// <summary>
		/// gets the generated request XML
		/// </summary>
		/// <returns></returns>
		public string GetRequestXml()
		{
			// Holds the last request built by Search or SearchNext. The request is kept in
			// build-only mode too.
			return requestXml;
		}

		/// <summary>
		/// gets the operating mode for this search
		/// </summary>
		/// <returns></returns>
		public int GetMode()
		{
			return this.mode;
		}

		/// <summary>
		/// gets the current result set from the search
		/// </summary>
		/// <returns></returns>
		public string GetResponseXml()
		{
			// Set only after a response has been parsed without throwing.
			return responseXml;
		}

		/// <summary>
		/// A function for proper qbXMLRP parameter validation
		/// </summary>
		private void ValidateQueryType()
		{
			// Checks only the minimum qbXML version for each type, through IsVersionAtLeast. Types
			// not listed have no requirement, so a code such as 18 passes at any version.
			int queryType = currentQueryType;
			bool supported;

			switch (queryType)
			{
				// Zero means no type has been set since construction or since the last K().
				case QueryTypeNone:
					throw new QbxmlException(201, "QueryType must be specified prior to search.");
				// For example, a PriceLevel search with version 3.0 fails this check and raises
				// error 752.
				case QueryTypePriceLevel:
					supported = IsVersionAtLeast("4.0");
					if (!supported)
					{
						throw new QbxmlException(752, "QBXMLVersion must be 4.0 or greater for a Price Level search.");
					}
					break;
				case QueryTypeSalesOrder:
					supported = IsVersionAtLeast("2.1");
					if (!supported)
					{
						throw new QbxmlException(752, "QBXMLVersion must be 2.1 or greater for a Sales Order search.");
					}
					break;
				// These ten types share the 2.0 minimum.
				case QueryTypeDeposit:
				case QueryTypeInventoryAdjustment:
				case QueryTypeBillToPay:
				case QueryTypeListDeleted:
				case QueryTypeReceivePaymentToDeposit:
				case QueryTypeSalesTaxPaymentCheck:
				case QueryTypeTxnDeleted:
				case QueryTypeBillPaymentCheck:
				case QueryTypeBillPaymentCreditCard:
				case QueryTypeCharge:
					supported = IsVersionAtLeast("2.0");
					if (!supported)
					{
						throw new QbxmlException(752, "QBXMLVersion must be 2.0 or greater for this QueryType.");
					}
					break;
				case QueryTypeItemAssembliesCanBuild:
					supported = IsVersionAtLeast("5.0");
					if (!supported)
					{
						throw new QbxmlException(752, "QBXMLVersion must be 5.0 or greater for an Item Assemblies Can Build search.");
					}
					break;
				case QueryTypeReceivePayment:
				case QueryTypePreferences:
					supported = IsVersionAtLeast("1.1");
					if (!supported)
					{
						throw new QbxmlException(752, "QBXMLVersion must be 1.1 or greater for this QueryType.");
					}
					break;
				case QueryTypeItemReceipt:
					supported = IsVersionAtLeast("3.0");
					if (!supported)
					{
						throw new QbxmlException(752, "QBXMLVersion must be 3.0 or greater for this QueryType.");
					}
					break;
				case QueryTypeVehicleMileage:
					supported = IsVersionAtLeast("6.0");
					if (!supported)
					{
						throw new QbxmlException(752, "QBXMLVersion must be 6.0 or greater for this QueryType.");
					}
					break;
			}
		}

		/// <summary>
		/// Determines whether or not the request starts an iterator
		/// </summary>
		/// <returns></returns>
		private bool UseIterator()
		{
			bool result;
			// On point of sale, an iterator needs IterateResults on, maxResults above zero and no
			// exact reference number from n.jl(). Once those hold, it starts for any type and
			// version.
			bool skip = !base.IsPointOfSale() || !b() || this.p() <= 0 || !this.n.jl().Equals("");

			if (!skip)
			{
				result = true;
			}
			else
			{
				// Outside point of sale, the same three conditions apply together with version 5.0
				// or later, and the query type then decides.
				skip = !IsVersionAtLeast("5.0") || !iterateResults || this.p() <= 0 || !this.n.jl().Equals("");
				if (!skip)
				{
					// These types never get an iterator, which matches the types that SearchNext
					// refuses. For example, an Invoice search with version 5.0, IterateResults
					// true and maxResults 50 returns true, while an Account search with the same
					// settings returns false.
					switch (currentQueryType)
					{
						case QueryTypeEmployee:
						case QueryTypeAccount:
						case QueryTypePriceLevel:
						case QueryTypeClass:
						case QueryTypeCustomerType:
						case QueryTypeJobType:
						case QueryTypePaymentMethod:
						case QueryTypePayrollItemWage:
						case QueryTypeSalesTaxCode:
						case QueryTypeShipMethod:
						case QueryTypeSalesRep:
						case QueryTypeVendorType:
						case QueryTypeBillToPay:
						case QueryTypeItemAssembliesCanBuild:
						case QueryTypeListDeleted:
						case QueryTypePreferences:
						case QueryTypeReceivePaymentToDeposit:
						case QueryTypeTxnDeleted:
							result = false;
							break;
						default:
							result = true;
							break;
					}
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		///  This method builds the qbXML request text
		/// </summary>
		/// <returns></returns>
		public string BuildRequest()
		{
			// Validation runs first, so a missing type or a version that is too low throws before
			// any request text or iterator state changes.
			ValidateQueryType();
			// The iterator id and count of the previous response are cleared because each built
			// request starts a fresh search. ParseResponse sets them again from the new response.
			iteratorId = "";
			iteratorRemainingCount = 0;

			// GetRequestHeader(3) comes from QbxmlSession. With fullRequest false, the header and
			// footer are left out and only the query element is produced.
			string request = fullRequest ? GetRequestHeader(3) : "";

			// For example, QueryTypeInvoice gives <InvoiceQueryRq. The tag is left open so that
			// the iterator and metaData attributes can follow.
			request = request + "<" + GetRequestElementName();

			string result;

			// The iterator="Start" attribute is added only when UseIterator agrees, and that
			// always requires maxResults above zero.
			bool skip = !UseIterator();

			if (!skip)
			{
				request += " iterator=\"Start\"";
			}
			// MetaDataType values other than 1 and 2 add no attribute.
			skip = metaDataType == MetaDataNone;

			if (!skip)
			{
				skip = !(metaDataType == MetaDataOnly);
				if (!skip)
				{
					request += " metaData=\"MetaDataOnly\"";
				}
				else
				{
					skip = !(metaDataType == MetaDataAndResponseData);
					if (!skip)
					{
						request += " metaData=\"MetaDataAndResponseData\"";
					}
				}
			}
			request += ">";

			// A non-empty rawSearchCriteriaXml is written as it stands and replaces every
			// generated part of the body: the filters, the IncludeRetElement entries and OwnerID.
			skip = !(rawSearchCriteriaXml.Length == 0);
			if (!skip)
			{
				skip = !(currentQueryType == QueryTypeTimeTracking);

				if (!skip)
				{
					request += BuildTimeTrackingFilter();
				}
				else
				{
					skip = !(currentQueryType == QueryTypeVehicleMileage);
					if (!skip)
					{
						request += BuildVehicleMileageFilter();
					}
					else
					{
						// TimeTracking and VehicleMileage are checked before the list and
						// transaction tests. Any type outside those groups falls through to BuildSpecialCriteria for
						// its special criteria.
						skip = !IsListQuery();
						if (!skip)
						{
							request += BuildListFilter();
						}
						else
						{
							skip = !IsTransactionQuery();
							if (!skip)
							{
								request += BuildTransactionFilter();
							}
							else
							{
								request += BuildSpecialCriteria();
							}
						}
					}
				}
				// The IncludeRetElement entries follow the filter, whichever builder produced it.
				request += BuildIncludeRetElements();

				// OwnerID is requested only for version 2.0 or later, outside online sessions, and
				// when names-only is off.
				skip = !IsVersionAtLeast("2.0") || base.IsOnline() || this.i();

				if (!skip)
				{
					// Types in this list never get OwnerID, and neither do searches whose n.jG()
					// equals ItemTypeSites.
					skip = currentQueryType == QueryTypeTimeTracking || currentQueryType == QueryTypeTxnDocument || currentQueryType == QueryTypeListDocument || currentQueryType == QueryTypePriceLevel || currentQueryType == QueryTypeClass || currentQueryType == QueryTypeCustomerType || currentQueryType == QueryTypeJobType || currentQueryType == QueryTypePaymentMethod || currentQueryType == QueryTypePayrollItemWage || currentQueryType == QueryTypeSalesTaxCode || currentQueryType == QueryTypeShipMethod || currentQueryType == QueryTypeSalesRep || currentQueryType == QueryTypeVendorType || currentQueryType == QueryTypeListDeleted || currentQueryType == QueryTypeTxnDeleted || currentQueryType == QueryTypeBillToPay || currentQueryType == QueryTypeItemAssembliesCanBuild || currentQueryType == QueryTypePreferences || currentQueryType == QueryTypeReceivePaymentToDeposit || currentQueryType == QueryTypeVehicleMileage || e().jG() == ItemTypeSites;

					if (!skip)
					{
						request += "<OwnerID>0</OwnerID>";
					}
				}
			}
			else
			{
				request += rawSearchCriteriaXml;
			}
			// The closing tag is built from the same GetQueryName result, so it matches the
			// opening tag.
			request = request + "</" + GetRequestElementName() + ">";

			request += fullRequest ? base.GetRequestFooter() : "";

			// Example: take an Invoice search with maxResults 25 and version 5.0, not on point of
			// sale or online, with otherwise empty criteria. It yields <InvoiceQueryRq
			// iterator="Start"><MaxReturned>25</MaxReturned><IncludeLineItems>true</IncludeLineItems><OwnerID>0</OwnerID></InvoiceQueryRq>
			// between the header and the footer.
			result = request;

			return result;

		}

		/// <summary>
		/// check whether the current query supports IncludeRetElement
		/// </summary>
		/// <returns>true if IncludeRetElement is supported, false otherwise</returns>
		private bool SupportsIncludeRetElements()
		{
			bool result;
			// QueryTypeNone never supports IncludeRetElement.
			bool skip = !(currentQueryType == QueryTypeNone);
			if (!skip)
			{
				result = false;
			}
			else
			{
				// Codes 1 to 43 are supported, except ItemAssembliesCanBuild.
				skip = currentQueryType < QueryTypeVendor || currentQueryType > QueryTypeVehicleMileage || currentQueryType == QueryTypeItemAssembliesCanBuild;

				if (!skip)
				{
					result = true;
				}
				else
				{
					// Document queries are supported only when documentType is non-empty and is
					// none of these report and special names. Any other code, such as 44, is not
					// supported.
					skip = currentQueryType != QueryTypeTxnDocument && currentQueryType != QueryTypeListDocument || (documentType.Length <= 0 || documentType.Equals("AgingReport") || documentType.Equals("BarCode") || documentType.Equals("BudgetSummaryReport") || documentType.Equals("CustomDetailReport") || documentType.Equals("CustomSummaryReport") || documentType.Equals("DataEventRecoveryInfo") || documentType.Equals("Form1099CategoryAccountMapping") || documentType.Equals("GeneralSummaryReport") || documentType.Equals("ItemAssembliesCanBuild") || documentType.Equals("JobReport") || documentType.Equals("PayrollDetailReport") || documentType.Equals("PayrollSummaryReport")) || documentType.Equals("TimeReport");
					if (!skip)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Executes the QuickBooks search
		/// </summary>
		public void Search()
		{
			string response;
			// A null n raises error 201 before any request is built. This can happen because the
			// field is internal.
			bool skip = !(this.n == null);

			if (!skip)
			{
				throw new QbxmlException(201, "You must set the SearchCriteria.");
			}
			// The request is built and stored before the mode is checked, so in build-only mode
			// GetRequestXml still returns it.
			requestXml = BuildRequest();
			skip = !(this.mode == ModeBuildOnly);

			if (!skip)
			{
				return;
			}
			// SendRequest comes from QbxmlSession. The response is parsed before responseXml is
			// assigned.
			response = SendRequest(requestXml);
			this.ReportRequestText("Parsing XML Response.");

			this.ParseResponse(response);
			responseXml = response;
		}

		/// <summary>
		/// returns the qbXML query name for the query type set in this.QueryType
		/// </summary>
		/// <returns></returns>
		private string GetQueryName()
		{
			string result;

			int queryType = currentQueryType;

			// Each fixed type maps to its qbXML base name. GetRequestElementName adds QueryRq to
			// this name, and GetResponseElementName adds Ret for types other than Item.
			switch (queryType)
			{
				case QueryTypeCustomer:
					result = "Customer";
					break;
				case QueryTypeVendor:
					result = "Vendor";
					break;
				case QueryTypeEmployee:
					result = "Employee";
					break;
				case QueryTypeBill:
					result = "Bill";
					break;
				case QueryTypeInvoice:
					result = "Invoice";
					break;
				case QueryTypeSalesReceipt:
					result = "SalesReceipt";
					break;
				case QueryTypePurchaseOrder:
					result = "PurchaseOrder";
					break;
				case QueryTypeCreditMemo:
					result = "CreditMemo";
					break;
				case QueryTypeVendorCredit:
					result = "VendorCredit";
					break;
				case QueryTypeCheck:
					result = "Check";
					break;
				case QueryTypeCreditCardCredit:
					result = "CreditCardCredit";
					break;
				case QueryTypeCreditCardCharge:
					result = "CreditCardCharge";
					break;
				case QueryTypeEstimate:
					result = "Estimate";
					break;
				case QueryTypeSalesOrder:
					result = "SalesOrder";
					break;
				case QueryTypeTimeTracking:
					result = "TimeTracking";
					break;
				case QueryTypeReceivePayment:
					result = "ReceivePayment";
					break;
				case QueryTypeJournalEntry:
					result = "JournalEntry";
					break;
				case QueryTypeAccount:
					result = "Account";
					break;
				case QueryTypeDeposit:
					result = "Deposit";
					break;
				case QueryTypeInventoryAdjustment:
					result = "InventoryAdjustment";
					break;
				case QueryTypePriceLevel:
					result = "PriceLevel";
					break;
				case QueryTypeItem:
					// For Item searches, n.jG() chooses the subtype. For example, 2 gives
					// ItemInventory and 13 gives ItemSites.
					switch (this.n.jG())
					{
						case ItemTypeAll:
							result = "Item";
							break;
						case ItemTypeService:
							result = "ItemService";
							break;
						case ItemTypeInventory:
							result = "ItemInventory";
							break;
						case ItemTypeNonInventory:
							result = "ItemNonInventory";
							break;
						case ItemTypePayment:
							result = "ItemPayment";
							break;
						case ItemTypeDiscount:
							result = "ItemDiscount";
							break;
						case ItemTypeSalesTax:
							result = "ItemSalesTax";
							break;
						case ItemTypeSubtotal:
							result = "ItemSubtotal";
							break;
						case ItemTypeOtherCharge:
							result = "ItemOtherCharge";
							break;
						case ItemTypeInventoryAssembly:
							result = "ItemInventoryAssembly";
							break;
						case ItemTypeGroup:
							result = "ItemGroup";
							break;
						case ItemTypeSalesTaxGroup:
							result = "ItemSalesTaxGroup";
							break;
						case ItemTypeSites:
							result = "ItemSites";
							break;
						// An item type value without a case, such as 12, falls back to
						// documentType.
						default:
							result = documentType;
							break;
					}
					break;
				case QueryTypeClass:
					result = "Class";
					break;
				case QueryTypeCustomerType:
					result = "CustomerType";
					break;
				case QueryTypeJobType:
					result = "JobType";
					break;
				case QueryTypePaymentMethod:
					result = "PaymentMethod";
					break;
				case QueryTypePayrollItemWage:
					result = "PayrollItemWage";
					break;
				case QueryTypeSalesTaxCode:
					result = "SalesTaxCode";
					break;
				case QueryTypeShipMethod:
					result = "ShipMethod";
					break;
				case QueryTypeSalesRep:
					result = "SalesRep";
					break;
				case QueryTypeVendorType:
					result = "VendorType";
					break;
				case QueryTypeBillToPay:
					result = "BillToPay";
					break;
				case QueryTypeItemAssembliesCanBuild:
					result = "ItemAssembliesCanBuild";
					break;
				case QueryTypeListDeleted:
					result = "ListDeleted";
					break;
				case QueryTypePreferences:
					result = "Preferences";
					break;
				case QueryTypeReceivePaymentToDeposit:
					result = "ReceivePaymentToDeposit";
					break;
				case QueryTypeSalesTaxPaymentCheck:
					result = "SalesTaxPaymentCheck";
					break;
				case QueryTypeTxnDeleted:
					result = "TxnDeleted";
					break;
				case QueryTypeItemReceipt:
					result = "ItemReceipt";
					break;
				case QueryTypeBillPaymentCheck:
					result = "BillPaymentCheck";
					break;
				case QueryTypeBillPaymentCreditCard:
					result = "BillPaymentCreditCard";
					break;
				case QueryTypeCharge:
					result = "Charge";
					break;
				case QueryTypeVehicleMileage:
					result = "VehicleMileage";
					break;
				// Codes 100 and 101, and any unknown code, use documentType as the name. An empty
				// documentType therefore gives the bare element names QueryRq and Ret.
				default:
					result = documentType;
					break;
			}
			return result;
		}

		/// <summary>
		/// returns the qbXML response element for the query type set in this.QueryType
		/// </summary>
		/// <returns></returns>
		private string GetResponseElementName()
		{
			string result;
			// Item responses can hold several Ret element names, so the pattern Item*Ret is passed
			// to pF, whose F and DoesNotStartWithRecord treat the asterisk specially. This holds
			// even when a single item subtype was requested.
			bool skip = !(currentQueryType == QueryTypeItem);
			if (!skip)
			{
				result = "Item*Ret";
			}
			else
			{
				result = GetQueryName() + "Ret";
			}
			return result;
		}

		/// <summary>
		/// Gets the name of the query element in qbXML
		/// </summary>
		/// <returns></returns>
		private string GetRequestElementName()
		{
			// For example, SalesOrder gives SalesOrderQueryRq, and an Item search with n.jG()
			// equal to 1 gives ItemServiceQueryRq.
			string result = GetQueryName() + "QueryRq";
			return result;
		}

		/// <summary>
		/// Indicates whether or not the current query type is a list query.
		/// </summary>
		/// <returns></returns>
		internal bool IsListQuery()
		{
			// These types use BuildListFilter. TimeTracking and VehicleMileage are routed in
			// BuildRequest before this test is reached.
			bool result = currentQueryType == QueryTypeCustomer || currentQueryType == QueryTypeVendor || currentQueryType == QueryTypeEmployee || currentQueryType == QueryTypeListDocument || currentQueryType == QueryTypeItem || currentQueryType == QueryTypePriceLevel || currentQueryType == QueryTypeClass || currentQueryType == QueryTypeCustomerType || currentQueryType == QueryTypeJobType || currentQueryType == QueryTypePaymentMethod || currentQueryType == QueryTypePayrollItemWage || currentQueryType == QueryTypeSalesTaxCode || currentQueryType == QueryTypeShipMethod || currentQueryType == QueryTypeSalesRep || currentQueryType == QueryTypeVendorType || currentQueryType == QueryTypeAccount;
			return result;
		}

		/// <summary>
		/// Indicates whether or not the current query type is a transaction query.
		/// </summary>
		/// <returns></returns>
		internal bool IsTransactionQuery()
		{
			bool result;
			// These types use BuildTransactionFilter and get IncludeLineItems in SearchNext. A
			// type that is in neither this list nor IsListQuery gets BuildSpecialCriteria.
			switch (currentQueryType)
			{
				case QueryTypeBill:
				case QueryTypeInvoice:
				case QueryTypeCreditMemo:
				case QueryTypeVendorCredit:
				case QueryTypeSalesReceipt:
				case QueryTypePurchaseOrder:
				case QueryTypeCheck:
				case QueryTypeCreditCardCredit:
				case QueryTypeCreditCardCharge:
				case QueryTypeEstimate:
				case QueryTypeSalesOrder:
				case QueryTypeReceivePayment:
				case QueryTypeJournalEntry:
				case QueryTypeDeposit:
				case QueryTypeInventoryAdjustment:
				case QueryTypeSalesTaxPaymentCheck:
				case QueryTypeItemReceipt:
				case QueryTypeBillPaymentCheck:
				case QueryTypeBillPaymentCreditCard:
				case QueryTypeCharge:
				case QueryTypeTxnDocument:
					result = true;
					break;
				default:
					result = false;
					break;
			}
			return result;
		}

		/// <summary>
		/// Wraps the n.G() and n.u() values in the element named by modifiedDateRangeFilterName,
		/// which the ModifiedDateRangeFilterName setting can change. When both values are empty the
		/// result is empty, and an empty side is simply left out.
		/// </summary>
		private string BuildModifiedDateRangeFilter()
		{
			string filter = "";
			string result;
			bool skip = this.n.G().Equals("") && this.n.u().Equals("");
			if (!skip)
			{
				filter = filter + "<" + modifiedDateRangeFilterName + ">";
				skip = this.n.G().Equals("");
				if (!skip)
				{
					filter = filter + "<FromModifiedDate>" + this.n.G() + "</FromModifiedDate>";
				}
				skip = this.n.u().Equals("");
				if (!skip)
				{
					filter = filter + "<ToModifiedDate>" + this.n.u() + "</ToModifiedDate>";
				}
				filter = filter + "</" + modifiedDateRangeFilterName + ">";
			}
			result = filter;
			return result;
		}

		/// <summary>
		/// Works like the modified-date builder but uses n.M() and n.K() with the FromTxnDate and
		/// ToTxnDate children. The wrapper name comes from txnDateRangeFilterName.
		/// </summary>
		private string BuildTxnDateRangeFilter()
		{
			string filter = "";
			string result;
			bool skip = this.n.M().Equals("") && this.n.K().Equals("");
			if (!skip)
			{
				filter = filter + "<" + txnDateRangeFilterName + ">";
				skip = this.n.M().Equals("");
				if (!skip)
				{
					filter = filter + "<FromTxnDate>" + this.n.M() + "</FromTxnDate>";
				}
				skip = this.n.K().Equals("");
				if (!skip)
				{
					filter = filter + "<ToTxnDate>" + this.n.K() + "</ToTxnDate>";
				}
				filter = filter + "</" + txnDateRangeFilterName + ">";
			}
			result = filter;
			return result;
		}

		/// <summary>
		/// Gets the filter element for use in a TimeTracking query.
		/// </summary>
		/// <returns></returns>
		private string BuildTimeTrackingFilter()
		{
			string filter = "";
			string result;
			// As in the other builders, a maxResults of zero writes no MaxReturned element.
			bool skip = maxResults == 0;

			if (!skip)
			{
				filter = filter + "<MaxReturned>" + maxResults + "</MaxReturned>";
			}
			filter += BuildModifiedDateRangeFilter();
			filter += BuildTxnDateRangeFilter();
			// The entity name and the entity id each add their own TimeTrackingEntityFilter, so
			// setting both writes two of these elements.
			skip = this.n.Wi().Equals("");
			if (!skip)
			{
				filter = filter + "<TimeTrackingEntityFilter><FullName>" + ExpandedXmlStreamParser.b(this.n.Wi()) + "</FullName></TimeTrackingEntityFilter>";
			}
			skip = this.n.Wh().Equals("");
			if (!skip)
			{
				filter = filter + "<TimeTrackingEntityFilter><ListID>" + ExpandedXmlStreamParser.b(this.n.Wh()) + "</ListID></TimeTrackingEntityFilter>";
			}
			result = filter;
			return result;
		}

		/// <summary>
		/// Gets the filter element for use in a VehicleMileage query.
		/// </summary>
		/// <returns></returns>
		private string BuildVehicleMileageFilter()
		{
			// Only MaxReturned and the two date-range filters are written. The entity, account,
			// item and name criteria are not used for this type.
			string filter = "";
			string result;
			bool skip = maxResults == 0;

			if (!skip)
			{
				filter = filter + "<MaxReturned>" + maxResults + "</MaxReturned>";
			}
			filter += BuildModifiedDateRangeFilter();
			filter += BuildTxnDateRangeFilter();
			result = filter;
			return result;
		}

		/// <summary>
		/// Gets the filter element for use with list queries.
		/// </summary>
		/// <returns></returns>
		private string BuildListFilter()
		{
			string filter = "";
			string result;
			bool skip = maxResults == 0;

			if (!skip)
			{
				filter = filter + "<MaxReturned>" + maxResults + "</MaxReturned>";
			}
			// The name and ListID values go in as direct children, without a wrapping filter
			// element.
			skip = this.n.Wi().Equals("");
			if (!skip)
			{
				filter = filter + "<FullName>" + ExpandedXmlStreamParser.b(this.n.Wi()) + "</FullName>";
			}
			skip = this.n.Wh().Equals("");
			if (!skip)
			{
				filter = filter + "<ListID>" + ExpandedXmlStreamParser.b(this.n.Wh()) + "</ListID>";
			}
			// At most one ActiveStatus element is written, because n.T() can equal only one of the
			// three values.
			skip = !(this.n.T() == ActiveStatusActiveOnly);
			if (!skip)
			{
				filter += "<ActiveStatus>ActiveOnly</ActiveStatus>";
			}
			skip = !(this.n.T() == ActiveStatusInactiveOnly);
			if (!skip)
			{
				filter += "<ActiveStatus>InactiveOnly</ActiveStatus>";
			}
			skip = !(this.n.T() == ActiveStatusAll);
			if (!skip)
			{
				filter += "<ActiveStatus>All</ActiveStatus>";
			}
			// Modified dates are written here as bare From and To elements rather than through
			// BuildModifiedDateRangeFilter. The ModifiedDateRangeFilterName setting therefore does
			// not affect list queries.
			skip = this.n.G().Equals("");
			if (!skip)
			{
				filter = filter + "<FromModifiedDate>" + this.n.G() + "</FromModifiedDate>";
			}
			skip = this.n.u().Equals("");
			if (!skip)
			{
				filter = filter + "<ToModifiedDate>" + this.n.u() + "</ToModifiedDate>";
			}
			// Only one name filter is written, chosen in the order Contains, StartsWith, EndsWith,
			// then range. For example, when both a Contains and a StartsWith value are set, only
			// Contains is sent.
			skip = this.n.h().Equals("");
			if (!skip)
			{
				filter = filter + "<NameFilter><MatchCriterion>Contains</MatchCriterion><Name>" + ExpandedXmlStreamParser.b(this.n.h()) + "</Name></NameFilter>";
			}
			else
			{
				skip = this.n.y().Equals("");
				if (!skip)
				{
					filter = filter + "<NameFilter><MatchCriterion>StartsWith</MatchCriterion><Name>" + ExpandedXmlStreamParser.b(this.n.y()) + "</Name></NameFilter>";
				}
				else
				{
					skip = this.n.x().Equals("");
					if (!skip)
					{
						filter = filter + "<NameFilter><MatchCriterion>EndsWith</MatchCriterion><Name>" + ExpandedXmlStreamParser.b(this.n.x()) + "</Name></NameFilter>";
					}
					else
					{
						// The range needs at least one bound, and either side can be left out.
						skip = this.n.V().Equals("") && this.n.i().Equals("");
						if (!skip)
						{
							filter += "<NameRangeFilter>";
							skip = this.n.V().Equals("");
							if (!skip)
							{
								filter = filter + "<FromName>" + ExpandedXmlStreamParser.b(this.n.V()) + "</FromName>";
							}
							skip = this.n.i().Equals("");
							if (!skip)
							{
								filter = filter + "<ToName>" + ExpandedXmlStreamParser.b(this.n.i()) + "</ToName>";
							}
							filter += "</NameRangeFilter>";
						}
					}
				}
			}
			// AccountType applies only to Account queries, and only when n.jV() differs from
			// AccountTypeAny.
			skip = !(currentQueryType == QueryTypeAccount);
			if (!skip)
			{
				skip = this.n.jV() == AccountTypeAny;
				if (!skip)
				{
					// The value from jy goes into the XML without ExpandedXmlStreamParser.b, unlike the name values.
					// The currency and date values below are treated the same way.
					filter = filter + "<AccountType>" + this.n.jy() + "</AccountType>";
				}
			}
			// Currency filtering needs version 8.0 or later. A currency ListID takes priority over
			// a currency name when both are set.
			skip = !IsVersionAtLeast("8.0");
			if (!skip)
			{
				skip = this.n.ji().Length <= 0;
				if (!skip)
				{
					filter = filter + "<CurrencyFilter><ListID>" + this.n.ji() + "</ListID></CurrencyFilter>";
				}
				else
				{
					skip = this.n.jh().Length <= 0;
					if (!skip)
					{
						filter = filter + "<CurrencyFilter><FullName>" + this.n.jh() + "</FullName></CurrencyFilter>";
					}
				}
			}
			// Total balance filters apply only to Customer and Vendor queries.
			skip = currentQueryType != QueryTypeCustomer && !(currentQueryType == QueryTypeVendor);
			if (!skip)
			{
				// The exception is raised only when all three values are non-empty. With one or
				// two of them set, each adds its own TotalBalanceFilter with GreaterThanEqual,
				// LessThanEqual or Equal as the operator.
				skip = this.n.e().Length <= 0 || this.n.D().Length <= 0 || !(this.n.F().Length > 0);
				if (!skip)
				{
					throw new QbxmlException(501, "Only one of TotalBalanceMinimum, TotalBalanceMaximum and TotalBalance may be specified");
				}
				else
				{
					skip = this.n.e().Length <= 0;
					if (!skip)
					{
						filter = filter + "<TotalBalanceFilter><Operator>GreaterThanEqual</Operator><Amount>" + this.n.e() + "</Amount></TotalBalanceFilter>";
					}
					skip = this.n.D().Length <= 0;
					if (!skip)
					{
						filter = filter + "<TotalBalanceFilter><Operator>LessThanEqual</Operator><Amount>" + this.n.D() + "</Amount></TotalBalanceFilter>";
					}
					skip = this.n.F().Length <= 0;
					if (!skip)
					{
						filter = filter + "<TotalBalanceFilter><Operator>Equal</Operator><Amount>" + this.n.F() + "</Amount></TotalBalanceFilter>";
					}
				}
			}
			// The names-only elements need version 4.0 or later. Below that version the flag only
			// suppresses OwnerID and the IncludeRetElements setting.
			skip = !retrieveNamesOnly || !IsVersionAtLeast("4.0");
			if (!skip)
			{
				filter += "<IncludeRetElement>ListID</IncludeRetElement>";
				filter += "<IncludeRetElement>FullName</IncludeRetElement>";
				filter += "<IncludeRetElement>Name</IncludeRetElement>";
			}
			result = filter;
			return result;
		}

		/// <summary>
		/// Gets the filter element for use with transaction queries.
		/// </summary>
		/// <returns></returns>
		private string BuildTransactionFilter()
		{
			string filter = "";
			string result;
			// An exact reference number from n.jl() switches to a short form. That form writes
			// only RefNumber plus the line-item and linked-transaction flags, with no MaxReturned
			// and no date, entity, account, item, class or paid filters.
			bool skip = this.n.jl().Equals("");

			if (!skip)
			{
				// Case-sensitive matching needs version 4.0 or later. Below that version the
				// search fails with error 752.
				skip = !refNumberCaseSensitive || IsVersionAtLeast("4.0");

				if (!skip)
				{
					throw new QbxmlException(752, "QBXMLVersion must be 4.0 or greater to use case-sensitive reference numbers.");
				}
				// The element name follows refNumberCaseSensitive, which the
				// RefNumberCaseSensitive setting changes.
				filter += refNumberCaseSensitive ? "<RefNumberCaseSensitive>" : "<RefNumber>";

				filter += ExpandedXmlStreamParser.b(this.n.jl());

				filter += refNumberCaseSensitive ? "</RefNumberCaseSensitive>" : "</RefNumber>";

				// Charge queries and online sessions never get IncludeLineItems, and a false
				// includeLineItems also leaves it out.
				skip = currentQueryType == QueryTypeCharge || base.IsOnline() || !y();

				if (!skip)
				{
					filter += "<IncludeLineItems>true</IncludeLineItems>";
				}
				// IncludeComponentLineItems is written only when includeLineItems is false, the
				// type is TxnDocument and documentType is BuildAssembly. It then carries the r()
				// value.
				skip = y() || currentQueryType != QueryTypeTxnDocument || !documentType.Equals("BuildAssembly");

				if (!skip)
				{
					filter = filter + "<IncludeComponentLineItems>" + (r() ? "true" : "false") + "</IncludeComponentLineItems>";
				}
				skip = !IncludesLinkedTxns();
				if (!skip)
				{
					filter += "<IncludeLinkedTxns>true</IncludeLinkedTxns>";
				}
				result = filter;
				return result;
			}
			else
			{
				// Without an exact reference number, the parts are added in a fixed order:
				// MaxReturned, the date ranges, entity, account, item, class, reference number,
				// paid status, then the line and link flags.
				skip = maxResults == 0;
				if (!skip)
				{
					filter = filter + "<MaxReturned>" + maxResults + "</MaxReturned>";
				}
				filter += BuildModifiedDateRangeFilter();
				filter += BuildTxnDateRangeFilter();

				skip = this.n.Wi().Equals("");

				if (!skip)
				{
					// With findWithChildren set, FullNameWithChildren takes the place of FullName
					// inside the entity filter.
					skip = !findWithChildren;

					if (!skip)
					{
						filter = filter + "<" + entityFilterName + ">" + "<FullNameWithChildren>" + ExpandedXmlStreamParser.b(this.n.Wi()) + "</FullNameWithChildren>" + "</" + entityFilterName + ">";
					}
					else
					{
						filter = filter + "<" + entityFilterName + ">" + "<FullName>" + ExpandedXmlStreamParser.b(this.n.Wi()) + "</FullName>" + "</" + entityFilterName + ">";
					}
				}
				skip = this.n.Wh().Equals("");

				if (!skip)
				{
					// Searching by entity id needs version 2.0 or later. Below that version it
					// fails with error 752, even when an entity name was already added.
					skip = IsVersionAtLeast("2.0");
					if (!skip)
					{
						throw new QbxmlException(752, "QBXMLVersion must be 2.0 or greater to search by EntityId.");
					}
					skip = !findWithChildren;
					if (!skip)
					{
						filter = filter + "<" + entityFilterName + ">" + "<ListIDWithChildren>" + ExpandedXmlStreamParser.b(this.n.Wh()) + "</ListIDWithChildren>" + "</" + entityFilterName + ">";
					}
					else
					{
						filter = filter + "<" + entityFilterName + ">" + "<ListID>" + ExpandedXmlStreamParser.b(this.n.Wh()) + "</ListID>" + "</" + entityFilterName + ">";
					}
				}
				// Account, item and class each accept a name and an id. When both are set, two
				// separate filter elements are written, each named by its configurable
				// element-name field.
				skip = this.n.Wy().Equals("");
				if (!skip)
				{
					filter = filter + "<" + accountFilterName + ">" + "<FullName>" + ExpandedXmlStreamParser.b(this.n.Wy()) + "</FullName>" + "</" + accountFilterName + ">";
				}
				skip = this.n.Wx().Equals("");
				if (!skip)
				{
					filter = filter + "<" + accountFilterName + ">" + "<ListID>" + ExpandedXmlStreamParser.b(this.n.Wx()) + "</ListID>" + "</" + accountFilterName + ">";
				}
				skip = this.n.We().Equals("");
				if (!skip)
				{
					filter = filter + "<" + itemFilterName + ">" + "<FullName>" + ExpandedXmlStreamParser.b(this.n.We()) + "</FullName>" + "</" + itemFilterName + ">";
				}
				skip = this.n.WD().Equals("");
				if (!skip)
				{
					filter = filter + "<" + itemFilterName + ">" + "<ListID>" + ExpandedXmlStreamParser.b(this.n.WD()) + "</ListID>" + "</" + itemFilterName + ">";
				}
				skip = this.n.WF().Equals("");
				if (!skip)
				{
					filter = filter + "<" + classFilterName + ">" + "<FullName>" + ExpandedXmlStreamParser.b(this.n.WF()) + "</FullName>" + "</" + classFilterName + ">";
				}
				skip = this.n.WM().Equals("");
				if (!skip)
				{
					filter = filter + "<" + classFilterName + ">" + "<ListID>" + ExpandedXmlStreamParser.b(this.n.WM()) + "</ListID>" + "</" + classFilterName + ">";
				}
				// Reference number filters follow the same priority as the list name filters:
				// Contains, StartsWith, EndsWith, then a From/To range.
				skip = this.n.Wu().Equals("");
				if (!skip)
				{
					filter = filter + "<RefNumberFilter><MatchCriterion>Contains</MatchCriterion><RefNumber>" + ExpandedXmlStreamParser.b(this.n.Wu()) + "</RefNumber></RefNumberFilter>";
				}
				else
				{
					skip = this.n.WT().Equals("");
					if (!skip)
					{
						filter = filter + "<RefNumberFilter><MatchCriterion>StartsWith</MatchCriterion><RefNumber>" + ExpandedXmlStreamParser.b(this.n.WT()) + "</RefNumber></RefNumberFilter>";
					}
					else
					{
						skip = this.n.WV().Equals("");
						if (!skip)
						{
							filter = filter + "<RefNumberFilter><MatchCriterion>EndsWith</MatchCriterion><RefNumber>" + ExpandedXmlStreamParser.b(this.n.WV()) + "</RefNumber></RefNumberFilter>";
						}
						else
						{
							skip = this.n.Wl().Equals("") && this.n.WG().Equals("");
							if (!skip)
							{
								filter += "<RefNumberRangeFilter>";
								skip = this.n.Wl().Equals("");
								if (!skip)
								{
									filter = filter + "<FromRefNumber>" + ExpandedXmlStreamParser.b(this.n.Wl()) + "</FromRefNumber>";
								}
								skip = this.n.WG().Equals("");
								if (!skip)
								{
									filter = filter + "<ToRefNumber>" + ExpandedXmlStreamParser.b(this.n.WG()) + "</ToRefNumber>";
								}
								filter += "</RefNumberRangeFilter>";
							}
						}
					}
				}
				// PaidStatus is written only for Invoice, Bill and Charge queries.
				skip = currentQueryType != QueryTypeInvoice && currentQueryType != QueryTypeBill && !(currentQueryType == QueryTypeCharge);

				if (!skip)
				{
					skip = !(this.n.WK() == PaidStatusPaidOnly);

					if (!skip)
					{
						filter += "<PaidStatus>PaidOnly</PaidStatus>";
					}
					skip = !(this.n.WK() == PaidStatusNotPaidOnly);

					if (!skip)
					{
						filter += "<PaidStatus>NotPaidOnly</PaidStatus>";
					}
				}
				skip = currentQueryType == QueryTypeCharge || base.IsOnline() || !y();

				if (!skip)
				{
					filter += "<IncludeLineItems>true</IncludeLineItems>";
				}
				skip = y() || currentQueryType != QueryTypeTxnDocument || !documentType.Equals("BuildAssembly");

				if (!skip)
				{
					filter = filter + "<IncludeComponentLineItems>" + (r() ? "true" : "false") + "</IncludeComponentLineItems>";
				}
				// TransactionDetailLevelFilter is sent only for "Transaction" document queries,
				// and only when the value passes the StringHelpers.IsNullOrEmpty test.
				skip = StringHelpers.IsNullOrEmpty(transactionDetailLevelFilter) || currentQueryType != QueryTypeTxnDocument || !documentType.Equals("Transaction");

				if (!skip)
				{
					filter = filter + "<TransactionDetailLevelFilter>" + transactionDetailLevelFilter + "</TransactionDetailLevelFilter>";
				}
				skip = !IncludesLinkedTxns();

				if (!skip)
				{
					filter += "<IncludeLinkedTxns>true</IncludeLinkedTxns>";
				}
				result = filter;
				return result;
			}
		}

		/// <summary>
		///  This function parses a string either pure XML or XML embedded in a SOAP message and sets all
		///  of the appropriate properties accordingly.
		/// </summary>
		/// <param name="response"></param>
		private void ParseResponse(string response)
		{
			// A new pF for each call keeps records from an earlier response out of the new result.
			QbxmlQuery.pF parser = new QbxmlQuery.pF();

			// V passes the online flag, which makes pF.w read the SignonMsgsRs status before the
			// message set status.
			parser.V(base.IsOnline());

			// When ignoreQboeWarnings is set in an online session, pF.w treats status 530 as
			// success.
			parser.q = ignoreQboeWarnings;
			// Q sets the prefix that pF.w joins with MsgsRs to find the message set status.
			parser.Q(base.GetXmlRootName());

			// pF.w returns the status code and collects records only when that status is 0.
			int status = parser.w(response, GetResponseElementName());

			// Status 1 is neither mapped here nor parsed for records by pF.w, so it leaves an
			// empty result list without an error.
			bool skip = status <= 1;

			if (!skip)
			{
				// MapStatusCode receives the code, the message kept in parser.fjk, and 4. A null
				// result, or one whose code is 0, is ignored.
				QbxmlException error = MapStatusCode(status, parser.fjk, 4);
				skip = error == null || error.GetCode() == 0;
				if (!skip)
				{
					// Warning codes are reported and the search continues. Other codes are thrown,
					// which leaves fiz and the iterator fields as they were before.
					skip = !this.IsWarningCode(status);
					if (!skip)
					{
						this.ReportWarning(status, error.GetErrorMessage());
					}
					else
					{
						throw error;
					}
				}
			}
			// The result list is rebuilt from parser.B, with one GKD per record that takes the id
			// and name at the same index. Missing ids or names become empty strings.
			fiz = new ItemList();
			for (int index = 0; index < parser.B.Count; index++)
			{
				string id = index < parser.fjl.Count ? (string)parser.fjl[index] : "";
				string name = index < parser.v.Count ? (string)parser.v[index] : "";
				fiz.Add(new GKD(id, name, (string)parser.B[index]));
			}
			// The iterator id, remaining count and retCount from the response element are stored
			// here, ready for SearchNext and the ResultCount setting.
			this.T(parser.X);
			this.x(parser.S);
			resultCount = parser.fjm;
		}

		/// <summary>
		///  This function gets or sets the configuration property named by the request
		/// </summary>
		/// <returns></returns>
		protected internal override string Config(ConfigLine property)
		{
			// Tests each setting name in turn. A read returns the current value as text, and a
			// write stores the value and returns an empty string. Names not handled here go on to
			// QbxmlSession.Config.
			string result;
			// ParseResponse is handled the same way for reads and writes. The value is parsed as a
			// response, which replaces fiz and the iterator fields, but responseXml is not
			// updated.
			bool skip = !property.IsNamed("ParseResponse");
			if (!skip)
			{
				this.ParseResponse(property.GetValue());
				result = "";
			}
			else
			{
				// SearchAggregate is read-only. A read builds and returns the request text without
				// sending it, with the same validation and iterator reset as BuildRequest, and a
				// write does nothing.
				skip = !property.IsNamed("SearchAggregate");

				if (!skip)
				{
					skip = !property.IsRead();
					if (!skip)
					{
						return BuildRequest();
					}
				}
				else
				{
					skip = !property.IsNamed("RefNumberCaseSensitive");
					if (!skip)
					{
						skip = property.IsRead();
						if (!skip)
						{
							refNumberCaseSensitive = property.GetBool();
						}
						else
						{
							return refNumberCaseSensitive ? "True" : "False";
						}
					}
					else
					{
						// EntityID reads and writes the entity id held in n. The entity filters
						// and BuildSpecialCriteria references take their id from the same value.
						skip = !property.IsNamed("EntityID");
						if (!skip)
						{
							skip = property.IsRead();
							if (!skip)
							{
								this.n.Ui(property.GetValue());
							}
							else
							{
								return this.n.Wh();
							}
						}
						else
						{
							skip = !property.IsNamed("IterateResults");
							if (!skip)
							{
								skip = property.IsRead();
								if (!skip)
								{
									iterateResults = property.GetBool();
								}
								else
								{
									return iterateResults ? "True" : "False";
								}
							}
							else
							{
								// A written IteratorId is the id that the next SearchNext sends.
								skip = !property.IsNamed("IteratorId");
								if (!skip)
								{
									skip = property.IsRead();
									if (!skip)
									{
										this.T(property.GetValue());
									}
									else
									{
										return N();
									}
								}
								else
								{
									skip = !property.IsNamed("FindWithChildren");
									if (!skip)
									{
										skip = !property.IsRead();
										if (!skip)
										{
											return findWithChildren ? "True" : "False";
										}
										findWithChildren = property.GetBool();
									}
									else
									{
										skip = !property.IsNamed("DeletionType");
										if (!skip)
										{
											// If n has been set to null, a new empty criteria
											// object is created before the value is read or
											// stored. A read in that case returns that new
											// object's default.
											skip = !(this.n == null);
											if (!skip)
											{
												this.n = new QueryFilterValues();
											}
											skip = !property.IsRead();
											if (!skip)
											{
												return this.n.ju();
											}
											this.n.b(property.GetValue());
										}
										else
										{
											skip = !property.IsNamed("Date");
											if (!skip)
											{
												skip = !(this.n == null);
												if (!skip)
												{
													this.n = new QueryFilterValues();
												}
												skip = !property.IsRead();
												if (!skip)
												{
													return this.n.jT();
												}
												this.n.i(property.GetValue());
											}
											else
											{
												skip = !property.IsNamed("CurrencyId");
												if (!skip)
												{
													skip = !(this.n == null);
													if (!skip)
													{
														this.n = new QueryFilterValues();
													}
													skip = !property.IsRead();
													if (!skip)
													{
														return this.n.ji();
													}
													this.n.vb(property.GetValue());
												}
												else
												{
													skip = !property.IsNamed("CurrencyName");
													if (!skip)
													{
														skip = !(this.n == null);
														if (!skip)
														{
															this.n = new QueryFilterValues();
														}
														skip = !property.IsRead();
														if (!skip)
														{
															return this.n.jh();
														}
														this.n.vi(property.GetValue());
													}
													else
													{
														skip = !property.IsNamed("RetrieveNamesOnly");
														if (!skip)
														{
															skip = !property.IsRead();
															if (!skip)
															{
																return retrieveNamesOnly ? "True" : "False";
															}
															retrieveNamesOnly = property.GetBool();
															return "";
														}
														skip = !property.IsNamed("IncludeComponentLineItems");
														if (!skip)
														{
															skip = !property.IsRead();
															if (!skip)
															{
																return includeComponentLineItems ? "True" : "False";
															}
															includeComponentLineItems = property.GetBool();
															return "";
														}
														// Changing this name also changes the wrapper
														// element written for the time tracking, vehicle
														// mileage and transaction date filters.
														skip = !property.IsNamed("TxnDateRangeFilterName");
														if (!skip)
														{
															skip = !property.IsRead();
															if (!skip)
															{
																return txnDateRangeFilterName;
															}
															txnDateRangeFilterName = property.GetValue();
															return "";
														}
														// Changing this name affects every query that uses
														// BuildModifiedDateRangeFilter, but not list
														// queries.
														skip = !property.IsNamed("ModifiedDateRangeFilterName");
														if (!skip)
														{
															skip = !property.IsRead();
															if (!skip)
															{
																return modifiedDateRangeFilterName;
															}
															modifiedDateRangeFilterName = property.GetValue();
															return "";
														}
														// TransactionDateStart and TransactionDateEnd fill
														// the values that n.M() and n.K() return. The
														// transaction date filters read them, and so does
														// the deleted-date range of deletion queries.
														skip = !property.IsNamed("TransactionDateStart");
														if (!skip)
														{
															skip = !(this.n == null);
															if (!skip)
															{
																this.n = new QueryFilterValues();
															}
															skip = !property.IsRead();
															if (!skip)
															{
																return this.n.M();
															}
															this.n.M(property.GetValue());
														}
														else
														{
															skip = !property.IsNamed("TransactionDateEnd");
															if (!skip)
															{
																skip = !(this.n == null);
																if (!skip)
																{
																	this.n = new QueryFilterValues();
																}
																skip = !property.IsRead();
																if (!skip)
																{
																	return this.n.K();
																}
																this.n.l(property.GetValue());
															}
															else
															{
																// The stored text is split on commas and written by
																// BuildIncludeRetElements.
																skip = !property.IsNamed("IncludeRetElements");
																if (!skip)
																{
																	skip = !property.IsRead();
																	if (!skip)
																	{
																		return includeRetElements;
																	}
																	includeRetElements = property.GetValue();
																	return "";
																}
																// TotalBalance feeds the Equal total balance filter
																// used for Customer and Vendor list queries.
																skip = !property.IsNamed("TotalBalance");
																if (!skip)
																{
																	skip = !(this.n == null);
																	if (!skip)
																	{
																		this.n = new QueryFilterValues();
																	}
																	skip = !property.IsRead();
																	if (!skip)
																	{
																		return this.n.F();
																	}
																	this.n.dQ(property.GetValue());
																	return "";
																}
																// A non-empty value replaces all generated criteria
																// in BuildRequest. SearchNext does not use it.
																skip = !property.IsNamed("RawSearchCriteriaXML");
																if (!skip)
																{
																	skip = !property.IsRead();
																	if (!skip)
																	{
																		return rawSearchCriteriaXml;
																	}
																	rawSearchCriteriaXml = property.GetValue();
																	return "";
																}
																// StopIterator makes SearchNext send iterator="Stop"
																// instead of Continue.
																skip = !property.IsNamed("StopIterator");
																if (!skip)
																{
																	skip = !property.IsRead();
																	if (!skip)
																	{
																		// Joining a bool to a string gives the text True or
																		// False.
																		return "" + stopIterator;
																	}
																	stopIterator = property.GetBool();
																	return "";
																}
																// FullRequest false drops the header and footer from
																// both BuildRequest and SearchNext.
																skip = !property.IsNamed("FullRequest");
																if (!skip)
																{
																	skip = !property.IsRead();
																	if (!skip)
																	{
																		return "" + fullRequest;
																	}
																	fullRequest = property.GetBool();
																	return "";
																}
																// Any integer is stored here, but BuildRequest acts
																// only on 1 and 2.
																skip = !property.IsNamed("MetaDataType");
																if (!skip)
																{
																	skip = !property.IsRead();
																	if (!skip)
																	{
																		return "" + metaDataType;
																	}
																	metaDataType = property.GetInt();
																	return "";
																}
																// ResultCount is read-only, and a write is accepted
																// and ignored.
																skip = !property.IsNamed("ResultCount");
																if (!skip)
																{
																	skip = !property.IsRead();
																	if (!skip)
																	{
																		return "" + resultCount;
																	}
																	return "";
																}

																skip = !property.IsNamed("TransactionDetailLevelFilter");

																if (!skip)
																{
																	skip = !property.IsRead();
																	if (!skip)
																	{
																		return transactionDetailLevelFilter;
																	}
																	transactionDetailLevelFilter = property.GetValue();
																	return "";
																}

																// AccountFilter renames the account filter element
																// in transaction queries. ClassFilter, EntityFilter
																// and ItemFilter below do the same for their own
																// elements.
																skip = !property.IsNamed("AccountFilter");

																if (!skip)
																{
																	skip = !property.IsRead();
																	if (!skip)
																	{
																		return accountFilterName;
																	}
																	accountFilterName = property.GetValue();
																	return "";
																}
																// ClassName and ClassId, like ItemName and ItemId
																// further on, fill the name and id filter values in
																// n.
																skip = !property.IsNamed("ClassName");

																if (!skip)
																{
																	skip = !(this.n == null);
																	if (!skip)
																	{
																		this.n = new QueryFilterValues();
																	}
																	skip = !property.IsRead();
																	if (!skip)
																	{
																		return this.n.WF();
																	}
																	this.n.Ul(property.GetValue());
																}
																else
																{
																	skip = !property.IsNamed("ClassId");
																	if (!skip)
																	{
																		skip = !(this.n == null);
																		if (!skip)
																		{
																			this.n = new QueryFilterValues();
																		}
																		skip = !property.IsRead();
																		if (!skip)
																		{
																			return this.n.WM();
																		}
																		this.n.UM(property.GetValue());
																	}
																	else
																	{
																		skip = !property.IsNamed("ClassFilter");
																		if (!skip)
																		{
																			skip = !property.IsRead();
																			if (!skip)
																			{
																				return classFilterName;
																			}
																			classFilterName = property.GetValue();
																		}
																		else
																		{
																			skip = !property.IsNamed("EntityFilter");

																			if (!skip)
																			{
																				skip = !property.IsRead();
																				if (!skip)
																				{
																					return entityFilterName;
																				}
																				entityFilterName = property.GetValue();
																			}
																			else
																			{
																				skip = !property.IsNamed("ItemName");

																				if (!skip)
																				{
																					skip = !(this.n == null);

																					if (!skip)
																					{
																						this.n = new QueryFilterValues();
																					}
																					skip = !property.IsRead();
																					if (!skip)
																					{
																						return this.n.We();
																					}
																					this.n.UC(property.GetValue());
																				}
																				else
																				{
																					skip = !property.IsNamed("ItemId");
																					if (!skip)
																					{
																						skip = !(this.n == null);
																						if (!skip)
																						{
																							this.n = new QueryFilterValues();
																						}
																						skip = !property.IsRead();
																						if (!skip)
																						{
																							return this.n.WD();
																						}
																						this.n.UQ(property.GetValue());
																					}
																					else
																					{
																						skip = !property.IsNamed("ItemFilter");
																						if (!skip)
																						{
																							skip = !property.IsRead();
																							if (!skip)
																							{
																								return itemFilterName;
																							}
																							itemFilterName = property.GetValue();
																						}
																						else
																						{
																							// Names not handled here go to QbxmlSession.Config.
																							return base.Config(property);
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// Write branches that do not return early end here with an empty result.
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Executes the QuickBooks search to retrieve the next result set
		/// </summary>
		public void SearchNext()
		{
			string request, response;
			bool skip = !(this.n == null);

			if (!skip)
			{
				throw new QbxmlException(201, "You must set the SearchCriteria.");
			}
			// Iteration continues on the same open session. The request is refused in send mode
			// unless transport.Ma() and connectorUrl are both empty.
			skip = this.mode != ModeSend || !transport.GetTicket().Equals("") || !connectorUrl.Equals("");

			// In send mode, the call is refused when GetTicket() and connectorUrl are both empty.
			// Build-only mode skips this check.
			if (!skip)
			{
				throw new QbxmlException(999, "You must open a persistant connection before calling this method.");
			}
			// The remaining count comes from the last parsed response. Zero or less means nothing
			// is left, so the first page must come from a Search that started an iterator.
			skip = O() > 0;
			if (!skip)
			{
				throw new QbxmlException(201, "No results left to retrieve.");
			}
			// Point of sale is exempt from the 5.0 minimum, but IterateResults must still be true.
			skip = IsVersionAtLeast("5.0") || base.IsPointOfSale();

			if (!skip)
			{
				throw new QbxmlException(752, "QBXMLVersion must be at least 5.0 to use this feature.");
			}
			skip = iterateResults;

			if (!skip)
			{
				throw new QbxmlException(201, "You must set the IterateResults configuration setting to True to use this feature.");
			}
			skip = !(currentQueryType == QueryTypeNone);

			if (!skip)
			{
				throw new QbxmlException(201, "QueryType must be specified prior to search.");
			}
			// UseIterator never starts an iterator for these types, so continuing one is refused.
			skip = currentQueryType != QueryTypeEmployee && currentQueryType != QueryTypeAccount && currentQueryType != QueryTypeTxnDeleted && (currentQueryType < QueryTypePriceLevel || currentQueryType > QueryTypeReceivePaymentToDeposit);

			if (!skip)
			{
				throw new QbxmlException(201, "This QueryType does not support Iterator Queries.");
			}
			// No criteria are rebuilt here. The request holds only the iterator attributes,
			// MaxReturned and a few flags.
			request = fullRequest ? GetRequestHeader(3) : "";
			request = request + "<" + GetRequestElementName();
			// StopIterator chooses the Stop value instead of Continue, and the id comes from N().
			request += stopIterator ? " iterator=\"Stop\" iteratorID=\"" : " iterator=\"Continue\" iteratorID=\"";

			request = request + N() + "\">";
			// MaxReturned is always written here from p(). For example, maxResults 25 with
			// iterator id X gives <InvoiceQueryRq iterator="Continue"
			// iteratorID="X"><MaxReturned>25</MaxReturned>.
			request = request + "<MaxReturned>" + this.p() + "</MaxReturned>";
			skip = !IsTransactionQuery();

			if (!skip)
			{
				// For transaction types, only IncludeLineItems and IncludeLinkedTxns carry over
				// from the first request.
				skip = base.IsOnline() || !y();

				if (!skip)
				{
					request += "<IncludeLineItems>true</IncludeLineItems>";
				}
				skip = !IncludesLinkedTxns();

				if (!skip)
				{
					request += "<IncludeLinkedTxns>true</IncludeLinkedTxns>";
				}
			}
			request += BuildIncludeRetElements();

			// Unlike BuildRequest, this OwnerID check does not test for version 2.0.
			skip = base.IsOnline() || this.i();

			if (!skip)
			{
				skip = currentQueryType == QueryTypeTimeTracking || currentQueryType == QueryTypeTxnDocument || currentQueryType == QueryTypeListDocument || currentQueryType == QueryTypePriceLevel || currentQueryType == QueryTypeClass || currentQueryType == QueryTypeCustomerType || currentQueryType == QueryTypeJobType || currentQueryType == QueryTypePaymentMethod || currentQueryType == QueryTypePayrollItemWage || currentQueryType == QueryTypeSalesTaxCode || currentQueryType == QueryTypeShipMethod || currentQueryType == QueryTypeSalesRep || currentQueryType == QueryTypeVendorType || currentQueryType == QueryTypeListDeleted || currentQueryType == QueryTypeTxnDeleted || currentQueryType == QueryTypeBillToPay || currentQueryType == QueryTypeItemAssembliesCanBuild || currentQueryType == QueryTypePreferences || currentQueryType == QueryTypeReceivePaymentToDeposit || currentQueryType == QueryTypeVehicleMileage || e().jG() == ItemTypeSites;
				if (!skip)
				{
					request += "<OwnerID>0</OwnerID>";
				}
			}
			request = request + "</" + GetRequestElementName() + ">";

			request += fullRequest ? base.GetRequestFooter() : "";
			// The request is stored before the mode check, so build-only mode still exposes the
			// page request.
			requestXml = request;
			skip = !(this.mode == ModeBuildOnly);
			if (!skip)
			{
				return;
			}
			else
			{
				// Parsing refreshes the iterator id and the remaining count, so repeated calls
				// move through the pages until the count reaches zero.
				response = SendRequest(request);
				this.ReportRequestText("Parsing XML Response.");

				this.ParseResponse(response);
				responseXml = response;
			}
		}

		/// <summary>
		/// Builds an optional reference element for the query.
		/// </summary>
		/// <param name="elementName"></param>
		/// <param name="listId"></param>
		/// <param name="fullName"></param>
		/// <returns></returns>
		internal string T(string elementName, string listId, string fullName)
		{
			// Calls F with required set to false, so empty values give an empty string instead of
			// an error.
			string result = this.F(elementName, listId, fullName, false);
			return result;
		}

		/// <summary>
		/// Builds a reference element with a ListID and/or FullName for the query.
		/// </summary>
		/// <param name="elementName"></param>
		/// <param name="listId"></param>
		/// <param name="fullName"></param>
		/// <param name="required"></param>
		/// <returns></returns>
		internal string F(string elementName, string listId, string fullName, bool required)
		{
			string element = "";
			string result;
			// When both listId and fullName are empty, the result is an empty string, or error 201
			// naming the element when required is true.
			bool skip = listId.Length <= 0 && !(fullName.Length > 0);
			if (!skip)
			{
				// Both values are passed through ExpandedXmlStreamParser.b before they are written into the XML.
				listId = ExpandedXmlStreamParser.b(listId);
				fullName = ExpandedXmlStreamParser.b(fullName);
				// The element holds a ListID child, a FullName child, or both in that order. For
				// example, with only fullName set, just the FullName child is written.
				element = element + "<" + elementName + ">";
				skip = listId.Length <= 0;
				if (!skip)
				{
					element = element + "<ListID>" + listId + "</ListID>";
				}
				skip = fullName.Length <= 0;
				if (!skip)
				{
					element = element + "<FullName>" + fullName + "</FullName>";
				}
				element = element + "</" + elementName + ">";
			}
			else
			{
				skip = !required;
				if (!skip)
				{
					throw new QbxmlException(201, elementName + " must be specified for this transaction.");
				}
			}
			result = element;
			return result;
		}

		/// <summary>
		///  This method adds more detailed criteria for a specific query type
		/// </summary>
		/// <returns></returns>
		internal string BuildSpecialCriteria()
		{
			string criteria = "";
			string[] deletionTypes;
			int index;
			string result;
			int queryType = currentQueryType;
			bool flag;
			// Types without a case here, such as Preferences and ReceivePaymentToDeposit, get no
			// criteria.
			switch (queryType)
			{
				case QueryTypeBillToPay:
					// The payee reference is required and the AP account is optional. DueDate is
					// written even when n.jT() is empty.
					criteria += this.F("PayeeEntityRef", this.n.Wh(), this.n.Wi(), true);
					criteria += this.T("APAccountRef", this.n.Wx(), this.n.Wy());
					criteria = criteria + "<DueDate>" + this.n.jT() + "</DueDate>";
					break;

				case QueryTypeItemAssembliesCanBuild:
					// Both the assembly reference and a non-empty date are required, and each one
					// throws error 201 when it is missing.
					criteria += this.F("ItemInventoryAssemblyRef", this.n.Wh(), this.n.Wi(), true);
					flag = !(this.n.jT().Length == 0);

					if (!flag)
					{
						throw new QbxmlException(201, "Date is required for ItemAssembliesCanBuild queries.");
					}
					criteria = criteria + "<TxnDate>" + this.n.jT() + "</TxnDate>";
					break;

				case QueryTypeListDeleted:
				case QueryTypeTxnDeleted:
					// DeletionType must be non-empty, and the error message names the query type.
					flag = !(this.n.ju().Length == 0);
					if (!flag)
					{
						if (queryType == QueryTypeListDeleted)
						{
							throw new QbxmlException(201, "DeletionType is required for ListDeleted queries.");
						}
						throw new QbxmlException(201, "DeletionType is required for TxnDeleted queries.");
					}

					// Each comma-separated entry becomes one ListDelType or TxnDelType element.
					// For example, two entries give two elements in the same order.
					deletionTypes = StringHelpers.SplitTrimmed(this.n.ju(), ",");
					for (index = 0; index < deletionTypes.Length; index++)
					{
						flag = !(currentQueryType == QueryTypeListDeleted);
						if (!flag)
						{
							criteria = criteria + "<ListDelType>" + deletionTypes[index] + "</ListDelType>";
						}
						else
						{
							criteria = criteria + "<TxnDelType>" + deletionTypes[index] + "</TxnDelType>";
						}
					}

					// The deleted-date range is written when either bound is set. Both the From
					// and To elements then appear, and one of them may be empty.
					flag = this.n.M().Length <= 0 && !(this.n.K().Length > 0);

					if (!flag)
					{
						criteria += "<DeletedDateRangeFilter>";
						criteria = criteria + "<FromDeletedDate>" + this.n.M() + "</FromDeletedDate>";
						criteria = criteria + "<ToDeletedDate>" + this.n.K() + "</ToDeletedDate>";
						criteria += "</DeletedDateRangeFilter>";
					}
					break;
			}

			result = criteria;
			return result;
		}

		/// <summary>
		///  This method adds the IncludeRetElement elements that limit the returned data.
		/// </summary>
		/// <returns></returns>
		internal string BuildIncludeRetElements()
		{
			string elements = "";
			string[] names;
			bool hasListId;
			int index;
			string result;
			// Nothing is added below version 4.0, in names-only mode, when the setting is empty,
			// or when SupportsIncludeRetElements rejects the query type.
			bool skip = !IsVersionAtLeast("4.0") || this.i() || includeRetElements.Length <= 0 || !SupportsIncludeRetElements();

			if (!skip)
			{
				names = StringHelpers.SplitTrimmed(includeRetElements, ",");

				skip = names == null;

				if (!skip)
				{
					hasListId = false;
					// Each name becomes an IncludeRetElement, and ListID is appended when no entry
					// equals it, so the response still carries the ListID that pF collects. For
					// example, "Name,FullName" gives Name, FullName and then ListID.
					for (index = 0; index < names.Length; index++)
					{
						skip = !(CompareOrdinal(names[index], "ListID") == 0);
						if (!skip)
						{
							hasListId = true;
						}

						elements = elements + "<IncludeRetElement>" + names[index] + "</IncludeRetElement>";
					}
					skip = hasListId;
					if (!skip)
					{
						elements += "<IncludeRetElement>ListID</IncludeRetElement>";
					}
				}
			}
			result = elements;
			return result;
		}

		/// <summary>
		///  Indicates whether linked transactions are requested for the current query type.
		/// </summary>
		/// <returns></returns>
		internal bool IncludesLinkedTxns()
		{
			bool result;
			// When includeLinkedTxns is off, the result is false for every type. When it is on,
			// only the types listed below get true.
			bool skip = !includeLinkedTxns;
			if (!skip)
			{
				switch (currentQueryType)
				{
					case QueryTypeBill:
					case QueryTypeInvoice:
					case QueryTypeCreditMemo:
					case QueryTypeVendorCredit:
					case QueryTypePurchaseOrder:
					case QueryTypeCheck:
					case QueryTypeCreditCardCredit:
					case QueryTypeCreditCardCharge:
					case QueryTypeEstimate:
					case QueryTypeSalesOrder:
					case QueryTypeItemReceipt:
					case QueryTypeCharge:
					case QueryTypeTxnDocument:
						result = true;
						break;
					default:
						result = false;
						break;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Receives XmlPathReader callbacks for one response and keeps the per-record state between
		/// them. ParseResponse creates a new instance for each response, so the lists start empty.
		/// </summary>
		internal sealed class pF : XmlReaderEvents
		{
			/// <summary>
			/// Gets qb error message
			/// </summary>
			public string fjk;

			internal string r;
			/// <summary>
			/// The expected record element name from GetResponseElementName, which may be the
			/// Item*Ret pattern.
			/// </summary>
			internal string W;
			/// <summary>
			/// The message set prefix, joined with MsgsRs in w to find the status attributes.
			/// </summary>
			internal string o;
			/// <summary>
			/// True while waiting for the next record start. It is set in w and again after each
			/// record ends.
			/// </summary>
			internal bool G;
			/// <summary>
			/// True while inside a record, so that every tag and piece of text is passed to T.
			/// </summary>
			internal bool f;
			/// <summary>
			/// True until the record's first ListID or TxnID start tag is seen.
			/// </summary>
			internal bool U;
			/// <summary>
			/// True between that id start tag and its text, which then becomes the record's id.
			/// </summary>
			internal bool b;
			/// <summary>
			/// A new T is created for each record. Its tags and text are passed to it in order, and
			/// its K() result is added to B when the record ends.
			/// </summary>
			internal BFe T;
			/// <summary>
			/// Reader created in w for the full parse. StartElement reads the level-3 attributes
			/// through it.
			/// </summary>
			internal XmlPathReader fjn;
			/// <summary>
			/// True while text belongs to the record's name and is appended to the last entry of v.
			/// </summary>
			internal bool fjp;
			/// <summary>
			/// True while a name may still be captured. A TxnID start tag or a captured name clears
			/// it.
			/// </summary>
			internal bool d;
			/// <summary>
			/// True right after the name came from a Name element, so an immediately following
			/// FullName element replaces it.
			/// </summary>
			internal bool N;
			/// <summary>
			/// Set during parsing when a record ends between its id start tag and the id text. w
			/// throws it after the whole parse.
			/// </summary>
			private ComponentException pendingError;
			/// <summary>
			/// Sets the flag that enables the sign-on status check
			/// </summary>
			/// <param name="value">new value</param>
			public void V(bool value)
			{
				// m is read in w to decide whether SignonMsgsRs is checked and whether status 530
				// may be ignored.
				m = value;
			}
			/// <summary>
			/// Sets the prefix of the message set element
			/// </summary>
			/// <param name="value">new value</param>
			public void Q(string value)
			{
				// w looks for o followed by MsgsRs to read the message set status.
				o = value;
			}
			/// <summary>
			/// Copied from ignoreQboeWarnings. When m is also set, a status of 530 is treated as 0.
			/// </summary>
			public bool q = false;
			/// <summary>
			/// Captured record values, one per record, in response order.
			/// </summary>
			public ItemList B = new ItemList();
			/// <summary>
			/// Record ids, added in the order their text arrives.
			/// </summary>
			public ItemList fjl = new ItemList();
			/// <summary>
			/// Record names, kept the same length as fjl because each new id adds an empty name.
			/// </summary>
			public ItemList v = new ItemList();
			internal bool m = false;
			/// <summary>
			/// Nesting level of the current element. Level 3 is where the iterator and count
			/// attributes are read.
			/// </summary>
			private int depth = 0;
			/// <summary>
			/// Iterator id read from the level-3 element, or empty when that attribute is missing.
			/// </summary>
			public string X = "";
			/// <summary>
			/// retCount from the level-3 element, or 0 when it is missing or cannot be parsed.
			/// </summary>
			public int fjm = 0;
			/// <summary>
			/// iteratorRemainingCount from the level-3 element, or 0 when it is missing or cannot
			/// be parsed.
			/// </summary>
			public int S = 0;
			/// <summary>
			/// Names of the open elements. The top entry is the parent used to test whether a Name
			/// or FullName belongs directly to the record.
			/// </summary>
			private ItemList elementStack = new ItemList();
			/// <summary>
			/// fjq and fjr are written around each tag name passed to T, and end tags add H after
			/// fjq.
			/// </summary>
			internal byte fjq = System.Convert.ToByte(60);
			internal byte fjr = System.Convert.ToByte(62);
			internal byte H = System.Convert.ToByte(47);
			public pF()
			{
			}
			/// <summary>
			/// Checks whether the element is a record element of the response
			/// </summary>
			/// <param name="name"></param>
			/// <returns></returns>
			public bool F(string name)
			{
				// Matches the exact expected name first. It then treats the Item*Ret pattern as
				// any name that starts with Item and ends with Ret, for example ItemInventoryRet.
				bool result;
				bool skip = !W.Equals(name);

				if (!skip)
				{
					result = true;
				}
				else
				{
					skip = !W.Equals("Item*Ret");
					if (!skip)
					{
						result = (name.StartsWith("Item", System.StringComparison.Ordinal)) && (name.EndsWith("Ret", System.StringComparison.Ordinal));
					}
					else
					{
						skip = !W.Equals("SalesRepRet");

						if (!skip)
						{
							// For sales rep queries, SalesRepEntityRef counts as the record's own
							// element where a name is captured (a rep's name is its entity's
							// FullName); the record still ends only at SalesRepRet (LP).
							result = name.Equals("SalesRepEntityRef");
						}
						else
						{
							result = false;
						}
					}
				}
				return result;
			}
			/// <summary>
			/// Event for start tag found
			/// </summary>
			/// <param name="uri"></param>
			/// <param name="name"></param>
			/// <param name="qualifiedName"></param>
			/// <param name="isEmpty"></param>
			public void StartElement(string uri, string name, string qualifiedName, bool isEmpty)
			{
				// depth is raised before the level test, so the first element is level 1.
				depth++;
				bool skip = !(depth == 3);
				if (!skip)
				{
					// The iteratorID, retCount and iteratorRemainingCount attributes are each read
					// in their own try, so a missing one resets only its own value.
					try
					{
						X = fjn.GetAttributeValue("iteratorID");
					}
					catch (System.Exception)
					{
						X = "";
					}
					try
					{
						string retCount = fjn.GetAttributeValue("retCount");
						// An empty attribute gives 0, and text that int.Parse rejects also gives 0
						// through the catch.
						fjm = retCount.Length == 0 ? 0 : int.Parse(retCount);
					}
					catch (System.Exception)
					{
						fjm = 0;
					}
					try
					{
						string remaining = fjn.GetAttributeValue("iteratorRemainingCount");
						S = remaining.Length == 0 ? 0 : int.Parse(remaining);
					}
					catch (System.Exception)
					{
						S = 0;
					}
				}
				// While waiting for a record, elements are ignored until one matches F. That
				// element opens a new capture with all the per-record flags reset.
				skip = !this.G;
				if (!skip)
				{
					skip = !this.F(name);
					if (!skip)
					{
						this.T = new BFe();
						this.G = false;
						f = true;
						U = true;
						b = false;
						d = true;
						fjp = false;
						N = false;
						// Only the element name goes into T, between fjq and fjr. The element's
						// attributes are not passed.
						this.T.O(new byte[] { fjq });
						this.T.i(StringHelpers.Qj(name));
						this.T.r(fjr);
					}
				}
				else
				{
					// Inside a record, the first ListID or TxnID start tag marks the next text as
					// the id. U then stays false, so later ListID tags in nested references are
					// not taken as the id.
					skip = !f;
					if (!skip)
					{
						skip = !U;
						if (!skip)
						{
							skip = name == null;
							if (!skip)
							{
								skip = !name.Equals("TxnID") && !name.Equals("ListID");
								if (!skip)
								{
									U = false;
									b = true;
									skip = !name.Equals("TxnID");
									if (!skip)
									{
										d = false;
									}
								}
							}
						}
						// N lasts for exactly one start tag. If that tag is FullName, the name
						// captured from Name is cleared and the FullName text is taken instead;
						// for example, <Name>B</Name><FullName>A:B</FullName> leaves A:B as the
						// name.
						skip = !N;
						if (!skip)
						{
							N = false;
							skip = name == null;
							if (!skip)
							{
								skip = !name.Equals("FullName");
								if (!skip)
								{
									fjp = true;
									v.SetAt("", v.Count - 1);
								}
							}
						}
						// A Name or FullName counts only when its parent on elementStack matches
						// F, that is, when it sits directly under the record element. For example,
						// a FullName inside a ParentRef is skipped.
						skip = !d;
						if (!skip)
						{
							skip = name == null;
							if (!skip)
							{
								skip = !name.Equals("FullName") && !name.Equals("Name");
								if (!skip)
								{
									string parent = (string)elementStack[elementStack.Count - 1];
									skip = !this.F(parent);

									if (!skip)
									{
										d = false;
										fjp = true;

										skip = !name.Equals("Name");

										if (!skip)
										{
											N = true;
										}
									}
								}
							}
						}
						// Every start tag inside the record is copied into T, whether or not it
						// changed a flag.
						this.T.r(fjq);
						this.T.i(StringHelpers.Qj(name));
						this.T.r(fjr);
					}
				}
				// The name is pushed in every case, so EndElement can always pop it.
				elementStack.Add(name);
			}
			/// <summary>
			/// Event for character data found
			/// </summary>
			/// <param name="text"></param>
			public void gL(string text)
			{
				// Inside a record, the text is also passed to T through T.C.
				bool skip = !f;

				if (!skip)
				{
					this.T.C(text);
				}

				// The id text is stored together with an empty name placeholder, so fjl and v grow
				// together.
				skip = !b;

				if (!skip)
				{
					fjl.Add(text);
					v.Add("");
					b = false;
				}
				skip = !fjp;
				if (!skip)
				{

					int last = v.Count - 1;

					// When v has no entry yet, the decoded text starts a new entry.
					skip = last < 0;
					if (!skip)
					{
						string current = (string)v[last];
						// Name text goes through StringHelpers.HtmlDecode(9, ...) before it is stored.
						current += StringHelpers.HtmlDecode(9, text);
						v.SetAt(current, last);
					}
					else
					{
						v.Add(StringHelpers.HtmlDecode(9, text));
					}
				}
			}
			/// <summary>
			/// This and the other empty callbacks satisfy XmlReaderEvents. Only the start,
			/// character and end events drive record capture.
			/// </summary>
			public void gj(string value)
			{
			}
			/// <summary>
			/// Event for end tag found
			/// </summary>
			/// <param name="uri"></param>
			/// <param name="name"></param>
			/// <param name="qualifiedName"></param>
			/// <param name="isEmpty"></param>
			public void EndElement(string uri, string name, string qualifiedName, bool isEmpty)
			{
				// Outside a record nothing is written. The stack pop and depth change below happen
				// for every element.
				bool skip = !f;

				if (!skip)
				{
					this.T.r(fjq);
					this.T.r(H);
					this.T.i(StringHelpers.Qj(name));
					this.T.r(fjr);
					// The record closes only on an end tag that matches F and is not
					// SalesRepEntityRef.
					skip = !this.F(name) || name.Equals("SalesRepEntityRef");
					if (!skip)
					{
						// If b is still set, an id start tag had no text yet. The error is kept
						// and thrown by w after the parse.
						skip = !b;
						if (!skip)
						{
							pendingError = new QbxmlException(901, "Internal Error: Failed to find ID.");
						}
						// T.K() gives the value stored for this record, and setting G again waits
						// for the next record start.
						this.B.Add(this.T.K());
						this.G = true;
						f = false;
					}
					else
					{
						// Ending a Name or FullName stops name capture, so later text in the
						// record is not appended to the name.
						skip = !fjp || name == null || !name.Equals("Name") && !name.Equals("FullName");

						if (!skip)
						{
							fjp = false;
						}
					}
				}
				// Every element pops its own name and lowers depth, which keeps elementStack and
				// depth in step with StartElement.
				elementStack.RemoveAt(elementStack.Count - 1);
				depth--;
			}
			public void gI(string value)
			{
			}
			public void a(int position, string value)
			{
			}
			public void vY(string name, string[] values)
			{
			}
			public void gY(string value)
			{
			}
			public void gm(string value)
			{
			}
			public void ga(string value)
			{
			}
			public void vm(string name, string value)
			{
			}
			public void va(string name, string value)
			{

			}
			/// <summary>
			/// this function checks that a position was found and returns it
			/// </summary>
			/// <param name="position"></param>
			/// <returns>the position</returns>
			public int w(int position)
			{
				// Turns a failed IndexOf, which returns -1, into an exception. w(string, string)
				// catches it and reports error 901.
				int result;
				bool skip = !(position == -1);
				if (!skip)
				{
					throw new System.Exception("Failure to parse string.");
				}

				result = position;
				return result;
			}
			/// <summary>
			/// check whether the text does not begin with the expected record element
			/// </summary>
			/// <param name="text"></param>
			/// <returns>true if the text does not start with the expected element, else false</returns>
			private bool DoesNotStartWithRecord(string text)
			{
				bool mismatch;
				// Without a wildcard, the text must begin with "<" plus W exactly, so a leading
				// XML declaration or whitespace counts as a mismatch.
				bool noWildcard = !W.Contains("*");

				if (!noWildcard)
				{
					mismatch = true;
					// With the wildcard, the text between the first "<" and the next ">" is tested
					// with F. For example, "<ItemGroupRet>" matches, while a text with no tag at
					// all counts as a mismatch.
					int open = text.IndexOf("<", System.StringComparison.Ordinal);
					bool missing = open == -1;
					if (!missing)
					{
						int close = text.IndexOf(">", open, System.StringComparison.Ordinal);
						missing = close == -1;

						if (!missing)
						{
							string element = StringHelpers.Slice(text, open + 1, close);

							mismatch = !this.F(element);
						}
					}
				}
				else
				{
					mismatch = !text.StartsWith("<" + W, System.StringComparison.Ordinal);
				}
				return mismatch;
			}
			/// <summary>
			/// this function reads the status code after the tag and keeps the status message if it is not 0
			/// </summary>
			/// <param name="text"></param>
			/// <param name="tag"></param>
			/// <returns>the status code</returns>
			private int ReadStatusCode(string text, string tag)
			{
				string code;
				int status = 0;
				// The search starts at tag and then takes the statusCode attribute that follows
				// it. Adding 12 skips the 12 characters of statusCode=" itself.
				int tagPos = w(text.IndexOf(tag, System.StringComparison.Ordinal));
				int codeStart = w(text.IndexOf("statusCode=\"", tagPos, System.StringComparison.Ordinal)) + 12;
				int codeEnd = w(text.IndexOf("\"", codeStart, System.StringComparison.Ordinal));
				code = StringHelpers.Slice(text, codeStart, codeEnd);

				// A code of exactly 0 returns 0 and keeps no message. Any other code must parse as
				// an int; if it does not, the exception reaches the catch in w.
				bool ok = code.Equals("0");

				int messageStart, messageEnd, result;

				if (!ok)
				{
					status = int.Parse(code);
					// The message comes from the first statusMessage attribute in the text,
					// searched from its start. It is passed through ExpandedXmlStreamParser.Decode
					// and kept in fjk.
					messageStart = w(text.IndexOf("statusMessage=\"", System.StringComparison.Ordinal)) + 15;
					messageEnd = w(text.IndexOf("\"", messageStart, System.StringComparison.Ordinal));
					fjk = ExpandedXmlStreamParser.Decode(StringHelpers.Slice(text, messageStart, messageEnd));
				}

				result = status;
				return result;
			}
			/// <summary>
			/// Parses the response and collects its records
			/// </summary>
			/// <param name="response"></param>
			/// <param name="expectedElement"></param>
			/// <returns>status code</returns>
			public int w(string response, string expectedElement)
			{
				int status = 0;
				try
				{
					// B, fjl and v are not cleared here. They start empty because ParseResponse
					// creates a new pF for each response.
					r = response;
					W = expectedElement;
					this.G = true;
					f = false;
					depth = 0;
					X = "";
					fjm = 0;
					S = 0;

					// Only the first 1000 characters are searched for the leading record and the
					// status attributes.
					string head = response.Length > 1000 ? StringHelpers.Slice(response, 0, 1000) : response;

					// Status attributes are read only when the text does not already begin with a
					// record element. A bare record list goes straight to the full parse with
					// status 0.
					bool skip = !this.DoesNotStartWithRecord(head);

					if (!skip)
					{

						// The sign-on status is read only when m is set. A non-zero sign-on status
						// is returned without reading the message set status.
						skip = !m;
						if (!skip)
						{
							status = this.ReadStatusCode(head, "SignonMsgsRs");
						}
						skip = !(status == 0);
						if (!skip)
						{
							status = this.ReadStatusCode(head, o + "MsgsRs");
						}
					}
				}
				catch (System.Exception)
				{
					// Any failure while finding or parsing the status attributes, including a
					// missing statusCode, becomes error 901.
					throw new QbxmlException(901, "XML Parser Error in Search.", "");
				}

				// For example, an online session with q set that receives status 530 goes on to
				// the record parse as if the status were 0.
				bool keep = !(status == 530 && m && this.q);

				if (!keep)
				{
					status = 0;
				}
				// A non-zero status returns without collecting records, and ParseResponse then
				// decides whether it is an error.
				keep = !(status == 0);

				if (!keep)
				{
					this.pendingError = null;
					// The full parse runs only for status 0. The reader is given this pF as its
					// XmlReaderEvents handler, with DOM building off and events on.
					fjn = new XmlPathReader(this, new object());
					fjn.SetBuildDom(false);
					fjn.SetFireEvents(true);
					fjn.Parse(response);
					// A missing-id error recorded during the parse is thrown only after the whole
					// response has been read.
					keep = this.pendingError == null;
					if (!keep)
					{
						throw this.pendingError;
					}
				}
				return status;
			}
		}
	}
}
