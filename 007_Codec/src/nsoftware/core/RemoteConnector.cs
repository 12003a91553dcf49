/*
 * Declares the handler interfaces that event sources call into: each Fire method hands one event's
 * values to an implementer. Several interfaces share the same FireError(int, string) signature, so
 * a single class implementing them together can satisfy all of them with one method.
 * ISelfDescriptor stands apart, exposing a list of property names and a serialization flag.
 */
using System;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Principal;

using nsoftware.ZenviRio;

namespace nsoftware.core {
	//// Handler Interfaces /////

	public interface ISelfDescriptor {
		string[] GetDescriptiveProps();
		bool GetShouldSerialize();
	}

	public interface ICertmgrEvents {
		void FireCertChain(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, int trustStatus, int trustInfo);
		void FireCertList(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, bool hasPrivateKey);
		void FireKeyList(string keyContainer, int keyType, string algId, int keyLen);
		void FireError(int errorCode, string description);
		void FireStoreList(string certStore);
	}

	public interface IDataEvents {
		/// <summary>
		/// The array comes with an offset and a length, so an implementer should read the range
		/// those two values mark rather than assume the whole array is the payload.
		/// </summary>
		void FireData(byte[] data, int off, int len);
	}

	public interface INetcodeEvents {
		void FireError(int errorCode, string description);
		void FireProgress(int percentDone);
	}

	public interface ISyslogEvents {
		void FireError(int errorCode, string description);
		void FirePacketIn(int facilityCode, string facility, int severityCode, string severity, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort);
	}

	public interface IUdpportEvents {
		void FireDataIn(byte[] datagram, string sourceAddress, int sourcePort);
		void FireError(int errorCode, string description);
		void FireReadyToSend();
	}

	public interface IXmlpEvents {
		void FireCharacters(byte[] text);
		void FireComment(string text);
		void FireEndElement(string nameSpace, string element, string QName, bool isEmpty);
		void FireEndPrefixMapping(string prefix);
		void FireError(int errorCode, string description);
		/// <summary>
		/// Because value is an array, an implementer can write into its elements and the caller
		/// sees those changes, since arrays are reference types.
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
