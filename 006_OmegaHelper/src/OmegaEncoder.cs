/*
 * Reversibly scrambles integers: Encode/Decode mix an int's four bytes with a key using XOR, swaps
 * and chained XORs, and Encrypt/Decrypt swap bytes 0 and 4 of a long and flip the high bit of its
 * low four bytes. Each decoder undoes its encoder's steps in reverse order, so the pairs must
 * change together.
 */
using System;
using System.Linq;

namespace OmegaHelper
{
    public static class OmegaEncoder
    {
        public static int Encode(int i, byte[] key)
        {
            // The key needs at least four bytes, because Zip stops at the shorter input and a
            // shorter result makes the indexing below throw.
            byte[] bytes = BitConverter.GetBytes(i);
            
            bytes = bytes.Zip(key, delegate (byte x, byte y)
            {
                return (byte)(x ^ y);
            }
            ).ToArray();
            
            Swap(ref bytes[0], ref bytes[3]);
            Swap(ref bytes[2], ref bytes[1]);

            // Byte 0 becomes b3^b0 first and then feeds bytes 1 and 2, so Decode must undo bytes 1
            // and 2 before restoring byte 0.
            bytes[0] = (byte)(bytes[3] ^ bytes[0]);
            bytes[1] = (byte)(bytes[1] ^ bytes[0]);
            bytes[2] = (byte)(bytes[2] ^ bytes[0]);

            return BitConverter.ToInt32(bytes, 0);
        }
        public static int Decode(int i, byte[] key)
        {
            byte[] bytes = BitConverter.GetBytes(i);

            bytes[2] = (byte)(bytes[2] ^ bytes[0]);
            bytes[1] = (byte)(bytes[1] ^ bytes[0]);
            bytes[0] = (byte)(bytes[3] ^ bytes[0]);

            Swap(ref bytes[0], ref bytes[3]);
            Swap(ref bytes[2], ref bytes[1]);

            return BitConverter.ToInt32
                (
                bytes.Zip(key, delegate (byte x, byte y)
                {
                    return (byte)(x ^ y);
                }
            ).ToArray(), 0);
        }

        private static void Swap(ref byte a, ref byte b)
        {
            byte temp = a;
            a = b;
            b = temp;
        }
        public static long Encrypt(long a)
        {
            byte[] bytes = BitConverter.GetBytes(a);
            byte temp = 0;

            temp = bytes[0];
            bytes[0] = bytes[4];
            bytes[4] = temp;

            bytes[0] ^= 128;
            bytes[1] ^= 128;
            bytes[2] ^= 128;
            bytes[3] ^= 128;

            return BitConverter.ToInt64(bytes, 0);
        }
        public static long Decrypt(long a)
        {
            byte[] bytes = BitConverter.GetBytes(a);

            // Flipping before the swap mirrors Encrypt, which swapped first; flipping after the
            // swap would change the byte that came from index 4.
            bytes[0] ^= 128;
            bytes[1] ^= 128;
            bytes[2] ^= 128;
            bytes[3] ^= 128;

            byte temp = 0;

            temp = bytes[0];
            bytes[0] = bytes[4];
            bytes[4] = temp;

            return BitConverter.ToInt64(bytes, 0);
        }
    }
}
