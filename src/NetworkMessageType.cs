public enum NetworkMessageType : byte {
    OptionalAvatarDataPacket
}
