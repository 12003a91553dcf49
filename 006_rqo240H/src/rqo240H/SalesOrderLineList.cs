namespace rqo240H
{
/// <summary>
/// Sales order line collection; every returned line XML is wrapped in a SalesOrderLine.
/// </summary>
internal sealed class SalesOrderLineList : PricedItemLineList
{
public override void AddItem(string xml) {
this.T.Add (new SalesOrderLine (xml));
}
internal SalesOrderLineList(object owner, string
lineName, string groupName, string lineRetName, string groupRetName, int addMode, int modMode, int queryMode): base(owner, lineName, groupName, lineRetName, groupRetName, addMode, modMode, queryMode) {
}
}
}
