namespace Codec
{
    sealed partial class CharacterWriter : TextBufferBase
    {
    }
}
