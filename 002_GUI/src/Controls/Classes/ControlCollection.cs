#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;

using Renderer.Controls.Interfaces;

#endregion

namespace Renderer.Controls.Classes
{
	/// <summary>
	/// Represents the child controls of a control; tells an owner that is an
	/// <see cref="INotifyControlCollection"/> what was added, removed or cleared.
	/// </summary>
	public class ControlCollection : IList<Control>, ICollection<Control>
	{
		private Control owner;
		private List<Control> list = new List<Control>();

		/// <summary>
		/// Creates a new instance of <see cref="ControlCollection"/> class.
		/// </summary>
		/// <param name="owner">The control that holds the collection.</param>
		public ControlCollection(Control owner)
		{
			this.owner = owner;
		}

		#region IList<Control> Members

		public int IndexOf(Control item)
		{
			return this.list.IndexOf(item);
		}

		public void Insert(int index, Control item)
		{
			this.list.Insert(index, item);
			OnAdded(item);
		}

		public void RemoveAt(int index)
		{
			// The item is read before removal so the owner can be told which control left.
			Control item = this.list[index];
			this.list.RemoveAt(index);
			OnRemoved(item);
		}

		public Control this[int index]
		{
			get { return this.list[index]; }
			set
			{
				// The old control is reported removed before the new one is reported added.
				// Assigning the same control reports both.
				Control old = this.list[index];
				this.list[index] = value;
				OnRemoved(old);
				OnAdded(value);
			}
		}

		#endregion

		#region ICollection<Control> Members

		public void Add(Control item)
		{
			this.list.Add(item);
			OnAdded(item);
		}

		public void Clear()
		{
			// A clear sends one CollectionCleared, not a ControlRemoved per child.
			this.list.Clear();
			INotifyControlCollection notify = this.owner as INotifyControlCollection;
			if (notify != null)
				notify.CollectionCleared();
			Invalidate();
		}

		public bool Contains(Control item)
		{
			return this.list.Contains(item);
		}

		public void CopyTo(Control[] array, int arrayIndex)
		{
			this.list.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return this.list.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(Control item)
		{
			// The owner is told only when the control was actually in the list.
			if (!this.list.Remove(item))
				return false;
			OnRemoved(item);
			return true;
		}

		#endregion

		#region IEnumerable<Control> Members

		public IEnumerator<Control> GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		#endregion

		private void OnAdded(Control item)
		{
			INotifyControlCollection notify = this.owner as INotifyControlCollection;
			if (notify != null)
				notify.ControlAdded(item);
			Invalidate();
		}

		private void OnRemoved(Control item)
		{
			INotifyControlCollection notify = this.owner as INotifyControlCollection;
			if (notify != null)
				notify.ControlRemoved(item);
			Invalidate();
		}

		/// <summary>
		/// The owner lays its children out again.
		/// </summary>
		private void Invalidate()
		{
			// The collection also works without an owner. Only the relayout is skipped.
			if (this.owner != null)
				this.owner.Invalidate(InvalidationFlag.Layout | InvalidationFlag.Margin);
		}
	}

	/// <summary>
	/// Represents child controls of one type; <see cref="Controls"/> is the same list as controls.
	/// </summary>
	public class ControlCollection<T> : IList<T>, ICollection<T> where T : Control
	{
		private ControlCollection controls;

		/// <summary>
		/// Creates a new instance of <see cref="ControlCollection{T}"/> class.
		/// </summary>
		/// <param name="owner">The control that holds the collection.</param>
		public ControlCollection(Control owner)
		{
			// Controls returns this inner collection, so anything added through it shares the list
			// and the owner notifications.
			this.controls = new ControlCollection(owner);
		}

		/// <summary>
		/// Gets the items as controls.
		/// </summary>
		public IList<Control> Controls
		{
			get { return this.controls; }
		}

		#region IList<T> Members

		public int IndexOf(T item)
		{
			return this.controls.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			this.controls.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			this.controls.RemoveAt(index);
		}

		public T this[int index]
		{
			// An item added through Controls that is not a T makes this cast throw.
			get { return (T)this.controls[index]; }
			set { this.controls[index] = value; }
		}

		#endregion

		#region ICollection<T> Members

		public void Add(T item)
		{
			this.controls.Add(item);
		}

		public void Clear()
		{
			this.controls.Clear();
		}

		public bool Contains(T item)
		{
			return this.controls.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			// Items are cast one by one. The array must have room for Count items from arrayIndex.
			for (int i = 0; i < this.controls.Count; i++)
				array[arrayIndex + i] = (T)this.controls[i];
		}

		public int Count
		{
			get { return this.controls.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(T item)
		{
			return this.controls.Remove(item);
		}

		#endregion

		#region IEnumerable<T> Members

		public IEnumerator<T> GetEnumerator()
		{
			foreach (Control c in this.controls)
				yield return (T)c;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
