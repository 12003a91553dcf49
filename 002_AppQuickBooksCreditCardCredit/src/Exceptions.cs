/*
 * Two internal TagElement subclasses add no members and only pass their constructor arguments to
 * the base.
 */
namespace App.QuickBooks.CreditCardCredit
{
	internal class LabeledTag : TagElement
	{
		public LabeledTag(int code, string text) : base(code, text)
		{
		}
	}
	internal class TagRecord : TagElement
	{
		/// <summary>
		/// The parameterless form gives the base a code of 0.
		/// </summary>
		public TagRecord() : base(0)
		{
		}

		public TagRecord(int code, string text) : base(code, text)
		{
		}

		public TagRecord(string text) : base(text)
		{
		}
	}
}
