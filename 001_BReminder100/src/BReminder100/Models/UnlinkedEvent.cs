using Renderer.OGL1Engine;
using SharedState;
using System;
using System.Xml;

namespace Reminders
{
	public partial class UnlinkedEvent
	{
		public const string ElementName = "unlevent";
		public DateTime Date;
		public string Title;
		public string Detail;
		public string Remarks;
		public string Source;
		public bool IsEnabled;
		public bool IsNotified;
		public OGLImage Icon;

		public UnlinkedEvent()
		{
			this.Date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			this.Title = SharedRenderState.Context.gu("Common.UnlinkedEvent", new object[0]);
			this.Detail = string.Empty;
			this.Remarks = string.Empty;
			this.Source = string.Empty;
			this.IsEnabled = false;
		}

		public UnlinkedEvent(XmlReader reader)
		{
			this.ld(reader);
		}
	}
}
