/*
 * For each company, a batch procedure finds CAES rows that are close to their due date and flags
 * them, then saves one outgoing mail message per flagged row. A row qualifies when its CAEFVD
 * falls on or before today plus the CAE_DIAS_VENC parameter, its CAEUAS is below its CAEHNro, and
 * its CAEProximoVencimiento is 0. Each qualifying row is set to 1 at once, so it stops qualifying
 * and is not reported again by later runs. The helper classes hold the SQL and fill single-element
 * buffer arrays that the procedures read after each fetch, so initialize must run before any
 * cursor is used. prcgetnextmailmensajeid gives each message its id: the company's highest
 * MailMensajeId plus one.
 */
using System ;
using System.Data ;
using GeneXus.Application ;
using GeneXus.Utils ;
using GeneXus.Data ;
using GeneXus.Data.NTier ;
using GeneXus.Data.NTier.ADO ;

namespace GeneXus.Programs
{
	/// <summary>
	/// Company loop, CAES flagging and mail creation all run in executePrivate; every field is
	/// instance state that is reset per run or per company.
	/// </summary>
	public class acontrolescaes : GeneXus.Procedure.GXProcedure
	{
		/// <summary>
		/// Number of days ahead of today that a CAEFVD may fall and still be reported; parsed from
		/// the CAE_DIAS_VENC parameter text.
		/// </summary>
		private short AV13caeDiasVenc ;
		private short AV14caeNumeradoresPendientes ;
		private short AV24i ;
		private short AV28MensajeDesde ;
		private short AV31ResumenPendienteSecuencia ;
		private short AV32SincronizarFacturas ;
		private short AV34unicoMail ;
		/// <summary>
		/// Set to 1 when P00CO3 returns at least one row for the current company; while it stays 0,
		/// the debug dump of that company's CAES rows runs.
		/// </summary>
		private short AV51GXLvl35 ;
		private short A335CAEProximoVencimiento ;
		private short A142CAETCFE ;
		private int A145CAEHNro ;
		private int A149CAEUAS ;
		private int A144CAEDNro ;
		private long A1EmpresaId ;
		private long A141CAERucE ;
		private string scmdbuf ;
		private string AV33STR ;
		private string AV53Pgmname ;
		private DateTime AV30ResumenPendienteFecha ;
		private DateTime Gx_date ;
		private DateTime A148CAEFVD ;
		private string AV29ParametroValor ;
		private string A170EmpresaRazonSocial ;
		private string A174EmpresaCorreo ;
		private string AV8CertificadoThumbPrint ;
		private string AV18destinatario ;
		private string AV19destinatario2 ;
		private string AV20destinatario3 ;
		private string AV21EmpresaCorreo ;
		private string AV27mensajeConcatenado ;
		private string AV35varcharControl ;
		private string A143CAESerie ;
		/// <summary>
		/// Data stores taken from the context; only dsDefault is used, to mark the CAES smart cache
		/// as updated.
		/// </summary>
		private GeneXus.Data.IGxDataStore dsCouldAPP ;
		private GeneXus.Data.IGxDataStore dsDefault ;
		private GeneXus.Data.NTier.IDataStoreProvider pr_default ;
		/// <summary>
		/// Single-element buffers bound to the cursors in initialize; getResults writes each
		/// fetched column into element 0, and the procedure copies it out after each execute or
		/// readNext.
		/// </summary>
		private long[] P00CO2_A1EmpresaId ;
		private string[] P00CO2_A170EmpresaRazonSocial ;
		private string[] P00CO2_A174EmpresaCorreo ;
		private long[] P00CO3_A1EmpresaId ;
		private int[] P00CO3_A145CAEHNro ;
		private int[] P00CO3_A149CAEUAS ;
		private short[] P00CO3_A335CAEProximoVencimiento ;
		private DateTime[] P00CO3_A148CAEFVD ;
		private short[] P00CO3_A142CAETCFE ;
		private long[] P00CO3_A141CAERucE ;
		private string[] P00CO3_A143CAESerie ;
		private int[] P00CO3_A144CAEDNro ;
		private long[] P00CO5_A1EmpresaId ;
		private DateTime[] P00CO5_A148CAEFVD ;
		private short[] P00CO5_A335CAEProximoVencimiento ;
		private long[] P00CO5_A141CAERucE ;
		private short[] P00CO5_A142CAETCFE ;
		private string[] P00CO5_A143CAESerie ;
		private int[] P00CO5_A144CAEDNro ;
		/// <summary>
		/// Bodies and subjects are added in pairs, one of each per flagged CAES row, so the same
		/// index in both collections belongs to the same row.
		/// </summary>
		[ObjectCollection(ItemType=typeof( string ))]
		private IGxCollection AV26mensaje ;
		[ObjectCollection(ItemType=typeof( string ))]
		private IGxCollection AV10asunto ;
		private SdtMailMensaje AV9MailMensaje ;

