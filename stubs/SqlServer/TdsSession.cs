// Part of the SQL Server stand-in: one client connection. It answers PRELOGIN, LOGIN7, SQL
// batches, sp_executesql RPCs and transaction manager requests, and runs the statements on SQLite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// The column types the SQLite schema declares, one for each SQL Server type the site maps.
    /// Mono.Data.Sqlite does not know these names, so it hands the stored values back unchanged.
    /// </summary>
    public static class TdsTypes
    {
        public const string Guid = "TDS_GUID";
        public const string NVarChar = "TDS_NVARCHAR";
        public const string VarBinary = "TDS_VARBINARY";
        public const string DateTime = "TDS_DATETIME";
        public const string Bit = "TDS_BIT";
        public const string Int = "TDS_INT";
    }

    public class TdsSession
    {
        private const int PacketSize = 4096;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly SqliteConnection _db;
        private SqliteTransaction _transaction;
        private long _transactionId;

        public TdsSession(TcpClient client, string connectionString)
        {
            _client = client;
            _stream = client.GetStream();
            _db = new SqliteConnection(connectionString);
        }

        public void Run()
        {
            try
            {
                _db.Open();
                Execute("PRAGMA foreign_keys=ON", null);
                Execute("PRAGMA busy_timeout=30000", null);
                byte type;
                byte[] message;
                while (ReadMessage(out type, out message))
                {
                    TokenWriter reply = new TokenWriter();
                    switch (type)
                    {
                        case 0x12: PreLogin(reply); break;
                        case 0x10: Login(reply); break;
                        case 0x01: Batch(message, reply); break;
                        case 0x03: Rpc(message, reply); break;
                        case 0x0E: TransactionManager(message, reply); break;
                        // An attention (cancel) message is only acknowledged with a DONE carrying
                        // the attention bit. Statements here finish before the next message is
                        // read, so nothing is cancelled.
                        case 0x06: reply.Done(0x0020, 0); break;
                        default: throw new InvalidDataException("TDS packet type " + type);
                    }
                    Send(reply.ToArray());
                }
            }
            catch (IOException)
            {
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            finally
            {
                _db.Dispose();
                _client.Close();
            }
        }

        private bool ReadMessage(out byte type, out byte[] message)
        {
            MemoryStream body = new MemoryStream();
            type = 0;
            while (true)
            {
                byte[] header = ReadExactly(8);
                if (header == null)
                {
                    message = null;
                    return false;
                }
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] data = ReadExactly(length - 8);
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0)
                {
                    message = body.ToArray();
                    return true;
                }
            }
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    if (read == 0)
                    {
                        return null;
                    }
                    throw new IOException("connection closed");
                }
                read += n;
            }
            return buffer;
        }

        private void Send(byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + length == data.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                // Bytes 4 and 5, which hold the server process id in SQL Server's packets, stay
                // zero here.
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, length);
                _stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < data.Length);
        }

        private static void PreLogin(TokenWriter reply)
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, then the terminator.
            byte[][] values = { new byte[] { 10, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            int offset = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                reply.Byte((byte)i);
                reply.UShortBigEndian(offset);
                reply.UShortBigEndian(values[i].Length);
                offset += values[i].Length;
            }
            reply.Byte(0xFF);
            foreach (byte[] value in values)
            {
                reply.Bytes(value);
            }
        }

        private static void Login(TokenWriter reply)
        {
            // The LOGIN7 message is never read. No user name or password is checked, every login
            // succeeds, and db is reported as the database, whereas SQL Server authenticates the
            // client.
            reply.EnvChange(1, TokenWriter.BVarChar("db"), TokenWriter.BVarChar("master"));
            reply.EnvChange(7, TokenWriter.BVarByte(Collation), TokenWriter.BVarByte(new byte[0]));
            TokenWriter ack = new TokenWriter();
            ack.Byte(1);
            ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.Bytes(TokenWriter.BVarChar("Microsoft SQL Server"));
            ack.Bytes(new byte[] { 10, 0, 0x06, 0x40 });
            reply.Byte(0xAD);
            reply.UShort(ack.Length);
            reply.Bytes(ack.ToArray());
            // The packet size is fixed at 4096 whatever the client asked for, whereas SQL Server
            // uses the size the client requested.
            reply.EnvChange(4, TokenWriter.BVarChar(PacketSize.ToString()), TokenWriter.BVarChar("4096"));
            reply.Done(0, 0);
        }

        private void TransactionManager(byte[] message, TokenWriter reply)
        {
            int position = BitConverter.ToInt32(message, 0);
            int request = BitConverter.ToUInt16(message, position);
            byte[] descriptor = BitConverter.GetBytes(_transactionId);
            if (request == 5)
            {
                // The isolation level in a begin request is ignored, though SQL Server applies it.
                // Any other request type gets only a DONE.
                _transaction = _db.BeginTransaction();
                descriptor = BitConverter.GetBytes(++_transactionId);
                reply.EnvChange(8, TokenWriter.BVarByte(descriptor), TokenWriter.BVarByte(new byte[0]));
            }
            else if (request == 7 || request == 8)
            {
                if (_transaction != null)
                {
                    if (request == 7)
                    {
                        _transaction.Commit();
                    }
                    else
                    {
                        _transaction.Rollback();
                    }
                    _transaction.Dispose();
                    _transaction = null;
                }
                reply.EnvChange(request == 7 ? (byte)9 : (byte)10, TokenWriter.BVarByte(new byte[0]), TokenWriter.BVarByte(descriptor));
            }
            reply.Done(0, 0);
        }

        private void Batch(byte[] message, TokenWriter reply)
        {
            int position = BitConverter.ToInt32(message, 0);
            string sql = Encoding.Unicode.GetString(message, position, message.Length - position);
            Run(sql, new Dictionary<string, object>(), reply);
        }

        private void Rpc(byte[] message, TokenWriter reply)
        {
            TdsReader reader = new TdsReader(message);
            // The ALL_HEADERS block, which carries the transaction descriptor, is skipped. Every
            // request therefore runs in this session's single transaction.
            reader.Skip(reader.Int() - 4);
            int nameLength = reader.UShort();
            string procedure = nameLength == 0xFFFF ? "#" + reader.UShort() : reader.Unicode(nameLength);
            reader.UShort();
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (!reader.AtEnd)
            {
                string name = reader.Unicode(reader.Byte());
                reader.Byte();
                parameters.Add(new KeyValuePair<string, object>(name, reader.Value()));
            }
            // Any other procedure is refused, whereas SQL Server would run it.
            if (procedure != "#10" && !procedure.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                reply.Error("Only sp_executesql is supported, not " + procedure);
                return;
            }
            string sql = (string)parameters[0].Value;
            Dictionary<string, object> values = new Dictionary<string, object>();
            // Index 0 is the statement and index 1 its parameter declarations. The declarations
            // are not checked against the values that follow, though SQL Server checks them.
            for (int i = 2; i < parameters.Count; i++)
            {
                values[parameters[i].Key] = parameters[i].Value;
            }
            Run(sql, values, reply);
        }

        private void Run(string batch, Dictionary<string, object> parameters, TokenWriter reply)
        {
            try
            {
                List<string> statements = SqlTranslator.Translate(batch);
                if (statements.Count == 0)
                {
                    reply.Done(0, 0);
                }
                for (int i = 0; i < statements.Count; i++)
                {
                    int status = i < statements.Count - 1 ? 0x0001 : 0;
                    Execute(statements[i], parameters, reply, status);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message + "\n" + batch);
                reply.Error(e.Message);
            }
        }

        private int Execute(string sql, Dictionary<string, object> parameters)
        {
            using (SqliteCommand command = Command(sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        private SqliteCommand Command(string sql, Dictionary<string, object> parameters)
        {
            SqliteCommand command = new SqliteCommand(sql, _db, _transaction);
            if (parameters != null)
            {
                foreach (Match match in Regex.Matches(sql, @"@\w+"))
                {
                    if (!command.Parameters.Contains(match.Value) && parameters.ContainsKey(match.Value))
                    {
                        command.Parameters.Add(new SqliteParameter(match.Value, ToStored(parameters[match.Value])));
                    }
                }
            }
            return command;
        }

        private void Execute(string sql, Dictionary<string, object> parameters, TokenWriter reply, int status)
        {
            using (SqliteCommand command = Command(sql, parameters))
            {
                if (!Regex.IsMatch(sql, @"^\s*SELECT\b", RegexOptions.IgnoreCase))
                {
                    string verb = sql.TrimStart().Substring(0, 6).ToUpperInvariant();
                    reply.Done(status | 0x0010, command.ExecuteNonQuery(), verb == "INSERT" ? 0xC3 : verb == "DELETE" ? 0xC4 : verb == "UPDATE" ? 0xC5 : 0);
                    return;
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                    string[] types = new string[reader.FieldCount];
                    for (int i = 0; i < types.Length; i++)
                    {
                        // Columns are typed from the declared type or from the first non-null
                        // value. A computed column that is null in every row is reported as
                        // NVARCHAR or INT rather than as its SQL Server type.
                        types[i] = ColumnType(reader.GetDataTypeName(i), rows, i);
                    }
                    reply.ColumnMetadata(reader, types, Collation);
                    foreach (object[] row in rows)
                    {
                        reply.Row(row, types);
                    }
                    reply.Done(status | 0x0010, rows.Count, 0xC1);
                }
            }
        }

        /// <summary>The declared type, else one that fits the values SQLite returned.</summary>
        private static string ColumnType(string declared, List<object[]> rows, int column)
        {
            if (declared != null && declared.StartsWith("TDS_", StringComparison.OrdinalIgnoreCase))
            {
                return declared.ToUpperInvariant();
            }
            foreach (object[] row in rows)
            {
                object value = row[column];
                if (value is long || value is int)
                {
                    return TdsTypes.Int;
                }
                if (value is double)
                {
                    return "FLOAT";
                }
                if (value is byte[])
                {
                    return TdsTypes.VarBinary;
                }
                if (value != null && !(value is DBNull))
                {
                    return TdsTypes.NVarChar;
                }
            }
            return declared != null && declared.ToUpperInvariant().Contains("INT") ? TdsTypes.Int : TdsTypes.NVarChar;
        }

        /// <summary>
        /// How a parameter's value is kept in SQLite: a Guid as its text, a DATETIME as one
        /// integer counting 1/300 seconds since 1900 (so it reads back unchanged), a bit as 0 or 1.
        /// </summary>
        private static object ToStored(object value)
        {
            if (value is Guid)
            {
                return value.ToString();
            }
            if (value is TdsDateTime)
            {
                return ((TdsDateTime)value).Value;
            }
            if (value is bool)
            {
                return (bool)value ? 1L : 0L;
            }
            return value ?? DBNull.Value;
        }
    }
}
