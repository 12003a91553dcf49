/*
 * A StreamDecoder stage that holds two separate ValueConverter instances and sets Level to 48 when
 * constructed.
 */
namespace Codec
{
    sealed class EncoderStage : StreamDecoder
    {
        internal ValueConverter first = new ValueConverter();
        internal ValueConverter second = new ValueConverter();
        public EncoderStage()
        {
            Level = 48;
        }
    }
}
