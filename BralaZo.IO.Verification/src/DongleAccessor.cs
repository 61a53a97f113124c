/*
 * Lists the licence keys that are plugged in and checks each through a native library. GetDongles
 * asks the library how many keys exist, keeps the indices that report accessible, and builds one
 * accessor per index. Each accessor calls Init when it is built and Release when it is disposed.
 * Callers read a key's data with ReadData, then pass that same array back to the check methods.
 */
namespace BralaZo.IO.Verification
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DongleAccessor : IDisposable
    {
        private readonly short _dongleNumber;

        private DongleAccessor(short dongleNumber)
        {
            _dongleNumber = dongleNumber;
            MatrixMethods.Init();
        }

        public int[] ReadData()
        {
            var data = new int[15];
            // Passing data[0] by reference gives the native call the address of the array's first
            // element, so a null or empty array throws here.
            MatrixMethods.GetData(_dongleNumber, ref data[0]);
            return data;
        }

        public bool CheckSerialNumber(int[] data)
        {
            return MatrixMethods.IsSerialNumberOk(_dongleNumber, ref data[0]);
        }

        public bool CheckVersion(int[] data, short version)
        {
            return MatrixMethods.IsVersionOk(_dongleNumber, ref data[0], version);
        }

        public bool CheckSoftware(int[] data, string software)
        {
            // Only the first four characters are passed: "ABCD" sends 'A','B','C','D', a shorter
            // string throws IndexOutOfRangeException and any later characters are ignored.
            return MatrixMethods.IsSoftwareOk(_dongleNumber, ref data[0], software[0], software[1], software[2], software[3]);
        }

        public void Dispose()
        {
            MatrixMethods.Release();
        }

        public static List<DongleAccessor> GetDongles()
        {
            return FindDongles().Select(number => new DongleAccessor(number)).ToList();
        }

        private static List<short> FindDongles()
        {
            var result = new List<short>();
            // The count is asked for again on every pass, and a count of zero or less yields an
            // empty list.
            for (var index = (short)0; index < MatrixMethods.GetNumberOfDongles(); index++)
                if (HasCorrectUserCode(index))
                {
                    result.Add(index);
                }

            return result;
        }

        private static bool HasCorrectUserCode(short number)
        {
            return MatrixMethods.IsAccessible(number);
        }
    }
}
