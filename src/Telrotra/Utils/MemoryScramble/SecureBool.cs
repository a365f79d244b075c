/*
 * Keeps a bool as an int XORed with a random 32-bit key, built once per process from
 * RNGCryptoServiceProvider, so 0 or 1 never sits in memory as is; implicit conversions let it
 * stand in for bool.
 */
using System.Security.Cryptography;

namespace Telrotra.Utils.MemoryScramble
{
	public struct SecureBool 
	{
		private int _val;

		private bool used;

		private static int KEY { get; set; }

	    static SecureBool()
		{
		    KEY = 0;

		    byte[] bytes = new byte[4];
		    using (var rng = new RNGCryptoServiceProvider())
				rng.GetBytes(bytes);

		    for (int i = 0; i < 32; ++i)
				KEY |= ((bytes[i / 8] >> (i % 8)) & 1) << i;
		}
	
		public SecureBool(bool i) 
		{
			this = default(SecureBool);

			Value = i;
		}


	    public bool Value {
			get {
				// A default struct has never been written, so it is first given the encoding of
				// false.
				if(used == false) _val = (0) ^ KEY;
				used = true;
				return ((_val ^ KEY) == 1);
			}

			set {
				used = true;

				int ii = 0;

				if(value == true)
				{
					ii = 1;
				}
				_val = ii ^ KEY;
			}
		}
		
		public override string ToString()
		{
			return Value.ToString();
		}

		public static implicit operator SecureBool(bool i)
		{
			return new SecureBool(i);
		}

		public static implicit operator bool(SecureBool i)
		{
			return i.Value;
		}
	}
}
