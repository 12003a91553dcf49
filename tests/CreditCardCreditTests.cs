using System;
using App.QuickBooks.CreditCardCredit;
using Xunit;

namespace Tests
{
	public class CreditCardCreditTests
	{
		[Fact]
		public void BuilderParsesListsAndRefusesABadValue()
		{
			var builder = new ConnectionBuilder("URL=http://127.0.0.1:8166;Readonly=true;QBXML Version=6.0;maxlogsize=5");
			Assert.Equal("http://127.0.0.1:8166", builder.URL);
			Assert.True(builder.Readonly);
			Assert.Equal("6.0", builder.QBXMLVersion);
			Assert.Equal("5", builder.GetExtraProperties()["maxlogsize"]);
			Assert.Equal(54, builder.Keys.Count);
			Assert.Contains("Readonly=True", builder.ConnectionString);
			Assert.Throws<FormatException>(() => builder["Offline"] = "maybe");
			Assert.Throws<ArgumentException>(() => builder["No Such Key"] = "1");
			Assert.True(builder.Remove("readonly"));
			Assert.False(builder.Readonly);
		}
	}
}
