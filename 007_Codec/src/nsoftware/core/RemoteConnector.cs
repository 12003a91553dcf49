using System;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Principal;

using nsoftware.ZenviRio;

namespace nsoftware.core {
	//// Handler Interfaces /////

	public interface ISelfDescriptor {
		/// <summary>
		/// Lets a component report which of its properties describe it and whether it should be
		/// serialized at all.
		/// </summary>
		string[] GetDescriptiveProps();
		bool GetShouldSerialize();
	}

	/// <summary>
	/// Callbacks a certificate-manager component raises while enumerating chains, certificates,
	/// keys and stores, plus its error reports.
	/// </summary>
	public interface ICertmgrEvents {
		void FireCertChain(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, int trustStatus, int trustInfo);
		void FireCertList(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, bool hasPrivateKey);
		void FireKeyList(string keyContainer, int keyType, string algId, int keyLen);
		void FireError(int errorCode, string description);
		void FireStoreList(string certStore);
	}

	public interface IDataEvents {
		/// <summary>
		/// The callback receives a buffer together with an offset and a length rather than a
		/// trimmed array.
		/// </summary>
		void FireData(byte[] data, int off, int len);
	}

	public interface INetcodeEvents {
		void FireError(int errorCode, string description);
		void FireProgress(int percentDone);
	}

	public interface ISyslogEvents {
		void FireError(int errorCode, string description);
		/// <summary>
		/// Each incoming syslog packet arrives both parsed into fields and as its raw bytes, with
		/// the sender's address and port.
		/// </summary>
		void FirePacketIn(int facilityCode, string facility, int severityCode, string severity, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort);
	}

	public interface IUdpportEvents {
		/// <summary>
		/// Each datagram comes with the address and port it was received from.
		/// </summary>
		void FireDataIn(byte[] datagram, string sourceAddress, int sourcePort);
		void FireError(int errorCode, string description);
		void FireReadyToSend();
	}

	/// <summary>
	/// SAX-style callbacks from an XML parser: elements, prefix mappings, text, comments,
	/// processing instructions and entities.
	/// </summary>
	public interface IXmlpEvents {
		void FireCharacters(byte[] text);
		void FireComment(string text);
		void FireEndElement(string nameSpace, string element, string QName, bool isEmpty);
		void FireEndPrefixMapping(string prefix);
		void FireError(int errorCode, string description);
		/// <summary>
		/// The entity value is passed as a string array.
		/// </summary>
		void FireEvalEntity(string entity, string[] value);
		void FireIgnorableWhitespace(string text);
		void FireMeta(string text);
		void FirePI(string text);
		void FireSpecialSection(string sectionId, string text);
		void FireStartElement(string nameSpace, string element, string QName, bool isEmpty);
		void FireStartPrefixMapping(string prefix, string URI);
	}
}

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
