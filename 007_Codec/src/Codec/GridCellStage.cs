/*
 * A StreamDecoder stage that holds two separate UiPacket instances and sets Level to 48 when
 * constructed.
 */
using System;
namespace Codec
{
    sealed class GridCellStage : StreamDecoder
    {
        internal UiPacket head = new UiPacket();
        internal UiPacket tail = new UiPacket();
        public GridCellStage()
        {
            Level = 48;
        }
        /// <summary>
        /// Groups a count with byte and uint arrays, and has no logic of its own.
        /// </summary>
        internal sealed class WorkState
        {
            internal int Count;
            internal byte[] Buffer;
            internal uint[] Words;
            internal WorkState()
            {
            }
        }
    }
}
