/*
 * Declares the entry points of the native licence-key library, all with the stdcall convention.
 * The library is found and loaded on the first call, so a missing DLL shows up then as a
 * DllNotFoundException.
 */
namespace BralaZo.IO.Verification
{
    using System.Runtime.InteropServices;

    internal static class MatrixMethods
    {
        private const string LibraryName = "NorMatrixAccessor.dll";

        [DllImport(LibraryName, EntryPoint = "Init", CallingConvention = CallingConvention.StdCall)]
        internal static extern short Init();

        [DllImport(LibraryName, EntryPoint = "Release", CallingConvention = CallingConvention.StdCall)]
        internal static extern short Release();

        [DllImport(LibraryName, EntryPoint = "GetNumberOfDongles", CallingConvention = CallingConvention.StdCall)]
        internal static extern short GetNumberOfDongles();

        /// <summary>
        /// A ref int parameter passes a pointer to the caller's int, here the first element of the
        /// data array.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "GetData", CallingConvention = CallingConvention.StdCall)]
        internal static extern short GetData(short dongleNumber, ref int data);

        [DllImport(LibraryName, EntryPoint = "IsSerialNumberOk", CallingConvention = CallingConvention.StdCall)]
        internal static extern bool IsSerialNumberOk(short dongleNumber, ref int data);

        /// <summary>
        /// Under the default ANSI character set, each char is marshaled as a single byte.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "IsSoftwareOk", CallingConvention = CallingConvention.StdCall)]
        internal static extern bool IsSoftwareOk(short dongleNumber, ref int data, char c1, char c2, char c3, char c4);

        [DllImport(LibraryName, EntryPoint = "IsVersionOk", CallingConvention = CallingConvention.StdCall)]
        internal static extern bool IsVersionOk(short dongleNumber, ref int data, short version);

        /// <summary>
        /// By default the bool result is marshaled from a four-byte Win32 BOOL, so any nonzero
        /// value reads as true.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "IsAccessible", CallingConvention = CallingConvention.StdCall)]
        internal static extern bool IsAccessible(short dongleNumber);
    }
}
