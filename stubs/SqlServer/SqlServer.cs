// Stand-in for Microsoft SQL Server used by this project: it listens on 127.0.0.1:<port>, speaks the TDS
// protocol (7.4, as Mono's System.Data.SqlClient sends it: PRELOGIN without encryption, LOGIN7, SQL batches,
// sp_executesql RPCs, transaction manager requests) and runs each statement on SQLite in <datafile>,
// rewriting the T-SQL this project sends into SQLite's dialect. Usage: SqlServer.exe <port> <datafile>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

class SqlServer
{
	public static string DataFile;

	static void Main(string[] args)
	{
		DataFile = args[1];
		using (var db = new SqliteConnection("Data Source=" + DataFile))   // readers then need not wait for a writer
		{
			db.Open();
			new SqliteCommand("PRAGMA journal_mode=WAL", db).ExecuteNonQuery();
		}
		var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + args[0] + ", data in " + DataFile);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
		}
	}
}

/// <summary>One client connection: reads its requests and answers each with a TDS token stream.</summary>
class Session
{
	static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
	/// <summary>
	/// This stub always uses 4096 and announces it in the login reply, ignoring the size a client
	/// asks for. SQL Server, by contrast, can agree to the client's requested packet size.
	/// </summary>
	const int PacketSize = 4096;
	readonly NetworkStream net;
	readonly MemoryStream buf = new MemoryStream();
	readonly BinaryWriter w;
	SqliteConnection db;
	bool inTran;

	public Session(TcpClient client)
	{
		net = client.GetStream();
		w = new BinaryWriter(buf);
	}

	public void Run()
	{
		try
		{
			byte type, status;
			byte[] m;
			while ((m = Receive(out type, out status)) != null)
			{
				try
				{
					// On reset this stub only rolls back an open transaction. SQL Server's
					// connection reset also clears other session state, such as temporary tables
					// and SET options.
					if ((status & 0x08) != 0 && inTran)   // the pool reuses the connection: reset it
					{
						Exec("ROLLBACK");
						inTran = false;
					}
					switch (type)
					{
						case 18: PreLogin(); break;
						case 16: Login(m); break;
						case 1: Batch(m); break;
						case 3: Rpc(m); break;
						case 14: Transaction(m); break;
						case 6: Done(0xFD, 0x20, 0); break;   // attention: acknowledge it
					}
				}
				catch (Exception e) when (!(e is IOException))
				{
					buf.SetLength(0);
					Error(e.Message.Substring(e.Message.LastIndexOf('\n') + 1));   // SQLite's own line
					Done(0xFD, 2, 0);
				}
				Send();
			}
		}
		catch (IOException) { }
		finally
		{
			if (db != null) db.Dispose();
			net.Close();
		}
	}

	byte[] Receive(out byte type, out byte status)
	{
		var msg = new MemoryStream();
		var head = new byte[8];
		type = status = 0;
		for (bool first = true; first || (head[1] & 1) == 0; first = false)
		{
			if (!Fill(head)) return null;
			if (first) { type = head[0]; status = head[1]; }
			var body = new byte[(head[2] << 8 | head[3]) - 8];
			if (!Fill(body)) return null;
			msg.Write(body, 0, body.Length);
		}
		return msg.ToArray();
	}

	bool Fill(byte[] b)
	{
		for (int n = 0, r; n < b.Length; n += r)
			if ((r = net.Read(b, n, b.Length - n)) == 0) return false;
		return true;
	}

	void Send()
	{
		byte[] all = buf.ToArray();
		buf.SetLength(0);
		int off = 0;
		do
		{
			int n = Math.Min(PacketSize - 8, all.Length - off);
			var p = new byte[n + 8];
			p[0] = 4;   // tabular result
			p[1] = (byte)(off + n == all.Length ? 1 : 0);   // end of message
			p[2] = (byte)((n + 8) >> 8);
			p[3] = (byte)(n + 8);
			Buffer.BlockCopy(all, off, p, 8, n);
			net.Write(p, 0, p.Length);
			off += n;
		} while (off < all.Length);
	}

