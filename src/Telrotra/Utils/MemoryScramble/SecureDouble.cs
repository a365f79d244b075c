using System;
using System.Security.Cryptography;

namespace Telrotra.Utils.MemoryScramble
{
	/// <summary>
	/// Keeps the bits of the double XORed with a random KEY shared by all instances, and XORs
	/// again on read.
	/// </summary>
	public struct SecureDouble
	{
		private long _val;

		private bool used;

		private static long KEY { get; set; }

		static SecureDouble()
		{
			byte[] bytes = new byte[8];
			using (var rng = RandomNumberGenerator.Create())
				rng.GetBytes(bytes);

			KEY = BitConverter.ToInt64(bytes, 0);
		}

		public SecureDouble(double d)
		{
			this = default(SecureDouble);

			Value = d;
		}

		public double Value {
			get {
				// A default struct has used false, so the first read stores 0 encoded with KEY.
				if(used == false) _val = BitConverter.DoubleToInt64Bits(0d) ^ KEY;
				used = true;
				return BitConverter.Int64BitsToDouble(_val ^ KEY);
			}

			set {
				used = true;
				_val = BitConverter.DoubleToInt64Bits(value) ^ KEY;
			}
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
