/*
 * Pairs an avatar system type string with its hash, and treats two identifiers as equal when their
 * hashes match, regardless of the strings.
 */
namespace BeatSaber.AvatarCore
{
    public readonly struct AvatarSystemIdentifier : System.IEquatable<AvatarSystemIdentifier> {
        /// <summary>
        /// Value of avatar system type identifier
        /// </summary>
        public readonly string value;
        
        /// <summary>
        /// Hashed value of avatar system type identifier - for identification purpose
        /// </summary>
        public readonly uint hash;

        public AvatarSystemIdentifier(string avatarSystemTypeIdentifier) {
            value = avatarSystemTypeIdentifier;
            // The hash comes from the same function that
            // AvatarSystemCollection.GetAvatarSystem(string) uses, so a lookup by string or by
            // identifier reaches the same system.
            hash = HashAvatarSystemTypeIdentifier(value);
        }

        public static uint HashAvatarSystemTypeIdentifier(string avatarSystemTypeIdentifier) {
            return MurmurHash.MurmurHash2(avatarSystemTypeIdentifier);
        }

        public bool Equals(AvatarSystemIdentifier other) {
            return hash == other.hash;
        }

        public override bool Equals(object obj) {
            if (obj is AvatarSystemIdentifier identifier) {
                return Equals(identifier);
            }

            return false;
        }

        public override int GetHashCode() {
            // The uint hash is reused as the hash code, consistent with Equals comparing the hash
            // alone.
            return (int)hash;
        }

        public static bool operator ==(AvatarSystemIdentifier obj1, AvatarSystemIdentifier obj2) {
            return obj1.Equals(obj2);
        }

        public static bool operator !=(AvatarSystemIdentifier obj1, AvatarSystemIdentifier obj2) {
            return !obj1.Equals(obj2);
        }
    }
}
