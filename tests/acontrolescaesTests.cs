/*
 * xUnit tests that run the acontrolescaes program end to end against a fresh SQLite file built
 * from schema.sql. Each test instance writes a config file that maps the Default and CouldAPP
 * stores to that file, and seeds companies, company parameters, one mail and eight CAES ranges. A
 * test then either calls Main with a \config: argument through Run, or builds a caller's GxContext
 * through CallersContext. Results are read back with Sql on its own connection, and Warned renders
 * the flagged ranges as company/type pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GeneXus.Application;
using GeneXus.Configuration;
using GeneXus.Data.NTier;
using GeneXus.Programs;
using Microsoft.Data.Sqlite;
using Xunit;

// The tests share the static configuration file name and the debug file.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class acontrolescaesTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so the GUID name gives each test its own
	/// database file.
	/// </summary>
	private readonly string database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
	private readonly string config;

	// Two companies with ranges due soon, far off, already warned and with no numbers left, and a
	// third with none to warn; company 2 already has mail 7.
	public acontrolescaesTests()
	{
		config = database + ".config";
		// Both store names point at the same file, so rows written through either one are seen by
		// the other and by Sql.
		File.WriteAllText(config, "Default=" + database + "\nCouldAPP=" + database + "\n");
		File.Delete("debug.txt");
		Sql(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
		Sql("INSERT INTO Empresa VALUES (1, 'Uno SA ', 'uno@empresa.uy'), (2, 'Dos SRL', 'dos@empresa.uy'), (3, 'Tres SA', 'tres@empresa.uy')");
		Sql("INSERT INTO EmpresaParametro VALUES (1, 'EMAIL_DESTINATARIO_AVISOS', 'avisos@uno.uy'), (2, 'EMAIL_DESTINATARIO_AVISOS', 'avisos@dos.uy')");
		Sql("INSERT INTO MailMensaje VALUES (2, 7, 'a', 'b', 's', 'c', @p0, @p0, 'S', 1, '', '')", DateTime.Today);
		// The arguments are company, type, days to expiry, used and warned. With a 10-day window
		// the first test expects 1/101 (5 days), 1/102 (10 days, the limit included), 1/112
		// (already warned), 1/182 (today) and 2/101 (3 days past). It expects 1/111 (11 days),
		// 1/181 (used 1000) and 3/101 (30 days) to stay unflagged.
		Range(1, 101, 5, 10, 0);
		Range(1, 102, 10, 10, 0);
		Range(1, 111, 11, 10, 0);
		Range(1, 112, 2, 10, 1);
		Range(1, 181, 2, 1000, 0);
		Range(1, 182, 0, 10, 0);
		Range(2, 101, -3, 10, 0);
		Range(3, 101, 30, 10, 0);
	}

	private void Range(long empresa, short tipo, int days, int used, short warned)
	{
		Sql("INSERT INTO CAES VALUES (@p0, 2100, @p1, 'A', 1, 1000, @p2, @p3, @p4)", empresa, tipo, used, DateTime.Today.AddDays(days), warned);
	}

	private List<object[]> Sql(string sql, params object[] values)
	{
		// Each call opens its own connection and uses no transaction, so every statement commits
		// as it runs and a read sees only committed rows.
		using var connection = new SqliteConnection("Data Source=" + database);
		connection.Open();
		using SqliteCommand command = connection.CreateCommand();
		command.CommandText = sql;
		for (int i = 0; i < values.Length; i++)
			command.Parameters.AddWithValue("@p" + i, values[i]);
		using SqliteDataReader reader = command.ExecuteReader();
		var rows = new List<object[]>();
		while (reader.Read())
		{
			var row = new object[reader.FieldCount];
			reader.GetValues(row);
			rows.Add(row);
		}
		return rows;
	}

	private int Run(string diasVenc)
	{
		if (diasVenc != null)
			Sql("INSERT INTO Parametro VALUES ('CAE_DIAS_VENC', @p0)", diasVenc);
		return acontrolescaes.Main(new[] { "\\config:" + config, "ignored" });
	}

	// A calling program's context on the database, with a 10 day window.
	private GxContext CallersContext()
	{
		Sql("INSERT INTO Parametro VALUES ('CAE_DIAS_VENC', @p0)", "10");
		Config.ConfigFileName = config;
		var context = new GxContext();
		DataStoreUtil.LoadDataStores(context);
		return context;
	}

	private string Warned() => string.Join(" ", Sql("SELECT EmpresaId, CAETCFE FROM CAES WHERE CAEProximoVencimiento = 1 ORDER BY 1, 2").Select(r => r[0] + "/" + r[1]));

	[Fact]
	public void NightlyRunWarnsDueRangesOnceAndQueuesOneMailEach()
	{
		Assert.Equal(0, Run("10"));
		Assert.Equal("1/101 1/102 1/112 1/182 2/101", Warned());
		var mails = Sql("SELECT EmpresaId, MailMensajeId, MailMensajeFrom, MailMensajeTo, MailMensajeSubject, MailMensajeBodyHtml, MailMensajeFechaHoraEnvio, MailMensajeFechaHoraRecepcion, MailMensajeEntradaSalida, MailMensajeProcesado FROM MailMensaje WHERE MailMensajeProcesado = 0 ORDER BY 1, 2");
		Assert.Equal(new[] { "1/1", "1/2", "1/3", "2/8" }, mails.Select(m => m[0] + "/" + m[1]));
		string uno = "Empresa: Uno SA. SE APROXIMA VENCIMIENTO DE CAE,  TIPO DE CFE : ";
		// The name was stored as 'Uno SA ' and the subject shows 'Uno SA.', so the trailing space
		// is trimmed. The subjects are sorted because the order of company 1's three mails is not
		// asserted.
		Assert.Equal(new[] { uno + "101", uno + "102", uno + "182" }, mails.Take(3).Select(m => (string)m[4]).OrderBy(subject => subject));
		Assert.All(mails.Take(3), m => Assert.Equal(new object[] { "uno@empresa.uy", "avisos@uno.uy" }, m[2..4]));
		object[] dos = mails[3];
		Assert.Equal(new object[] { "dos@empresa.uy", "avisos@dos.uy", "Empresa: Dos SRL. SE APROXIMA VENCIMIENTO DE CAE,  TIPO DE CFE : 101" }, dos[2..5]);
		Assert.StartsWith("VERIFIQUE VENCIMIENTOS DE CAES Y DE SER NECESARIO SOLICITE NUEVO CAE,  TIPO DE CFE : 101", (string)dos[5]);
		Assert.Equal(DateTime.MinValue, DateTime.Parse((string)dos[6]));
		Assert.Equal(DateTime.MinValue, DateTime.Parse((string)dos[7]));
		Assert.Equal("S", dos[8]);

		// The five rows are mail 7 plus the four from the first run, so ranges that were already
		// flagged get no second mail.
		Assert.Equal(0, Run(null));
		Assert.Equal(5, Sql("SELECT * FROM MailMensaje").Count);
	}

	[Fact]
	public void DayWindowThatIsNotANumberWarnsOnlyRangesDueByToday()
	{
		// Since "diez" is not a number, only ranges due by today count: 1/182 and 2/101 get mails,
		// and 1/112 was flagged before. That leaves mail 7 plus two new ones.
		Assert.Equal(0, Run("diez"));
		Assert.Equal("1/112 1/182 2/101", Warned());
		Assert.Equal(3, Sql("SELECT * FROM MailMensaje").Count);
	}

	[Fact]
	public void DebugTrailListsFoundRangesAndACompanyWithNone()
	{
		Assert.Equal(0, Run("10"));
		string found = "AControlesCAES: encuentra cae";
		// Substring cuts off each line's leading timestamp and space. The date is the expiry of
		// company 3's range, 30 days out.
		Assert.Equal(new[] { found, found, found, found, "AControlesCAES: nada", "AControlesCAES: " + DateTime.Today.AddDays(30).ToString("dd'/'MM'/'yyyy"), "AControlesCAES: 0" },
			File.ReadAllLines("debug.txt").Select(l => l.Substring(l.IndexOf(' ') + 1)));
	}

	[Fact]
	public void FailureOnADatabaseWithoutTablesReturnsOne()
	{
		string empty = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
		File.WriteAllText(empty, "Default=" + empty + ".db\n");
		Assert.Equal(1, acontrolescaes.Main(new[] { "\\config:" + empty }));
	}

	[Fact]
	public void ExecuteSubmitWarnsOnAPoolThread()
	{
		GxContext context = CallersContext();
		new acontrolescaes(context).executeSubmit();
		// The test polls every 100 ms for up to 300 tries, about 30 seconds, until the five mails
		// exist.
		for (int i = 0; i < 300 && Sql("SELECT * FROM MailMensaje").Count < 5; i++)
			Thread.Sleep(100);
		Assert.Equal("1/101 1/102 1/112 1/182 2/101", Warned());
		Assert.Equal(5, Sql("SELECT * FROM MailMensaje").Count);
	}

	[Fact]
	public void RunInsideTheCallersContextSharesItsTransaction()
	{
		GxContext context = CallersContext();
		// Mail 5 is inserted without a commit in the caller's transaction. The run then numbers
		// company 1's new mails 6 to 8, and Sql's separate connection sees all four only once they
		// are committed.
		new SdtMailMensaje(context) { gxTpr_Empresaid = 1, gxTpr_Mailmensajeid = 5 }.Save();
		new acontrolescaes(context).execute();
		Assert.Equal(new object[] { 5L, 6L, 7L, 8L }, Sql("SELECT MailMensajeId FROM MailMensaje WHERE EmpresaId = 1 ORDER BY 1").Select(r => r[0]));
		Assert.Equal(9, new prcgetnextmailmensajeid(context).executeUdp(1));
	}

	[Fact]
	public void NextMailNumberIsOneMoreThanTheCompanysHighest()
	{
		Config.ConfigFileName = config;
		Sql("INSERT INTO MailMensaje VALUES (1, 3, 'a', 'b', 's', 'c', @p0, @p0, 'S', 1, '', '')", DateTime.Today);
		// Company 1's highest mail is the 3 inserted above, company 2's is the 7 from the
		// constructor, and company 3 has none, so the results are 4, 8 and 1.
		Assert.Equal(4, new prcgetnextmailmensajeid().executeUdp(1));
		Assert.Equal(8, new prcgetnextmailmensajeid().executeUdp(2));
		new prcgetnextmailmensajeid().execute(3, out long first);
		Assert.Equal(1, first);
	}
}
