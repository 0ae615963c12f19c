/*
 * Declares the serial transport. A factory opens an IEklzCommandWriter from port settings, and the
 * writer sends a command body with an attempts count and returns the response bytes;
 * ISerialConnection exposes raw byte reads and writes.
 */
using System;

namespace Device.Protocol
{
    public interface IEklzCommandWriterFactory
    {
        IEklzCommandWriter Open(SerialPortSettings settings);
    }

    public interface ISerialConnection : IDisposable
    {
        int BaudRate { get; }
        int ReadTimeout { get; set; }
        void Write(byte[] bytes);
        byte[] Read(int count);
        byte ReadByte();
    }

    public interface IEklzCommandWriter : IDisposable
    {
        int ReadTimeout { get; set; }

        int BaudRate { get; }

        byte[] WriteCommand(byte[] body, int attemptsCount);
    }
}
