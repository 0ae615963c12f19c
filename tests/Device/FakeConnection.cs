using System;
using System.Linq;
using Device;
using Device.Protocol;

/// <summary>
/// The fake line with the EKLZ link's reply frames queued on it.
/// </summary>
class FakeConnection : FakeLine, IEklzCommandWriterFactory
{
    public IEklzCommandWriter Open(SerialPortSettings settings) { return new EklzCommandWriter(this); }

    /// <summary>Queues 0x02, length, reply, XOR of length and reply (or a wrong XOR).</summary>
    public FakeConnection Reply(params byte[] reply) { return Frame(reply, 0); }
    public FakeConnection Text(byte code, string text) { return Reply(new[] { code }.Concat(EklzProtocolConstants.Encoding.GetBytes(text)).ToArray()); }
    public FakeConnection Frame(byte[] reply, byte spoil)
    {
        var check = reply.Aggregate((byte) reply.Length, (x, b) => (byte) (x ^ b));
        foreach (var b in new byte[] { 2, (byte) reply.Length }.Concat(reply).Concat(new[] { (byte) (check ^ spoil) })) Input.Enqueue(b);
        return this;
    }

    /// <summary>The request bodies written, as hex.</summary>
    public string Requests { get { return string.Join(" ", Written.Select(f => BitConverter.ToString(f, 2, f.Length - 3))); } }
}
