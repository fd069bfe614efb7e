// Stand-in for SQL Server, so that CRUDentity runs on a machine without it: listens on 127.0.0.1, speaks the part
// of TDS that Mono's SqlClient sends for this site and runs the SQL on an in-memory SQLite database.
// Usage: mono TdsServer.exe <T-SQL script> <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace Stubs
{
    public class TdsServer
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        /// <summary>
        /// All clients share this one in-memory SQLite connection, so data lasts only while the
        /// process runs and a transaction begun by one client covers every client's statements,
        /// unlike SQL Server, which keeps each session's data on disk and its transaction apart.
        /// </summary>
        static SqliteConnection db;
        static Dictionary<string, Procedure> procedures = new Dictionary<string, Procedure>(StringComparer.OrdinalIgnoreCase);

        class Procedure
        {
            public List<string> Parameters;
            public string Body;
        }

        public static void Main(string[] args)
        {
            db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            foreach (string batch in Regex.Split(File.ReadAllText(args[0]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                Match create = Regex.Match(batch, @"CREATE\s+PROC(?:EDURE)?\s+([\w.\[\]]+)(.*?)\bAS\b(.*)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (create.Success)
                {
                    procedures[Name(create.Groups[1].Value)] = new Procedure
                    {
                        Parameters = Regex.Matches(create.Groups[2].Value, @"@\w+").Cast<Match>().Select(m => m.Value).ToList(),
                        Body = create.Groups[3].Value
                    };
                }
                else if (batch.Trim().Length > 0)
                {
                    Query(batch, new Dictionary<string, object>(), new BinaryWriter(Stream.Null));
                }
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + args[1]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static string Name(string name)
        {
            return Regex.Replace(name.Replace("[", "").Replace("]", ""), @"^dbo\.", "", RegexOptions.IgnoreCase);
        }

        static void Serve(TcpClient client)
        {
            using (client)
            {
                Stream stream = client.GetStream();
                int type;
                byte[] message;
                try
                {
                    while ((message = Receive(stream, out type)) != null)
                    {
                        MemoryStream reply = new MemoryStream();
                        BinaryWriter writer = new BinaryWriter(reply);
                        lock (db)
                        {
                            try
                            {
                                Answer(type, message, writer);
                            }
                            catch (Exception e)
                            {
                                reply.SetLength(0);
                                Error(writer, e.Message);
                            }
                        }
                        Send(stream, reply.ToArray());
                    }
                }
                catch (IOException)
                {
                    // the client went away
                }
            }
        }

        static byte[] Receive(Stream stream, out int type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFull(stream, header))
                {
                    return null;
                }
                byte[] payload = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFull(stream, payload))
                {
                    return null;
                }
                message.Write(payload, 0, payload.Length);
            }
            while ((header[1] & 1) == 0);
            type = header[0];
            return message.ToArray();
        }

        static bool ReadFull(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = stream.Read(buffer, read, buffer.Length - read)) <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        static void Send(Stream stream, byte[] payload)
        {
            int offset = 0;
            byte packet = 1;
            do
            {
                int length = Math.Min(4088, payload.Length - offset);
                bool last = offset + length == payload.Length;
                stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packet++, 0 }, 0, 8);
                stream.Write(payload, offset, length);
                offset += length;
            }
            while (offset < payload.Length);
        }

        static void Answer(int type, byte[] message, BinaryWriter w)
        {
            int p = type == 0x12 || type == 0x10 ? 0 : BitConverter.ToInt32(message, 0);
            switch (type)
            {
                case 0x12:
                    // PRELOGIN: VERSION, then ENCRYPTION = NOT_SUP
                    w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 10, 0, 0, 0, 0, 0, 2 });
                    break;
                // Any login is answered with success without checking the user, password or
                // database in the message, whereas SQL Server rejects a login it cannot
                // authenticate.
                case 0x10:
                    byte[] program = Encoding.Unicode.GetBytes("TdsServer");
                    EnvChange(w, 7, Collation, new byte[0]);
                    w.Write((byte)0xAD);
                    w.Write((short)(10 + program.Length));
                    w.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)(program.Length / 2) });
                    w.Write(program);
                    w.Write(new byte[] { 10, 0, 0, 0 });
                    Done(w, 0, 0);
                    break;
                case 0x01:
                    Execute(Encoding.Unicode.GetString(message, p, message.Length - p), new Dictionary<string, object>(), w);
                    break;
                case 0x03:
                    Call(message, p, w);
                    break;
                case 0x0E:
                    int request = BitConverter.ToUInt16(message, p);
                    byte[] descriptor = BitConverter.GetBytes(1L);
                    if (request == 5)
                    {
                        Query("BEGIN", new Dictionary<string, object>(), new BinaryWriter(Stream.Null));
                        EnvChange(w, 8, descriptor, new byte[0]);
                    }
                    else
                    {
                        Query(request == 7 ? "COMMIT" : "ROLLBACK", new Dictionary<string, object>(), new BinaryWriter(Stream.Null));
                        EnvChange(w, (byte)(request == 7 ? 9 : 10), new byte[0], descriptor);
                    }
                    Done(w, 0, 0);
                    break;
                default:
                    throw new NotSupportedException("TDS packet type " + type);
            }
        }

        static void Call(byte[] message, int p, BinaryWriter w)
        {
            string procedure = null;
            int nameLength = BitConverter.ToUInt16(message, p);
            p += 2;
            if (nameLength == 0xFFFF)
            {
                p += 2;
            }
            else
            {
                procedure = Encoding.Unicode.GetString(message, p, nameLength * 2);
                p += nameLength * 2;
            }
            p += 2;
            List<string> names = new List<string>();
            List<object> values = new List<object>();
            while (p < message.Length)
            {
                int length = message[p++];
                names.Add(Encoding.Unicode.GetString(message, p, length * 2));
                p += length * 2 + 1;
                values.Add(ReadValue(message, ref p));
            }
            if (procedure == null)
            {
                // sp_executesql: @stmt, @params, then the statement's own parameters
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                for (int i = 2; i < names.Count; i++)
                {
                    parameters[names[i]] = values[i];
                }
                Execute((string)values[0], parameters, w);
            }
            else
            {
                Run(procedures[Name(procedure)], names, values, w);
            }
        }

        static object ReadValue(byte[] m, ref int p)
        {
            byte type = m[p++];
            if (type == 0x26)
            {
                int size = m[p + 1];
                p += 2 + size;
                return size == 0 ? null : (object)BitConverter.ToInt32(m, p - size);
            }
            // Only these two parameter types are read; any other throws NotSupportedException,
            // which the client receives as an error, while SQL Server accepts every parameter
            // type.
            if (type != 0xE7)
            {
                throw new NotSupportedException("TDS type " + type);
            }
            int max = BitConverter.ToUInt16(m, p);
            p += 7;
            if (max != 0xFFFF)
            {
                int length = BitConverter.ToUInt16(m, p);
                p += 2;
                if (length == 0xFFFF)
                {
                    return null;
                }
                p += length;
                return Encoding.Unicode.GetString(m, p - length, length);
            }
            long total = BitConverter.ToInt64(m, p);
            p += 8;
            if (total == -1)
            {
                return null;
            }
            MemoryStream text = new MemoryStream();
            for (int chunk; (chunk = BitConverter.ToInt32(m, p)) != 0; p += chunk)
            {
                p += 4;
                text.Write(m, p, chunk);
            }
            p += 4;
            return Encoding.Unicode.GetString(text.ToArray());
        }

        static void Execute(string sql, Dictionary<string, object> parameters, BinaryWriter w)
        {
            // "name @a,@b" or "EXEC name @a,@b" calls a procedure with its arguments in order
            Match call = Regex.Match(sql.Trim(), @"^(?:EXEC(?:UTE)?\s+)?([\w.\[\]]+)(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            Procedure procedure;
            if (call.Success && procedures.TryGetValue(Name(call.Groups[1].Value), out procedure))
            {
                List<object> arguments = call.Groups[2].Value.Split(',').Select(a => a.Trim()).Where(a => a.Length > 0).Select(a => parameters[a]).ToList();
                Run(procedure, new List<string>(), arguments, w);
            }
            else
            {
                Query(sql, parameters, w);
            }
        }

        static void Run(Procedure procedure, List<string> names, List<object> values, BinaryWriter w)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            for (int i = 0; i < procedure.Parameters.Count; i++)
            {
                int index = names.FindIndex(n => string.Equals(n, procedure.Parameters[i], StringComparison.OrdinalIgnoreCase));
                if (index < 0 && names.All(n => n.Length == 0))
                {
                    index = i;
                }
                parameters[procedure.Parameters[i]] = index >= 0 && index < values.Count ? values[index] : null;
            }
            Query(procedure.Body, parameters, w);
        }

        static void Query(string sql, Dictionary<string, object> parameters, BinaryWriter w)
        {
            // The text runs on SQLite with only the dbo prefixes removed, so T-SQL that SQLite
            // cannot parse fails here, unlike on SQL Server.
            using (SqliteCommand command = new SqliteCommand(Regex.Replace(sql, @"\[dbo\]\.|\bdbo\.", "", RegexOptions.IgnoreCase), db))
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (reader.FieldCount == 0)
                    {
                        Done(w, 0x10, Math.Max(reader.RecordsAffected, 0));
                        return;
                    }
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                    bool[] text = new bool[reader.FieldCount];
                    w.Write((byte)0x81);
                    w.Write((short)reader.FieldCount);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string type = reader.GetDataTypeName(i) ?? "";
                        // Each column is described either as text or as a 4-byte integer, chosen
                        // from the values read, so a non-text value is sent through
                        // Convert.ToInt32 or fails, while SQL Server sends each column in its
                        // declared type.
                        text[i] = rows.Any(r => r[i] is string) || (rows.All(r => r[i] is DBNull) && type.ToUpperInvariant().Contains("CHAR"));
                        w.Write(0);
                        w.Write((short)1);
                        w.Write(text[i] ? new byte[] { 0xE7, 0x40, 0x1F } : new byte[] { 0x26, 4 });
                        if (text[i])
                        {
                            w.Write(Collation);
                        }
                        BVarChar(w, reader.GetName(i));
                    }
                    foreach (object[] row in rows)
                    {
                        w.Write((byte)0xD1);
                        for (int i = 0; i < row.Length; i++)
                        {
                            if (row[i] is DBNull)
                            {
                                w.Write(text[i] ? new byte[] { 0xFF, 0xFF } : new byte[] { 0 });
                            }
                            else if (text[i])
                            {
                                byte[] value = Encoding.Unicode.GetBytes(Convert.ToString(row[i]));
                                w.Write((ushort)value.Length);
                                w.Write(value);
                            }
                            else
                            {
                                w.Write((byte)4);
                                w.Write(Convert.ToInt32(row[i]));
                            }
                        }
                    }
                    Done(w, 0x10, rows.Count);
                }
            }
        }

        static void BVarChar(BinaryWriter w, string value)
        {
            w.Write((byte)value.Length);
            w.Write(Encoding.Unicode.GetBytes(value));
        }

        static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((short)(3 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write((byte)newValue.Length);
            w.Write(newValue);
            w.Write((byte)oldValue.Length);
            w.Write(oldValue);
        }

        static void Done(BinaryWriter w, int status, long count)
        {
            w.Write((byte)0xFD);
            w.Write((short)status);
            w.Write((short)0);
            w.Write(count);
        }

        static void Error(BinaryWriter w, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            w.Write((byte)0xAA);
            w.Write((short)(14 + text.Length));
            // Every failure gets this same error number, and fixed state and class bytes, with
            // only the exception's message varying, whereas SQL Server reports the number and
            // severity of the actual error.
            w.Write(50000);
            w.Write(new byte[] { 1, 16 });
            w.Write((short)(text.Length / 2));
            w.Write(text);
            w.Write(new byte[] { 0, 0, 0, 0, 0, 0 });
            Done(w, 2, 0);
        }
    }
}
