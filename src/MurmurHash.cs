/*
 * Hashes a string's UTF-8 bytes to a 32-bit value, so equal strings give equal numbers on every
 * machine.
 */
using System.Text;

public static class MurmurHash {
    // The seed is 0.
    private const uint kSeed = 0;
    private const uint kMultiplier = 0x5bd1e995;
    private const int kShift = 24;

    /// <summary>
    /// The 32-bit MurmurHash2 of the string's UTF-8 bytes.
    /// </summary>
    public static uint MurmurHash2(string value) {
        byte[] data = Encoding.UTF8.GetBytes(value);
        // Mixing in the byte length keeps inputs of different lengths apart. uint arithmetic wraps
        // without overflow errors.
        uint hash = kSeed ^ (uint)data.Length;
        int index = 0;
        // Bytes are read four at a time, little-endian. A 5-byte string gives one block, then a
        // 1-byte tail.
        for (; index + 4 <= data.Length; index += 4) {
            uint block = data[index] | (uint)data[index + 1] << 8 | (uint)data[index + 2] << 16 | (uint)data[index + 3] << 24;
            block *= kMultiplier;
            block ^= block >> kShift;
            block *= kMultiplier;
            hash = hash * kMultiplier ^ block;
        }
        // The goto cases fall through, so a 3-byte tail also mixes its second and first bytes.
        switch (data.Length - index) {
            case 3:
                hash ^= (uint)data[index + 2] << 16;
                goto case 2;
            case 2:
                hash ^= (uint)data[index + 1] << 8;
                goto case 1;
            case 1:
                hash ^= data[index];
                hash *= kMultiplier;
                break;
        }
        hash ^= hash >> 13;
        hash *= kMultiplier;
        hash ^= hash >> 15;
        return hash;
    }
}
