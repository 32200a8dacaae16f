// Stand-in for the GeneXus .NET runtime: data stores and cursors, handing the generated SQL to
// SQLite through Microsoft.Data.Sqlite, which stands in for SQL Server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using GeneXus.Application;
using GeneXus.Data.NTier.ADO;
using Microsoft.Data.Sqlite;

namespace GeneXus.Data
{
	public interface IGxDataStore
	{
		SmartCacheProvider SmartCacheProvider { get; }
	}

	public class SmartCacheProvider
	{
		private readonly HashSet<string> updated = new HashSet<string>();

		// Records that the table changed.
		public void SetUpdated(string table) => updated.Add(table);
	}

	// One SQLite database; its connection opens when first used, inside a transaction.
	public class GxDataStore : IGxDataStore
	{
		public readonly string Name, Database;
		private SqliteConnection connection;
		private SqliteTransaction transaction;
		public SmartCacheProvider SmartCacheProvider { get; } = new SmartCacheProvider();

		public GxDataStore(string name, string database)
		{
			Name = name;
			Database = database;
		}

		internal SqliteCommand CreateCommand(string sql)
		{
			if (connection == null)
			{
				connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Database }.ToString());
				connection.Open();
				transaction = connection.BeginTransaction();
			}
			SqliteCommand command = connection.CreateCommand();
			command.Transaction = transaction;
			command.CommandText = sql;
			return command;
		}

		// Commits and goes on in a new transaction.
		internal void Commit()
		{
			if (connection == null)
				return;
			transaction.Commit();
			transaction = connection.BeginTransaction();
		}

		// Rolls back what was not committed.
		internal void Close()
		{
			if (connection == null)
				return;
			transaction.Dispose();
			connection.Dispose();
			connection = null;
		}
	}
}

namespace GeneXus.Data.NTier
{
	public static class DataStoreUtil
	{
		// The configuration file gives each data store its SQLite database, one NAME=FILE a line.
		public static void LoadDataStores(IGxContext context)
		{
			foreach (string line in System.IO.File.ReadAllLines(GeneXus.Configuration.Config.ConfigFileName))
			{
				int equals = line.IndexOf('=');
				if (equals > 0)
				{
					string name = line.Substring(0, equals).Trim();
					((GxContext)context).DataStores[name] = new GxDataStore(name, line.Substring(equals + 1).Trim());
				}
			}
		}
	}

	public static class GxErrorMask
	{
		public const int GX_NOMASK = 0;
		public const int GX_MASKLOOPLOCK = 1;
	}

	public class CursorDef
	{
		internal readonly string Sql;
		internal readonly Object[] Parameters;

		public CursorDef(string name, string sql, bool forUpdate, int errorMask, bool option5, IDataStoreHelper helper, Object[] parameters, int fetchSize, int option9, bool option10, bool option11)
			: this(name, sql, errorMask, parameters)
		{
		}

		public CursorDef(string name, string sql, int errorMask, Object[] parameters)
		{
			Sql = ToSqlite(sql);
			Parameters = parameters;
		}

		// Only the SQL Server forms that the cursors use and SQLite lacks are rewritten.
		private static string ToSqlite(string sql)
		{
			// The GeneXus runtime sends this SQL Server text to the database as written, but this
			// stub rewrites it for SQLite. Lock hints are dropped, DATEADD(dd, n, d) becomes
			// datetime(d, n || ' days'), and a leading TOP n turns into a trailing LIMIT n. For
			// example, the Parametro query becomes SELECT [ParametroValor] FROM [Parametro] WHERE
			// [ParametroCodigo] = @AV8ParametroCodigo ORDER BY [ParametroCodigo] LIMIT 1.
			sql = Regex.Replace(sql, @"\s*WITH \((NOLOCK|UPDLOCK)\)", "");
			sql = Regex.Replace(sql, @"DATEADD\(\s*dd\s*,\s*([^,]+?)\s*,\s*([^)]+?)\s*\)", "datetime($2, $1 || ' days')");
			Match top = Regex.Match(sql, @"^SELECT TOP (\d+) ");
			return top.Success ? "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value : sql;
		}
	}

	public interface ICursor
	{
	}

	public class Cursor : ICursor
	{
		internal readonly CursorDef Def;
		public Cursor(CursorDef def) => Def = def;
	}

	public class ForEachCursor : Cursor
	{
		public ForEachCursor(CursorDef def) : base(def) { }
	}

