// Part of the SQL Server stand-in: reading request values and writing response tokens of TDS 7.4.
using System;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>A DATETIME as SQL Server counts it: 1/300 seconds since 1900-01-01.</summary>
    public class TdsDateTime
    {
        public const long TicksPerDay = 24L * 60 * 60 * 300;

        public TdsDateTime(long value)
        {
            Value = value;
        }

        public long Value { get; private set; }
    }

    public class TdsReader
    {
        private readonly byte[] _data;
        private int _position;

        public TdsReader(byte[] data)
        {
            _data = data;
        }

        public bool AtEnd
        {
            get { return _position >= _data.Length; }
        }

        public void Skip(int count)
        {
            _position += count;
        }

        public byte Byte()
        {
            return _data[_position++];
        }

        public int UShort()
        {
            int value = BitConverter.ToUInt16(_data, _position);
            _position += 2;
            return value;
        }

        public int Int()
        {
            int value = BitConverter.ToInt32(_data, _position);
            _position += 4;
            return value;
        }

        public byte[] Bytes(int count)
        {
            byte[] value = new byte[count];
            Buffer.BlockCopy(_data, _position, value, 0, count);
            _position += count;
            return value;
        }

        public string Unicode(int characters)
        {
            return Encoding.Unicode.GetString(Bytes(characters * 2));
        }

        /// <summary>A parameter's TYPE_INFO and value; null for NULL.</summary>
        public object Value()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x30: return Scalar(type, 1);
                case 0x32: return Scalar(0x68, 1);
                case 0x34: return Scalar(type, 2);
                case 0x38: return Scalar(0x26, 4);
                case 0x7F: return Scalar(0x26, 8);
                case 0x3B: return Scalar(0x6D, 4);
                case 0x3E: return Scalar(0x6D, 8);
                case 0x3D: return Scalar(0x6F, 8);
                case 0x24:
                case 0x26:
                case 0x68:
                case 0x6D:
                case 0x6F:
                    Byte();
                    int length = Byte();
                    return length == 0 ? null : Scalar(type, length);
                case 0xA5:
                case 0xA7:
                case 0xAD:
                case 0xAF:
                case 0xE7:
                case 0xEF:
                    int maxLength = UShort();
                    bool text = type == 0xA7 || type == 0xAF || type == 0xE7 || type == 0xEF;
                    if (text)
                    {
                        Skip(5);
                    }
                    byte[] bytes;
                    if (maxLength == 0xFFFF)
                    {
                        bytes = PartiallyLengthPrefixed();
                    }
                    else
                    {
                        int size = UShort();
                        bytes = size == 0xFFFF ? null : Bytes(size);
                    }
                    if (bytes == null || !text)
                    {
                        return bytes;
                    }
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.UTF8.GetString(bytes);
                case 0x22:
                case 0x23:
                case 0x63:
                    Int();
                    if (type != 0x22)
                    {
                        Skip(5);
                    }
                    int longSize = Int();
                    if (longSize == -1)
                    {
                        return null;
                    }
                    byte[] longBytes = Bytes(longSize);
                    return type == 0x22 ? (object)longBytes : type == 0x63 ? Encoding.Unicode.GetString(longBytes) : Encoding.UTF8.GetString(longBytes);
                default:
                    // Types not listed here, such as DECIMAL/NUMERIC (0x6A, 0x6C), throw in this
                    // stub, whereas SQL Server accepts them as RPC parameters.
                    throw new InvalidDataException("unsupported parameter type 0x" + type.ToString("X2"));
            }
        }

        private object Scalar(byte type, int length)
        {
            byte[] bytes = Bytes(length);
            switch (type)
            {
                case 0x24:
                    return new Guid(bytes);
                case 0x68:
                    return bytes[0] != 0;
                case 0x6D:
                    return length == 4 ? BitConverter.ToSingle(bytes, 0) : BitConverter.ToDouble(bytes, 0);
                case 0x6F:
                    return length == 4
                        ? new TdsDateTime(BitConverter.ToUInt16(bytes, 0) * TdsDateTime.TicksPerDay + BitConverter.ToUInt16(bytes, 2) * 60L * 300)
                        : new TdsDateTime(BitConverter.ToInt32(bytes, 0) * TdsDateTime.TicksPerDay + BitConverter.ToUInt32(bytes, 4));
                default:
                    return length == 1 ? bytes[0] : length == 2 ? BitConverter.ToInt16(bytes, 0) : length == 4 ? (long)BitConverter.ToInt32(bytes, 0) : BitConverter.ToInt64(bytes, 0);
            }
        }

        private byte[] PartiallyLengthPrefixed()
        {
            ulong total = BitConverter.ToUInt64(_data, _position);
            _position += 8;
            if (total == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream value = new MemoryStream();
            while (true)
            {
                int chunk = Int();
                if (chunk == 0)
                {
                    return value.ToArray();
                }
                value.Write(_data, _position, chunk);
                _position += chunk;
            }
        }
    }

    public class TokenWriter
    {
        private readonly MemoryStream _buffer = new MemoryStream();

        public int Length
        {
            get { return (int)_buffer.Length; }
        }

        public byte[] ToArray()
        {
            return _buffer.ToArray();
        }

        public void Byte(byte value)
        {
            _buffer.WriteByte(value);
        }

        public void Bytes(byte[] value)
        {
            _buffer.Write(value, 0, value.Length);
        }

        public void UShort(int value)
        {
            Bytes(BitConverter.GetBytes((ushort)value));
        }

        public void UShortBigEndian(int value)
        {
            Byte((byte)(value >> 8));
            Byte((byte)value);
        }

        public static byte[] BVarChar(string value)
        {
            byte[] text = Encoding.Unicode.GetBytes(value);
            byte[] result = new byte[text.Length + 1];
            result[0] = (byte)value.Length;
            Buffer.BlockCopy(text, 0, result, 1, text.Length);
            return result;
        }

        public static byte[] BVarByte(byte[] value)
        {
            byte[] result = new byte[value.Length + 1];
            result[0] = (byte)value.Length;
            Buffer.BlockCopy(value, 0, result, 1, value.Length);
            return result;
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            Byte(0xE3);
            UShort(1 + newValue.Length + oldValue.Length);
            Byte(type);
            Bytes(newValue);
            Bytes(oldValue);
        }

        public void Done(int status, long rowCount, int command = 0)
        {
            Byte(0xFD);
            UShort(status);
            UShort(command);
            Bytes(BitConverter.GetBytes(rowCount));
        }

        public void Error(string message)
        {
            TokenWriter body = new TokenWriter();
            body.Bytes(BitConverter.GetBytes(50000));
            body.Byte(1);
            body.Byte(16);
            body.UShort(message.Length);
            body.Bytes(Encoding.Unicode.GetBytes(message));
            body.Bytes(BVarChar("SqlServerStandIn"));
            body.Bytes(BVarChar(""));
            body.Bytes(BitConverter.GetBytes(1));
            Byte(0xAA);
            UShort(body.Length);
            Bytes(body.ToArray());
            Done(0x0002, 0);
        }

        public void ColumnMetadata(SqliteDataReader reader, string[] types, byte[] collation)
        {
            Byte(0x81);
            UShort(types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                Bytes(new byte[4]);
                // Every column is marked nullable with no other flags in this stub, whereas SQL
                // Server reports each column's own nullability and flags.
                UShort(0x0001);
                switch (types[i])
                {
                    case TdsTypes.Guid: Byte(0x24); Byte(16); break;
                    case TdsTypes.Int: Byte(0x26); Byte(4); break;
                    case "BIGINT": Byte(0x26); Byte(8); break;
                    case TdsTypes.Bit: Byte(0x68); Byte(1); break;
                    case TdsTypes.DateTime: Byte(0x6F); Byte(8); break;
                    case "FLOAT": Byte(0x6D); Byte(8); break;
                    case TdsTypes.VarBinary: Byte(0xA5); UShort(0xFFFF); break;
                    // Every type not matched above, strings included, is described in this stub as
                    // NVARCHAR(MAX) with the given collation, whereas SQL Server describes each
                    // column with its declared type and length.
                    default: Byte(0xE7); UShort(0xFFFF); Bytes(collation); break;
                }
                Bytes(BVarChar(reader.GetName(i)));
            }
        }

        public void Row(object[] values, string[] types)
        {
            Byte(0xD1);
            for (int i = 0; i < values.Length; i++)
            {
                object value = values[i] is DBNull ? null : values[i];
                switch (types[i])
                {
                    case TdsTypes.Guid:
                        Fixed(value == null ? null : Guid.Parse(value.ToString()).ToByteArray());
                        break;
                    case TdsTypes.Int:
                        Fixed(value == null ? null : BitConverter.GetBytes(Convert.ToInt32(value)));
                        break;
                    case "BIGINT":
                        Fixed(value == null ? null : BitConverter.GetBytes(Convert.ToInt64(value)));
                        break;
                    case TdsTypes.Bit:
                        Fixed(value == null ? null : new[] { (byte)(Convert.ToInt64(value) != 0 ? 1 : 0) });
                        break;
                    case TdsTypes.DateTime:
                        if (value == null)
                        {
                            Fixed(null);
                            break;
                        }
                        long stored = Convert.ToInt64(value);
                        long days = (long)Math.Floor(stored / (double)TdsDateTime.TicksPerDay);
                        byte[] parts = new byte[8];
                        Buffer.BlockCopy(BitConverter.GetBytes((int)days), 0, parts, 0, 4);
                        Buffer.BlockCopy(BitConverter.GetBytes((uint)(stored - days * TdsDateTime.TicksPerDay)), 0, parts, 4, 4);
                        Fixed(parts);
                        break;
                    case "FLOAT":
                        Fixed(value == null ? null : BitConverter.GetBytes(Convert.ToDouble(value)));
                        break;
                    case TdsTypes.VarBinary:
                        PartiallyLengthPrefixed(value == null ? null : value as byte[] ?? Encoding.UTF8.GetBytes(value.ToString()));
                        break;
                    default:
                        PartiallyLengthPrefixed(value == null ? null : Encoding.Unicode.GetBytes(value is byte[] ? Encoding.UTF8.GetString((byte[])value) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
                        break;
                }
            }
        }

        private void Fixed(byte[] value)
        {
            if (value == null)
            {
                Byte(0);
                return;
            }
            Byte((byte)value.Length);
            Bytes(value);
        }

        private void PartiallyLengthPrefixed(byte[] value)
        {
            if (value == null)
            {
                Bytes(BitConverter.GetBytes(ulong.MaxValue));
                return;
            }
            Bytes(BitConverter.GetBytes((ulong)value.Length));
            if (value.Length > 0)
            {
                Bytes(BitConverter.GetBytes(value.Length));
                Bytes(value);
            }
            Bytes(BitConverter.GetBytes(0));
        }
    }
}
