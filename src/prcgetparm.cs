/*
 * Reads one global parameter value with a single-row query on Parametro, keyed by its code.
 * execute keeps the code and clears the output, and initialize builds the provider around the
 * one-element array P00PA2_A4ParametroValor. executePrivate runs the query; getResults writes its
 * first column into that array, and the loop copies it out. TOP 1 in the SQL and the break after
 * the first pass mean at most one value is taken.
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
	/// Returns the value of one global parameter from Parametro, or "" when it has none.
	/// </summary>
	public class prcgetparm : GeneXus.Procedure.GXProcedure
	{
		private string AV8ParametroCodigo ;
		private string AV9ParametroValor ;
		private string A4ParametroValor ;
		private GeneXus.Data.NTier.IDataStoreProvider pr_default ;
		private string[] P00PA2_A4ParametroValor ;

		public prcgetparm( GeneXus.Application.IGxContext context )
		{
			this.context = context;
			IsMain = false ;
		}

		public void execute( string aP0_ParametroCodigo ,
                           out string aP1_ParametroValor )
		{
			this.AV8ParametroCodigo = aP0_ParametroCodigo;
			// Cleared before every run, so a code with no row yields "" rather than an earlier
			// result.
			this.AV9ParametroValor = "" ;
			initialize();
			executePrivate();
			aP1_ParametroValor=this.AV9ParametroValor;
		}

		private void executePrivate( )
		{
			/* Using cursor P00PA2 */
			pr_default.execute(0, new Object[] {AV8ParametroCodigo});
			// A status of 101 on the first check means no row matched, so the loop body is
			// skipped.
			while ( (pr_default.getStatus(0) != 101) )
			{
				A4ParametroValor = P00PA2_A4ParametroValor[0] ;
				AV9ParametroValor = A4ParametroValor ;
				/* Exit For each command. Update data (if necessary), close cursors & exit. */
				if (true) break;
			}
			pr_default.close(0);
			cleanup();
		}

		public void cleanup( )
		{
			CloseOpenCursors();
			// IsMain is false from the constructor, so connections stay open for the caller.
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
			A4ParametroValor = "";
			// getResults writes into this exact array through buf[0], so it must be the one handed
			// to the provider below.
			P00PA2_A4ParametroValor = new string[] {""} ;
			pr_default = new GeneXus.Data.NTier.DataStoreProvider(context, new prcgetparm__default(),
				new Object[][] {
					new Object[] {
					P00PA2_A4ParametroValor
					}
				}
			);
			/* GeneXus formulas. */
			context.Gx_err = 0 ;
		}

	}

	public class prcgetparm__default : GeneXus.Data.NTier.DataStoreHelperBase, GeneXus.Data.NTier.IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
				new ForEachCursor(def[0])
			};
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			 {
				 Object[] prmP00PA2 ;
				 prmP00PA2 = new Object[] {
				 new Object[] {"@AV8ParametroCodigo",SqlDbType.VarChar,40,0}
				 } ;
				 def = new CursorDef[] {
					new CursorDef("P00PA2", "SELECT TOP 1 [ParametroValor] FROM [Parametro] WITH (NOLOCK) WHERE [ParametroCodigo] = @AV8ParametroCodigo ORDER BY [ParametroCodigo] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00PA2,1, 0 ,false,true )
				 };
			 }
		}

		public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
		{
			switch ( cursor )
			{
					case 0 :
						((string[]) buf[0])[0] = rslt.getVarchar(1);
						return;
			}
		}

		public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
		{
			switch ( cursor )
			{
					case 0 :
						// parms[0] is the code from executePrivate, bound to @AV8ParametroCodigo,
						// the cursor's only declared parameter.
						stmt.SetParameter(1, (string)parms[0]);
						return;
			}
		}

	}

}
