using System;
using System.Collections.Generic;
using System.Drawing;
using Renderer.Controls.Classes;
using Renderer.Core;

namespace Renderer.Controls
{
	/// <summary>
	/// The list of items a <see cref="DropDownButton"/> opens; it closes when an item is clicked.
	/// </summary>
	public class DropDownMenu : ContextMenu
	{
		private ListView listView;

		public DropDownMenu()
		{
			this.listView=new ListView();
			this.listView.ItemClicked+=new EventHandler<ItemEventArgs>(this.OnListItemClicked);
			this.Controls.Add(this.listView);
		}

		public IList<ItemBase> Items
		{
			get{return this.listView.Items;}
		}

		public event EventHandler<ItemEventArgs> ItemClicked;

		public override void Show(Control anchor)
		{
			this.Height=Math.Min(this.listView.TotalHeight, ViewArea.Current.Height/2);
			base.Show(anchor);
		}

		protected override void OnLayout()
		{
			this.listView.Bounds=new Rectangle(0, 0, Width, Height);
			base.OnLayout();
		}

		private void OnListItemClicked(object sender, ItemEventArgs e)
		{
			this.Result=DialogResult.OK;
			this.Hide();
			if(this.ItemClicked!=null)
			{
				this.ItemClicked(this, e);
			}
		}
	}
}
