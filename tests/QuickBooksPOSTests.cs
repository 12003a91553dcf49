using System;
using System.Linq;
using Xunit;

namespace Tests
{
	public class QuickBooksPOSTests
	{
		[Fact]
		public void BuilderParsesAndListsAConnectionString()
		{
			var b = new TorreDex.QuickBooksPOSConnectionStringBuilder("URL=http://127.0.0.1:2080;QBPOS Version=11;QBPOSPractice=true");
			Assert.Equal("http://127.0.0.1:2080", b.URL);
			Assert.Equal("11", b.QBPOSVersion);
			Assert.True(b.QBPOSPractice);
			Assert.Equal("3.0", b["qbposxmlversion"]);
			Assert.Equal(48, b.Keys.Count);
			Assert.Contains("QBPOSXML Version", b.Keys.Cast<string>());
			Assert.Contains("QBPOS Version=11", b.ConnectionString);
			Assert.Throws<ArgumentException>(() => b["NoSuchKey"] = "x");
		}
	}
}
