namespace Hashing {
	internal sealed partial class TokenReader : ChannelBase {
 
		/// <summary>
		/// Reads the buffered text into currentName, resets currentValue, then clears items before
		/// the name may be recorded.
		/// </summary>
		private void EmitTag()
		{
			WriteCharacterRun(0);
			currentName = errorSink.ToText();
			errorSink.EnsureCapacity(0);
			currentValue = CbcCipher.DecodeString(7, 'k', 1103844203);
			
			this.ClearItems();
			
			// The name goes onto nodeStack only when isComplete is set.
			if (isComplete) {
				nodeStack.AddItem(currentName);
			}
		}
		
		private void AdvanceValue()
		{
			currentValue = errorSink.ToText();
			errorSink.EnsureCapacity(0);
		}
 
		private void Flush()
		{
			errorSink.EnsureCapacity(0);
			// Refills errorSink with currentName before opening and parsing with DefaultsLoaded.
			errorSink.Append(currentName);
			this.OpenElement(DefaultsLoaded);
			this.ParseDocument(DefaultsLoaded);
		}
 
	} // class TokenReader
} // namespace Hashing
