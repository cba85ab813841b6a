/*
 * Extends BinaryWriter and BinaryReader to store a Color as four floats.
 */
using System.IO;
using UnityEngine;

namespace BeatSaber.AvatarCore
{
    public static class BinaryReadWriteHelper
    {
        public static void Write(this BinaryWriter binaryWriter, Color color)
        {
            binaryWriter.Write(color.r);
            binaryWriter.Write(color.g);
            binaryWriter.Write(color.b);
            binaryWriter.Write(color.a);
        }

        public static Color ReadColor(this BinaryReader binaryReader)
        {
            // C# evaluates arguments left to right, so the four reads come back in the same r, g,
            // b, a order they were written.
            return new Color(binaryReader.ReadSingle(), binaryReader.ReadSingle(), binaryReader.ReadSingle(), binaryReader.ReadSingle());
        }
    }
}
