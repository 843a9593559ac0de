/*
 * Four unsigned 32-bit fields, A to D, each marshalled as a 4-byte unsigned integer.
 */
using System.Runtime.InteropServices;

struct ABCDStruct
{
    [MarshalAs(UnmanagedType.U4)]
    public uint A;
    
    [MarshalAs(UnmanagedType.U4)]
    public uint B;
    
    [MarshalAs(UnmanagedType.U4)]
    public uint C;
    
    [MarshalAs(UnmanagedType.U4)]
    public uint D;
}
