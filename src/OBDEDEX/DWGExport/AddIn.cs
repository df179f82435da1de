/*
 * Hooks the DWG export add-in into SpaceClaim. Initialize creates four commands, and each gets
 * text, a hint, an image from the shared resource table and a pair of handlers. GetCustomUI gives
 * the host the ribbon markup embedded as Ribbon.xml. Every Updating handler enables its command
 * unconditionally. The Executing handlers either forward to Module1 for export and help or show
 * the register and about dialogs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Licensing;
using Microsoft.VisualBasic;
using SpaceClaim.Api.V4;
using SpaceClaim.Api.V4.Extensibility;

namespace OBDEDEX.DWGExport
{
	public partial class AddIn : AddInBase, IExtensibility, IRibbonExtensibility, ICommandExtensibility
	{
		private static ResourceManager resourceManager;

		public virtual bool Connect()
		{
			// Reports success unconditionally; the commands are created in Initialize instead.
			return true;
		}

		public virtual void Disconnect()
		{
		}

		public virtual string GetCustomUI()
		{
			// A missing Ribbon.xml resource makes GetManifestResourceStream return null, so the
			// StreamReader constructor throws.
			using (StreamReader textStreamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Ribbon.xml")))
			{
				return textStreamReader.ReadToEnd();
			}
		}

		public virtual void Initialize()
		{
			InitializeExport();
			InitializeHelp();
			InitializeRegister();
			InitializeAbout();
		}

		public void Export_Updating(object sender, EventArgs e)
		{
			Command command = (Command)sender;
			// Export stays enabled even with no window open, because Module1.Export reports that
			// case itself with a message.
			command.IsEnabled = true;
		}

		public void Export_Executing(object sender, EventArgs e)
		{
			Module1.Export();
		}

		public void Help_Updating(object sender, EventArgs e)
		{
			Command command = (Command)sender;
			command.IsEnabled = true;
		}

		public void Help_Executing(object sender, EventArgs e)
		{
			Module1.ShowHelp();
		}

		public void Register_Updating(object sender, EventArgs e)
		{
			Command command = (Command)sender;
			command.IsEnabled = true;
		}

		public void Register_Executing(object sender, EventArgs e)
		{
			// Trim strips spaces pasted around the key before it is checked and sent.
			string key = Interaction.InputBox("Registration key:", "Register").Trim();
			// A blank answer or a cancelled box registers nothing.
			if (key.Length == 0)
			{
				return;
			}
			// The server's boolean reply only picks which of the two messages is shown.
			MessageBox.Show(LicenseServer.Register(key) ? "Key accepted." : "Key refused.", "Register");
		}

		public void About_Updating(object sender, EventArgs e)
		{
			Command command = (Command)sender;
			command.IsEnabled = true;
		}

		public void About_Executing(object sender, EventArgs e)
		{
			AssemblyName name = Assembly.GetExecutingAssembly().GetName();
			// Shows the assembly's simple name followed by its four-part version, such as 1.2.0.0.
			MessageBox.Show(name.Name + " " + name.Version, "About");
		}

		private void InitializeExport()
		{
			Command command = Command.Create("DWGExport.Export");
			command.Text = "Export";
			command.Hint = "Click to export an AutoCAD DWG file";
			// With Journal off, running this command is not recorded in the SpaceClaim journal.
			command.Journal = false;
			// The cast throws if the resource is not an image; a missing entry yields null, and
			// the command has no image.
			command.Image = (System.Drawing.Image)Resources.GetObject("Export");
			command.Updating += Export_Updating;
			command.Executing += Export_Executing;
		}

		private void InitializeHelp()
		{
			Command command = Command.Create("DWGExport.Help");
			command.Text = "Help";
			command.Hint = "Click to display the DWG Export for SpaceClaim help file";
			command.Journal = false;
			command.Image = (System.Drawing.Image)Resources.GetObject("Help");
			command.Updating += Help_Updating;
			command.Executing += Help_Executing;
		}

		private void InitializeRegister()
		{
			Command command = Command.Create("DWGExport.Register");
			command.Text = "Register";
			command.Hint = "Click to register your copy of DWG Export for SpaceClaim";
			command.Journal = false;
			command.Image = (System.Drawing.Image)Resources.GetObject("Register");
			command.Updating += Register_Updating;
			command.Executing += Register_Executing;
		}

		private void InitializeAbout()
		{
			Command command = Command.Create("DWGExport.About");
			command.Text = "About";
			command.Hint = "Click to display the DWG Export for SpaceClaim about box";
			command.Journal = false;
			command.Image = (System.Drawing.Image)Resources.GetObject("About");
			command.Updating += About_Updating;
			command.Executing += About_Executing;
		}

		private static ResourceManager Resources
		{
			get
			{
				// The manager is built on first access, which happens during Initialize when the
				// first image is fetched, and is then reused for all four commands.
				if (resourceManager == null)
				{
					resourceManager = new ResourceManager("DWGExport.Resources", Assembly.GetExecutingAssembly());
				}
				return resourceManager;
			}
		}
	}
}