		/// <summary>
		/// Command-line entry: an argument starting with \config: sets the configuration file name
		/// from the text after its 8-character prefix, then the procedure runs; the exit code is 0
		/// on success and 1 on any exception, which is logged and printed.
		/// </summary>
		public static int Main( string[] args )
		{
			try
			{
				System.Collections.ArrayList argsList = new System.Collections.ArrayList();
				foreach (string arg in args)
				{
					if (arg.StartsWith("\\config:"))
						GeneXus.Configuration.Config.ConfigFileName = arg.Substring(8);
					else
						argsList.Add(arg);
				}
				args = (string[])argsList.ToArray(typeof(string));
				new acontrolescaes().execute() ;
				return 0;
			}
			catch(System.Exception ex)
			{
				GeneXus.Utils.GXUtil.SaveToEventLog( "Design", ex);
				System.Console.WriteLine( ex.ToString() );
				return 1;
			}
		}

		public void executeCmdLine( string[] args )
		{
			execute() ;
		}

		/// <summary>
		/// Builds its own context and loads the data stores; IsMain = true makes cleanup close the
		/// connections.
		/// </summary>
		public acontrolescaes( )
		{
			context = new GeneXus.Application.GxContext( ) ;
			GeneXus.Data.NTier.DataStoreUtil.LoadDataStores( context);
			dsCouldAPP = context.GetDataStore("CouldAPP");
			dsDefault = context.GetDataStore("Default");
			IsMain = true ;
			context.SetDefaultTheme("Classic") ;
		}

		/// <summary>
		/// Shares the caller's context, so IsMain is false and the caller keeps ownership of the
		/// connections.
		/// </summary>
		public acontrolescaes( GeneXus.Application.IGxContext context )
		{
			this.context = context;
			IsMain = false ;
			dsCouldAPP = context.GetDataStore("CouldAPP");
			dsDefault = context.GetDataStore("Default");
		}

		public void release( )
		{
		}

		/// <summary>
		/// initialize must come first: it creates pr_default and binds the buffers that
		/// executePrivate reads.
		/// </summary>
		public void execute( )
		{
			initialize();
			executePrivate();
		}

		/// <summary>
		/// Runs a fresh instance on a thread-pool thread with its own context seeded from this one;
		/// the call returns without waiting for it.
		/// </summary>
		public void executeSubmit( )
		{
			acontrolescaes objacontrolescaes;
			objacontrolescaes = new acontrolescaes();
			objacontrolescaes.context.SetSubmitInitialConfig(context);
			objacontrolescaes.initialize();
			System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(executePrivateCatch),objacontrolescaes);
		}

