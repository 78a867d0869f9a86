/*
 * Design-time designer that lets an ADXExcelFunctionCategory sit only on a design surface whose
 * root component is an ADXXLLModule, and names each newly added category after its site.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ObroVik.MSO
{
	internal class ADXExcelFunctionCategoryDesigner : ComponentDesigner
	{
		private IContainer container; 
		private ADXExcelFunctionCategory category;
		public ADXExcelFunctionCategoryDesigner() 
		{}
		
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			category = component as ADXExcelFunctionCategory;
			// On an ADXXLLModule root the module's container is kept; any other root makes
			// Initialize throw, so the category cannot be placed there.
			if (host.RootComponent is ADXXLLModule)
			{
				container = (host.RootComponent as ADXXLLModule).Container;
				return;
			}
			else
				throw new Exception("It isn't possible to place the ADXExcelFunctionCategory component here!");
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			category.CategoryName = category.Site.Name;
			base.InitializeNewComponent(defaultValues);			
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}
	}
}
