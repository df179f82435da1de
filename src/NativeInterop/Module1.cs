using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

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
			Module1.akq(target, source);
		}

		[SpecialName]
		public static unsafe void Release(NativeHandle* handle)
		{
			Module1.akr(handle);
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
		// The first four bytes hold the handle value, matching the struct's declared size of 4.
		int num = *(int*)source;
		*(int*)target = num;
		// The reference count sits 16 bytes before the address the handle stores, so the increment
		// targets num - 16.
		Module1.OdInterlockedIncrement(num - 16);
	}
}
