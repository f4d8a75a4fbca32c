/*
 * Keeps the items of a list view in slots that can stay empty until read; the indexer then asks
 * the list view to build the missing item and caches it. Beside the items it keeps a parallel
 * array of running bottom edges and a sorted list of header positions. Insert, remove, sort and
 * height changes rewrite both from the affected index onward. Empty slots count as ItemHeight.
 * While Initializing is true, offset rebuilding caused by attaching is put off and done once, from
 * the lowest touched index, when it is set back to false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Renderer.Controls.Base;
using Renderer.Controls;

namespace Renderer.Controls.Classes
{
	public class VirtualItemCollection : IList<ItemBase>
	{
		/// <summary>
		/// Slots at or past count hold null, as do slots whose item was never attached.
		/// </summary>
		private ItemBase[] items;
		/// <summary>
		/// offsets[i] is the bottom edge of item i, the sum of heights 0..i; for example, heights
		/// 64, 64 and 100 give 64, 128 and 228.
		/// </summary>
		private int[] offsets;
		private ListViewBase listView;
		private int count;
		/// <summary>
		/// Indexes of ItemHeader items, kept ascending and without duplicates by AddHeader.
		/// </summary>
		private List<int> headers;
		private bool initializing;

		public VirtualItemCollection(ListViewBase listView)
		{
			this.listView = listView;
			// Height counted for slots whose item has not been attached yet.
			this.ItemHeight = 64;
			this.headers = new List<int>();
		}

		public int Capacity
		{
			get
			{
				if (this.items == null) return 0;
				return this.items.Length;
			}
		}

		public int ItemHeight { get; set; }

		#region IList<ItemBase> Members
		public int IndexOf(ItemBase item)
		{
			return Array.IndexOf(items, item, 0, count);
		}

		public void Insert(int index, ItemBase item)
		{
			if (index >= this.count)
			{
				// add instead
				this.Add(item);
			}
			else
			{
				item.ListView = this.listView;
				// Headers at or after the insertion point move down one before the new item's own
				// header is recorded, so a header inserted at index does not shift itself.
				for (int i = 0; i < this.headers.Count; i++)
					if (this.headers[i] >= index) this.headers[i]++;
				if (item is ItemHeader)
					this.AddHeader(index);

				if (this.count <= this.Capacity)
				{
					Extend(this.count);
				}

				// get heigth above
				int heightAbove = index > 0 ? this.offsets[index - 1] : 0;
				// Moves entries from the end backwards so none is overwritten, adding the new
				// height to each moved bottom edge; heightAbove was read before the move, so it is
				// the old bottom of index - 1.
				for (int i = this.count - 1; i >= index; i--)
				{
					this.offsets[i + 1] = this.offsets[i] + item.Height;
					this.items[i + 1] = this.items[i];
				}
				this.offsets[index] = item.Height + heightAbove;
				this.items[index] = item;
				this.count++;

				item.Inserting();
				listView.ItemAdded(index);
			}
		}

		public void RemoveAt(int index)
		{
			ItemBase item = this.items[index];
			// Removing runs while the item is still stored; headers.Remove drops the value index,
			// not a list position, and later headers then move up one.
			item.Removing();
			if (item is ItemHeader)
				this.headers.Remove(index);
			for (int i = 0; i < this.headers.Count; i++)
				if (this.headers[i] > index) this.headers[i]--;

			// update count
			this.count--;
			// Closes the gap by copying the tail left; the freed last slot is then cleared.
			if (index < this.count) // hit not last
			{
				// move items
				Array.Copy(this.items, index + 1, this.items, index, this.count - index);
			}
			// remove last reference
			this.items[this.count] = null;
			// set the offsets
			this.SetOffsets(index);
			// Offsets are rebuilt from index because everything below moved up by the removed
			// height; the item's ListView is cleared only after the list view has detached it.
			this.listView.ItemRemoved(index, item);

			this.listView.OnDetachItem(index, item);
			item.ListView = null;
		}

		/// <summary>
		/// Reading an empty slot attaches it: the list view builds the item, the item is cached,
		/// and offsets from that index are recomputed unless initialization postpones them.
		/// </summary>
		public ItemBase this[int index]
		{
			get
			{
				ItemBase item = this.items[index];

				if (item == null)
				{
					// need to attach
					item = this.listView.OnAttachItem(index);
					this.items[index] = item;
					item.ListView = this.listView;
					// During initialization only the lowest attached index is kept, so a single
					// SetOffsets call covers all of them later.
					if (!Initializing)
						this.SetOffsets(index);
					else
						this.firstUnsetOffset = Math.Min(this.firstUnsetOffset, index);

					if ( item is ItemHeader)
						if (!this.headers.Contains(index))
							AddHeader(index);

					listView.ItemAdded(index);
				}

				return item;
			}
			set
			{
				// Stores an item directly without changing count, offsets or the item's ListView;
				// an index past capacity grows the arrays first.
				if (index >= this.Capacity)
				{
					this.Extend(index);
				}

				this.items[index] = value;
				if (value is ItemHeader)
					AddHeader(index);
			}
		}

		private void AddHeader(int index)
		{
			if (this.headers.Contains(index)) return;
			this.headers.Add(index);
			// Keeping the list ascending is what lets GetHeaderIndexAboveIndex scan from the end.
			this.headers.Sort();
		}

		#endregion

		#region ICollection<ItemBase> Members
		public void Add(ItemBase item)
		{
			item.ListView = this.listView;
			if (item is ItemHeader)
				this.AddHeader(count);

			if (this.count <= this.Capacity)
			{
				Extend(this.count);
			}

			int heightAbove = this.count > 0 ? this.offsets[count - 1] : 0;
			// The new bottom edge is the previous one plus this height; for example, 128 plus 100
			// gives 228.
			this.offsets[count] = item.Height + heightAbove;
			this.items[this.count++] = item;
			item.Inserting();

			listView.ItemAdded(this.count - 1);
		}

		private void SetOffsets(int index)
		{
			// Starts from the edge above index and accumulates to count; a null slot adds
			// ItemHeight, so unattached items still take space.
			int heightAbove = index > 0 ? this.offsets[index - 1] : 0;
			for (int i = index; i < this.count; i++)
			{
				ItemBase item = items[i];
				int height = item != null ? item.Height : this.ItemHeight;
				heightAbove += height;
				this.offsets[i] = heightAbove;
			}
		}

		private void Extend(int size)
		{
			// Gives the next multiple of 64 strictly above size: 10 gives 64, 63 gives 64 and 64
			// gives 128. Only the first count entries are copied.
			int newSize = ((size + 64) >> 6) << 6;
			ItemBase[] newItems = new ItemBase[newSize];
			int[] newOffsets = new int[newSize];
			if ((this.items != null) && (this.count > 0))
			{
				Array.Copy(this.items, newItems, this.count);
				Array.Copy(this.offsets, newOffsets, this.count);
			}
			this.items = newItems;
			this.offsets = newOffsets;
		}

		public void Clear()
		{
			this.count = 0;
			headers.Clear();
			// Arrays of 24 or more entries are swapped for fresh 24-entry ones; smaller arrays are
			// kept.
			if (this.Capacity >= 24)
			{
				this.items = new ItemBase[24];
				this.offsets = new int[24];
			}
			this.listView.TopOffset = 0;
			if (!this.Initializing)
				this.listView.Invalidate(InvalidationFlag.LayoutAppearance);
		}

		public bool Contains(ItemBase item)
		{
			return Array.IndexOf(items, item) >= 0;
		}

		public void CopyTo(ItemBase[] array, int arrayIndex)
		{
			// Reads through the indexer, so every unattached item is built by the list view during
			// the copy.
			for (int i = 0; i < this.count; i++)
				array[arrayIndex + i] = this[i];
		}

		public int ItemCount
		{
			get
			{
				return this.count;
			}
			set
			{
				// Sets the number of items without creating any; new slots stay null until first
				// read. Offsets are rebuilt from 0 now, or marked for a full rebuild when
				// initialization ends.
				if (this.Capacity < value) this.Extend(value);
				this.count = value;

				if (Initializing)
				{
					this.firstUnsetOffset = 0;
				}
				else
				{
					SetOffsets(0);
				}
			}
		}

		public int Count
		{
			get { return ItemCount; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(ItemBase item)
		{
			int index = this.IndexOf(item);
			if (index >= 0)
			{
				this.RemoveAt(index);
				return true;
			}
			return false;
		}
		#endregion

		#region IEnumerable<ItemBase> Members

		public IEnumerator<ItemBase> GetEnumerator()
		{
			return new VirtualItemEnumerator(this);
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new VirtualItemEnumerator(this);
		}

		#endregion


		public int GetOffset(int index)
		{
			// Top edge of an item is the bottom edge of the one before; with offsets 64, 128 and
			// 228, index 2 gives 128.
			if (index <= 0)
				return 0;
			else
				return this.offsets[index - 1];
		}

		public int GetItemIndexFromTop(int top)
		{
			if (this.count > 0)
			{
				// An exact hit on a bottom edge returns that index; otherwise the complement gives
				// the first item whose bottom exceeds top. With 64, 128 and 228, top 100 gives 1,
				// top 64 gives 0 and top 300 gives 3, which equals count.
				int result = Array.BinarySearch(this.offsets, 0, this.count, top);
				if (result < 0)
				{
					result = -1 - result;
				}
				return result;
			}
			return -1;
		}


		public IEnumerable<ItemBase> GetAvailableItems()
		{
			// Yields attached items only and never asks the list view to build missing ones.
			for (int i = 0; i < this.count; i++)
			{
				ItemBase item = this.items[i];
				if (item != null)
				{
					yield return item;
				}
			}
		}

		public int GetHeaderIndexAboveIndex(int index)
		{
			// With headers 0, 5 and 12, index 8 gives 5 and index 3 gives 0; -1 when none lies at
			// or before index.
			for (int i = headers.Count - 1; i >= 0; i--)
			{
				int headerIndex = headers[i];
				if (headerIndex <= index)
					return headerIndex;
			}
			return -1;
		}

		public int TotalHeight
		{
			get { return this.count > 0 ? this.offsets[this.count - 1] : 0; }
		}

		public bool Initializing
		{
			get { return this.initializing; }
			set
			{
				// Setting true resets the pending start to int.MaxValue; setting false rebuilds
				// from the lowest index touched meanwhile, if it is below count.
				if (initializing != value)
				{
					this.initializing = value;
					if (value)
					{
						this.firstUnsetOffset = int.MaxValue;
					}
					else
					{
						if (this.firstUnsetOffset < this.count)
						{
							this.SetOffsets(this.firstUnsetOffset);
						}
					}
				}
			}
		}

		public void UpdateHeight(ItemBase item)
		{
			// Offsets are cached, so a new Height shows up only after this recomputes from the
			// item's index; items not in the collection are ignored.
			int index = IndexOf(item);
			if (index >= 0)
			{
				SetOffsets(index);
				this.listView.ItemHeightChanged(index);
			}
		}

		public void Sort()
		{
			// Uses the items' default comparison over the first count slots, then rebuilds headers
			// and all offsets in the new order.
			Array.Sort(items, 0, this.count);
			this.headers.Clear();
			for (int i = 0; i < this.count; i++)
				if (this.items[i] is ItemHeader) this.headers.Add(i);
			this.SetOffsets(0);
		}
		/// <summary>
		/// Lowest index whose offset is still pending during initialization; int.MaxValue means
		/// none.
		/// </summary>
		private int firstUnsetOffset;
	}
}
