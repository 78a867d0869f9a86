/*
 * Design-time designer for ADXExcelParameterDescriptor components that refuses any design surface
 * whose root is not an ADXXLLModule and clears the parameter name of each newly added descriptor.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ObroVik.MSO
{
	internal class ADXExcelParameterDesigner : ComponentDesigner
	{
		private IContainer container; 
		private ADXExcelParameterDescriptor descriptor;
		public ADXExcelParameterDesigner() 
		{}
		
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			descriptor = component as ADXExcelParameterDescriptor;
			if (host.RootComponent is ADXXLLModule)
			{
				container = (host.RootComponent as ADXXLLModule).Container;
				return;
			}
			else
				throw new Exception("It isn't possible to place the ADXExcelParameterDescriptor component here!");
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// The name is set before base.InitializeNewComponent runs, so any value that base step
			// assigns to ParameterName takes precedence over the empty string.
			descriptor.ParameterName = String.Empty;
			base.InitializeNewComponent(defaultValues);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}
	}
}
