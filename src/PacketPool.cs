using System;
using System.Collections.Generic;

public interface IPoolablePacket {
    void Release();
}

/// <summary>
/// Hands out released packets again before it makes new ones.
/// </summary>
public class PacketPool<T> where T : class, IPoolablePacket, new() {
    private readonly Stack<T> _released = new Stack<T>();

    public T Obtain() {
        return _released.Count > 0 ? _released.Pop() : new T();
    }

    public void Release(T packet) {
        _released.Push(packet);
    }
}

/// <summary>
/// One pool a thread.
/// </summary>
public static class ThreadStaticPacketPool<T> where T : class, IPoolablePacket, new() {
    [ThreadStatic]
    private static PacketPool<T> _pool;

    public static PacketPool<T> pool => _pool ??= new PacketPool<T>();
}
