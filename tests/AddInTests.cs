/*
 * Tests drive the add-in through the host classes: the constructor connects and initializes it,
 * which fills the host's static command list, and each test runs a command by name through Run.
 * Run closes every dialog the command opens and returns their titles, so the tests check which
 * boxes appear and what the export writes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using OBDEDEX.DWGExport;
using SpaceClaim.Api.V4;
using Xunit;

// One class for all jobs: they share the host's command list and the display.
public class AddInTests
{
	private AddIn addIn = new AddIn();

	/// <summary>
	/// xUnit builds a new instance per test, so this runs before each one; Command.Create
	/// overwrites entries by name, so later runs replace earlier commands.
	/// </summary>
	public AddInTests()
	{
		Assert.True(addIn.Connect());
		addIn.Initialize();
	}

	// Answers each box the command opens with the key; returns their titles.
	private static List<string> Run(string name, string key = "")
	{
		List<string> titles = new List<string>();
		// A Windows Forms timer ticks only while a message loop runs, such as a modal dialog's, so
		// a command that opens no box returns untouched.
		Timer timer = new Timer();
		timer.Tick += (sender, e) =>
		{
			Form form = Application.OpenForms[0];
			titles.Add(form.Text);
			form.Controls.OfType<TextBox>().ToList().ForEach(box => box.Text = key);
			form.DialogResult = DialogResult.OK;
		};
		timer.Start();
		Command.GetCommand(name).Execute();
		timer.Dispose();
		return titles;
	}

	[Fact]
	public void RibbonButtonsNameCommands()
	{
		IEnumerable<XElement> buttons = XDocument.Parse(addIn.GetCustomUI()).Descendants("button");
		Assert.Equal(4, buttons.Count());
		foreach (XElement button in buttons)
		{
			// GetCommand uses the dictionary indexer, so an unregistered command name throws.
			Assert.NotEmpty(Command.GetCommand((string)button.Attribute("command")).Text);
		}
	}

	[Fact]
	public void ExportWritesFacesBesideDesign()
	{
		Assert.Equal(new[] { "Export" }, Run("DWGExport.Export"));
		string stl = Path.GetTempFileName();
		// Six vertices give 18 coordinates, so two facets of nine; in the second facet the third
		// corner's z is 7, and SaveAs repeats it as the fourth corner under group code 33 (i = 11:
		// 10 × 3 + 3).
		File.WriteAllText(stl, "vertex 0 0 0 vertex 1 0 0 vertex 0 2 0 vertex 1 1 0 vertex 2 1 0 vertex 1 2 7");
		Window.ActiveWindow = Window.Open(stl);
		Assert.Empty(Run("DWGExport.Export"));
		string drawing = File.ReadAllText(Path.ChangeExtension(stl, ".dwg"));
		Assert.Equal(2, drawing.Split('\n').Count(line => line == "3DFACE"));
		Assert.Contains("\n33\n7\n", drawing);
	}

	[Fact]
	public void HelpShowsFile()
	{
		Assert.Equal(new[] { "Help" }, Run("DWGExport.Help"));
	}

	[Fact]
	public void RegisterSendsKeyAndIsRefused()
	{
		// A real key is expected to open a second box, since LicenseServer.Register returns false;
		// a key of only a space opens just one.
		Assert.Equal(new[] { "Register", "Register" }, Run("DWGExport.Register", "ABCD-1234"));
		Assert.Equal(new[] { "Register" }, Run("DWGExport.Register", " "));
	}

	[Fact]
	public void AboutShowsVersion()
	{
		Assert.Equal(new[] { "About" }, Run("DWGExport.About"));
	}
}
