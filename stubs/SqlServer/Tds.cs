// Stand-in for SQL Server: a small TDS server on localhost for Mono's System.Data.SqlClient.
// It answers PRELOGIN, LOGIN7 (SQL login, no encryption), SQL batches and sp_executesql RPCs, and
// hands each statement to Catalog, which runs it on SQLite files.
// Usage: mono SqlServer.exe <data folder> [port, default 1433]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// Accepts loopback connections, one background thread each, reassembles TDS messages from
    /// packets and answers each with one reply message. The reply is a fixed PRELOGIN answer, a
    /// LOGINACK after opening the catalog named in LOGIN7, or the results of a batch or
    /// sp_executesql run through Catalog. Unlike SQL Server, credentials are not checked, and a
    /// connection ends silently on an I/O or socket error, an unserved RPC or an unserved parameter
    /// type.
    /// </summary>
    class Tds
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly DateTime Epoch = new DateTime(1900, 1, 1);

        static void Main(string[] args)
        {
            Catalog.DataFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
            Directory.CreateDirectory(Catalog.DataFolder);
            int port = args.Length > 1 ? int.Parse(args[1]) : 1433;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on localhost:" + port + ", catalogs in " + Catalog.DataFolder);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            Catalog catalog = null;
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    int type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        MemoryStream reply = new MemoryStream();
                        if (type == 0x12)
                            reply.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 15, 0, 0, 0, 0, 0, 2 }, 0, 18);
                        else if (type == 0x10)
                        {
                            string database = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), 2 * BitConverter.ToUInt16(message, 70));
                            // An empty database name opens the catalog master, and the user name
                            // and password in the login are never checked.
                            catalog = Catalog.Open(database == "" ? "master" : database);
                            reply.Write(new byte[] { 0xE3, 8, 0, 7, 5 }, 0, 5);
                            reply.Write(Collation, 0, 5);
                            reply.WriteByte(0);
                            byte[] name = Encoding.Unicode.GetBytes("StandIn");
                            reply.WriteByte(0xAD);
                            WriteUInt16(reply, 10 + name.Length);
                            reply.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)(name.Length / 2) }, 0, 6);
                            reply.Write(name, 0, name.Length);
                            reply.Write(new byte[] { 15, 0, 0, 0 }, 0, 4);
                            WriteDone(reply, 0, 0);
                        }
                        else if (type == 0x01)
                        {
                            int start = BitConverter.ToInt32(message, 0);
                            Execute(catalog, Encoding.Unicode.GetString(message, start, message.Length - start), null, reply);
                        }
                        else if (type == 0x03)
                            ExecuteRpc(catalog, message, reply);
                        else
                            WriteDone(reply, 0x20, 0);
                        Send(stream, reply.ToArray());
                    }
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            finally
            {
                if (catalog != null)
                    catalog.Dispose();
            }
        }

        static byte[] ReadMessage(Stream stream, out int type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadExactly(stream, header))
                    return null;
                type = header[0];
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(stream, body))
                    return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 1) != 0)
                    return message.ToArray();
            }
        }

        static bool ReadExactly(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = stream.Read(buffer, read, buffer.Length - read)) <= 0)
                    return false;
            return true;
        }

        static void Send(Stream stream, byte[] data)
        {
            byte packetId = 1;
            // Replies always go out in packets of at most 4096 bytes, whatever packet size the
            // client asked for, and an empty reply still sends one packet.
            for (int offset = 0; offset < data.Length || offset == 0; offset += 4088)
            {
                int length = Math.Min(4088, data.Length - offset);
                bool last = offset + length >= data.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 4;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                if (last)
                    break;
            }
        }

        /// <summary>
        /// Reads an sp_executesql call: the statement, the declarations (ignored) and the named values.
        /// </summary>
        static void ExecuteRpc(Catalog catalog, byte[] message, MemoryStream reply)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            reader.BaseStream.Position = reader.ReadInt32();
            // Only sp_executesql called by its procedure number is served; any other RPC throws,
            // which ends the connection, where SQL Server would run the procedure.
            if (reader.ReadUInt16() != 0xFFFF || reader.ReadUInt16() != 10)
                throw new IOException("Only sp_executesql is served.");
            reader.ReadUInt16();
            string statement = null;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            for (int i = 0; reader.BaseStream.Position < message.Length; i++)
            {
                string name = new string(reader.ReadChars(reader.ReadByte()));
                reader.ReadByte();
                object value = ReadValue(reader);
                if (i == 0)
                    statement = (string)value;
                else if (i > 1)
                    parameters[name] = value;
            }
            Execute(catalog, statement, parameters, reply);
        }

        static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0xE7:
                case 0xEF:
                case 0xA5:
                case 0xAD:
                    int max = reader.ReadUInt16();
                    if (type == 0xE7 || type == 0xEF)
                        reader.ReadBytes(5);
                    byte[] bytes = max == 0xFFFF ? ReadPlp(reader) : ReadBytes(reader, reader.ReadUInt16(), 0xFFFF);
                    return bytes == null ? DBNull.Value : type == 0xA5 || type == 0xAD ? (object)bytes : Encoding.Unicode.GetString(bytes);
                case 0x63:
                    reader.ReadInt32();
                    reader.ReadBytes(5);
                    byte[] text = ReadBytes(reader, reader.ReadInt32(), -1);
                    return text == null ? DBNull.Value : (object)Encoding.Unicode.GetString(text);
                case 0x6A:
                case 0x6C:
                    reader.ReadBytes(3);
                    byte scale = reader.ReadByte();
                    byte[] number = ReadBytes(reader, reader.ReadByte(), 0);
                    if (number == null)
                        return DBNull.Value;
                    byte[] magnitude = new byte[16];
                    Array.Copy(number, 1, magnitude, 0, Math.Min(12, number.Length - 1));
                    return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), number[0] == 0, scale);
                default:
                    reader.ReadByte();
                    byte[] data = ReadBytes(reader, reader.ReadByte(), 0);
                    if (data == null)
                        return DBNull.Value;
                    if (type == 0x26)
                        return data.Length == 8 ? BitConverter.ToInt64(data, 0) : data.Length == 4 ? BitConverter.ToInt32(data, 0) : data.Length == 2 ? BitConverter.ToInt16(data, 0) : (object)data[0];
                    if (type == 0x68)
                        return data[0] != 0;
                    if (type == 0x6D)
                        return data.Length == 8 ? BitConverter.ToDouble(data, 0) : BitConverter.ToSingle(data, 0);
                    if (type == 0x24)
                        return new Guid(data);
                    if (type == 0x6F && data.Length == 8)
                        return Epoch.AddDays(BitConverter.ToInt32(data, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(data, 4) * 10 / 3.0));
                    if (type == 0x6F)
                        return Epoch.AddDays(BitConverter.ToUInt16(data, 0)).AddMinutes(BitConverter.ToUInt16(data, 2));
                    throw new IOException("Parameter type 0x" + type.ToString("X2") + " is not served.");
            }
        }

        static byte[] ReadBytes(BinaryReader reader, int length, int nullLength)
        {
            return length == nullLength ? null : reader.ReadBytes(length);
        }

        static byte[] ReadPlp(BinaryReader reader)
        {
            if (reader.ReadUInt64() == ulong.MaxValue)
                return null;
            MemoryStream data = new MemoryStream();
            for (int chunk; (chunk = reader.ReadInt32()) != 0; )
                data.Write(reader.ReadBytes(chunk), 0, chunk);
            return data.ToArray();
        }

        static void Execute(Catalog catalog, string sql, Dictionary<string, object> parameters, MemoryStream reply)
        {
            Catalog.Result result;
            try
            {
                result = catalog.Run(sql, parameters);
            }
            catch (Exception ex)
            {
                // Every failure is reported with the same fixed error number, state and severity
                // and the exception's text, not the number SQL Server gives that error.
                Console.WriteLine("Error: " + ex.Message + " in: " + sql);
                byte[] text = Encoding.Unicode.GetBytes(ex.Message), server = Encoding.Unicode.GetBytes("StandIn");
                reply.WriteByte(0xAA);
                WriteUInt16(reply, 4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4);
                reply.Write(new byte[] { 0x50, 0xC3, 0, 0, 1, 16 }, 0, 6);
                WriteUInt16(reply, text.Length / 2);
                reply.Write(text, 0, text.Length);
                reply.WriteByte((byte)(server.Length / 2));
                reply.Write(server, 0, server.Length);
                reply.Write(new byte[] { 0, 1, 0, 0, 0 }, 0, 5);
                WriteDone(reply, 2, 0);
                return;
            }
            if (result.Columns == null)
            {
                WriteDone(reply, 0x10, result.Count);
                return;
            }
            reply.WriteByte(0x81);
            WriteUInt16(reply, result.Columns.Count);
            for (int i = 0; i < result.Columns.Count; i++)
            {
                reply.Write(new byte[] { 0, 0, 0, 0, 1, 0 }, 0, 6);
                Type type = result.Types[i];
                // Columns are described only as int, bigint, float, bit, datetime, varbinary(max)
                // or nvarchar(max), with no decimal or date type.
                if (type == typeof(int) || type == typeof(long))
                    reply.Write(new byte[] { 0x26, (byte)(type == typeof(int) ? 4 : 8) }, 0, 2);
                else if (type == typeof(double))
                    reply.Write(new byte[] { 0x6D, 8 }, 0, 2);
                else if (type == typeof(bool))
                    reply.Write(new byte[] { 0x68, 1 }, 0, 2);
                else if (type == typeof(DateTime))
                    reply.Write(new byte[] { 0x6F, 8 }, 0, 2);
                else if (type == typeof(byte[]))
                    reply.Write(new byte[] { 0xA5, 0xFF, 0xFF }, 0, 3);
                else
                {
                    reply.Write(new byte[] { 0xE7, 0xFF, 0xFF }, 0, 3);
                    reply.Write(Collation, 0, 5);
                }
                byte[] name = Encoding.Unicode.GetBytes(result.Columns[i]);
                reply.WriteByte((byte)(name.Length / 2));
                reply.Write(name, 0, name.Length);
            }
            foreach (object[] row in result.Rows)
            {
                reply.WriteByte(0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    object value = row[i];
                    Type type = result.Types[i];
                    byte[] data;
                    if (type == typeof(byte[]) || type == typeof(string))
                    {
                        data = value == DBNull.Value ? null : type == typeof(byte[]) ? (byte[])value : Encoding.Unicode.GetBytes((string)value);
                        reply.Write(BitConverter.GetBytes(data == null ? ulong.MaxValue : (ulong)data.Length), 0, 8);
                        if (data == null)
                            continue;
                        if (data.Length > 0)
                        {
                            reply.Write(BitConverter.GetBytes(data.Length), 0, 4);
                            reply.Write(data, 0, data.Length);
                        }
                        reply.Write(new byte[4], 0, 4);
                        continue;
                    }
                    if (value == DBNull.Value)
                        data = null;
                    else if (type == typeof(int))
                        data = BitConverter.GetBytes((int)value);
                    else if (type == typeof(long))
                        data = BitConverter.GetBytes((long)value);
                    else if (type == typeof(double))
                        data = BitConverter.GetBytes((double)value);
                    else if (type == typeof(bool))
                        data = new byte[] { (byte)((bool)value ? 1 : 0) };
                    else
                    {
                        DateTime time = (DateTime)value;
                        data = new byte[8];
                        BitConverter.GetBytes((int)(time.Date - Epoch).TotalDays).CopyTo(data, 0);
                        BitConverter.GetBytes((uint)Math.Round(time.TimeOfDay.TotalMilliseconds * 0.3)).CopyTo(data, 4);
                    }
                    reply.WriteByte((byte)(data == null ? 0 : data.Length));
                    if (data != null)
                        reply.Write(data, 0, data.Length);
                }
            }
            WriteDone(reply, 0x10, result.Rows.Count, 0xC1);
        }

        static void WriteUInt16(Stream stream, int value)
        {
            stream.Write(BitConverter.GetBytes((ushort)value), 0, 2);
        }

        /// <summary>
        /// The client counts the rows of a DONE as affected only when its command is not a select (0xC1).
        /// </summary>
        static void WriteDone(Stream stream, int status, long count, int command = 0)
        {
            stream.WriteByte(0xFD);
            WriteUInt16(stream, status);
            WriteUInt16(stream, command);
            stream.Write(BitConverter.GetBytes(count), 0, 8);
        }
    }
}
