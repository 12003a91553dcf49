/*
 * Writes the auto-apply choice held in the owning payment's W. ToXml turns 1 into IsAutoApply 0
 * and 2 into IsAutoApply 1, writes nothing for 3 once AppliedTo entries exist, and throws for 0 or
 * any other value.
 */
namespace rqo240H
{
internal sealed class AutoApplyField : QbField
{
public AutoApplyField(ReceivePayment owner) {
this.payment = owner;
this.modified = true;
this.filterMode = 1;
this.addMode = 0;
this.modMode = 2;
this.fieldName = "bar";
}
internal override int GetUsage(int mode) {
int result;
if (0 == mode) {
result = 0;
}
else {
result = 2;
}
return result;
}
internal override void SetText(string value) {
}
internal override string GetText() {
string value = "";
return value;
}
internal override bool HasValue() {
bool value = true;
return value;
}
internal override bool IsIncluded(int mode) {
bool result = mode == 0;
return result;
}
internal override string ToXml() {
string xml;
// W is read at serialization time, so a value changed after construction is the one written.
switch (this.payment.W) {
case 0:
throw new QbxmlException (201, "You must set the AutoApply property before attempting an Add.");
case 1:
xml = "<IsAutoApply>0</IsAutoApply>";
break;
case 2:
xml = "<IsAutoApply>1</IsAutoApply>";
break;
case 3:
if (!this.payment.appliedToTxns.HasValue()) {
throw new QbxmlException (141, "You must set the AppliedTo collection to do a custom ReceivePayment.");
}
xml = "";
break;
default:
throw new QbxmlException (999, "Bad value for AutoApply.");
}
return xml;
}
private ReceivePayment payment;
}
}
