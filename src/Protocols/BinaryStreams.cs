// The byte streams every protocol message is written to and read from: big-endian numbers;
// strings (UTF-8) and byte arrays carry an int length, -1 for null; an object carries a byte
// (0 for null, 1 before its fields) and a list an int count (-1 for null) before its objects.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Protocols.Util
{
    public class BinaryOutputStream
    {
        private MemoryStream stream = new MemoryStream();

        private void Put(Span<byte> bytes)
        {
            stream.Write(bytes);
        }

        public void WriteByte(byte value)
        {
            stream.WriteByte(value);
        }

        public void WriteShort(short value)
        {
            Span<byte> b = stackalloc byte[2];
            BinaryPrimitives.WriteInt16BigEndian(b, value);
            Put(b);
        }

        public void WriteInt(int value)
        {
            Span<byte> b = stackalloc byte[4];
            BinaryPrimitives.WriteInt32BigEndian(b, value);
            Put(b);
        }

        public void WriteLong(long value)
        {
            Span<byte> b = stackalloc byte[8];
            BinaryPrimitives.WriteInt64BigEndian(b, value);
            Put(b);
        }

        public void WriteFloat(float value)
        {
            WriteInt(BitConverter.SingleToInt32Bits(value));
        }

        public void WriteDouble(double value)
        {
            WriteLong(BitConverter.DoubleToInt64Bits(value));
        }

        public void WriteBytes(byte[] value)
        {
            WriteInt(value == null ? -1 : value.Length);
            if (value != null)
            {
                stream.Write(value, 0, value.Length);
            }
        }

        public void WriteString(string value)
        {
            WriteBytes(value == null ? null : Encoding.UTF8.GetBytes(value));
        }

        public void WriteObject(Protocol value)
        {
            WriteByte((byte)(value == null ? 0 : 1));
            if (value != null)
            {
                value.Serialize(this);
            }
        }

        public void WriteList<T>(List<T> list) where T : Protocol
        {
            WriteInt(list == null ? -1 : list.Count);
            if (list != null)
            {
                foreach (T item in list)
                {
                    WriteObject(item);
                }
            }
        }

        public byte[] ToBytes()
        {
            return stream.ToArray();
        }
    }

    public class BinaryInputStream
    {
        private byte[] data;
        private int position;

        public BinaryInputStream(byte[] data)
        {
            this.data = data;
        }

        private ReadOnlySpan<byte> Take(int count)
        {
            if (count < 0 || position + count > data.Length)
            {
                throw new EndOfStreamException();
            }
            position += count;
            return new ReadOnlySpan<byte>(data, position - count, count);
        }

        public byte ReadByte()
        {
            return Take(1)[0];
        }

        public short ReadShort()
        {
            return BinaryPrimitives.ReadInt16BigEndian(Take(2));
        }

        public int ReadInt()
        {
            return BinaryPrimitives.ReadInt32BigEndian(Take(4));
        }

        public long ReadLong()
        {
            return BinaryPrimitives.ReadInt64BigEndian(Take(8));
        }

        public float ReadFloat()
        {
            return BitConverter.Int32BitsToSingle(ReadInt());
        }

        public double ReadDouble()
        {
            return BitConverter.Int64BitsToDouble(ReadLong());
        }

        public byte[] ReadBytes()
        {
            int length = ReadInt();
            return length < 0 ? null : Take(length).ToArray();
        }

        public string ReadString()
        {
            byte[] bytes = ReadBytes();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public T ReadObject<T>() where T : Protocol, new()
        {
            if (ReadByte() == 0)
            {
                return null;
            }
            T value = new T();
            value.Deserialize(this);
            return value;
        }

        public List<T> ReadList<T>() where T : Protocol, new()
        {
            int count = ReadInt();
            if (count < 0)
            {
                return null;
            }
            List<T> list = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                list.Add(ReadObject<T>());
            }
            return list;
        }

        public void Close()
        {
            data = Array.Empty<byte>();
            position = 0;
        }
    }
}
