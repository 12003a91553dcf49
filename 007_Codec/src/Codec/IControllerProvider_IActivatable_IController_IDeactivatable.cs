/*
 * IActivatable and IDeactivatable both expose a controller and raw bytes; one also acts as Handle,
 * the other as IEntryInfo.
 */
namespace Codec {
    internal interface IControllerProvider {
        IController GetController();
    }

    internal interface IController {
        BigNumber Begin();
        BigNumber End();
        BigNumber Reset();
    }

    internal interface IActivatable : IControllerProvider, Handle, IByteSource {
        BigNumber Activate();
    }

    internal interface IDeactivatable : IControllerProvider, IEntryInfo, IByteSource {
        BigNumber Deactivate();
    }
}
