namespace rqo240H
{
	/// <summary>The events a journal entry wrapper (JournalEntryWrapperBase) takes from its entity (see QbxmlSessionEvents).</summary>
	internal interface JournalEntryEvents : QbxmlSessionEvents
	{
	}
}