	public class UpdateCursor : Cursor
	{
		public UpdateCursor(CursorDef def) : base(def) { }
	}

	public interface IFieldGetter
	{
		long getLong(int column);
		int getInt(int column);
		short getShort(int column);
		string getVarchar(int column);
		DateTime getGXDate(int column);
	}

	public interface IFieldSetter
	{
		void SetParameter(int index, object value);
	}

	public interface IDataStoreHelper
	{
		ICursor[] getCursors();
		void getResults(int cursor, IFieldGetter rslt, Object[] buf);
		void setParameters(int cursor, IFieldSetter stmt, Object[] parms);
	}

	public class DataStoreHelperBase
	{
	}

	public interface IDataStoreProvider
	{
		void execute(int cursor);
		void execute(int cursor, Object[] parms);
		int getStatus(int cursor);
		void readNext(int cursor);
		void close(int cursor);
	}

	// Runs the helper's cursors on the context's "Default" data store; status 101 means no row is left.
	public class DataStoreProvider : IDataStoreProvider
	{
		private readonly IGxContext context;
		private readonly IDataStoreHelper helper;
		private readonly ICursor[] cursors;
		private readonly Object[][] buffers;
		private readonly List<object[]>[] rows;
		private readonly int[] position, status;

		public DataStoreProvider(IGxContext context, IDataStoreHelper helper, Object[][] buffers)
		{
			this.context = context;
			this.helper = helper;
			this.buffers = buffers;
			cursors = helper.getCursors();
			rows = new List<object[]>[cursors.Length];
			position = new int[cursors.Length];
			status = new int[cursors.Length];
		}

		public void execute(int cursor) => execute(cursor, null);

		public void execute(int cursor, Object[] parms)
		{
			CursorDef def = ((Cursor)cursors[cursor]).Def;
			using SqliteCommand command = ((GxDataStore)context.GetDataStore("Default")).CreateCommand(def.Sql);
			if (parms != null)
				helper.setParameters(cursor, new FieldSetter(command, def.Parameters), parms);
			if (cursors[cursor] is ForEachCursor)
			{
				// All rows are read now, so statements run inside the loop do not disturb it.
				rows[cursor] = new List<object[]>();
				using (SqliteDataReader reader = command.ExecuteReader())
					while (reader.Read())
					{
						object[] row = new object[reader.FieldCount];
						reader.GetValues(row);
						rows[cursor].Add(row);
					}
				position[cursor] = -1;
				readNext(cursor);
			}
			else
			{
				command.ExecuteNonQuery();
				status[cursor] = 0;
			}
		}

		public int getStatus(int cursor) => status[cursor];

		public void readNext(int cursor)
		{
			position[cursor]++;
			status[cursor] = position[cursor] < rows[cursor].Count ? 0 : 101;
			if (status[cursor] == 0)
				helper.getResults(cursor, new FieldGetter(rows[cursor][position[cursor]]), buffers[cursor]);
		}

		public void close(int cursor) => rows[cursor] = null;
	}
}

namespace GeneXus.Data.NTier.ADO
{
	public class FieldGetter : GeneXus.Data.NTier.IFieldGetter
	{
		private readonly object[] row;
		public FieldGetter(object[] row) => this.row = row;

		private object Value(int column) => row[column - 1] is DBNull ? null : row[column - 1];
		public long getLong(int column) => Convert.ToInt64(Value(column));
		public int getInt(int column) => Convert.ToInt32(Value(column));
		public short getShort(int column) => Convert.ToInt16(Value(column));
		public string getVarchar(int column) => Convert.ToString(Value(column), CultureInfo.InvariantCulture);
		public DateTime getGXDate(int column) => Value(column) == null ? DateTime.MinValue : Convert.ToDateTime(Value(column), CultureInfo.InvariantCulture).Date;
	}

	// SetParameter(1, …) is the first parameter that the cursor declares, bound by its name.
	public class FieldSetter : GeneXus.Data.NTier.IFieldSetter
	{
		private readonly SqliteCommand command;
		private readonly Object[] parameters;

		public FieldSetter(SqliteCommand command, Object[] parameters)
		{
			this.command = command;
			this.parameters = parameters;
		}

		public void SetParameter(int index, object value) => command.Parameters.AddWithValue((string)((Object[])parameters[index - 1])[0], value);
	}
}
