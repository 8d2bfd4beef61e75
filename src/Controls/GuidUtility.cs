/*
 * Builds a Guid by joining leading bytes from a Guid, byte array or string hash with trailing
 * bytes from another Guid.
 */
using System;

namespace OpenPhotoAlbum.Controls
{
    public static class GuidUtility
    {
        public static Guid Combine(Guid id1, Guid id2)
        {
            byte[] arr1 = id1.ToByteArray();
            byte[] arr2 = id2.ToByteArray();
            byte[] arrCombined = new byte[16];
            // Bytes 0–7 come from id1 and 8–15 from id2, in ToByteArray order.
            for (int i = 0; i < 8; i++) arrCombined[i] = arr1[i];
            for (int i = 8; i < 16; i++) arrCombined[i] = arr2[i];
            return new Guid(arrCombined);
        }

        public static Guid Combine(byte[] arr, Guid id)
        {
            byte[] arr2 = id.ToByteArray();
            byte[] arrCombined = new byte[16];
            // arr may hold at most 16 bytes; id supplies the rest.
            for (int i = 0; i < arr.Length; i++) arrCombined[i] = arr[i];
            for (int i = arr.Length; i < 16; i++) arrCombined[i] = arr2[i];
            return new Guid(arrCombined);
        }

        public static Guid Combine(string str, Guid id)
        {
            // The 4-byte hash leaves only bytes 4–15 of id in the result.
            byte[] arr1 = BitConverter.GetBytes(str.GetHashCode());
            return Combine(arr1, id);
        }
    }
}
