/*
 * Node contracts whose queries all return BigNumber; INode adds Parent, Previous, Next, First,
 * Last and Owner to IRootNode, while ISuccessorNode pairs Successor with IEntryInfo rather than
 * Handle.
 */
namespace Codec {
    internal interface INodeProvider {
        BigNumber Node();
    }

    internal interface IByteSource {
        byte[] ToBytes();
    }

    internal interface ISuccessorNode : IEntryInfo, IByteSource, INodeProvider {
        BigNumber Successor();
    }

    internal interface IRootNode : Handle, IByteSource, INodeProvider {
        BigNumber Root();
    }

    internal interface INode : IRootNode, Handle, IByteSource, INodeProvider {
        BigNumber Parent();
        BigNumber Previous();
        BigNumber Next();
        BigNumber First();
        BigNumber Last();
        BigNumber Owner();
    }
}
