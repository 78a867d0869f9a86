/*
 * A component that exposes two OneNote application events, OnNavigate and OnHierarchyChange, to
 * add-in code; the internal DoOn methods raise them. Each raise is skipped when no handler is
 * attached or the component is disabled. Exceptions thrown by a handler go to the add-in module's
 * DoError instead of propagating.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(true)]
	[ADXToolBoxItem(typeof(ADXOneNoteAppEvents), new[] { "OneNote.bmp", "OneNote-11.bmp" })]
	public class ADXOneNoteAppEvents : ADXBaseAppEvents
	{
		private IContainer components;

		[Category("Application")]
		[Description("Occurs when the OneNote UI is navigated away from the current OneNote location.")]
		public event EventHandler OnNavigate;
		[Category("Application")]
		[Description("Occurs when OneNote hierarchy is changed (for example, adding or deleting pages, or moving sections).")]
		public event ADXOneNoteHierarchyChange_EventHandler OnHierarchyChange;

		public ADXOneNoteAppEvents(IContainer container)
		{
			// Required for Windows.Forms Class Composition Designer support
			container.Add(this);
			InitializeComponent();
		}

		public ADXOneNoteAppEvents()
		{
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		// A fixed display name for this event class, hidden from the property grid.
		[Browsable(false)]
		public override string ClassName
		{
			get
			{
				return "Microsoft OneNote Events";
			}
		}

		// Subscribers receive EventArgs.Empty because this event carries no data.
		internal void DoOnNavigate()
		{
			if (OnNavigate != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					OnNavigate(this, EventArgs.Empty);
				}
				catch (Exception ex)
				{
					this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		// activePageID is forwarded to subscribers unchanged, with no check for null or empty
		// values.
		internal void DoOnHierarchyChange(string activePageID)
		{
			if (OnHierarchyChange != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					OnHierarchyChange(this, activePageID);
				}
				catch (Exception ex)
				{
					this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
	}
}
