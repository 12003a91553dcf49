/*
 * Wraps request arguments as number-plus-three-parameter objects and encodes them as ASN.1 DER
 * byte arrays. ResolveToken accepts only a ParameterSet and returns an ItemWrapper. ResolveHandle
 * accepts only a SlotPair and returns a RecordWrapper. Both wrappers keep one BigNumber and an
 * ItemHolder that carries three more. Their ToBytes, Equals and GetHashCode all read through that
 * holder.
 */
using System;
using System.Net; //Namespace for different address classes.
using System.Net.Sockets; //Namespace for sockets.
namespace Codec
{
	internal sealed class EntryFactory : LoaderBase
	{
		internal EntryFactory() : base(null)
		{
		}

		internal EntryFactory(string path_key) : base(path_key)
		{
		}

		/// <summary>
		/// Any argument that is not a ParameterSet, null included, throws before anything is built,
		/// so callers never get a null result back.
		/// </summary>
		public override IEntryInfo ResolveToken(IRequestArgs args)
		{
			IByteSource source = null;
			if (!(args is ParameterSet))
			{
				throw new Exception(ErrorFormatter.GetMessage((((IRequestArgs)null)), 915543593, 8));
			}
			source = (IByteSource)(new EntryFactory.ItemWrapper((ParameterSet)(object)args));
			return (IEntryInfo)(object)source;
		}

		/// <summary>
		/// Mirrors ResolveToken, except that the SlotPair check gates a RecordWrapper and the error
		/// uses a different message code.
		/// </summary>
		public override Handle ResolveHandle(IRequestArgs args)
		{
			if (!(args is SlotPair))
			{
				throw new Exception(ErrorFormatter.GetMessage((((IRequestArgs)null)), 915543589, 4));
			}
			object handle = new EntryFactory.RecordWrapper((SlotPair)(object)args);
			return handle as Handle;
		}

		/// <summary>
		/// Each type here has a static constructor with this call, so it runs before the type is
		/// first used.
		/// </summary>
		static EntryFactory()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		/// <summary>
		/// Casts text to string, so any other class type throws InvalidCastException. Returns the
		/// first index of value, or -1 when it is absent.
		/// </summary>
		internal static int IndexOfChar<T0>(T0 text, char value, char seed, int fallback) where T0 : class
		{
			return ((string)(object)text).IndexOf(value);
		}

		/// <summary>
		/// Completes an asynchronous ReceiveFrom and returns the byte count, while remoteEndPoint
		/// is overwritten with the sender's address.
		/// </summary>
		internal static int FinishReceiveFrom<T0, T1>(T0 socket, T1 result, ref EndPoint remoteEndPoint, short seed, char salt) where T0 : Socket where T1 : IAsyncResult
		{
			return socket.EndReceiveFrom(result, ref remoteEndPoint);
		}

		/// <summary>
		/// Keeps three numbers in fixed order for the Begin, End and Reset reads that every encoder
		/// and equality check depends on.
		/// </summary>
		private sealed class ItemHolder : IController
		{
			private BigNumber beginValue;
			private BigNumber resetValue;
			/// <summary>
			/// The End value is kept as an untyped Context, and End() casts it back to BigNumber.
			/// </summary>
			private TextFileWriter.ContextHolder endHolder;
			internal ItemHolder(BigNumber begin, BigNumber end, BigNumber reset)
			{
				endHolder = new TextFileWriter.ContextHolder();
				beginValue = null;
				endHolder.Context = null;
				resetValue = null;
				beginValue = begin;
				endHolder.Context = end;
				resetValue = reset;
			}

			public BigNumber Begin()
			{
				return beginValue;
			}

			public BigNumber End()
			{
				return (BigNumber)endHolder.Context;
			}

			public BigNumber Reset()
			{
				return resetValue;
			}

			static ItemHolder()
			{
				nsoftware.ZenviRio.EditUser.EnsureInitialized();
			}
		}

		private sealed class ItemWrapper : IDeactivatable, IControllerProvider, IEntryInfo, IByteSource
		{
			private BigNumber number;
			private IController controller;
			internal ItemWrapper(ParameterSet parameters)
			{
				number = null;
				controller = null;
				number = parameters.GetFirstItem();
				// Order matters: GetSecondItem becomes Begin, GetFirst becomes End and GetSecond
				// becomes Reset, which fixes the order of ToBytes output.
				controller = new EntryFactory.ItemHolder(parameters.GetSecondItem(), parameters.GetFirst(), parameters.GetSecond());
			}

			public BigNumber Deactivate()
			{
				return number;
			}

			public IController GetController()
			{
				return controller;
			}

