#region Using directives

using System;
using System.Collections.Generic;

using Renderer.Controls.Base;
using Renderer.Controls.Interfaces;

#endregion

namespace Renderer.Controls.Classes
{
	/// <summary>
	/// Represents a dialog control collection.
	/// </summary>
	public class DialogControlCollection : IList<Control>, ICollection<Control>
	{
		/// <summary>
		/// Wraps a ControlCollection owned by the dialog and sets the Dialog of each dialog control
		/// as it is added.
		/// </summary>
		private DialogBase owner;
		private ControlCollection collection;

		/// <summary>
		/// Creates a new instance of <see cref="DialogControlCollection"/> class.
		/// </summary>
		/// <param name="owner"></param>
		public DialogControlCollection(DialogBase owner)
		{
			this.owner = owner;
			// The dialog is the owner of the inner collection, so it gets the add, remove and
			// clear notifications when it implements INotifyControlCollection.
			this.collection = new ControlCollection(owner);
		}

		#region IList<Control> Members

		/// <summary>
		/// Determines the index of a specific item in the <see cref="T:System.Collections.Generic.IList`1" />.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.IList`1" />.</param>
		/// <returns>The index of <paramref name="item" /> if found in the list; otherwise, -1.</returns>
		public int IndexOf(Control item)
		{
			return this.collection.IndexOf(item);
		}

		/// <summary>
		/// Inserts an item to the <see cref="T:System.Collections.Generic.IList`1" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="item" /> should be inserted.</param>
		/// <param name="item">The object to insert into the <see cref="T:System.Collections.Generic.IList`1" />.</param>
		public void Insert(int index, Control item)
		{
			// Dialog is set before inserting, so the owner already sees it in ControlAdded.
			this.SetDialog(item);
			this.collection.Insert(index, item);
		}

		/// <summary>
		/// Removes the <see cref="T:System.Collections.Generic.IList`1" /> item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		public void RemoveAt(int index)
		{
			// Removal leaves the Dialog of the removed control as it was.
			this.collection.RemoveAt(index);
		}

		/// <summary>
		/// Gets or sets the <see cref="Control"/>
		/// at the specified index.
		/// </summary>
		/// <value></value>
		/// <returns>The element at the specified index.</returns>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		///<paramref name="index" /> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1" />.</exception>
		/// <exception cref="T:System.NotSupportedException">The property is set and the <see cref="T:System.Collections.Generic.IList`1" /> is read-only.</exception>
		public Control this[int index]
		{
			get
			{
				return this.collection[index];
			}
			set
			{
				// Only the incoming control gets this dialog. The replaced control keeps its
				// Dialog.
				this.SetDialog(value);
				this.collection[index] = value;
			}
		}

		#endregion

		#region ICollection<Control> Members

		/// <summary>
		/// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1" />.
		/// </summary>
		/// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only. </exception>
		public void Add(Control item)
		{
			this.SetDialog(item);
			this.collection.Add(item);
		}

		/// <summary>
		/// Gives a control that belongs to a dialog the owner of this collection as its dialog.
		/// </summary>
		private void SetDialog(Control item)
		{
			// Controls that are not IDialogControl are added unchanged.
			Interfaces.IDialogControl control = item as Interfaces.IDialogControl;
			if (control != null)
				control.Dialog = this.owner;
		}

		/// <summary>
		/// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1" />.
		/// </summary>
		/// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only. </exception>
		public void Clear()
		{
			// The dialog gets a single CollectionCleared, and the removed controls keep their
			// Dialog.
			this.collection.Clear();
		}

		/// <summary>
		/// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1" /> contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
		/// <returns>
		/// true if <paramref name="item" /> is found in the <see cref="T:System.Collections.Generic.ICollection`1" />; otherwise, false.
		/// </returns>
		public bool Contains(Control item)
		{
			return this.collection.Contains(item);
		}

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="arrayIndex">Index of the array.</param>
		public void CopyTo(Control[] array, int arrayIndex)
		{
			this.collection.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1" />.
		/// </summary>
		/// <value></value>
		/// <returns>The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1" />.</returns>
		public int Count
		{
			get
			{
				return this.collection.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.
		/// </summary>
		/// <value></value>
		/// <returns>true if the <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only; otherwise, false.</returns>
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		public bool Remove(Control item)
		{
			// Returns false and sends nothing when the control is not in the list.
			return this.collection.Remove(item);
		}

		#endregion

		#region IEnumerable<Control> Members

		/// <summary>Gets the enumerator.</summary>
		/// <returns></returns>
		public IEnumerator<Control> GetEnumerator()
		{
			return this.collection.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		/// <summary>Gets the enumerator.</summary>
		/// <returns></returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.collection.GetEnumerator();
		}

		#endregion
	}
}