		/// <summary>
		/// Thread-pool callback; exceptions are logged and printed but not rethrown, so a
		/// background failure does not reach the submitter.
		/// </summary>
		private void executePrivateCatch( object stateInfo )
		{
			try
			{
				((acontrolescaes)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GeneXus.Utils.GXUtil.SaveToEventLog("Design",e);
				Console.WriteLine( e.ToString() );
			}
		}

		private void executePrivate( )
		{
			// Parameter read once per run; for example, a value of "30" sets the window to rows
			// whose CAEFVD is at most 30 days after Gx_date.
			new prcgetparm(context ).execute( "CAE_DIAS_VENC", out AV29ParametroValor) ;
			AV13caeDiasVenc = (short)(NumberUtil.Val( AV29ParametroValor, "."));
			/* Using cursor P00CO2 */
			pr_default.execute(0);
			// Outer loop over companies ordered by EmpresaId; the loop ends when getStatus(0)
			// returns 101.
			while ( (pr_default.getStatus(0) != 101) )
			{
				A1EmpresaId = P00CO2_A1EmpresaId[0] ;
				A170EmpresaRazonSocial = P00CO2_A170EmpresaRazonSocial[0] ;
				A174EmpresaCorreo = P00CO2_A174EmpresaCorreo[0] ;
				// Per-company reset: new collections and cleared variables, so messages from one
				// company never carry over into the next.
				AV26mensaje = new GxSimpleCollection();
				AV10asunto = new GxSimpleCollection();
				AV26mensaje.Clear();
				AV10asunto.Clear();
				AV8CertificadoThumbPrint = "" ;
				AV9MailMensaje = new SdtMailMensaje(context);
				AV14caeNumeradoresPendientes = 0 ;
				AV18destinatario = "" ;
				AV19destinatario2 = "" ;
				AV20destinatario3 = "" ;
				AV21EmpresaCorreo = "" ;
				AV24i = 0 ;
				AV27mensajeConcatenado = "" ;
				AV28MensajeDesde = 0 ;
				AV29ParametroValor = "" ;
				AV30ResumenPendienteFecha = DateTime.MinValue ;
				AV31ResumenPendienteSecuencia = 0 ;
				AV32SincronizarFacturas = 0 ;
				AV33STR = "" ;
				AV34unicoMail = 0 ;
				AV35varcharControl = "" ;
				AV51GXLvl35 = 0 ;
				// Parameters are passed in the order setParameters case 1 binds them: company, day
				// window, today.
				pr_default.execute(1, new Object[] {A1EmpresaId, AV13caeDiasVenc, Gx_date});
				// P00CO3 is read WITH (UPDLOCK), so the selected rows stay locked for update until
				// the commit, and the P00CO4 update below works on those same rows.
				while ( (pr_default.getStatus(1) != 101) )
				{
					A145CAEHNro = P00CO3_A145CAEHNro[0] ;
					A149CAEUAS = P00CO3_A149CAEUAS[0] ;
					A335CAEProximoVencimiento = P00CO3_A335CAEProximoVencimiento[0] ;
					A148CAEFVD = P00CO3_A148CAEFVD[0] ;
					A142CAETCFE = P00CO3_A142CAETCFE[0] ;
					A141CAERucE = P00CO3_A141CAERucE[0] ;
					A143CAESerie = P00CO3_A143CAESerie[0] ;
					A144CAEDNro = P00CO3_A144CAEDNro[0] ;
					AV51GXLvl35 = 1 ;
					new prcdebugfile(context ).execute( AV53Pgmname, "encuentra cae") ;
					// Setting the flag to 1 removes the row from P00CO3's CAEProximoVencimiento =
					// 0 filter, so each row is reported only once.
					A335CAEProximoVencimiento = 1 ;
					// Str with width 3 and 0 decimals pads the type, so type 11 appears as " 11"
					// in both the body and the subject.
					AV26mensaje.Add("VERIFIQUE VENCIMIENTOS DE CAES Y DE SER NECESARIO SOLICITE NUEVO CAE,  TIPO DE CFE : " + StringUtil.Str( A142CAETCFE, 3, 0) + StringUtil.NewLine( ), 0);
					AV10asunto.Add("Empresa: " + StringUtil.Trim( A170EmpresaRazonSocial) + ". SE APROXIMA VENCIMIENTO DE CAE,  TIPO DE CFE : " + StringUtil.Str( A142CAETCFE, 3, 0), 0);
					/* Using cursor P00CO4 */
					pr_default.execute(2, new Object[] {A335CAEProximoVencimiento, A1EmpresaId, A141CAERucE, A142CAETCFE, A143CAESerie, A144CAEDNro});
					pr_default.close(2);
					// Marks the CAES table as changed in the smart cache so that cached reads of
					// it are not reused after this update.
					dsDefault.SmartCacheProvider.SetUpdated("CAES") ;
					pr_default.readNext(1);
				}
				pr_default.close(1);
				// No row matched for this company: each of its CAES rows is written to the debug
				// file with its CAEFVD and flag, to show why none qualified.
				if ( AV51GXLvl35 == 0 )
				{
					new prcdebugfile(context ).execute( AV53Pgmname, "nada") ;
					/* Using cursor P00CO5 */
					pr_default.execute(3, new Object[] {A1EmpresaId});
					while ( (pr_default.getStatus(3) != 101) )
					{
						A148CAEFVD = P00CO5_A148CAEFVD[0] ;
						A335CAEProximoVencimiento = P00CO5_A335CAEProximoVencimiento[0] ;
						A141CAERucE = P00CO5_A141CAERucE[0] ;
						A142CAETCFE = P00CO5_A142CAETCFE[0] ;
						A143CAESerie = P00CO5_A143CAESerie[0] ;
						A144CAEDNro = P00CO5_A144CAEDNro[0] ;
						new prcdebugfile(context ).execute( AV53Pgmname, context.localUtil.DToC( A148CAEFVD, 2, "/")) ;
						new prcdebugfile(context ).execute( AV53Pgmname, StringUtil.Str( A335CAEProximoVencimiento, 1, 0)) ;
						pr_default.readNext(3);
					}
					pr_default.close(3);
				}
				// The sender is the company's own Empresa correo, and the recipient is the company
				// parameter EMAIL_DESTINATARIO_AVISOS.
				AV21EmpresaCorreo = A174EmpresaCorreo;
				new prcgetempresaparm(context ).execute(  A1EmpresaId, "EMAIL_DESTINATARIO_AVISOS", out  AV18destinatario) ;
				AV24i = 1 ;
				// Indexes run from 1 to Count, as Item uses them here. With two flagged rows, two
				// MailMensaje records are saved, each with its own subject and body.
				while ( AV24i <= AV26mensaje.Count )
				{
					if ( AV26mensaje.Count >= 1 )
					{
						AV9MailMensaje = new SdtMailMensaje(context);
						AV9MailMensaje.gxTpr_Empresaid = A1EmpresaId;
						// The id is looked up again for every message, after the previous message
						// was saved and committed.
						AV9MailMensaje.gxTpr_Mailmensajeid = new prcgetnextmailmensajeid(context ).executeUdp(  A1EmpresaId) ;
						AV9MailMensaje.gxTpr_Mailmensajefrom = AV21EmpresaCorreo;
						AV9MailMensaje.gxTpr_Mailmensajeto = AV18destinatario;
						AV9MailMensaje.gxTpr_Mailmensajefechahoraenvio = DateTime.MinValue;
						AV9MailMensaje.gxTpr_Mailmensajefechahorarecepcion = DateTime.MinValue;
						AV9MailMensaje.gxTpr_Mailmensajeentradasalida = "S";
						AV9MailMensaje.gxTpr_Mailmensajeprocesado = 0;
						// Pairs subject i with body i; both collections grow together, one entry
						// each per flagged row.
						if ( AV10asunto.Count >= AV24i && AV26mensaje.Count >= AV24i )
						{
							AV9MailMensaje.gxTpr_Mailmensajesubject = (string)(AV10asunto.Item(AV24i));
							AV9MailMensaje.gxTpr_Mailmensajebodyhtml = (string)(AV26mensaje.Item(AV24i));
						}
						AV9MailMensaje.gxTpr_Mailmensajeuniqueid = "";
						AV9MailMensaje.gxTpr_Mailmensajeerror = "";
						AV9MailMensaje.Save();
						// Commits after every saved message, so messages already saved stay
						// committed if a later one fails.
						context.CommitDataStores( "ControlesCAES");
					}
					AV24i = (short)(AV24i+1);
				}
				// Moves to the next company only after all of this company's messages have been
				// saved.
				pr_default.readNext(0);
			}
			pr_default.close(0);
			cleanup();
		}

		/// <summary>
		/// Commits any pending work, closes connections only when this instance owns its context,
		/// then ends through exitApplication.
		/// </summary>
		public void cleanup( )
		{
			context.CommitDataStores( "ControlesCAES");
			CloseOpenCursors();
			if ( IsMain )
			{
				context.CloseConnections() ;
			}
			exitApplication();
		}

		protected void CloseOpenCursors( )
		{
		}

		/// <summary>
		/// Allocates the single-element buffers and registers them with the data-store provider in
		/// cursor order 0 to 3. Slot 2 is empty because P00CO4 is an update that returns no
		/// columns.
		/// </summary>
		public override void initialize( )
		{
			AV29ParametroValor = "";
			scmdbuf = "";
			P00CO2_A1EmpresaId = new long[1] ;
			P00CO2_A170EmpresaRazonSocial = new string[] {""} ;
			P00CO2_A174EmpresaCorreo = new string[] {""} ;
			A170EmpresaRazonSocial = "";
			A174EmpresaCorreo = "";
			AV26mensaje = new GxSimpleCollection();
			AV10asunto = new GxSimpleCollection();
			AV8CertificadoThumbPrint = "";
			AV9MailMensaje = new SdtMailMensaje(context);
			AV18destinatario = "";
			AV19destinatario2 = "";
			AV20destinatario3 = "";
			AV21EmpresaCorreo = "";
			AV27mensajeConcatenado = "";
			AV30ResumenPendienteFecha = DateTime.MinValue;
			AV33STR = "";
			AV35varcharControl = "";
			Gx_date = DateTime.MinValue;
			P00CO3_A1EmpresaId = new long[1] ;
			P00CO3_A145CAEHNro = new int[1] ;
			P00CO3_A149CAEUAS = new int[1] ;
			P00CO3_A335CAEProximoVencimiento = new short[1] ;
			P00CO3_A148CAEFVD = new DateTime[] {DateTime.MinValue} ;
			P00CO3_A142CAETCFE = new short[1] ;
			P00CO3_A141CAERucE = new long[1] ;
			P00CO3_A143CAESerie = new string[] {""} ;
			P00CO3_A144CAEDNro = new int[1] ;
			A148CAEFVD = DateTime.MinValue;
			A143CAESerie = "";
			AV53Pgmname = "";
			P00CO5_A1EmpresaId = new long[1] ;
			P00CO5_A148CAEFVD = new DateTime[] {DateTime.MinValue} ;
			P00CO5_A335CAEProximoVencimiento = new short[1] ;
			P00CO5_A141CAERucE = new long[1] ;
			P00CO5_A142CAETCFE = new short[1] ;
			P00CO5_A143CAESerie = new string[] {""} ;
			P00CO5_A144CAEDNro = new int[1] ;
			pr_default = new GeneXus.Data.NTier.DataStoreProvider(context, new acontrolescaes__default(),
				new Object[][] {
					new Object[] {
					P00CO2_A1EmpresaId, P00CO2_A170EmpresaRazonSocial, P00CO2_A174EmpresaCorreo
					}
					, new Object[] {
					P00CO3_A1EmpresaId, P00CO3_A145CAEHNro, P00CO3_A149CAEUAS, P00CO3_A335CAEProximoVencimiento, P00CO3_A148CAEFVD, P00CO3_A142CAETCFE, P00CO3_A141CAERucE, P00CO3_A143CAESerie, P00CO3_A144CAEDNro
					}
					, new Object[] {
					}
					, new Object[] {
					P00CO5_A1EmpresaId, P00CO5_A148CAEFVD, P00CO5_A335CAEProximoVencimiento, P00CO5_A141CAERucE, P00CO5_A142CAETCFE, P00CO5_A143CAESerie, P00CO5_A144CAEDNro
					}
				}
			);
			AV53Pgmname = "AControlesCAES";
			/* GeneXus formulas. */
			Gx_date = DateTimeUtil.Today( context);
			AV53Pgmname = "AControlesCAES";
			Gx_date = DateTimeUtil.Today( context);
			context.Gx_err = 0 ;
		}

	}

