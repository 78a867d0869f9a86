namespace ObroVik.MSO {
	using System;
	using System.ComponentModel.Design;

    ///<summary>
    ///  Provides data for the events raised when a task pane is shown or hidden.
    ///</summary>
    [System.Runtime.InteropServices.ComVisible(false)]	
    public class ADXTaskPaneAddEventArgs : EventArgs {
		#region Fields
		private bool cancel;
		private ADXTaskPane pane;
		#endregion

		#region Constructors
        /// <summary>
        /// Cancel starts at the value the raiser passes in. A handler can set it to true to stop
        /// the pane being added, shown, hidden or closed.
        /// </summary>
        internal ADXTaskPaneAddEventArgs(ADXTaskPane pane, bool cancel) {
			this.cancel = cancel;
			this.pane = pane;
		}
		#endregion

        #region Properties
        ///<summary>
        ///  Indicates that the current Task Pane cannot be added/shown/hidden/closed.
        ///</summary>
		public bool Cancel {
			get {
				return this.cancel;
			}
			set {
				this.cancel = value;
			}
		}
        ///<summary>
        ///  Passes a link to the current ADXTaskPane object.
        ///</summary>
        public ADXTaskPane Pane {
			get {
				return this.pane;
			}
		}
		#endregion
	}
}
