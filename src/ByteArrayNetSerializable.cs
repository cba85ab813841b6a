using System;
using LiteNetLib.Utils;

/// <summary>
/// A byte payload sent as its length followed by its bytes. Deserialize refuses a length outside
/// the bounds, or an empty one where empty is not allowed.
/// </summary>
public class ByteArrayNetSerializable : INetSerializable {
    private readonly string _name;
    private readonly int _minLength;
    private readonly int _maxLength;
    private readonly bool _allowEmpty;
    private byte[] _data = Array.Empty<byte>();

    public ByteArrayNetSerializable(string name, int minLength, int maxLength, bool allowEmpty) {
        _name = name;
        _minLength = minLength;
        _maxLength = maxLength;
        _allowEmpty = allowEmpty;
    }

    public int length { get; private set; }

    /// <summary>
    /// Copies length bytes of data from offset.
    /// </summary>
    public void SetData(byte[] data, int offset, int length) {
        EnsureCapacity(length);
        Array.Copy(data, offset, _data, 0, length);
        this.length = length;
    }

    public void Clear() {
        length = 0;
    }

    public void CopyTo(byte[] buffer) {
        Array.Copy(_data, buffer, length);
    }

    public void Serialize(NetDataWriter writer) {
        writer.Put(length);
        writer.Put(_data, 0, length);
    }

    public void Deserialize(NetDataReader reader) {
        int length = reader.GetInt();
        if (length == 0 ? !_allowEmpty : length < _minLength || length > _maxLength) {
            throw new FormatException($"{_name}: length {length} is outside {_minLength}..{_maxLength}");
        }
        EnsureCapacity(length);
        reader.GetBytes(_data, length);
        this.length = length;
    }

    private void EnsureCapacity(int length) {
        if (_data.Length < length) {
            _data = new byte[length];
        }
    }
}
