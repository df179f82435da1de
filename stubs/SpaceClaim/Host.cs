// Stand-in for the SpaceClaim CAD host. Usage: ADDIN.dll [DESIGN.stl] [COMMAND...]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using SpaceClaim.Api.V4.Extensibility;

namespace SpaceClaim.Api.V4.Extensibility
{
	public interface IExtensibility
	{
		bool Connect();
		void Disconnect();
	}

	public interface IRibbonExtensibility
	{
		string GetCustomUI();
	}

	public interface ICommandExtensibility
	{
		void Initialize();
	}
}

namespace SpaceClaim.Api.V4
{
	public abstract class AddInBase
	{
	}

	public class Command
	{
		private static Dictionary<string, Command> commands = new Dictionary<string, Command>();

		public string Text;
		public string Hint;
		public bool Journal;
		public bool IsEnabled;
		public System.Drawing.Image Image;
		public event EventHandler Updating;
		public event EventHandler Executing;

		public static Command Create(string name)
		{
			return commands[name] = new Command();
		}

		public static Command GetCommand(string name)
		{
			return commands[name];
		}

		public void Execute()
		{
			Updating?.Invoke(this, EventArgs.Empty);
			if (IsEnabled)
			{
				Executing?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	public class DesignBody
	{
		// Three corners a facet, x y z each.
		public List<double[]> Facets = new List<double[]>();
	}

	public class Document
	{
		public string Path;
		public List<DesignBody> Bodies = new List<DesignBody>();
	}

	public class Window
	{
		public static Window ActiveWindow;
		public Document Document;

		public static Window Open(string path)
		{
			string[] words = File.ReadAllText(path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			// Each vertex word is followed by x y z.
			List<double> coordinates = Enumerable.Range(0, words.Length).Where(i => words[i] == "vertex")
				.SelectMany(i => words.Skip(i + 1).Take(3)).Select(word => double.Parse(word, CultureInfo.InvariantCulture)).ToList();
			DesignBody body = new DesignBody();
			for (int i = 0; i + 9 <= coordinates.Count; i += 9)
			{
				body.Facets.Add(coordinates.GetRange(i, 9).ToArray());
			}
			return new Window { Document = new Document { Path = path, Bodies = { body } } };
		}
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			Type type = Assembly.LoadFrom(args[0]).GetTypes().First(t => t.IsPublic && typeof(IExtensibility).IsAssignableFrom(t));
			IExtensibility addIn = (IExtensibility)Activator.CreateInstance(type);
			if (!addIn.Connect())
			{
				return;
			}
			((ICommandExtensibility)addIn).Initialize();
			Console.WriteLine(((IRibbonExtensibility)addIn).GetCustomUI());
			bool design = args.Length > 1 && File.Exists(args[1]);
			if (design)
			{
				Window.ActiveWindow = Window.Open(args[1]);
			}
			foreach (string name in args.Skip(design ? 2 : 1))
			{
				Command.GetCommand(name).Execute();
			}
			addIn.Disconnect();
		}
	}
}
