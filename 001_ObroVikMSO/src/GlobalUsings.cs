// Names the first commit's files use without their using directive.
global using Microsoft.Office.Core;
global using stdole;
global using Extensibility;
global using ObroVik.Projects.Common;
global using System.Windows.Forms.Design;
global using Office = Microsoft.Office.Core;