	/// <summary>
	/// Holds the four statements used by acontrolescaes and maps their parameters and result
	/// columns; the cursor index is the position in def.
	/// </summary>
	public class acontrolescaes__default : GeneXus.Data.NTier.DataStoreHelperBase, GeneXus.Data.NTier.IDataStoreHelper
	{
		/// <summary>
		/// Cursor kinds follow def: the three SELECTs are read as for-each cursors and P00CO4 is
		/// executed as an update.
		/// </summary>
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
				new ForEachCursor(def[0])
				,new ForEachCursor(def[1])
				,new UpdateCursor(def[2])
				,new ForEachCursor(def[3])
			};
		}

		private static CursorDef[] def;
		/// <summary>
		/// def is static and built on the first call only, so all instances share the same
		/// definitions.
		/// </summary>
		private void cursorDefinitions( )
		{
			if ( def == null )
			 {
				 Object[] prmP00CO2 ;
				 prmP00CO2 = new Object[] {
				 } ;
				 Object[] prmP00CO3 ;
				 // Parameter entries are listed in the same order as the values that setParameters
				 // binds for that cursor.
				 prmP00CO3 = new Object[] {
				 new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
				 new Object[] {"@AV13caeDiasVenc",SqlDbType.SmallInt,4,0} ,
				 new Object[] {"@Gx_date",SqlDbType.DateTime,8,0}
				 } ;
				 Object[] prmP00CO4 ;
				 prmP00CO4 = new Object[] {
				 new Object[] {"@CAEProximoVencimiento",SqlDbType.SmallInt,1,0} ,
				 new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
				 new Object[] {"@CAERucE",SqlDbType.Decimal,12,0} ,
				 new Object[] {"@CAETCFE",SqlDbType.SmallInt,3,0} ,
				 new Object[] {"@CAESerie",SqlDbType.VarChar,2,0} ,
				 new Object[] {"@CAEDNro",SqlDbType.Int,7,0}
				 } ;
				 Object[] prmP00CO5 ;
				 prmP00CO5 = new Object[] {
				 new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0}
				 } ;
				 def = new CursorDef[] {
					new CursorDef("P00CO2", "SELECT [EmpresaId], [EmpresaRazonSocial], [EmpresaCorreo] FROM [Empresa] WITH (NOLOCK) ORDER BY [EmpresaId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00CO2,100, 0 ,true,false )
					,new CursorDef("P00CO3", "SELECT [EmpresaId], [CAEHNro], [CAEUAS], [CAEProximoVencimiento], [CAEFVD], [CAETCFE], [CAERucE], [CAESerie], [CAEDNro] FROM [CAES] WITH (UPDLOCK) WHERE ([EmpresaId] = @EmpresaId) AND ([CAEFVD] <= DATEADD( dd,@AV13caeDiasVenc, @Gx_date)) AND ([CAEUAS] < [CAEHNro]) AND ([CAEProximoVencimiento] = 0) ORDER BY [EmpresaId] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00CO3,1, 0 ,true,false )
					,new CursorDef("P00CO4", "UPDATE [CAES] SET [CAEProximoVencimiento]=@CAEProximoVencimiento  WHERE [EmpresaId] = @EmpresaId AND [CAERucE] = @CAERucE AND [CAETCFE] = @CAETCFE AND [CAESerie] = @CAESerie AND [CAEDNro] = @CAEDNro", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00CO4)
					,new CursorDef("P00CO5", "SELECT [EmpresaId], [CAEFVD], [CAEProximoVencimiento], [CAERucE], [CAETCFE], [CAESerie], [CAEDNro] FROM [CAES] WITH (NOLOCK) WHERE [EmpresaId] = @EmpresaId ORDER BY [EmpresaId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00CO5,100, 0 ,true,false )
				 };
			 }
		}

		/// <summary>
		/// Copies the columns of the current row, by their 1-based SELECT position, into element 0
		/// of the matching buffer array; cursor 2 has no case because an update returns no rows.
		/// </summary>
		public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
		{
			switch ( cursor )
			{
					case 0 :
						((long[]) buf[0])[0] = rslt.getLong(1);
						((string[]) buf[1])[0] = rslt.getVarchar(2);
						((string[]) buf[2])[0] = rslt.getVarchar(3);
						return;
					case 1 :
						((long[]) buf[0])[0] = rslt.getLong(1);
						((int[]) buf[1])[0] = rslt.getInt(2);
						((int[]) buf[2])[0] = rslt.getInt(3);
						((short[]) buf[3])[0] = rslt.getShort(4);
						((DateTime[]) buf[4])[0] = rslt.getGXDate(5);
						((short[]) buf[5])[0] = rslt.getShort(6);
						((long[]) buf[6])[0] = rslt.getLong(7);
						((string[]) buf[7])[0] = rslt.getVarchar(8);
						((int[]) buf[8])[0] = rslt.getInt(9);
						return;
					case 3 :
						((long[]) buf[0])[0] = rslt.getLong(1);
						((DateTime[]) buf[1])[0] = rslt.getGXDate(2);
						((short[]) buf[2])[0] = rslt.getShort(3);
						((long[]) buf[3])[0] = rslt.getLong(4);
						((short[]) buf[4])[0] = rslt.getShort(5);
						((string[]) buf[5])[0] = rslt.getVarchar(6);
						((int[]) buf[6])[0] = rslt.getInt(7);
						return;
			}
		}

		/// <summary>
		/// Binds values by position from the Object[] given to pr_default.execute; cursor 0 has no
		/// case because P00CO2 takes no parameters.
		/// </summary>
		public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
		{
			switch ( cursor )
			{
					case 1 :
						stmt.SetParameter(1, (long)parms[0]);
						stmt.SetParameter(2, (short)parms[1]);
						stmt.SetParameter(3, (DateTime)parms[2]);
						return;
					case 2 :
						stmt.SetParameter(1, (short)parms[0]);
						stmt.SetParameter(2, (long)parms[1]);
						stmt.SetParameter(3, (long)parms[2]);
						stmt.SetParameter(4, (short)parms[3]);
						stmt.SetParameter(5, (string)parms[4]);
						stmt.SetParameter(6, (int)parms[5]);
						return;
					case 3 :
						stmt.SetParameter(1, (long)parms[0]);
						return;
			}
		}

	}

	/// <summary>
	/// Returns the next MailMensajeId for a company: its current highest id plus one, or 1 when the
	/// company has no messages yet.
	/// </summary>
	public class prcgetnextmailmensajeid : GeneXus.Procedure.GXProcedure
	{
		private short AV13GXLvl1 ;
		private long AV8EmpresaID ;
		private long AV10MailMensajeId ;
		private long A1EmpresaId ;
		private long A282MailMensajeId ;
		private string scmdbuf ;
		private GeneXus.Data.IGxDataStore dsCouldAPP ;
		private GeneXus.Data.IGxDataStore dsDefault ;
		private GeneXus.Data.NTier.IDataStoreProvider pr_default ;
		private long[] P002B2_A1EmpresaId ;
		private long[] P002B2_A282MailMensajeId ;
		private long aP1_MailMensajeId ;

		public prcgetnextmailmensajeid( )
		{
			context = new GeneXus.Application.GxContext( ) ;
			GeneXus.Data.NTier.DataStoreUtil.LoadDataStores( context);
			dsCouldAPP = context.GetDataStore("CouldAPP");
			dsDefault = context.GetDataStore("Default");
			IsMain = true ;
			context.SetDefaultTheme("Classic") ;
		}

		public prcgetnextmailmensajeid( GeneXus.Application.IGxContext context )
		{
			this.context = context;
			IsMain = false ;
			dsCouldAPP = context.GetDataStore("CouldAPP");
			dsDefault = context.GetDataStore("Default");
		}

		public void release( )
		{
		}

		/// <summary>
		/// Out-parameter form of executeUdp; both reset the result to 0 and call initialize before
		/// the query.
		/// </summary>
		public void execute( long aP0_EmpresaID ,
                           out long aP1_MailMensajeId )
		{
			this.AV8EmpresaID = aP0_EmpresaID;
			this.AV10MailMensajeId = 0 ;
			initialize();
			executePrivate();
			aP1_MailMensajeId=this.AV10MailMensajeId;
		}

		/// <summary>
		/// Returns the id directly, which is the form acontrolescaes uses while filling each
		/// message.
		/// </summary>
		public long executeUdp( long aP0_EmpresaID )
		{
			this.AV8EmpresaID = aP0_EmpresaID;
			this.AV10MailMensajeId = 0 ;
			initialize();
			executePrivate();
			aP1_MailMensajeId=this.AV10MailMensajeId;
			return AV10MailMensajeId ;
		}

		/// <summary>
		/// Queues the lookup on a thread-pool instance; the out value is taken from this instance
		/// at once, before the queued work runs.
		/// </summary>
		public void executeSubmit( long aP0_EmpresaID ,
                                 out long aP1_MailMensajeId )
		{
			prcgetnextmailmensajeid objprcgetnextmailmensajeid;
			objprcgetnextmailmensajeid = new prcgetnextmailmensajeid();
			objprcgetnextmailmensajeid.AV8EmpresaID = aP0_EmpresaID;
			objprcgetnextmailmensajeid.AV10MailMensajeId = 0 ;
			objprcgetnextmailmensajeid.context.SetSubmitInitialConfig(context);
			objprcgetnextmailmensajeid.initialize();
			System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(executePrivateCatch),objprcgetnextmailmensajeid);
			aP1_MailMensajeId=this.AV10MailMensajeId;
		}

		/// <summary>
		/// Logs a background exception, then rethrows it on the thread-pool thread.
		/// </summary>
		private void executePrivateCatch( object stateInfo )
		{
			try
			{
				((prcgetnextmailmensajeid)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GeneXus.Utils.GXUtil.SaveToEventLog("Design",e);
				throw e;
			}
		}

		/// <summary>
		/// The query returns at most one row: the company's rows sorted by MailMensajeId
		/// descending, so the first row holds the maximum. If ids 1 to 7 exist, the result is 8.
		/// </summary>
		private void executePrivate( )
		{
			AV13GXLvl1 = 0 ;
			/* Using cursor P002B2 */
			pr_default.execute(0, new Object[] {AV8EmpresaID});
			while ( (pr_default.getStatus(0) != 101) )
			{
				A1EmpresaId = P002B2_A1EmpresaId[0] ;
				A282MailMensajeId = P002B2_A282MailMensajeId[0] ;
				AV13GXLvl1 = 1 ;
				AV10MailMensajeId = A282MailMensajeId+1;
				/* Exit For each command. Update data (if necessary), close cursors & exit. */
				if (true) break;
			}
			pr_default.close(0);
			// No row was read, so this is the company's first message and numbering starts at 1.
			if ( AV13GXLvl1 == 0 )
			{
				AV10MailMensajeId = 1 ;
			}
			cleanup();
		}

		/// <summary>
		/// Closes connections only when this instance created its own context.
		/// </summary>
		public void cleanup( )
		{
			CloseOpenCursors();
			if ( IsMain )
			{
				context.CloseConnections() ;
			}
			exitApplication();
		}

		protected void CloseOpenCursors( )
		{
		}

		public override void initialize( )
		{
			scmdbuf = "";
			P002B2_A1EmpresaId = new long[1] ;
			P002B2_A282MailMensajeId = new long[1] ;
			pr_default = new GeneXus.Data.NTier.DataStoreProvider(context, new prcgetnextmailmensajeid__default(),
				new Object[][] {
					new Object[] {
					P002B2_A1EmpresaId, P002B2_A282MailMensajeId
					}
				}
			);
			/* GeneXus formulas. */
			context.Gx_err = 0 ;
		}

	}

	/// <summary>
	/// Holds the single TOP 1 query of prcgetnextmailmensajeid and maps its one parameter and its
	/// two result columns.
	/// </summary>
	public class prcgetnextmailmensajeid__default : GeneXus.Data.NTier.DataStoreHelperBase, GeneXus.Data.NTier.IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
				new ForEachCursor(def[0])
			};
		}

		/// <summary>
		/// Built once on first use and shared by all instances.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			 {
				 Object[] prmP002B2 ;
				 prmP002B2 = new Object[] {
				 new Object[] {"@AV8EmpresaID",SqlDbType.Decimal,18,0}
				 } ;
				 def = new CursorDef[] {
					new CursorDef("P002B2", "SELECT TOP 1 [EmpresaId], [MailMensajeId] FROM [MailMensaje] WITH (NOLOCK) WHERE [EmpresaId] = @AV8EmpresaID ORDER BY [EmpresaId], [MailMensajeId] DESC ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP002B2,1, 0 ,false,true )
				 };
			 }
		}

		/// <summary>
		/// Column 2 is the highest MailMensajeId, which executePrivate increments by one.
		/// </summary>
		public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
		{
			switch ( cursor )
			{
					case 0 :
						((long[]) buf[0])[0] = rslt.getLong(1);
						((long[]) buf[1])[0] = rslt.getLong(2);
						return;
			}
		}

		/// <summary>
		/// Binds the company id as the only parameter of the query.
		/// </summary>
		public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
		{
			switch ( cursor )
			{
					case 0 :
						stmt.SetParameter(1, (long)parms[0]);
						return;
			}
		}

	}

}
