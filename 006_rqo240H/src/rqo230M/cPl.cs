/*
 * Forwards each call unchanged to the object in A. EOI differs: when klo holds a nonzero value, it
 * first passes that value to kln.A, W.i and A.EOz, calls A.T, clears klo, and only then forwards
 * the item.
 */
namespace rqo230M
{
    internal sealed class cPl : cPc, cPI
    {
        public void EOm(bool value)
        {
            this.A.EOm(value);
        }

        public void EOd(bool value)
        {
            this.A.EOd(value);
        }

        public override void EQy()
        {
            // The base class's EQy runs before A's.
            base.EQy();
            this.A.EQy();
        }

        public void EOI(cPR item)
        {
            // A klo of zero means nothing is pending, so the item is forwarded directly.
            bool noPending = klo == 0L;
            if (!noPending)
            {
                kln.A(klo);
                W.i(klo);

                this.A.EOz(klo);
                this.A.T();
                // Clearing klo means a later EOI skips this block unless klo is set again.
                klo = 0L;
            }
            this.A.EOI(item);
        }

        public void Nz(byte[] buffer, int offset, int count)
        {
            this.A.Nz(buffer, offset, count);
        }

        public void aV(int value)
        {
            this.A.aV(value);
        }

        public void EOJ(int value)
        {
            this.A.EOJ(value);
        }

        public void EOa()
        {
            this.A.EOa();
        }

        public void EOz()
        {
            this.A.EOz();
        }

        public void EOa(string text)
        {
            this.A.EOa(text);
        }

        public void EOz(long position)
        {
            this.A.EOz(position);
        }
    }
}
