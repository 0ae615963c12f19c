using System;
using System.Collections.Generic;
using System.Linq;
using Device;
using Device.Protocol;

/// <summary>
/// A serial line that records the frames written and plays back queued reply frames; an empty
/// queue times out.
/// </summary>
class FakeConnection : ISerialConnection, IEklzCommandWriterFactory
{
    public readonly List<byte[]> Written = new List<byte[]>();
    public readonly List<int> Timeouts = new List<int>();
    private readonly Queue<byte> _input = new Queue<byte>();

    public int BaudRate { get { return 9600; } }
    public int ReadTimeout { get; set; }
    public void Write(byte[] bytes) { Written.Add(bytes); Timeouts.Add(ReadTimeout); }
    public byte[] Read(int count) { var bytes = new byte[count]; for (var i = 0; i < count; i++) bytes[i] = ReadByte(); return bytes; }
    public byte ReadByte() { if (_input.Count == 0) throw new TimeoutException(); return _input.Dequeue(); }
    public void Dispose() { }
    public IEklzCommandWriter Open(SerialPortSettings settings) { return new EklzCommandWriter(this); }

    /// <summary>Queues 0x02, length, reply, XOR of length and reply (or a wrong XOR).</summary>
    public FakeConnection Reply(params byte[] reply) { return Frame(reply, 0); }
    public FakeConnection Text(byte code, string text) { return Reply(new[] { code }.Concat(EklzProtocolConstants.Encoding.GetBytes(text)).ToArray()); }
    public FakeConnection Frame(byte[] reply, byte spoil)
    {
        var check = reply.Aggregate((byte) reply.Length, (x, b) => (byte) (x ^ b));
        foreach (var b in new byte[] { 2, (byte) reply.Length }.Concat(reply).Concat(new[] { (byte) (check ^ spoil) })) _input.Enqueue(b);
        return this;
    }

    /// <summary>The request bodies written, as hex.</summary>
    public string Requests { get { return string.Join(" ", Written.Select(f => BitConverter.ToString(f, 2, f.Length - 3))); } }
}
