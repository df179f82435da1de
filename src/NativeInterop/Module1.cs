/*
 * Exports a SpaceClaim design to DWG and shows help. Export copies the facets of every body in the
 * active window's document into a new Teigha database, then saves it beside the document with a
 * .dwg extension. ShowHelp shows a Help.txt kept next to the assembly. NativeHandle and SharedRef
 * are 4-byte structs whose static helpers copy or clear them through Module1, and SharedRef raises
 * a shared count on each copy.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualC;
using NativeInterop;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SpaceClaim.Api.V4;
using Teigha.DatabaseServices;

namespace NativeInterop
{
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	[Microsoft.VisualC.MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct NativeHandle
	{
		[SpecialName]
		public static unsafe void CopyFrom(NativeHandle* target, NativeHandle* source)
		{
			Module1.CopyHandle(target, source);
		}

		[SpecialName]
		public static unsafe void Release(NativeHandle* handle)
		{
			Module1.ReleaseHandle(handle);
		}
	}
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct SharedRef
{
	[SpecialName]
	public static unsafe void CopyRef(SharedRef* target, SharedRef* source)
	{
		// Copies the 4-byte handle as a plain int, so both structs then hold the same address.
		int handle = *(int*)source;
		*(int*)target = handle;
		// The reference count sits 16 bytes before the address the handle stores, so the increment
		// targets handle - 16.
		Module1.OdInterlockedIncrement(handle - 16);
	}
}

internal static unsafe class Module1
{
	public static void CopyHandle(NativeHandle* target, NativeHandle* source)
	{
		*target = *source;
	}

	public static void ReleaseHandle(NativeHandle* handle)
	{
		*handle = default(NativeHandle);
	}

	public static void OdInterlockedIncrement(int address)
	{
		// The int is used as a raw memory address, and Interlocked makes the increment atomic
		// across threads.
		System.Threading.Interlocked.Increment(ref *(int*)address);
	}

	public static void Export()
	{
		Window window = Window.ActiveWindow;
		if (window == null)
		{
			MessageBox.Show("Open a design to export it.", "Export");
			return;
		}
		Database database = new Database();
		foreach (DesignBody body in window.Document.Bodies)
		{
			database.Faces.AddRange(body.Facets);
		}
		// ChangeExtension keeps the document's folder and name, so Part.scdoc becomes Part.dwg in
		// the same folder.
		database.SaveAs(Path.ChangeExtension(window.Document.Path, ".dwg"));
	}

	// CodeBase, as the test runner shadow-copies the assembly away from Help.txt.
	public static void ShowHelp()
	{
		string folder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
		MessageBox.Show(File.ReadAllText(Path.Combine(folder, "Help.txt")), "Help");
	}
}
