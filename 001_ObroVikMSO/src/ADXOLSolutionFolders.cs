using System;
using System.Collections;
using System.Runtime.InteropServices;
using ObroVik.Projects.Common;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ObroVik.MSO {

  /// <summary>
  /// Contains data for the ObroVik.ADXOlFolderRequest event.
  /// </summary>
  [ComVisible(false)]
  public class ADXOLParentFolderRequestEventArgs : EventArgs
	{
    /// <summary>
    /// Internal so only the toolkit creates these arguments; handlers may replace ParentFolder to
    /// choose a different parent.
    /// </summary>
    internal ADXOLParentFolderRequestEventArgs(Object parentFolder)
		{
      this.parentFolder = parentFolder;

		}
    private Object parentFolder;
    /// <summary>
    /// Returns or sets the reference to the main navigation compound folder where the new solution folder is to be registred.
    /// </summary>
    public Object ParentFolder
    {
      get
      {
        return this.parentFolder;
      }
      set
      {
        this.parentFolder = value;
      }
    }
		
	}

  /// <summary>
  /// Represents a collection of the solution module folders.
  /// </summary>
  [
  Browsable(true),
  Description("Represents a collection of the solution module folders."),
  TypeConverter("ObroVik.Design.ADXOLSolutionsModuleFolderCollectionConverter, ObroVik.Design.2005"),
  Editor("ObroVik.Design.ADXOLSolutionsModuleFolderCollectionEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor))
  ]
  public class ADXOLSolutionFolders : System.Collections.CollectionBase, IDisposable {

    /// <summary>
    /// Set once in Dispose so a second call, or the finalizer after an explicit Dispose, does not
    /// clear the list again.
    /// </summary>
    protected bool disposed;

    private Object owner;
    public ADXOLSolutionFolders(Object owner) : base()
    {
      this.owner = owner;
    }

    ~ADXOLSolutionFolders()
    {
      this.Dispose(false);
    }

    /// <summary>
    /// Releases all resources used by the collection.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // Runs even when already disposed, so an explicit Dispose always cancels the finalizer.
      GC.SuppressFinalize(this);
    }
    private void Dispose(bool disposing)
    {
      if (!disposed)
      {
        disposed = true;
        // Disposes every folder in the list, and each one disposes its own subfolders, so the
        // whole tree below is torn down. The finalizer leaves the folders alone.
        if (disposing) this.Clear();
      }
    }

    /// <summary>
    /// Returns the owner of all items in the collection.
    /// </summary>
    public Object Owner
    {
      get
      {
        return this.owner;
      }
    }

    /// <summary>
    /// Accesses a solution folder from the collection.
    /// </summary>
    public ADXOLSolutionFolder this[int index]
    {
      get
      {
        return (ADXOLSolutionFolder)this.List[index];
      }
    }

    /// <summary>
    /// Adds a solution folder to the collection.
    /// </summary>
    public ADXOLSolutionFolder Add(ADXOLSolutionFolder folder) 
    {
      // A folder that is already present is returned unchanged and is not added a second time.
      if (this.List.Contains(folder))
        return folder;

      // Inserting through List triggers OnInsertComplete, which gives the folder its
      // back-reference to this collection.
      int result = this.List.Add(folder);
      if (result >= 0)
        return folder;
      else
        return null;
    }

    /// <summary>
    /// Deletes all solution folders from the collection.
    /// </summary>
    public new void Clear()
    {
      // Disposing a folder removes it from its owner collection, which shrinks this list. A folder
      // whose owner is another collection is also removed here, so the loop always ends.
      while(this.List.Count > 0)
      {
        ADXOLSolutionFolder folder = this[0];
        folder.Dispose();
        if (this.List.Contains(folder))
          this.List.Remove(folder);
      }
    }

    /// <summary>
    /// Removes a solution folder from the collection at a specified index.
    /// </summary>
    public new void RemoveAt(int index)
    {
      // An out-of-range index is ignored. Disposing the item removes it from the list, so a
      // separate removal call is not needed.
      if ((index >= 0) && (index < this.Count))
        this[index].Dispose();
    }

    protected override void OnInsertComplete(int index, object value)
    {
      base.OnInsertComplete(index, value);

      // The back-reference lets a folder find its parent in DefaultInterface and Install, and lets
      // it remove itself when disposed.
      if (value is ADXOLSolutionFolder)
        (value as ADXOLSolutionFolder).SetCollection(this);
    }

    /// <summary>
    /// Returns the zero-based index of a specified solution folder in the collection.
    /// </summary>
    public int IndexOf(ADXOLSolutionFolder folder) 
    {
      return this.List.IndexOf(folder);
    }

    /// <summary>
    /// Returns the zero-based index of a solution folder with the specified name in the collection.
    /// </summary>
    public int IndexOf(string folderName) 
    {
      // Returns the first match in list order, or -1 when no name matches or the list is empty.
      int result = -1;

      for (int i = 0; i < this.Count; i++)
        if (Utilities.CompareADXStrings(this[i].FolderName, folderName))
        {
          result = i;
          break;
        }

      return result;
    }

    /// <summary>
    /// Determines whether a solution folder is in the collection.
    /// </summary>
    public new bool Contains(object folder) 
    {
      return this.List.Contains(folder);
    }

    /// <summary>
    /// Removes a solution folder from the collection.
    /// </summary>
    public new void Remove(ADXOLSolutionFolder folder)
    {
      if (this.List.IndexOf(folder) != -1)
      {
        // Clears the back-reference before removal so the folder no longer resolves its parent
        // through this collection.
        folder.SetCollection(null);
        this.List.Remove(folder);
      }
    }

    /// <summary>
    /// Creates a copy of the current collection.
    /// </summary>
    public ADXOLSolutionFolders Copy()
    {
      ADXOLSolutionFolders result = new ADXOLSolutionFolders(this.owner);

      // Add points each folder's back-reference at the new collection, so the folders no longer
      // refer to this one.
      foreach (ADXOLSolutionFolder folder in this.List)
      {
        result.Add(folder);
      }
      return result;
    }

  }
}
