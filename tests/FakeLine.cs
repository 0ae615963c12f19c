using System;
using System.Collections.Generic;
using Device.Protocol;

/// <summary>
/// A serial line that records each frame written, with the read timeout it went with, and plays
/// back queued reply bytes; an empty queue times out.
/// </summary>
public class FakeLine : ISerialConnection
{
    public readonly List<byte[]> Written = new List<byte[]>();
    public readonly List<int> Timeouts = new List<int>();
    public readonly Queue<byte> Input = new Queue<byte>();

    public int BaudRate { get { return 9600; } }
    public int ReadTimeout { get; set; }
    public void Write(byte[] bytes) { Written.Add(bytes); Timeouts.Add(ReadTimeout); }
    public byte[] Read(int count) { var bytes = new byte[count]; for (var i = 0; i < count; i++) bytes[i] = ReadByte(); return bytes; }
    public byte ReadByte() { if (Input.Count == 0) throw new TimeoutException(); return Input.Dequeue(); }
    public void Dispose() { }
}