			public byte[] ToBytes()
			{
				ByteCursor cursor = new ByteCursor();
				// Tag 2 is an ASN.1 INTEGER, so the three values become consecutive INTEGERs,
				// later wrapped in a tag-48 SEQUENCE.
				cursor.WriteOctetString(controller.Begin().GetBytes(), 2);
				cursor.WriteOctetString(controller.End().GetBytes(), 2);
				cursor.WriteOctetString(controller.Reset().GetBytes(), 2);
				byte[] parameters = cursor.ToByteArray();
				cursor = new ByteCursor();
				cursor.WriteOid(StringDecoder.DecryptString(null, 6, 1527739639));
				cursor.WriteOctetString(parameters, 48);
				byte[] algorithm = cursor.ToByteArray();
				cursor = new ByteCursor();
				cursor.WriteOctetString(number.GetBytes(), 2);
				byte[] encodedNumber = cursor.ToByteArray();
				int length = encodedNumber.Length;
				int c = 1;
				// Bit string is one byte longer than the encoded INTEGER, for the leading
				// unused-bits count of 0. For example, a 5-byte encoding gives a 6-byte array with
				// byte 0 set to 0.
				byte[] bitString = new byte[length + c];
				Array.Copy(encodedNumber, 0, bitString, 1, encodedNumber.Length);
				bitString[0] = 0;
				cursor = new ByteCursor();
				cursor.WriteOctetString(algorithm, 48);
				// Tag 3 is an ASN.1 BIT STRING, holding the prefixed INTEGER after the algorithm
				// SEQUENCE.
				cursor.WriteOctetString(bitString, 3);
				cursor.BeginSequence();
				byte[] exp_response = cursor.ToByteArray();
				return exp_response;
			}

			public override int GetHashCode()
			{
				// Hashes only the number, so two objects equal by Equals also share a hash code.
				int exp_response = number == null ? 0 : number.GetHashCode();
				return exp_response;
			}

			public override bool Equals(object obj)
			{
				// Any IDeactivatable can compare equal, not just ItemWrapper. All three controller
				// values and the number must match, checked in that order.
				if (!(obj is IDeactivatable))
				{
					return false;
				}
				IDeactivatable other = (IDeactivatable)obj;
				IController otherController = other.GetController();
				if (!otherController.Begin().Equals(controller.Begin()))
				{
					return false;
				}
				if (!otherController.End().Equals(controller.End()))
				{
					return false;
				}
				if (!otherController.Reset().Equals(controller.Reset()))
				{
					return false;
				}
				bool exp_response = other.Deactivate().Equals((object)number);
				return exp_response;
			}

			static ItemWrapper()
			{
				nsoftware.ZenviRio.EditUser.EnsureInitialized();
			}
		}

		private sealed class RecordWrapper : IActivatable, IControllerProvider, Handle, IByteSource
		{
			private BigNumber number;
			private IController controller;
			internal RecordWrapper(SlotPair pair)
			{
				number = null;
				controller = null;
				number = pair.GetLeft();
				// Begin comes from GetRight, End from GetFirstItem and Reset from GetSecondItem,
				// while GetLeft supplies the number.
				controller = new EntryFactory.ItemHolder(pair.GetRight(), pair.GetFirstItem(), pair.GetSecondItem());
			}

			public BigNumber Activate()
			{
				return number;
			}

			public IController GetController()
			{
				return controller;
			}

			public byte[] ToBytes()
			{
				ByteCursor cursor = new ByteCursor();
				cursor.WriteOctetString(controller.Begin().GetBytes(), 2);
				cursor.WriteOctetString(controller.End().GetBytes(), 2);
				cursor.WriteOctetString(controller.Reset().GetBytes(), 2);
				byte[] parameters = cursor.ToByteArray();
				cursor = new ByteCursor();
				cursor.WriteOid(StringDecoder.DecryptString(null, 0, 1527739633));
				cursor.WriteOctetString(parameters, 48);
				byte[] algorithm = cursor.ToByteArray();
				cursor = new ByteCursor();
				cursor.WriteOctetString(number.GetBytes(), 2);
				byte[] encodedNumber = cursor.ToByteArray();
				cursor = new ByteCursor();
				// Starts with an INTEGER 0. The algorithm SEQUENCE follows, then the encoded
				// number inside a tag-4 OCTET STRING rather than a BIT STRING.
				cursor.WriteInteger(0);
				cursor.WriteOctetString(algorithm, 48);
				cursor.WriteOctetString(encodedNumber, 4);
				cursor.BeginSequence();
				byte[] exp_response = cursor.ToByteArray();
				return exp_response;
			}

			public override int GetHashCode()
			{
				int exp_response = number == null ? 0 : number.GetHashCode();
				return exp_response;
			}

			public override bool Equals(object obj)
			{
				// Accepts any IActivatable, comparing the three controller values and then
				// Activate() against this number.
				if (!(obj is IActivatable))
				{
					return false;
				}
				IActivatable other = (IActivatable)obj;
				IController otherController = other.GetController();
				if (!otherController.Begin().Equals(controller.Begin()))
				{
					return false;
				}
				if (!otherController.End().Equals(controller.End()))
				{
					return false;
				}
				if (!otherController.Reset().Equals(controller.Reset()))
				{
					return false;
				}
				bool exp_response = other.Activate().Equals((object)number);
				return exp_response;
			}

			static RecordWrapper()
			{
				nsoftware.ZenviRio.EditUser.EnsureInitialized();
			}
		}

		/// <summary>
		/// Holds a payload and a checksum array, with no behaviour of its own.
		/// </summary>
		internal sealed class PayloadBox
		{
			internal byte[] Payload;
			internal byte[] Checksum;
		}
	}
}
