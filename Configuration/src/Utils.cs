/*
 * Converts a marshalable structure to and from its raw unmanaged byte layout by copying through a
 * temporary unmanaged buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Configuration
{
  public class Utils
  {
    public static byte[] RawSerialize(object anything)
    {
      // The size is the marshalled layout size, which can differ from the managed size of the
      // object.
      int rawsize = Marshal.SizeOf(anything);
      IntPtr buffer = Marshal.AllocHGlobal(rawsize);
      Marshal.StructureToPtr(anything, buffer, false);
      byte[] rawdatas = new byte[rawsize];
      Marshal.Copy(buffer, rawdatas, 0, rawsize);
      Marshal.FreeHGlobal(buffer);
      return rawdatas;
    }

    public static object RawDeserialize(byte[] rawData, int position, Type anyType)
    {
      int rawsize = Marshal.SizeOf(anyType);
      // Returns null when fewer bytes remain after position than the type needs. For example, a
      // 16-byte type at position 10 in a 20-byte array returns null.
      if (rawsize > rawData.Length - position)
        return null;

      IntPtr buffer = Marshal.AllocHGlobal(rawsize);
      Marshal.Copy(rawData, position, buffer, rawsize);
      // The structure is built from the unmanaged copy, and the buffer is freed straight
      // afterwards.
      object retobj = Marshal.PtrToStructure(buffer, anyType);
      Marshal.FreeHGlobal(buffer);
      return retobj;
    }

  }
}
