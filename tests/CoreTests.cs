using System;
using rqo240H;
using Xunit;

namespace Tests
{
	public class CoreTests
	{
		// An entity's request body is built from its fields in schema order; a required field left unset fails with 201.
		[Fact]
		public void EntityExportKeepsFieldOrderAndRequiresItsFields()
		{
			var payment = new GPi(null, new object());
			var missing = Assert.Throws<GKS>(() => payment.x());
			Assert.Contains("Required field Customer not specified.", missing.Message);
			payment.Hj("CustomerName=Acme & Sons");
			payment.Hj("Amount=10.00");
			string xml = payment.x();
			Assert.Contains("<ReceivePayment><CustomerRef><FullName>Acme &amp; Sons</FullName></CustomerRef>", xml);
			Assert.True(xml.IndexOf("</CustomerRef>") < xml.IndexOf("<TotalAmount>10.00</TotalAmount>"));
		}
	}
}
