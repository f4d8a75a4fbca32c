/*
 * Walks a VirtualItemCollection by index and skips null slots, so only filled slots are
 * enumerated.
 */
using System.Collections.Generic;
using Renderer.Controls.Interfaces;

namespace Renderer.Controls.Classes
{
    class VirtualItemEnumerator : IEnumerator<ItemBase>
    {
        VirtualItemCollection list;
        public VirtualItemEnumerator(VirtualItemCollection list)
        {
            this.list = list;
        }

        /// <summary>
        /// Starts before the first slot; Current is only meaningful after MoveNext has returned
        /// true.
        /// </summary>
        int index = -1;


        public ItemBase Current
        {
            get { return list[index]; }
        }

        public void Dispose()
        {

        }

        object System.Collections.IEnumerator.Current
        {
            get { return list[index]; }
        }

        public bool MoveNext()
        {
            // ItemCount is read afresh on each step, so changes to the collection between steps
            // move the end.
            int count = list.ItemCount;
            do
            {
                index++;
            } while ((index < count) && (list[index] == null));
            return index < count;
        }

        public void Reset()
        {
            index = -1;
        }
    }
}
