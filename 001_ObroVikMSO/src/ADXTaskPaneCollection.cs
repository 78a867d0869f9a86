using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ObroVik.MSO
{
	/// <summary>
	/// Stores a collection of TaskPane objects.
	/// </summary>
	[Editor(typeof(ADXTaskPaneCollectionEditor), typeof(UITypeEditor))]
	[TypeConverter(typeof(ADXTaskPaneCollectionConverter))]
	[ComVisible(false)]
	[Serializable]
	public class ADXTaskPaneCollection : System.Collections.CollectionBase, IDisposable
	{
		private bool disposed;
		private ADXAddinModule owner;
		
		/// <summary>
		/// Creates a new instance of the ADXTaskPaneCollection, for which the specified ADXAddinModule object is the owner.
		/// </summary>
		/// <param name="owner">The owner of the collection.</param>
		public ADXTaskPaneCollection(ADXAddinModule owner)
		{
			this.owner = owner;
		}
		
		/// <summary>
		/// Disposes an instance of the ADXTaskPaneCollection class.
		/// </summary>
		~ADXTaskPaneCollection()
		{
			Dispose(false);
		}
		/// <summary>
		/// Releases the resources used by the ADXTaskPaneCollection.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		private void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				this.disposed = true;
				// Clear ends only because each pane's Dispose takes it out of this list. A pane
				// that stayed listed after Dispose would keep the loop running forever.
				if (disposing) this.Clear();
			}
		}
		/// <summary>
		/// Returns theADXAddinModule object which owns the collection.
		/// </summary>
		public ADXAddinModule Owner
		{
			get { return owner; }
		}
		
		/// <summary>
		/// Gets the ADXTaskPane object in the collection specified by its ordinal index value.
		/// </summary>
		/// <param name="index">The ordinal index of an ADXTaskPane object.</param>
		/// <returns>The ADXTaskPane object with the specified ordinal index value.</returns>
		public ADXTaskPane this[int index]
		{
			// An index outside 0..Count-1 throws ArgumentOutOfRangeException.
			get {return (ADXTaskPane)this.List[index];}
		}
		
		/// <summary>
		/// Adds an ADXTaskPane object to the ADXTaskPaneCollection.
		/// </summary>
		public ADXTaskPane Add(ADXTaskPane pane)
		{
			// A duplicate is not added twice; the same pane is returned. A null pane is rejected
			// by CollectionBase's default validation with ArgumentNullException.
			if (this.List.Contains(pane)) return pane;
			if (this.List.Add(pane) >= 0) return pane;
			return null;
		}
		/// <summary>
		/// Removes all objects from the ADXTaskPaneCollection.
		/// </summary>
		public void Clear()
		{
			while (this.List.Count > 0) this[0].Dispose();
		}
		/// <summary>
		/// Removes an object from the ADXTaskPaneCollection with specified ordinal index value.
		/// </summary>
		public void RemoveAt(int index)
		{
			// This removes by disposing the pane rather than calling List.RemoveAt, relying on the
			// pane's Dispose to leave the list.
			this[index].Dispose();
		}
		
		/// <summary>
		/// Searches for the specified TaskPane and returns the zero-based index of the first occurrence within the entire ADXTaskPaneCollection.
		/// </summary>
		public int IndexOf(ADXTaskPane pane)
		{
			return this.List.IndexOf(pane);
		}
		
		/// <summary>
		/// Determines whether an element is in the ADXTaskPaneCollection.
		/// </summary>
		public bool Contains(object pane)
		{
			return this.List.Contains(pane);
		}
		
		/// <summary>
		/// Removes the first occurrence of a specific TaskPane from the ADXTaskPaneCollection.
		/// </summary>
		/// <param name="pane">The TaskPane to remove from the ADXTaskPaneCollection</param>
		public void Remove(ADXTaskPane pane)
		{
			if (this.List.IndexOf(pane) != -1)
			{
				// The pane's back-reference is cleared before the list entry goes. A pane that is
				// not in the list is left untouched.
				pane.SetCollection(null);
				this.List.Remove(pane);
			}
		}
		
		/// <summary>
		/// Performs additional custom processes after inserting a new element into the ADXTaskPaneCollection instance.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert value. </param>
		/// <param name="value">The new value of the element at index. </param>
		override protected void OnInsertComplete(int index, Object value)
		{
			base.OnInsertComplete(index, value);
            ADXTaskPane pane = value as ADXTaskPane;
			// The back-reference is set only after the insert completes, and items that are not
			// ADXTaskPane are skipped.
			if (pane != null) pane.SetCollection(this);
		}
	}
}
