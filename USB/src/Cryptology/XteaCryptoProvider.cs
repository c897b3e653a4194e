/*
 * Encrypts and decrypts byte buffers with a 16-byte key by running XXTEA rounds over 32-bit words.
 * Both public methods read the buffer and the key as little-endian words and transform the word
 * array in place. They then write each word back through ReverseBytes and intToByte, which
 * together give little-endian order again, so the output has the same length as the input.
 * Decryption undoes the encryption rounds in reverse, starting from the final round sum.
 */
using System;

namespace USB.Cryptology
{
    public class XteaCryptoProvider
    {

        /// <summary>
        /// Splits a word into four bytes, most significant first: 0x44332211 gives 44 33 22 11.
        /// </summary>
        private byte[] intToByte(uint val)
        {
            byte[] tmp = new byte[4];
            tmp[3] = System.Convert.ToByte(val & 0x000000ff);
            tmp[2] = System.Convert.ToByte((val & (0x000000ff << 8)) >> 8);
            tmp[1] = System.Convert.ToByte((val & (0x000000ff << 16)) >> 16);
            tmp[0] = System.Convert.ToByte((val & (0x000000ff << 24)) >> 24);
            return tmp;
        }

        /// <summary>
        /// Swaps byte order, so 0x11223344 becomes 0x44332211; passing the result to intToByte then
        /// yields the original word's little-endian bytes.
        /// </summary>
        private uint ReverseBytes(uint val)
        {
            return (((val & (0x000000ff)) << 24) | ((val & (0x000000ff << 8)) << 8) | ((val & (0x000000ff << 16)) >> 8) | ((val & (0x000000ffu << 24)) >> 24));
        }

        // XXTEA
        // Encrypt
        // buf: 输入明文
        // 返回密文     
        public byte[] XteaEncrypt(byte[] buf, byte[] teaKey)
        {
            int Length = buf.Length;
            // Only whole 4-byte words are transformed, and buf needs at least one word, or v[n -
            // 1] throws.
            int n = Length / 4;
            uint[] v = new uint[n];
            uint[] v1 = new uint[n];

            for (int ctr_v = 0; ctr_v < n; ctr_v++)
            {
                v[ctr_v] = (uint)buf[ctr_v * 4 + 3] << 24 | (uint)buf[ctr_v * 4 + 2] << 16 |(uint)buf[ctr_v * 4 + 1] << 8 | (uint)buf[ctr_v * 4];
            }

            // teaKey must supply 16 bytes, read as four little-endian words.
            uint[] k = new uint[4];

            for (int ctr_k = 0; ctr_k < 4; ctr_k++)
            {
                k[ctr_k] = (uint)teaKey[ctr_k * 4 + 3] << 24 | (uint)teaKey[ctr_k * 4 + 2] << 16 | (uint)teaKey[ctr_k * 4 + 1] << 8 | (uint)teaKey[ctr_k * 4];
            }
            uint z = v[n - 1];
                uint y = v[0];
                uint delta = 0;
                // Shorter buffers get more rounds: n = 2 gives 27 rounds, and n = 13 gives 5.
                int q = 1 + 52 / n;
                while (q-- > 0)
                {
                    delta += 0x9e3779b9;
                    // e, combined with the low two bits of p, picks which key word is mixed into
                    // each step.
                    uint e = (delta >> 2) & 3;
                    int p;
                    uint mx;
                    for (p = 0; p < n - 1; p++)
                    {
                        y = v[p + 1]; z = v[p] += (uint)((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (delta ^ y) + (k[(p & 3) ^ (int)e] ^ z));
                    }
                    y = v[0];
                    // The last word wraps around and uses v[0] as its right neighbour; p equals n
                    // - 1 at this point.
                    z = v[n - 1] += (uint)((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (delta ^ y) + (k[(p & 3) ^ (int)e] ^ z));
                }

            // fill data to do ReverseBytes
            for (int ctr_v = 0; ctr_v < n; ctr_v++)
            {
                v1[ctr_v] = ReverseBytes(v[ctr_v]);
            }

            byte[] output = new byte[Length];

            ushort count = 0;
            for (int ctr_v = 0; ctr_v < n; ctr_v++)
            {
                byte[] temp = new byte[4];
                temp = intToByte(v1[ctr_v]);
                for (byte ctr = 0; ctr < 4; ctr++)
                {
                    output[count] = temp[ctr];
                    count++;
                }
            }

            return output;      
            }

        // XXTEA
        // Decrypt
        // buf: 输入密文
        // 返回明文   
        public byte[] XteaDecrpyt(byte[] buf, byte[] teaKey)
        {
            int Length = buf.Length;
            int n = Length / 4;
            uint[] v = new uint[n];
            uint[] v1 = new uint[n];

            for (int ctr_v = 0; ctr_v < n; ctr_v++)
            {
                v[ctr_v] =(uint)buf[ctr_v * 4 + 3] << 24 | (uint)buf[ctr_v * 4 + 2] << 16 | (uint)buf[ctr_v * 4 + 1] << 8 | (uint)buf[ctr_v * 4];
            }

            uint[] k = new uint[4];
            for (byte ctr_k = 0; ctr_k < 4; ctr_k++)
            {
                k[ctr_k] = (uint)teaKey[ctr_k * 4 + 3] << 24 | (uint)teaKey[ctr_k * 4 + 2] << 16 | (uint)teaKey[ctr_k * 4 + 1] << 8 | (uint)teaKey[ctr_k * 4];				
            }

            uint z = v[n - 1];
                uint y = v[0];
                uint delta = 0;
                // Starts from the sum that encryption reached after its last round, for example 27
                // additions of the constant for n = 2, wrapping mod 2^32. The loop subtracts one
                // constant per round until the sum is zero.
                delta = (byte)(1 + 52 / n) * 0x9e3779b9;
                for (; delta != 0; delta -= 0x9e3779b9)
                {
                    uint e = (delta >> 2) & 3;
                    int p;
                    // Words are restored from last to first, the reverse of the encryption order.
                    for (p = n - 1; p > 0; p--)
                    {
                        z = v[p - 1];
                        y = v[p] -= (uint)((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (delta ^ y) + (k[(p & 3) ^ e] ^ z));
                    }
                    z = v[n - 1];
                    // v[0] is undone last, using v[n - 1] as its left neighbour, which mirrors the
                    // first step of encryption.
                    y = v[0] -= (uint)((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (delta ^ y) + (k[(p & 3) ^ e] ^ z));
                }

            // fill data to do ReverseBytes
            for (int ctr_v = 0; ctr_v < n; ctr_v++)
            {
                v1[ctr_v] = ReverseBytes(v[ctr_v]);
            }

            byte[] output = new byte[Length];

            ushort count = 0;
            for (int ctr_v = 0; ctr_v < n; ctr_v++)
            {
                byte[] temp = new byte[4];
                temp = intToByte(v1[ctr_v]);
                for (byte ctr = 0; ctr < 4; ctr++)
                {
                    output[count] = temp[ctr];
                    count++;
                }
            }

            return output;
            }      

    }
}
