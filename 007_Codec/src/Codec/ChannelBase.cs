/*
 * Holds a key made of five big-number parts and turns it into provider key objects. A derived
 * class fills the fields and then calls Initialize with a provider name. Initialize checks that
 * SecretKey, SessionKey and NonceKey are set and that DerivedKey or PrimaryKey is set. If
 * DerivedKey is missing, it computes it from the others. It then builds Owner from DerivedKey and
 * Handler from PrimaryKey through a resolved provider.
 */
using System;

namespace Codec
{
    internal abstract class ChannelBase : SessionBase
    {
        protected internal DataSection PrimaryKey;

        protected internal DataSection SecretKey;

        protected internal DataSection SessionKey;

        protected internal DataSection NonceKey;

        protected internal DataSection DerivedKey;

        protected internal ChannelBase()
        {
            this.State = 2;
        }

        protected internal void Initialize(string e)
        {
            if (this.SecretKey == null)
            {
                // Every missing-part check throws a ProtocolException with the same code, 280, so
                // callers can't tell which part was absent from the code alone.
                throw new ProtocolException(280, (string)Resources.GetString(1631144659, e, 0));
            }

            if (this.SessionKey == null)
            {
                throw new ProtocolException(280, (string)nsoftware.ZenviRio.UIBinder.GetText(1397095459, typeof(FileReference), 6));
            }

            if (NonceKey == null)
            {
                throw new ProtocolException(280, (string)nsoftware.ZenviRio.UIBinder.GetText(1397095459, typeof(FileReference), 6));
            }

            if (DerivedKey == null && PrimaryKey == null)
            {
                throw new ProtocolException(280, (string)nsoftware.ZenviRio.UIBinder.GetText(1397095459, typeof(FileReference), 6));
            }

            // Only PrimaryKey was supplied, so DerivedKey is computed by NonceKey.ModPow with
            // PrimaryKey and SecretKey. With that, Owner can still be built below.
            if (DerivedKey == null)
            {
                DerivedKey = NonceKey.ModPow(PrimaryKey, SecretKey);
            }

            try
            {
                object provider = SessionBase.ResolveEntry((string)Resources.GetString(1631142114, e, 6), e);
                if (DerivedKey != null)
                {
                    base.Owner = (provider as ExceptionFormatter).CreatePublicKey(new DerivationRequest(DerivedKey, SecretKey, this.SessionKey, NonceKey));
                }
                if (PrimaryKey != null)
                {
                    base.Handler = (provider as ExceptionFormatter).CreatePrivateKey(new WrapRequest(PrimaryKey, SecretKey, this.SessionKey, NonceKey));
                }
            }
            catch (Exception)
            {
                object obj = Labels2.GetText(null, 806253917, 4, null);
                throw new ProtocolException(280, (string)obj);
            }
        }

        /// <summary>
        /// Reports the bit length of SecretKey, or 0 when none has been set yet.
        /// </summary>
        public override int GetCount()
        {
            if (SecretKey == null)
            {
                return 0;
            }
            return SecretKey.GetBitLength();
        }
    }
}
