// The Hashing copy's interfaces, moved here unchanged from RemoteConnector.cs: only the Hashing copy of the
// library uses them, and it stays out of the build (App/Networking is the copy built), so this file stays out too.
using System;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Principal;

using nsoftware.ZenviRio;
namespace Hashing {
	
	internal interface IClientSession {
		void WriteRecord(string name, int start, int length, CryptoRecord record, ProfileStore store, ItemList items, string label, int flags, string value);
		void WriteEntries(CertificateManager manager);
		void ThrowUnsupported(string name);
		ProfileStore CreateWriterFromBytes(string name, byte[] data);
		ProfileStore CreateWriter(string name, string value);
		void WriteHeader(string name, string value);
		CryptoRecord[] GetAttributes(string name);
		System.IntPtr GetHandle();
		int GetState();
		string ReadName(string name, string value);
		bool HasKey(string name);
		string GetFormatLabel(string name);
		OwnerRecord FindKey(string name, string value);
		string ExtractText(string name, byte[] data);
		Item FindKeyEntry(string name, byte[] data);
		void WriteFooter(string name, string value, string label, int flags);
		void WritePadding(byte[] data, string name, string value, int flags);
		void WriteBody(string name, int start, int length, CryptoRecord record, ProfileStore store, ItemList items, string label, int flags, string value);
		void Load(int mode, byte[] data, string name);
		void Reset();
		void SetHandle(System.IntPtr handle);
		string ReadBlock(byte[] buffer, long position, int count, string name);
	}
	
	internal interface IDataStream {
		void ProcessBlock(byte[] buffer, int offset, int count);
		byte[] GetHashBytes();
		long GetValue();
	}
	
	internal interface IHandleSource {
		BigNumber GetHeldValue();
		BigNumber GetFirst();
		BigNumber GetSecond();
	}
	
	/// <summary>
	/// Combines a handle owner, an Item and a byte export with access to one BigNumber value.
	/// </summary>
	internal interface IReadableHandle : IHandleOwner, Item, IBufferHolder {
		BigNumber GetValue();
	}
	
	/// <summary>
	/// Same shape as IReadableHandle, but built on OwnerRecord instead of Item.
	/// </summary>
	internal interface IWritableHandle : IHandleOwner, OwnerRecord, IBufferHolder {
		BigNumber GetHeldValue();
	}
	
	internal interface IHandleOwner {
		IHandleSource GetEntry();
	}
	
	internal interface IBufferHolder {
		byte[] ExportBytes();
	}
	
	internal interface IDuplexStream : OwnerRecord, IBufferHolder, ISyncable {
		BigNumber GetPrimaryKey();
	}
	
	internal interface IBufferedStream : Item, IBufferHolder, ISyncable {
		BigNumber GetSecondKey();
	}
	
	internal interface ISyncable {
		BigNumber GetStateKey();
	}
	
	/// <summary>
	/// Extends IDuplexStream with four further keys and two state values, all exposed as BigNumber.
	/// </summary>
	internal interface IFullStream : IDuplexStream, OwnerRecord, IBufferHolder, ISyncable {
		BigNumber GetSecondKey();
		BigNumber GetThirdKey();
		BigNumber GetFourthKey();
		BigNumber GetFifthKey();
		BigNumber GetStateFirst();
		BigNumber GetStateSecond();
	}
}
