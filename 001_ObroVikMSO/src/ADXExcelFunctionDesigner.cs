/*
 * Design-time designer for ADXExcelFunctionDescriptor components, allowed only on a design surface
 * whose root is an ADXXLLModule; a newly added descriptor starts with an empty function name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ObroVik.MSO
{
	internal class ADXExcelFunctionDesigner : ComponentDesigner
	{
		private IContainer container; 
		private ADXExcelFunctionDescriptor descriptor;
		public ADXExcelFunctionDesigner() 
		{}
		
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// The service lookup goes through the site that base.Initialize has just attached, so
			// the base call must come first.
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			descriptor = component as ADXExcelFunctionDescriptor;
			if (host.RootComponent is ADXXLLModule)
			{
				container = (host.RootComponent as ADXXLLModule).Container;
				return;
			}
			else
				throw new Exception("It isn't possible to place the ADXExcelFunctionDescriptor component here!");
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			descriptor.FunctionName = String.Empty;
			base.InitializeNewComponent(defaultValues);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}
	}
}
