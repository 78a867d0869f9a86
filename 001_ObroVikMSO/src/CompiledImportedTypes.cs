namespace ObroVik.MSO
{
	/// <summary>
	/// Interface _CustomTaskPane
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.ComVisible(false)]
	[System.Runtime.InteropServices.Guid("000C033B-0000-0000-C000-000000000046")]
	[System.Reflection.DefaultMember("Title")]
	internal interface _CustomTaskPane
	{
		// CustomTaskPane Title
		// Get title
		[System.Runtime.InteropServices.DispId(0)]
		string Title
		{
			// The getter repeats DispId 0 because the interface's DefaultMember is Title, so a
			// late-bound call with no member name resolves to this value.
			[System.Runtime.InteropServices.DispId(0)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			get;
		}

		// Application associated with the task pane
		// Get application
		[System.Runtime.InteropServices.DispId(1)]
		object Application
		{
			// Marshalled as IDispatch, so the host application arrives as a late-bound object that
			// callers must query by name or cast.
			[System.Runtime.InteropServices.DispId(1)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
			get;
		}

		// CustomTaskPane Window
		// Gets the window displaying the custom task pane.
		[System.Runtime.InteropServices.DispId(2)]
		object Window
		{
			[System.Runtime.InteropServices.DispId(2)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
			get;
		}

		// Custom task pane visibility
		// Get IsVisible property (hide/show task pane)
		[System.Runtime.InteropServices.DispId(3)]
		bool Visible
		{
			[System.Runtime.InteropServices.DispId(3)]
			get;
			// The setter shares DispId 3 with the getter; COM tells them apart by put versus get,
			// so the two IDs must stay equal.
			[System.Runtime.InteropServices.DispId(3)]
			[param: System.Runtime.InteropServices.In]
			set;
		}

		// The Active X control or MSForm UserControl that is hosted in the CustomTaskPane.
		[System.Runtime.InteropServices.DispId(4)]
		object ContentControl
		{
			// The hosted control is returned as IDispatch, so its members are reached only through
			// late binding unless it is cast to a known interface.
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
			get;
		}

		// The height of the task pane.
		[System.Runtime.InteropServices.DispId(5)]
		int Height
		{
			[System.Runtime.InteropServices.DispId(5)]
			get;
			[System.Runtime.InteropServices.DispId(5)]
			[param: System.Runtime.InteropServices.In]
			set;
		}

		// The width of the task pane
		[System.Runtime.InteropServices.DispId(6)]
		int Width
		{
			[System.Runtime.InteropServices.DispId(6)]
			get;
			[System.Runtime.InteropServices.DispId(6)]
			[param: System.Runtime.InteropServices.In]
			set;
		}
    
		// TaskPane.DockPosition property
		[System.Runtime.InteropServices.DispId(7)]
		ADXCTPDockPosition DockPosition
		{
			// The getter and setter must both keep DispId 7, because the host dispatches by ID,
			// not by member name.
			[System.Runtime.InteropServices.DispId(7)]
			get;
			[System.Runtime.InteropServices.DispId(7)]
			[param: System.Runtime.InteropServices.In]
			set;
		}

		// TaskPane.DockPositionRestrict property
		[System.Runtime.InteropServices.DispId(8)]
		ADXCTPDockPositionRestrict DockPositionRestrict
		{
			[System.Runtime.InteropServices.DispId(8)]
			get;
			[System.Runtime.InteropServices.DispId(8)]
			[param: System.Runtime.InteropServices.In]
			set;
		}

		// Delete
		[System.Runtime.InteropServices.DispId(9)]
		void Delete();
	}


	/// <summary>
	/// Interface _CustomTaskPaneEvents_Event
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	[System.Runtime.InteropServices.ComEventInterface(typeof(_CustomTaskPaneEvents), typeof(_CustomTaskPaneEvents_EventProvider))]
	internal interface _CustomTaskPaneEvents_Event
	{
		// Events
		event _CustomTaskPaneEvents_DockPositionStateChangeEventHandler DockPositionStateChange;
		/// <summary>
		/// Both handlers receive the pane that raised the event, so one handler can serve several
		/// panes by checking that argument.
		/// </summary>
		event _CustomTaskPaneEvents_VisibleStateChangeEventHandler VisibleStateChange;
	}

	/// <summary>
	/// Interface _CustomTaskPaneEvents_DockPositionStateChangeEventHandler
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal delegate void _CustomTaskPaneEvents_DockPositionStateChangeEventHandler(
		 [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)][System.Runtime.InteropServices.In]CustomTaskPane CustomTaskPaneInst);

	/// <summary>
	/// Interface _CustomTaskPaneEvents_VisibleStateChangeEventHandler
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal delegate void _CustomTaskPaneEvents_VisibleStateChangeEventHandler(
		 [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)][System.Runtime.InteropServices.In]CustomTaskPane CustomTaskPaneInst);
}
