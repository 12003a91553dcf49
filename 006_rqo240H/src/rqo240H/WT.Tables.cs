/*
 * Builds the catalogue of QuickBooks tables and views by appending one string array per entity to
 * a list that the caller supplies. Each array starts with a kind marker, "TABLE" or "VIEW", and
 * then holds key/value pairs as consecutive strings: a title, a descriptive text, and sometimes
 * flags under keys that begin with "other:". This part of WT keeps no state and returns nothing,
 * so the caller owns the list and receives the 116 entries in one fixed order. That order follows
 * the titles alphabetically, ignoring case. The position of a key differs between entries, so a
 * value is found by scanning for its key rather than by a fixed index.
 */
using System;
using System.Linq;
using System.Web;
using System.Transactions;
using System.Collections.Generic;
using System.Reflection;

namespace rqo240H {
  partial class WT {
    /// <summary>
    /// C# makes this member private by default, and it is static, so it needs no instance and only
    /// code inside WT's partial declarations can call it. It appends the 116 arrays one by one and
    /// never clears, sorts or deduplicates the list. Entries already in the list stay in front of
    /// the new ones, and a second call on the same list adds every title again. A null list throws
    /// NullReferenceException at the first Add, before anything is appended.
    /// </summary>
    static void AddTables(System.Collections.Generic.List<string[]> tables) {
      // Index trace for this seven-element array: 0 holds "TABLE", 1 and 2 hold the title key and
      // "Accounts", 3 and 4 hold the description key and its text, and 5 and 6 hold
      // "other:supportgetdeleted" and "true". Every value is a string, including the flag, so a
      // reader that wants a boolean has to compare or parse the text "true" itself.
      tables.Add(new string[] { "TABLE", "title", "Accounts", "description", "Manages QuickBooks Accounts, allowing users to create, update, delete, and query account data. Ensure the QBXML Version is set to 6.0 or higher for updates.", "other:supportgetdeleted", "true" });
      // This is the shortest shape in the list: five elements, meaning the kind plus two pairs.
      // The supportgetdeleted pair is simply left out. It is never set to "false", and no entry
      // here holds any flag value other than "true" or "20".
      tables.Add(new string[] { "VIEW", "title", "BalanceSheetDetail", "description", "Provides a detailed breakdown of the Balance Sheet, including individual account balances and changes over time." });
      tables.Add(new string[] { "VIEW", "title", "BalanceSheetStandard", "description", "Generates a standard Balance Sheet report summarizing assets, liabilities, and equity." });
      tables.Add(new string[] { "VIEW", "title", "BalanceSheetSummary", "description", "Summarizes the key figures of the Balance Sheet in a concise report format." });
      tables.Add(new string[] { "TABLE", "title", "BillExpenseItems", "desc", "Manages QuickBooks Bill Expense Line Items, supporting creation, updates, deletions, and queries for detailed expense tracking.", "other:supportgetdeleted", "true" });
      // Titles are kept in alphabetical order without regard to case. BillingRate sits between
      // BillExpenseItems and BillLineItems because e < i < l once case is ignored. A
      // case-sensitive ordinal order would instead move BillingRate after BillLineItems, since
      // uppercase L sorts before lowercase i. A new entry should go where case-insensitive order
      // puts it.
      tables.Add(new string[] { "VIEW", "title", "BillingRate", "description", "Facilitates the querying of QuickBooks Billing Rates. Requires QBXML Version 6.0 or higher for compatibility." });
      tables.Add(new string[] { "TABLE", "title", "BillLineItems", "description", "Handles creation, updates, deletion, and querying of individual line items associated with QuickBooks Bills.", "other:supportgetdeleted", "true" });
      // The supportgetdeleted flag is not limited to TABLE entries. This VIEW carries it, and so
      // does every *LinkedTransactions view in the list. Other views, such as the balance sheet
      // reports above, go without it.
      tables.Add(new string[] { "VIEW", "title", "BillLinkedTransactions", "description", "Enables querying of transactions linked to specific QuickBooks Bills, such as related payments or adjustments.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "BillPaymentChecks", "description", "Manages Bill Payment Checks in QuickBooks, including creating, updating, deleting, and querying checks. Requires QBXML Version 6.0 or higher for updates.", "other:supportgetdeleted", "true" });
      // An AppliedTo entry lands right after its parent because the parent title is a prefix of
      // it, and a prefix sorts first. Child-after-parent is a result of spelling, not a grouping
      // rule. BillLineItems comes before Bills because l < s, so line-item tables can come before
      // or after their parent.
      tables.Add(new string[] { "TABLE", "title", "BillPaymentChecksAppliedTo", "description", "Tracks the bill transactions to which Bill Payments are applied, with support for creating, updating, deleting, and querying aggregates. In a Bill Payment, each AppliedTo aggregate represents the Bill transaction to which this part of the payment is being applied.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "BillPaymentCreditCards", "description", "Manages QuickBooks Bill Payments made via credit cards, including creation, updates, deletion, and queries.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "BillPaymentCreditCardsAppliedTo", "description", "Tracks the application of credit card payments to specific Bill transactions, supporting creation, updates, deletion, and queries. In a Bill Payment, each AppliedTo aggregate represents the Bill transaction to which this part of the payment is being applied.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "Bills", "description", "Handles the management of QuickBooks Bills, including creating, updating, deleting, and querying data for expense tracking.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "BuildAssemblies", "description", "Manages Build Assembly transactions in QuickBooks, allowing users to insert, update, delete, and query assemblies for inventory management.", "other:supportgetdeleted", "true" });
      // BuildAssemblyLineItems follows BuildAssemblies because the two titles first differ at "ie"
      // against "y", and i sorts before y. Compare the JournalEntries and JournalEntryLines pair
      // further down, which differs in the same way.
      tables.Add(new string[] { "TABLE", "title", "BuildAssemblyLineItems", "description", "Supports creation and querying of individual line items within QuickBooks Build Assembly transactions.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CheckExpenseItems", "description", "Handles QuickBooks Check Expense Line Items, allowing users to create, update, delete, and query detailed expense records.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CheckLineItems", "description", "Supports management of individual line items within QuickBooks Checks, including creation, updates, deletion, and queries.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "Checks", "description", "Manages QuickBooks Checks, allowing users to create, update, delete, and query check transactions for financial tracking.", "other:supportgetdeleted", "true" });
      // The QBXML 8.0 minimum for updates exists here only as prose inside the description string.
      // This method stores no separate field for it, so changing the requirement means editing the
      // text. The same holds for every other version number that appears inside a description.
      tables.Add(new string[] { "TABLE", "title", "Class", "description", "Facilitates the management of QuickBooks Classes, including creating, updating, deleting, and querying classifications. Updates require QBXML Version 8.0 or higher.", "other:supportgetdeleted", "true" });
      // CompanyInfo is a VIEW without the supportgetdeleted pair, like BillingRate, CustomColumns,
      // Host and Preferences. Whether the flag is present is decided entry by entry in this list.
      // Nothing derives it from the kind or the title.
      tables.Add(new string[] { "VIEW", "title", "CompanyInfo", "description", "Queries detailed company information stored in QuickBooks, including company name, address, and settings." });
      tables.Add(new string[] { "TABLE", "title", "CreditCardChargeExpenseItems", "description", "Handles QuickBooks Credit Card Charge Expense Line Items, supporting creation, updates, deletion, and detailed queries.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CreditCardChargeLineItems", "description", "Manages individual line items associated with QuickBooks Credit Card Charges, including creation, updates, deletion, and queries.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CreditCardCharges", "description", "Manages QuickBooks Credit Card Charges, allowing users to create, update, delete, and query financial transactions.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CreditCardCreditExpenseItems", "description", "Supports management of expense items associated with QuickBooks Credit Card Credits, including creation, updates, deletion, and queries.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CreditCardCreditLineItems", "description", "Handles individual line items within QuickBooks Credit Card Credits, supporting creation, updates, deletion, and queries.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CreditCardCredits", "description", "Manages QuickBooks Credit Card Credits, allowing users to create, update, delete, and query credit transactions for accurate accounting.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CreditCardRefunds", "description", "Facilitates the creation and querying of QuickBooks AR Credit Card Refund transactions for managing customer refunds.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CreditMemoLineItems", "description", "Manages individual line items within QuickBooks Credit Memos, allowing creation, updates, deletion, and detailed queries.", "other:supportgetdeleted", "true" });
      // This view keeps the pattern that every *LinkedTransactions entry follows in this list. It
      // is a VIEW, and it ends with the supportgetdeleted pair, which makes it seven elements
      // long.
      tables.Add(new string[] { "VIEW", "title", "CreditMemoLinkedTransactions", "description", "Enables querying of transactions linked to specific QuickBooks Credit Memos, such as associated payments or adjustments.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CreditMemos", "description", "Manages QuickBooks Credit Memos, supporting creation, updates, deletion, and queries for issuing and tracking customer credits.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "Currency", "description", "Handles QuickBooks currency management, including creation, updates, deletion, and querying of supported currencies. Requires QBXML Version 8.0 or higher, with multi-currency enabled.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "CustomColumns", "description", "Queries QuickBooks Custom Columns to retrieve user-defined data tailored to specific reporting needs." });
      tables.Add(new string[] { "TABLE", "title", "CustomerContacts", "description", "Manages QuickBooks Customer Contacts, allowing creation, updates, deletion, and queries for customer relationship management. Requires QBXML Version 12.0 or higher and is only available in QuickBooks editions 2016 and above.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CustomerMessages", "description", "Supports creating, deleting, and querying Customer Messages within QuickBooks to streamline communication.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CustomerNotes", "description", "Manages QuickBooks Customer Notes, allowing creation, updates, and queries for tracking customer-specific information. Requires QBXML Version 12.0 or higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "Customers", "description", "Handles QuickBooks Customers, supporting creation, updates, deletion, and queries for managing customer data effectively.", "other:supportgetdeleted", "true" });
      // This entry shows that case is ignored in the ordering. "customers" is a prefix of
      // "customershippingaddresses", so Customers comes first. Under ordinal comparison, the
      // uppercase S at index 8 (83) would sort before the lowercase s (115), which would put this
      // title ahead of Customers.
      tables.Add(new string[] { "TABLE", "title", "CustomerShippingAddresses", "description", "Manages multiple shipping addresses for QuickBooks Customers, including creation, updates, deletion, and queries. Requires QBXML Version 12.0 or higher and is supported in QuickBooks 2013 and higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "CustomerTypes", "description", "Facilitates the management of QuickBooks Customer Types, supporting creation, updates, deletion, and queries to classify customers.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "DateDrivenTerms", "description", "Supports the creation, deletion, and querying of QuickBooks Date-Driven Terms for payment and invoice schedules.", "other:supportgetdeleted", "true" });
      // Neither DeletedEntities nor the DeletedTransactions entry below carries
      // other:supportgetdeleted, even though both deal with deleted records. The flag's presence
      // here does not follow from a title's meaning.
      tables.Add(new string[] { "VIEW", "title", "DeletedEntities", "description", "Queries entities deleted in QuickBooks, providing an audit trail for tracking removed records." });
      tables.Add(new string[] { "VIEW", "title", "DeletedTransactions", "description", "Queries transactions deleted in QuickBooks, offering insight into adjustments or corrections made in the system." });
      tables.Add(new string[] { "TABLE", "title", "DepositLineItems", "description", "Handles individual line items within QuickBooks Deposits, supporting creation, updates, deletion, and queries. Requires QBXML Version 7.0 or higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "Deposits", "description", "Manages QuickBooks Deposits, allowing users to create, update, delete, and query financial deposits. Requires QBXML Version 7.0 or higher for updates.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "EmployeeEarnings", "description", "Facilitates the management of QuickBooks Employee Earnings, supporting creation, updates, deletion, and queries for payroll tracking.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "Employees", "description", "Manages QuickBooks Employees, allowing creation, updates, deletion, and queries for employee records and payroll data.", "other:supportgetdeleted", "true" });
      // The pairs are out of their usual order here. Index 3 holds "other:version" and index 4
      // holds "20", and the description key moves to index 5 with its text at 6. A reader that
      // assumed the description always sits at index 4 would get "20" for this entry.
      tables.Add(new string[] { "VIEW", "title", "EmployeeStateTaxesDetail", "other:version", "20", "description", "Generates a detailed report on employee state taxes, including tax types and deductions." });
      tables.Add(new string[] { "TABLE", "title", "EstimateLineItems", "description", "Manages individual line items within QuickBooks Estimates, supporting creation, updates, deletion, and queries for sales planning.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "EstimateLinkedTransactions", "description", "Queries transactions linked to specific QuickBooks Estimates, such as associated invoices or adjustments.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "Estimates", "description", "Handles QuickBooks Estimates, including creation, updates, deletion, and queries for tracking potential sales.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "Host", "description", "Queries the QuickBooks host process, offering information about the system executing the current QuickBooks tasks." });
      tables.Add(new string[] { "TABLE", "title", "InventoryAdjustmentLineItems", "description", "Manages individual line items within QuickBooks Inventory Adjustments, supporting creation and queries for stock control.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "InventoryAdjustments", "description", "Handles QuickBooks Inventory Adjustments, allowing creation, queries, and deletion to reconcile stock discrepancies.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "InventorySites", "description", "Manages QuickBooks Inventory Sites, including creation, updates, deletion, and queries. Available only in QuickBooks Enterprise with Advanced Inventory and QBXML Version 10.0 or higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "InvoiceLineItems", "description", "Manages individual line items within QuickBooks Invoices, supporting creation, updates, deletion, and queries for billing details.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "InvoiceLinkedTransactions", "description", "Queries transactions linked to QuickBooks Invoices, such as payments or credits applied.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "Invoices", "description", "Handles QuickBooks Invoices, supporting creation, updates, deletion, and queries for billing and receivables tracking.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "ItemLineItems", "description", "Manages individual line items in QuickBooks Items, including creation, updates, deletion, and queries for detailed inventory tracking.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "ItemReceiptExpenseItems", "description", "Handles QuickBooks Item Receipt Expense Line Items, supporting creation, updates, deletion, and queries for purchase expense tracking.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "ItemReceiptLineItems", "description", "Manages individual line items within QuickBooks Item Receipts, supporting creation, updates, deletion, and queries for purchase tracking.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "ItemReceiptLinkedTransactions", "description", "Queries transactions linked to QuickBooks Item Receipts, such as associated bills or credits.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "ItemReceipts", "description", "Handles QuickBooks Item Receipts, supporting creation, updates, deletion, and queries for tracking goods received.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "Items", "description", "Manages QuickBooks Items, including creation, updates, deletion, and queries for inventory and service tracking.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "ItemSites", "description", "Supports creation, updates, deletion, and queries of QuickBooks Item Sites for inventory management. Available in QuickBooks Enterprise with Advanced Inventory and QBXML Version 10.0 or higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "JobTypes", "description", "Manages QuickBooks Job Types, supporting creation and queries to classify customer jobs for better project tracking.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "JournalEntries", "description", "Handles QuickBooks Journal Entries, supporting creation, updates, deletion, and queries for accounting adjustments. Note: Journal Entry Lines cannot be modified in existing entries.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "JournalEntryLines", "description", "Manages individual lines within QuickBooks Journal Entries, supporting creation, updates, deletion, and queries for detailed accounting entries.", "other:supportgetdeleted", "true" });
      // The single quotes around Other Name need no escaping inside a C# double-quoted literal. A
      // double quote added to any description would have to be written as \" or the line would not
      // compile.
      tables.Add(new string[] { "TABLE", "title", "OtherNames", "description", "Manages QuickBooks 'Other Name' entities, allowing creation, updates, deletion, and queries for non-customer or vendor names.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "PaymentMethods", "description", "Handles QuickBooks Payment Methods, supporting creation, updates, deletion, and queries for payment categorization.", "other:supportgetdeleted", "true" });
      // The "other:version" pair appears only on five entries: EmployeeStateTaxesDetail,
      // PayrollItemDetail, PayrollReviewDetail, PayrollTransactionDetail and
      // PayrollTransactionsByPayee. All five are VIEWs, and none of them carries
      // supportgetdeleted. Each places the version pair before the description, and the value is
      // the string "20", not a number.
      tables.Add(new string[] { "VIEW", "title", "PayrollItemDetail", "other:version", "20", "description", "Generates detailed payroll item reports, listing payroll transactions and their corresponding payroll items." });
      tables.Add(new string[] { "TABLE", "title", "PayrollNonWageItems", "description", "Queries non-wage payroll items in QuickBooks, providing insight into additional payroll expenses or deductions.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "PayrollReviewDetail", "other:version", "20", "description", "Produces detailed payroll review reports, showing how QuickBooks calculates taxes on paychecks and year-to-date transactions." });
      tables.Add(new string[] { "VIEW", "title", "PayrollTransactionDetail", "other:version", "20", "description", "Generates detailed payroll transaction reports, showing line-item details for all payroll transactions." });
      tables.Add(new string[] { "VIEW", "title", "PayrollTransactionsByPayee", "other:version", "20", "description", "Creates payroll transaction reports grouped by payee, offering insights into payment patterns and amounts." });
      tables.Add(new string[] { "TABLE", "title", "PayrollWageItems", "description", "Manages QuickBooks Wage Payroll Items, supporting creation and queries to streamline wage-based payroll processing.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "Preferences", "description", "Queries QuickBooks company file preferences to retrieve user-defined settings and configurations." });
      // This description and the PriceLevels one below name each other by title inside their
      // prose. Renaming either title would leave the other's text pointing at a name that is no
      // longer in the list, because nothing links the prose to the title values.
      tables.Add(new string[] { "TABLE", "title", "PriceLevelPerItem", "description", "Manages Per-Item Price Levels in QuickBooks, allowing creation and queries of individual item pricing for specific customers. Available in QuickBooks Premier and Enterprise with QBXML Version 4.0 or higher. In addition to adding Per-Item Price Levels, you can also add Price Levels from this table. To delete Price Levels, you must use the PriceLevels table.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "PriceLevels", "description", "Handles QuickBooks Price Levels, supporting creation, deletion, and queries for fixed-percentage pricing adjustments to a wide range of customers or items. You can add and delete Price Levels from this table, but you can only add fixed-percentage Price Levels. To add more specific per-item price levels, use the PriceLevelPerItem table. This table requires QBXML Version 4.0 or higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "ProfitAndLossDetail", "description", "Generates detailed Profit and Loss reports, providing in-depth financial analysis." });
      tables.Add(new string[] { "VIEW", "title", "ProfitAndLossStandard", "description", "Creates year-to-date Profit and Loss comparison reports, offering insights into financial performance over time." });
      tables.Add(new string[] { "TABLE", "title", "PurchaseOrderLineItems", "description", "Manages individual line items in QuickBooks Purchase Orders, supporting creation, updates, deletion, and queries for procurement tracking.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "PurchaseOrderLinkedTransactions", "description", "Queries transactions linked to QuickBooks Purchase Orders, such as receipts or bills.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "PurchaseOrders", "description", "Handles QuickBooks Purchase Orders, supporting creation, updates, deletion, and queries for supplier management.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "ReceivePayments", "description", "Manages QuickBooks Receive Payment transactions, supporting creation, updates, deletion, and queries for customer payments. Requires QBXML Version 6.0 or higher.", "other:supportgetdeleted", "true" });
      // ReceivePaymentsAppliedTo sorts before ReceivePaymentToDeposit because the titles first
      // differ at s against T. Once case is ignored, that is s against t, and s comes first.
      tables.Add(new string[] { "TABLE", "title", "ReceivePaymentsAppliedTo", "description", "Tracks individual transactions to which a QuickBooks Receive Payment is applied, supporting creation, updates, and queries. In a Receive Payment, each AppliedTo aggregate represents the transaction to which this part of the payment is being applied. Requires QBXML Version 6.0 or higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "ReceivePaymentToDeposit", "description", "Generates reports of payments received and ready to be deposited in QuickBooks." });
      tables.Add(new string[] { "TABLE", "title", "SalesOrderLineItems", "description", "Manages individual line items in QuickBooks Sales Orders, supporting creation, updates, deletion, and queries for order management.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "SalesOrderLinkedTransactions", "description", "Queries transactions linked to QuickBooks Sales Orders, such as associated invoices or shipments.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "SalesOrders", "description", "Handles QuickBooks Sales Orders, supporting creation, updates, deletion, and queries for tracking customer orders.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "SalesReceiptLineItems", "description", "Manages individual line items in QuickBooks Sales Receipts, supporting creation, updates, deletion, and queries for detailed sales tracking.", "other:supportgetdeleted", "true" });
      // SalesReceipts follows SalesReceiptLineItems, and SalesReps follows both, because
      // "salesrec" < "salesrep" and "salesreceiptl" < "salesreceipts".
      tables.Add(new string[] { "TABLE", "title", "SalesReceipts", "description", "Handles QuickBooks Sales Receipts, supporting creation, updates, deletion, and queries for tracking point-of-sale transactions.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "SalesReps", "description", "Manages QuickBooks Sales Representatives, allowing creation, updates, deletion, and queries for tracking sales activities.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "SalesTaxCodes", "description", "Handles QuickBooks Sales Tax Codes, supporting creation, updates, deletion, and queries for tax categorization.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "SalesTaxItems", "description", "Manages QuickBooks Sales Tax Items, supporting creation, updates, deletion, and queries for tax calculations on invoices and sales.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "ShippingMethods", "description", "Manages QuickBooks Shipping Methods, supporting creation, updates, deletion, and queries for shipping-related information.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "StandardTerms", "description", "Handles QuickBooks Standard Terms, allowing creation, updates, deletion, and queries for payment terms configuration.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "StatementChargeLinkedTransactions", "description", "Queries transactions linked to QuickBooks Statement Charges, such as associated payments or invoices.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "StatementCharges", "description", "Manages QuickBooks Statement Charges, supporting creation, updates, deletion, and queries for customer billing statements.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "Templates", "description", "Queries QuickBooks templates for transactions, invoices, or reports, enabling customization and standardization.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "TimeTracking", "description", "Manages QuickBooks Time Tracking events, supporting creation, updates, deletion, and queries for employee or job time entries.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "ToDo", "description", "Handles QuickBooks To-Do entries, supporting creation, updates, deletion, and queries for task management.", "other:supportgetdeleted", "true" });
      // The searchable fields listed here, Type, Entity, Account and the rest, are text inside the
      // description only. This entry holds no key that marks those columns, so a change to what
      // can be searched is not reflected anywhere else in this array.
      tables.Add(new string[] { "VIEW", "title", "Transactions", "description", "Queries QuickBooks transactions by type, entity, account, or other attributes, providing detailed financial activity tracking. You can search Transactions using a number of values including Type, Entity, Account, ReferenceNumber, Item, Class, Date, and TimeModified.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "TransferInventory", "description", "Manages QuickBooks Inventory Transfers, supporting queries and deletion for inventory movement tracking. Available in QuickBooks Enterprise with Advanced Inventory.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "TransferInventoryLineItems", "description", "Handles individual line items within QuickBooks Inventory Transfers, supporting creation and queries for detailed inventory tracking.", "other:supportgetdeleted", "true" });
      // Transactions, TransferInventory, TransferInventoryLineItems and Transfers fall in this
      // order because "transa" < "transf", and because "transferi" < "transfers" at the first
      // point where they differ.
      tables.Add(new string[] { "TABLE", "title", "Transfers", "description", "Manages QuickBooks Transfers, supporting creation, updates, and queries for tracking movement of funds between accounts. Requires QBXML Version 12.0 or higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "UnitOfMeasure", "description", "Handles QuickBooks Units of Measure, supporting creation, updates, deletion, and queries. Requires QBXML Version 7.0 or higher.", "other:supportgetdeleted", "true" });
      // The unit-of-measure children follow UnitOfMeasure, which is a prefix of both. Between the
      // two, DefaultUnits comes before RelatedUnits because d < r.
      tables.Add(new string[] { "TABLE", "title", "UnitOfMeasureDefaultUnits", "description", "Manages default units within QuickBooks Units of Measure, supporting creation and queries for streamlined measurement configurations. Requires QBXML Version 7.0 or higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "UnitOfMeasureRelatedUnits", "description", "Handles related units in QuickBooks Units of Measure, supporting creation and queries for complex measurement systems. Requires QBXML Version 7.0 or higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "VehicleMileage", "description", "Manages QuickBooks Vehicle Mileage, supporting creation, updates, deletion, and queries for mileage tracking. Requires QBXML Version 6.0 or higher.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "VendorCreditExpenseItems", "description", "Handles QuickBooks Vendor Credit Expense Items, supporting creation, updates, deletion, and queries for tracking expenses linked to vendor credits.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "VendorCreditLineItems", "description", "Manages individual line items in QuickBooks Vendor Credits, supporting creation, updates, deletion, and queries for detailed vendor credit tracking.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "VendorCreditLinkedTransactions", "description", "Queries transactions linked to QuickBooks Vendor Credits, such as associated bills or payments.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "VendorCredits", "description", "Handles QuickBooks Vendor Credits, supporting creation, updates, deletion, and queries for managing vendor refunds or adjustments.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "Vendors", "description", "Manages QuickBooks Vendors, supporting creation, updates, deletion, and queries for supplier relationship management.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "TABLE", "title", "VendorTypes", "description", "Handles QuickBooks Vendor Types, allowing creation, updates, deletion, and queries for categorizing vendors.", "other:supportgetdeleted", "true" });
      tables.Add(new string[] { "VIEW", "title", "WorkersCompCodeLines", "description", "Queries QuickBooks Workers Compensation Code details by line item, providing insight into specific payroll classifications.", "other:supportgetdeleted", "true" });
      // This is the last entry and the end of the list. WorkersCompCodeLines sits above it because
      // l < s at the first differing letter. Any new title that sorts after WorkersCompCodes
      // belongs below this line.
      tables.Add(new string[] { "VIEW", "title", "WorkersCompCodes", "description", "Queries QuickBooks Workers Compensation Codes, providing an overview of payroll classifications. Requires QBXML Version 7.0 or higher.", "other:supportgetdeleted", "true" });
    }
  }
}
