// Stand-in SQL Server for running TalroRio without one: not the real product. It listens on 127.0.0.1,
// speaks the part of TDS 7.4 that Mono's System.Data.SqlClient uses (login, SQL batches, RPC with
// sp_executesql or a stored procedure, transactions) and hands every statement to an SQLite file
// through Mono.Data.Sqlite, which does the real work. CREATE PROCEDURE keeps the body in that file and
// an RPC runs it with its parameters bound by name. Usage: mono SqlServerStub.exe PORT DBFILE
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace TalroRio.Stubs.SqlServer
{
    public class Server
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly TcpListener _listener;
        readonly string _dbFile;

        public Server(int port, string dbFile)
        {
            _dbFile = dbFile;
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public static void Main(string[] args)
        {
            Server server = new Server(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1," + args[0] + " over " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            using (SqliteConnection db = Open())
                Run(db, "CREATE TABLE IF NOT EXISTS stub_procedures (name TEXT PRIMARY KEY, body TEXT)");
            new Thread(() => { while (true) { TcpClient c = _listener.AcceptTcpClient(); new Thread(() => new Session(this, c).Serve()) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        }

        internal SqliteConnection Open()
        {
            SqliteConnection db = new SqliteConnection("Data Source=" + _dbFile + ";Version=3;");
            db.Open();
            Run(db, "PRAGMA busy_timeout = 10000");
            return db;
        }

        internal static void Run(SqliteConnection db, string sql)
        {
            using (SqliteCommand cmd = new SqliteCommand(sql, db)) cmd.ExecuteNonQuery();
        }

        class Session
        {
            readonly Server _server;
            readonly NetworkStream _net;
            SqliteConnection _db;
            SqliteTransaction _tran;
            int _packetSize = 4096;
            long _tranId;
            MemoryStream _out = new MemoryStream();

            public Session(Server server, TcpClient client) { _server = server; _net = client.GetStream(); }

            public void Serve()
            {
                try
                {
                    using (_db = _server.Open())
                        while (true)
                        {
                            byte type, status;
                            byte[] msg = ReadMessage(out type, out status);
                            if (msg == null) return;
                            if ((status & 0x08) != 0) EndTransaction(false);
                            switch (type)
                            {
                                case 0x12: PreLogin(); break;
                                case 0x10: Login(msg); break;
                                case 0x01: Batch(msg); break;
                                case 0x03: Rpc(msg); break;
                                case 0x0E: TransactionRequest(msg); break;
                                case 0x06: Done(0xFD, 0x20, 0, 0); break;
                            }
                            Flush();
                        }
                }
                catch (IOException) { }
                finally { _net.Close(); }
            }

            #region packets
            byte[] ReadMessage(out byte type, out byte firstStatus)
            {
                MemoryStream msg = new MemoryStream();
                byte[] header = new byte[8];
                type = 0; firstStatus = 0;
                for (bool first = true; ; first = false)
                {
                    if (!ReadFull(header, 8)) return null;
                    if (first) { type = header[0]; firstStatus = header[1]; }
                    int len = (header[2] << 8 | header[3]) - 8;
                    byte[] body = new byte[len];
                    if (!ReadFull(body, len)) return null;
                    msg.Write(body, 0, len);
                    if ((header[1] & 0x01) != 0) return msg.ToArray();
                }
            }

            bool ReadFull(byte[] buf, int len)
            {
                for (int n = 0, r; n < len; n += r)
                    if ((r = _net.Read(buf, n, len - n)) <= 0) return false;
                return true;
            }

            void Flush()
            {
                byte[] data = _out.ToArray();
                _out = new MemoryStream();
                int max = _packetSize - 8, id = 1;
                for (int off = 0; off < data.Length || off == 0; off += max, id++)
                {
                    int len = Math.Min(max, data.Length - off);
                    bool last = off + len >= data.Length;
                    byte[] header = { 0x04, (byte)(last ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0, (byte)id, 0 };
                    _net.Write(header, 0, 8);
                    _net.Write(data, off, len);
                    if (last) break;
                }
            }
            #endregion

            #region writing tokens
            void B(params byte[] b) { _out.Write(b, 0, b.Length); }
            void U16(int v) { B((byte)v, (byte)(v >> 8)); }
            void I32(long v) { B(BitConverter.GetBytes((int)v)); }
            void I64(long v) { B(BitConverter.GetBytes(v)); }
            void BText(string s) { B((byte)s.Length); B(Encoding.Unicode.GetBytes(s)); }
            void USText(string s) { U16(s.Length); B(Encoding.Unicode.GetBytes(s)); }

            void Token(byte token, Action body)
            {
                MemoryStream outer = _out;
                _out = new MemoryStream();
                body();
                byte[] data = _out.ToArray();
                _out = outer;
                B(token); U16(data.Length); B(data);
            }

            void EnvText(byte type, string now, string old) { Token(0xE3, () => { B(type); BText(now); BText(old); }); }
            void EnvBytes(byte type, byte[] now, byte[] old) { Token(0xE3, () => { B(type, (byte)now.Length); B(now); B((byte)old.Length); B(old); }); }
            void Done(byte token, int status, int curCmd, long count) { B(token); U16(status); U16(curCmd); I64(count); }

            void Error(string message)
            {
                // Every error carries the same number, 50000, whatever went wrong, and its message
                // is the text SQLite gave. SQL Server, by contrast, sends each kind of error with
                // its own number.
                Token(0xAA, () => { I32(50000); B(1, 16); USText(message); BText("TalroRioStub"); BText(""); I32(1); });
            }
            #endregion

            void PreLogin()
            {
                B(0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF);
                B(0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02, 0x00, 0x00);
            }

            /// <summary>
            /// Checks no user name or password and accepts every login, unlike SQL Server. The
            /// database named at login is only echoed back, because every database name maps to the
            /// one SQLite file.
            /// </summary>
            void Login(byte[] msg)
            {
                int size = BitConverter.ToInt32(msg, 8);
                int dbOff = BitConverter.ToUInt16(msg, 68), dbLen = BitConverter.ToUInt16(msg, 70);
                string database = dbLen > 0 ? Encoding.Unicode.GetString(msg, dbOff, dbLen * 2) : "master";
                EnvText(1, database, "master");
                EnvBytes(7, Collation, new byte[0]);
                EnvText(2, "us_english", "");
                Token(0xAD, () => { B(1, 0x74, 0, 0, 4); BText("TalroRio SQL Server stand-in"); B(0x0F, 0, 0x07, 0xD0); });
                Flush();
                _packetSize = size >= 512 ? size : 4096;
                EnvText(4, _packetSize.ToString(), "4096");
                Done(0xFD, 0, 0, 0);
            }

            void TransactionRequest(byte[] msg)
            {
                int type = BitConverter.ToUInt16(msg, BitConverter.ToInt32(msg, 0));
                byte[] descriptor = BitConverter.GetBytes(_tranId);
                if (type == 5)
                {
                    EndTransaction(false);
                    _tran = _db.BeginTransaction();
                    EnvBytes(8, BitConverter.GetBytes(++_tranId), new byte[0]);
                }
                else
                {
                    EndTransaction(type == 7);
                    EnvBytes((byte)(type == 7 ? 9 : 10), new byte[0], descriptor);
                }
                Done(0xFD, 0, 0, 0);
            }

            void EndTransaction(bool commit)
            {
                if (_tran == null) return;
                if (commit) _tran.Commit(); else _tran.Rollback();
                _tran = null;
            }

            void Batch(byte[] msg)
            {
                int skip = BitConverter.ToInt32(msg, 0);
                string sql = Encoding.Unicode.GetString(msg, skip, msg.Length - skip);
                Execute(sql, new Dictionary<string, object>(), false);
            }

            void Rpc(byte[] msg)
            {
                BinaryReader r = new BinaryReader(new MemoryStream(msg));
                r.ReadBytes(r.ReadInt32() - 4);
                int nameLen = r.ReadUInt16();
                string proc = nameLen == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nameLen * 2));
                r.ReadUInt16();
                List<KeyValuePair<string, object>> parms = new List<KeyValuePair<string, object>>();
                try
                {
                    while (r.BaseStream.Position < msg.Length)
                    {
                        string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                        r.ReadByte();
                        parms.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
                    }
                    Dictionary<string, object> named = new Dictionary<string, object>();
                    string body;
                    int first = 0;
                    if (proc == "#10") { body = (string)parms[0].Value; first = 2; }
                    else
                    {
                        using (SqliteCommand cmd = new SqliteCommand("SELECT body FROM stub_procedures WHERE name = @n", _db))
                        {
                            cmd.Parameters.AddWithValue("@n", proc.Trim('[', ']').ToLowerInvariant());
                            body = cmd.ExecuteScalar() as string;
                        }
                        if (body == null) throw new Exception("Could not find stored procedure '" + proc + "'.");
                    }
                    for (int i = first; i < parms.Count; i++) named[parms[i].Key] = parms[i].Value;
                    Execute(body, named, true);
                }
                catch (Exception e)
                {
                    Error(e.Message);
                    Done(0xFE, 0x02, 0, 0);
                }
            }

            static object ReadValue(BinaryReader r)
            {
                byte type = r.ReadByte();
                switch (type)
                {
                    case 0x26: case 0x68: case 0x6D: case 0x6F:
                        {
                            r.ReadByte();
                            int len = r.ReadByte();
                            if (len == 0) return DBNull.Value;
                            byte[] v = r.ReadBytes(len);
                            if (type == 0x68) return v[0] != 0;
                            if (type == 0x6D) return len == 4 ? BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
                            if (type == 0x6F)
                                return len == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2))
                                    : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) * 10 / 3.0));
                            long n = 0;
                            for (int i = len - 1; i >= 0; i--) n = n << 8 | v[i];
                            return len == 1 ? n : len == 2 ? (short)n : len == 4 ? (int)n : n;
                        }
                    case 0xE7: case 0xA7: case 0xEF: case 0xAF:
                        {
                            int max = r.ReadUInt16();
                            r.ReadBytes(5);
                            byte[] data;
                            if (max == 0xFFFF)
                            {
                                if (r.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
                                MemoryStream ms = new MemoryStream();
                                for (int chunk; (chunk = r.ReadInt32()) != 0; ) ms.Write(r.ReadBytes(chunk), 0, chunk);
                                data = ms.ToArray();
                            }
                            else
                            {
                                int len = r.ReadUInt16();
                                if (len == 0xFFFF) return DBNull.Value;
                                data = r.ReadBytes(len);
                            }
                            return (type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.UTF8).GetString(data);
                        }
                    case 0x6A: case 0x6C:
                        {
                            r.ReadBytes(2);
                            int scale = r.ReadByte(), len = r.ReadByte();
                            if (len == 0) return DBNull.Value;
                            bool positive = r.ReadByte() == 1;
                            byte[] v = r.ReadBytes(len - 1);
                            decimal d = 0;
                            for (int i = v.Length - 1; i >= 0; i--) d = d * 256 + v[i];
                            for (int i = 0; i < scale; i++) d /= 10;
                            return positive ? d : -d;
                        }
                }
                // Parameter types not handled above are refused with this error, while SQL Server
                // accepts them.
                throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in.");
            }

            static readonly Regex CreateProcedure = new Regex(@"^CREATE\s+PROC(?:EDURE)?\s+([\w\.\[\]]+)(.*?)\bAS\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            static readonly Regex Ddl = new Regex(@"^(CREATE|DROP|ALTER)\s", RegexOptions.IgnoreCase);

            /// <summary>T-SQL forms and their SQLite equivalents, applied outside string literals.</summary>
            static readonly string[,] TSqlRewrites =
            {
                { @"(?<![\w@#])N(?=\x01)", "" },
                { @"^(SELECT\s+)TOP\s*\(?\s*(\d+)\s*\)?\s+(.*)$", "$1$3 LIMIT $2" },
                { @"\b(?:big|small|tiny)?int\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(?:\s+PRIMARY\s+KEY)?", "INTEGER PRIMARY KEY AUTOINCREMENT" },
                { @"\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY\b", "last_insert_rowid()" },
                { @"\bGETDATE\s*\(\s*\)", "(datetime('now', 'localtime'))" },
                { @"\b(n?varchar)\s*\(\s*max\s*\)", "$1" },
                { @"\bdbo\.", "" },
                { @"\bISNULL\s*\(", "IFNULL(" },
                { @"\bLEN\s*\(", "LENGTH(" },
            };

            /// <summary>Rewrites one statement's T-SQL forms into SQLite's; the text of its string literals stays as it is.</summary>
            static string Translate(string statement)
            {
                // Only the forms listed in TSqlRewrites are changed; any other T-SQL reaches
                // SQLite as written. LEN becomes SQLite's LENGTH, which, unlike SQL Server's LEN,
                // counts trailing spaces.
                List<string> literals = new List<string>();
                string s = Regex.Replace(statement, "'(?:[^']|'')*'", l => { literals.Add(l.Value); return "\x01" + (literals.Count - 1) + "\x02"; });
                for (int i = 0; i < TSqlRewrites.GetLength(0); i++)
                    s = Regex.Replace(s, TSqlRewrites[i, 0], TSqlRewrites[i, 1], RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return Regex.Replace(s, "\x01(\\d+)\x02", l => literals[int.Parse(l.Groups[1].Value)]);
            }

            void Execute(string sql, Dictionary<string, object> parms, bool inProc)
            {
                List<string> statements = Split(sql);
                byte token = (byte)(inProc ? 0xFF : 0xFD);
                for (int i = 0; i < statements.Count; i++)
                {
                    bool more = inProc || i < statements.Count - 1;
                    try
                    {
                        Match m = CreateProcedure.Match(statements[i]);
                        // CREATE PROCEDURE only stores the text after AS. Its parameter list is
                        // dropped, and the body isn't checked until an RPC runs it.
                        string text = m.Success ? "INSERT OR REPLACE INTO stub_procedures VALUES (@n, @b)" : Translate(statements[i]);
                        using (SqliteCommand cmd = new SqliteCommand(text, _db, _tran))
                        {
                            // A parameter is bound only if its name occurs in the statement text,
                            // and names the statement doesn't use are ignored. SQL Server instead
                            // rejects a parameter that a procedure doesn't declare.
                            if (m.Success)
                            {
                                cmd.Parameters.AddWithValue("@n", m.Groups[1].Value.Trim('[', ']').ToLowerInvariant());
                                cmd.Parameters.AddWithValue("@b", m.Groups[3].Value);
                            }
                            else
                                foreach (KeyValuePair<string, object> p in parms)
                                    if (text.IndexOf(p.Key, StringComparison.OrdinalIgnoreCase) >= 0)
                                        cmd.Parameters.AddWithValue(p.Key, p.Value);
                            using (SqliteDataReader reader = cmd.ExecuteReader())
                            {
                                if (reader.FieldCount > 0 && !m.Success)
                                    Done(token, (more ? 1 : 0) | 0x10, 0xC1, Rows(reader));
                                else
                                    Done(token, (more ? 1 : 0) | (Ddl.IsMatch(statements[i]) ? 0 : 0x10), 0, Math.Max(reader.RecordsAffected, 0));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The first failing statement ends the whole batch or procedure, whereas
                        // SQL Server goes on after many statement-level errors.
                        Error(e.Message);
                        Done(inProc ? (byte)0xFE : token, 0x02, 0, 0);
                        return;
                    }
                }
                if (inProc)
                {
                    B(0x79); I32(0);
                    Done(0xFE, 0, 0, 0);
                }
                else if (statements.Count == 0)
                    Done(0xFD, 0, 0, 0);
            }

            /// <summary>Splits a batch at the semicolons outside quotes; drops SET session options.</summary>
            static List<string> Split(string sql)
            {
                List<string> list = new List<string>();
                StringBuilder sb = new StringBuilder();
                bool quoted = false;
                foreach (char c in sql + ";")
                {
                    if (c == '\'') quoted = !quoted;
                    if (c != ';' || quoted) { sb.Append(c); continue; }
                    string s = sb.ToString().Trim();
                    sb.Length = 0;
                    // SET statements are dropped instead of run, so session options set this way
                    // never take effect.
                    if (s.Length > 0 && !Regex.IsMatch(s, @"^SET\s", RegexOptions.IgnoreCase)) list.Add(s);
                }
                return list;
            }

            /// <summary>
            /// Column types are guessed from the values in the rows rather than taken from declared
            /// types as SQL Server does. A column with no non-null value is sent as text.
            /// </summary>
            long Rows(SqliteDataReader reader)
            {
                int n = reader.FieldCount;
                List<object[]> rows = new List<object[]>();
                while (reader.Read())
                {
                    object[] row = new object[n];
                    for (int i = 0; i < n; i++)
                        try { row[i] = reader.GetValue(i); } catch (FormatException) { row[i] = reader.GetString(i); }
                    rows.Add(row);
                }
                char[] kinds = new char[n];
                B(0x81); U16(n);
                for (int i = 0; i < n; i++)
                {
                    char kind = '\0';
                    foreach (object[] row in rows)
                    {
                        object v = row[i];
                        if (v == null || v is DBNull) continue;
                        char k = v is DateTime ? 'D' : v is bool ? 'B' : v is double || v is float || v is decimal ? 'F'
                            : v is long || v is int || v is short || v is byte ? (Convert.ToInt64(v) == (int)Convert.ToInt64(v) ? 'i' : 'L')
                            : Text(v).Length > 4000 ? 'M' : 'S';
                        if (kind == '\0' || kind == k) kind = k;
                        else if ("iLF".IndexOf(kind) >= 0 && "iLF".IndexOf(k) >= 0) kind = "iLF"[Math.Max("iLF".IndexOf(kind), "iLF".IndexOf(k))];
                        else kind = kind == 'M' || k == 'M' ? 'M' : 'S';
                    }
                    kinds[i] = kind == '\0' ? 'S' : kind;
                    I32(0); U16(0x0009);
                    switch (kinds[i])
                    {
                        case 'i': B(0x26, 4); break;
                        case 'L': B(0x26, 8); break;
                        case 'F': B(0x6D, 8); break;
                        case 'B': B(0x68, 1); break;
                        case 'D': B(0x6F, 8); break;
                        case 'S': B(0xE7); U16(8000); B(Collation); break;
                        case 'M': B(0xE7); U16(0xFFFF); B(Collation); break;
                    }
                    BText(reader.GetName(i));
                }
                foreach (object[] row in rows)
                {
                    B(0xD1);
                    for (int i = 0; i < n; i++) WriteValue(kinds[i], row[i]);
                }
                return rows.Count;
            }

            void WriteValue(char kind, object v)
            {
                bool isNull = v == null || v is DBNull;
                switch (kind)
                {
                    case 'i': if (isNull) B(0); else { B(4); I32(Convert.ToInt32(v)); } break;
                    case 'L': if (isNull) B(0); else { B(8); I64(Convert.ToInt64(v)); } break;
                    case 'F': if (isNull) B(0); else { B(8); B(BitConverter.GetBytes(Convert.ToDouble(v))); } break;
                    case 'B': if (isNull) B(0); else { B(1, (byte)(Convert.ToBoolean(v) ? 1 : 0)); } break;
                    case 'D':
                        if (isNull) { B(0); break; }
                        DateTime d = (DateTime)v;
                        B(8); I32((d.Date - new DateTime(1900, 1, 1)).Days); I32((long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                        break;
                    case 'S':
                        if (isNull) { U16(0xFFFF); break; }
                        byte[] s = Encoding.Unicode.GetBytes(Text(v));
                        U16(s.Length); B(s);
                        break;
                    case 'M':
                        if (isNull) { I64(-1); break; }
                        byte[] m = Encoding.Unicode.GetBytes(Text(v));
                        I64(m.Length);
                        if (m.Length > 0) { I32(m.Length); B(m); }
                        I32(0);
                        break;
                }
            }

            static string Text(object v)
            {
                // Byte arrays go out as Base64 text, not as binary data as SQL Server would send
                // them.
                return v is byte[] ? Convert.ToBase64String((byte[])v) : v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