	void PreLogin()
	{
		// VERSION 11.0.0.0, ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT 0, MARS off
		w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 11, 0, 0, 0, 0, 0, 2, 0, 0 });
	}

	void Login(byte[] m)
	{
		string database = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
		db = new SqliteConnection("Data Source=" + SqlServer.DataFile);
		db.Open();
		Exec("PRAGMA busy_timeout=30000");
		Token(0xAD, b => { b.Write((byte)1); b.Write(new byte[] { 0x74, 0, 0, 4 }); Text(b, "Microsoft SQL Server"); b.Write(new byte[] { 11, 0, 0, 0 }); });
		Token(0xE3, b => { b.Write((byte)1); Text(b, database); Text(b, "master"); });
		Token(0xE3, b => { b.Write((byte)7); b.Write((byte)5); b.Write(Collation); b.Write((byte)0); });
		Token(0xE3, b => { b.Write((byte)4); Text(b, PacketSize.ToString()); Text(b, PacketSize.ToString()); });
		Done(0xFD, 0, 0);
	}

	void Batch(byte[] m)
	{
		int start = BitConverter.ToInt32(m, 0);   // skip ALL_HEADERS
		Run(Encoding.Unicode.GetString(m, start, m.Length - start), null, 0xFD);
		Done(0xFD, 0, 0);
	}

	/// <summary>sp_executesql: the statement, its declarations, then the parameter values.</summary>
	void Rpc(byte[] m)
	{
		int p = BitConverter.ToInt32(m, 0);
		int nameLength = BitConverter.ToUInt16(m, p);
		string proc = nameLength == 0xFFFF ? (BitConverter.ToUInt16(m, p + 2) == 10 ? "sp_executesql" : "#" + BitConverter.ToUInt16(m, p + 2))
			: Encoding.Unicode.GetString(m, p + 2, nameLength * 2);
		// Only sp_executesql is served here; any other procedure name or id gets SQL Server's
		// not-found wording, even for procedures SQL Server would have.
		if (!proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
			throw new Exception("Could not find stored procedure '" + proc + "'.");
		p += (nameLength == 0xFFFF ? 4 : 2 + nameLength * 2) + 2;   // name or id, option flags
		string sql = null;
		var values = new List<KeyValuePair<string, object>>();
		for (int i = 0; p < m.Length; i++)
		{
			string name = Encoding.Unicode.GetString(m, p + 1, m[p] * 2);
			p += 1 + m[p] * 2 + 1;   // name, status flags
			object value = Value(m, ref p);
			if (i == 0) sql = (string)value;
			else if (i > 1) values.Add(new KeyValuePair<string, object>(name, Sql.Bind(value)));
		}
		Run(sql, values, 0xFF);
		w.Write((byte)0x79);   // RETURNSTATUS 0
		w.Write(0);
		Done(0xFE, 0, 0);
	}

	/// <summary>Reads one RPC parameter value (TYPE_INFO then the value) at p.</summary>
	static object Value(byte[] m, ref int p)
	{
		byte type = m[p++];
		if (type == 0xE7 || type == 0xA7 || type == 0x63 || type == 0x23)   // nvarchar, varchar, ntext, text
		{
			bool text = type == 0x63 || type == 0x23;
			Encoding enc = type == 0xE7 || type == 0x63 ? Encoding.Unicode : Encoding.UTF8;
			int max = text ? BitConverter.ToInt32(m, p) : BitConverter.ToUInt16(m, p);
			p += (text ? 4 : 2) + 5;   // max length, collation
			if (max == 0xFFFF && !text)   // (max): partially length-prefixed chunks
			{
				if (BitConverter.ToUInt64(m, p) == ulong.MaxValue) { p += 8; return null; }
				var data = new MemoryStream();
				for (p += 8; BitConverter.ToInt32(m, p) != 0; p += 4 + BitConverter.ToInt32(m, p))
					data.Write(m, p + 4, BitConverter.ToInt32(m, p));
				p += 4;
				return enc.GetString(data.ToArray());
			}
			int length = text ? BitConverter.ToInt32(m, p) : BitConverter.ToUInt16(m, p);
			p += text ? 4 : 2;
			if (length == -1 || (!text && length == 0xFFFF)) return null;
			p += length;
			return enc.GetString(m, p - length, length);
		}
		int size = m[p + 1];   // m[p] is the type's length
		p += 2 + size;
		int at = p - size;
		if (size == 0) return null;
		switch (type)
		{
			case 0x26: return size == 1 ? m[at] : size == 2 ? BitConverter.ToInt16(m, at) : size == 4 ? BitConverter.ToInt32(m, at) : (object)BitConverter.ToInt64(m, at);
			case 0x68: return m[at] != 0;
			case 0x6D: return size == 4 ? BitConverter.ToSingle(m, at) : BitConverter.ToDouble(m, at);
			case 0x6F: return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(m, at)).AddTicks(BitConverter.ToUInt32(m, at + 4) * 100000L / 3);
		}
		// Parameter types other than the string, integer, bit, float and datetime forms read above
		// are refused, whereas SQL Server accepts many more, such as decimal or binary.
		throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
	}

	void Transaction(byte[] m)
	{
		int request = BitConverter.ToUInt16(m, BitConverter.ToInt32(m, 0));
		if (request == 5)   // begin
		{
			// BEGIN IMMEDIATE takes SQLite's single write lock at once, so a second connection's
			// transaction waits, up to busy_timeout, even before either one writes. SQL Server
			// locks rows and pages instead.
			Exec("BEGIN IMMEDIATE");
			inTran = true;
			Token(0xE3, b => { b.Write((byte)8); b.Write((byte)8); b.Write(1L); b.Write((byte)0); });
		}
		else if (request == 7 || request == 8)   // commit, rollback
		{
			Exec(request == 7 ? "COMMIT" : "ROLLBACK");
			inTran = false;
			Token(0xE3, b => { b.Write((byte)(request == 7 ? 9 : 10)); b.Write((byte)0); b.Write((byte)8); b.Write(1L); });
		}
		Done(0xFD, 0, 0);
	}

	/// <summary>Runs each statement of a batch and answers it with its rows and a DONE token.</summary>
	void Run(string batch, List<KeyValuePair<string, object>> values, byte done)
	{
		foreach (string sql in Sql.Statements(batch))
			using (var cmd = new SqliteCommand(sql, db))
			{
				if (values != null)
					foreach (var v in values) cmd.Parameters.Add(new SqliteParameter(v.Key, v.Value));
				using (var r = cmd.ExecuteReader())
				{
					if (r.FieldCount == 0)
					{
						bool count = Regex.IsMatch(sql, @"^\s*(insert|update|delete)\b", RegexOptions.IgnoreCase);
						Done(done, (ushort)(count ? 0x11 : 0x01), count ? r.RecordsAffected : 0);
						continue;
					}
					var rows = new List<object[]>();
					while (r.Read())
					{
						var row = new object[r.FieldCount];
						r.GetValues(row);
						rows.Add(row);
					}
					var kinds = new char[r.FieldCount];
					w.Write((byte)0x81);   // COLMETADATA
					w.Write((ushort)kinds.Length);
					for (int i = 0; i < kinds.Length; i++)
					{
						kinds[i] = Kind(r.GetDataTypeName(i), rows, i);
						w.Write(0);   // user type
						// Every column is declared nullable, and every text column is sent as
						// nvarchar(max) whatever its declared length, unlike SQL Server's real
						// column metadata.
						w.Write((ushort)1);   // nullable
						int k = "iIbfd".IndexOf(kinds[i]);
						if (k < 0) { w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); }   // nvarchar(max)
						else { w.Write(new byte[] { 0x26, 0x26, 0x68, 0x6D, 0x6F }[k]); w.Write(new byte[] { 4, 8, 1, 8, 8 }[k]); }
						Text(w, r.GetName(i));
					}
					foreach (object[] row in rows)
					{
						w.Write((byte)0xD1);   // ROW
						for (int i = 0; i < kinds.Length; i++) Cell(kinds[i], row[i]);
					}
					Done(done, 0x11, rows.Count);
				}
			}
	}

	/// <summary>The SQL Server type a column is sent as: i int, I bigint, b bit, f float, d datetime, s nvarchar.</summary>
	static char Kind(string declared, List<object[]> rows, int i)
	{
		string t = (declared ?? "").ToLowerInvariant();
		if (t.Contains("bigint")) return 'I';
		if (t.Contains("int")) return 'i';
		if (t.Contains("bit") || t.Contains("bool")) return 'b';
		if (t.Contains("date") || t.Contains("time")) return 'd';
		if (t.Contains("float") || t.Contains("real") || t.Contains("double") || t.Contains("money") || t.Contains("dec") || t.Contains("num")) return 'f';
		if (t.Contains("char") || t.Contains("text")) return 's';
		char kind = 's';
		foreach (object[] row in rows)   // an expression: go by its values
		{
			object v = row[i];
			if (v is long) kind = (long)v == (int)(long)v && kind != 'I' ? 'i' : 'I';
			else if (v is double) return 'f';
			else if (v is string && Regex.IsMatch((string)v, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$")) return 'd';   // as Sql.Date writes them
			else if (v != null && !(v is DBNull)) return 's';
		}
		return kind;
	}

	void Cell(char kind, object v)
	{
		bool isNull = v == null || v is DBNull;
		if (kind == 's')
		{
			if (isNull) { w.Write(ulong.MaxValue); return; }
			byte[] s = Encoding.Unicode.GetBytes(v is DateTime ? Sql.Date((DateTime)v) : Convert.ToString(v, CultureInfo.InvariantCulture));
			w.Write((ulong)s.Length);
			if (s.Length > 0) { w.Write(s.Length); w.Write(s); }
			w.Write(0);
			return;
		}
		if (isNull) { w.Write((byte)0); return; }
		switch (kind)
		{
			case 'i': w.Write((byte)4); w.Write(Convert.ToInt32(v)); break;
			case 'I': w.Write((byte)8); w.Write(Convert.ToInt64(v)); break;
			case 'b': w.Write((byte)1); w.Write(Convert.ToBoolean(v)); break;
			case 'f': w.Write((byte)8); w.Write(Convert.ToDouble(v)); break;
			case 'd':
				DateTime d = v is DateTime ? (DateTime)v : DateTime.Parse(v.ToString(), CultureInfo.InvariantCulture);
				long t = ((d - new DateTime(1900, 1, 1)).Ticks * 3 + 50000) / 100000;   // in 1/300 seconds
				w.Write((byte)8);
				w.Write((int)(t / 25920000));   // days
				w.Write((int)(t % 25920000));
				break;
		}
	}

	void Exec(string sql)
	{
		using (var cmd = new SqliteCommand(sql, db)) cmd.ExecuteNonQuery();
	}

	void Token(byte token, Action<BinaryWriter> body)
	{
		var data = new MemoryStream();
		body(new BinaryWriter(data));
		w.Write(token);
		w.Write((ushort)data.Length);
		data.WriteTo(buf);
	}

	void Done(byte token, ushort status, long count)
	{
		w.Write(token);
		w.Write(status);
		w.Write((ushort)0);
		w.Write(count);
	}

	void Error(string message)
	{
		// Every error is sent with the same fixed number, state and severity whatever SQLite
		// reported, unlike SQL Server, which gives each error its own.
		Token(0xAA, b => { b.Write(50000); b.Write((byte)1); b.Write((byte)16); b.Write((ushort)message.Length); b.Write(Encoding.Unicode.GetBytes(message)); Text(b, "SqlServer"); Text(b, ""); b.Write(1); });
	}

	static void Text(BinaryWriter b, string s)
	{
		b.Write((byte)s.Length);
		b.Write(Encoding.Unicode.GetBytes(s));
	}
}

/// <summary>Rewrites the project's T-SQL into SQLite's dialect.</summary>
static class Sql
{
	const RegexOptions I = RegexOptions.IgnoreCase;
	const string Types = "(SELECT 'int' AS name, 'int' AS xtype, 4 AS length UNION ALL SELECT 'bit', 'bit', 1 UNION ALL SELECT 'datetime', 'datetime', 8"
		+ " UNION ALL SELECT 'nvarchar', 'nvarchar', 8000 UNION ALL SELECT 'ntext', 'ntext', 16)";
	const string UserTables = "FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'";
	static readonly Dictionary<string, string> Catalog = new Dictionary<string, string>
	{
		{ "information_schema.tables", "(SELECT 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE " + UserTables + ")" },
		{ "sysobjects", "(SELECT name, lower(name) AS id, 'U' AS xtype " + UserTables + ")" },
		{ "systypes", Types },
		{ "syscolumns", "(SELECT lower(m.name) AS id, c.name, t.xtype, c.cid + 1 AS colorder, CASE WHEN instr(c.type, '(') > 0"
			+ " THEN 2 * CAST(substr(c.type, instr(c.type, '(') + 1) AS INTEGER) ELSE t.length END AS length FROM sqlite_master m,"
			+ " pragma_table_info(m.name) c, " + Types + " t WHERE m.type = 'table'"
			+ " AND t.name = replace(lower(trim(substr(c.type, 1, instr(c.type || '(', '(') - 1))), 'integer', 'int'))" },
	};

	public static string Date(DateTime d)
	{
		return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
	}

	/// <summary>A parameter value as SQLite stores it.</summary>
	public static object Bind(object v)
	{
		if (v is bool) return (bool)v ? 1L : 0L;
		if (v is DateTime) return Date((DateTime)v);
		return v ?? DBNull.Value;
	}

	/// <summary>The batch's statements (split at ';'), each in SQLite's dialect.</summary>
	public static List<string> Statements(string batch)
	{
		batch = Regex.Replace(batch, @"object_id\s*\(\s*N?'([^']*)'\s*\)", m => "'" + m.Groups[1].Value.Replace("[", "").Replace("]", "").Replace("dbo.", "").ToLowerInvariant() + "'", I);
		var literals = new List<string>();
		string code = Regex.Replace(batch, @"(\bN)?'([^']|'')*'", m =>
		{
			literals.Add(m.Value.TrimStart('N'));
			return "\u0001" + (literals.Count - 1) + "\u0002";
		});
		var result = new List<string>();
		// Splits at every ';' outside string literals. SQL Server needs no separator, so a batch
		// whose statements are divided only by line breaks reaches SQLite here as one statement.
		foreach (string part in code.Split(';'))
		{
			if (part.Trim() == "") continue;
			string s = Regex.Replace(part, @"\[dbo\]\.|\bdbo\.", "", I);
			s = Regex.Replace(s, @"@@identity\b", "last_insert_rowid()", I);
			s = Regex.Replace(s, @"\bgetdate\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')", I);
			s = Regex.Replace(s, @"\b(information_schema\.tables|sysobjects|syscolumns|systypes)\b", m => Catalog[m.Value.ToLowerInvariant()], I);
			// TOP is rewritten only with a literal count at the very start of a statement; TOP
			// (n), TOP PERCENT or a TOP inside a subquery reaches SQLite unchanged.
			Match top = Regex.Match(s, @"^\s*select\s+top\s+(\d+)\s", I);
			if (top.Success) s = "SELECT " + s.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
			if (Regex.IsMatch(s, @"^\s*create\s+table\b", I))
			{
				s = Regex.Replace(s, @"\[(\w+)\]", "$1");
				s = Regex.Replace(s, @"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)", "integer PRIMARY KEY AUTOINCREMENT", I);
				s = Regex.Replace(s, @"\b(n?varchar\s*\(\s*\d+\s*\)|n?text)(?=[\s,)])", "$1 COLLATE NOCASE", I);   // SQL Server compares text ignoring case
			}
			result.Add(Regex.Replace(s, "\u0001(\\d+)\u0002", m => DateLiteral(literals[int.Parse(m.Groups[1].Value)])));
		}
		return result;
	}

	/// <summary>'2024-1-5 0:0' as stored dates are written, so that text comparison orders them.</summary>
	static string DateLiteral(string literal)
	{
		Match m = Regex.Match(literal, @"^'(\d{4}-\d{1,2}-\d{1,2} \d{1,2}:\d{1,2}(:\d{1,2}(\.\d+)?)?)'$");
		return m.Success ? "'" + Date(DateTime.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)) + "'" : literal;
	}
}
