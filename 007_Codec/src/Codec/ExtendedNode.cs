/*
 * ExtendedNode extends ForwardingNode's two values to eight. Head and tail go to the base, two go
 * into private fields, three go into a BlobHeaderReader.Record and one goes into the inherited
 * Tail field, and each has its own getter. The static helpers wrap Char, Marshal,
 * ServiceController and string calls. Each helper runs its call only when two key values XOR to a
 * set number, and otherwise returns a fixed fallback.
 */
namespace Codec
{
	using System;
    using System.Runtime.InteropServices;
    using System.ServiceProcess;

    internal sealed class ExtendedNode : ForwardingNode {
        private BigNumber left;
        private BigNumber right;
        private BlobHeaderReader.Record record;

		public ExtendedNode (BigNumber head, BigNumber leftValue, BigNumber tail, BigNumber rightValue, BigNumber label, BigNumber secondValue, BigNumber suffix, BigNumber recordTail) : base(head, tail)
		{
			left = null;
			right = null;
			record.Ⴐ = null;
			record.Ⴓ = null;
			// Tail is the inherited field, not the tail passed to the base constructor, because
			// ForwardingNode keeps that one separately. So GetTail returns the constructor's tail
			// argument, while GetSuffix returns suffix.
			Tail = null;
			record.Ⴃ = null;

			left = leftValue;
			right = rightValue;
			record.Ⴐ = label;
			record.Ⴓ = secondValue;
			Tail = suffix;
			record.Ⴃ = recordTail;
		}

        public BigNumber GetLeft() {
            return left;
        }

        public BigNumber GetRight()
		{
			return right;
        }

        public BigNumber GetLabel() {
            // The as cast returns null instead of throwing when the record slot holds something
            // other than a BigNumber; the two getters below behave the same way.
            return record.Ⴐ as BigNumber;
        }

        public BigNumber GetSecondValue() {
            return record.Ⴓ as BigNumber;
        }

        public BigNumber GetSuffix() {
            return Tail;
        }

        public BigNumber GetRecordTail() {
            return record.Ⴃ as BigNumber;
        }

        static ExtendedNode()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

        internal static char ToUpperChar(char value, int first, short last) {
            if ((last ^ first) == 125)
                return char.ToUpper(value);
            return '\u0097';
		}

        internal static int SizeOf<T>(T value, char first, char last) {
			if ((first ^ last) == 39)
				return Marshal.SizeOf((object)value);
			return 5;
		}

        internal static byte ReadByte(IntPtr address, int offset, short first, char last) {
            if ((first ^ last) == 124)
                return Marshal.ReadByte(address, offset);
            return 14;
        }

        internal static ServiceControllerStatus GetStatus<TService>(TService service, char first, char last) where TService : ServiceController {
			if ((first ^ last) == 13)
				return service.Status;
			return default(ServiceControllerStatus);
		}

        internal static int IndexOf<TValue, TText>(TText text, TValue value, int start, int first, int last) where TValue : class where TText : class {
            if ((last ^ first) == 26)
                return (text as string).IndexOf(value as string, start);
            return start;
        }
    }
}
