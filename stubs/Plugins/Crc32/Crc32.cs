// Stand-in for DamienG's Crc32 (DamienG.Security.Cryptography), over System.IO.Hashing.
using System.Security.Cryptography;

namespace DamienG.Security.Cryptography
{
	// ComputeHash gives the CRC-32 big-endian, as DamienG's does.
	public class Crc32 : HashAlgorithm
	{
		System.IO.Hashing.Crc32 crc = new System.IO.Hashing.Crc32();

		public Crc32() { HashSizeValue = 32; }

		public override void Initialize() { crc.Reset(); }

		protected override void HashCore(byte[] array, int ibStart, int cbSize) { crc.Append(new System.ReadOnlySpan<byte>(array, ibStart, cbSize)); }

		protected override byte[] HashFinal()
		{
			uint v = crc.GetCurrentHashAsUInt32();
			return new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		}
	}
}
