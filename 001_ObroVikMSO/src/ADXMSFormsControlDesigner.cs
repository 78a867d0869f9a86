/*
 * Restricts where its component can be placed: Initialize asks the designer host for the root
 * component of the design surface and throws unless that root is an ADXDocumentModule, which is
 * then kept and exposed through Module for callers that need the owning module.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace ObroVik.MSO {
  internal class ADXMSFormsControlDesigner : ComponentDesigner {
    private ADXDocumentModule tModule;
    public ADXMSFormsControlDesigner() : base() {
    }
    public ADXDocumentModule Module {
      get {
        return tModule;
      }
    }
    public override void Initialize(System.ComponentModel.IComponent component) {
      base.Initialize(component);
      IDesignerHost tmpService = GetService(typeof(IDesignerHost)) as IDesignerHost;
      if (!(tmpService.RootComponent is ADXDocumentModule))
        throw new Exception("It isn't possible to place the component here!");
      else tModule = tmpService.RootComponent as ADXDocumentModule;
    }
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }
  }
}
