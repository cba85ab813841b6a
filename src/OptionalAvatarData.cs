/*
 * Holds one block of optional avatar data: a type id, a byte buffer, and how many of its bytes are
 * valid.
 */
using System;

namespace BeatSaber.AvatarCore
{
    public struct OptionalAvatarData : IEquatable<OptionalAvatarData>
    {
        public const int kMaxDataSize = 2048;

        public uint dataType;
        public int length;
        public byte[] data;

        /// <summary>
        /// Two values are equal when their types match and either both buffers are null, or their
        /// lengths match and the first length bytes match; bytes past length are ignored.
        /// </summary>
        public bool Equals (OptionalAvatarData other) {
            if (dataType != other.dataType) {
                return false;
            }
            if (data == null && other.data == null) {
                return true;
            }
            if ((data == null) ^ (other.data == null)) {
                return false;
            }
            if (length != other.length) {
                return false;
            }
            for (int i = 0; i < length; i++) {
                if (data[i] != other.data[i]) {
                    return false;
                }
            }
            return true;
        }
    }
}
