/*
 * Reads one company's parameter value with a single-row query on EmpresaParametro, keyed by
 * company number and parameter code. execute stores the inputs and clears the output, and
 * initialize creates the provider, handing it the one-element array P00EP2_A6EmpresaParametroValor
 * as cursor 0's buffer. executePrivate then runs the query: getResults writes the row's first
 * column into that array, and the loop copies it to the output. The SQL asks for TOP 1 and the
 * loop breaks after its first pass, so at most one value is taken.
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
	/// Returns the value of one company's parameter from EmpresaParametro, or "" when it has none.
	/// </summary>
	public class prcgetempresaparm : GeneXus.Procedure.GXProcedure
	{
		private long AV8EmpresaId ;
		private string AV9EmpresaParametroCodigo ;
		private string AV10EmpresaParametroValor ;
		private string A6EmpresaParametroValor ;
		private GeneXus.Data.NTier.IDataStoreProvider pr_default ;
		/// <summary>
		/// initialize passes this same array object to the provider, and getResults fills it
		/// through buf[0], so it must not be replaced once the provider is built.
		/// </summary>
		private string[] P00EP2_A6EmpresaParametroValor ;

		public prcgetempresaparm( GeneXus.Application.IGxContext context )
		{
			this.context = context;
			IsMain = false ;
		}

		public void execute( long aP0_EmpresaId ,
                           string aP1_EmpresaParametroCodigo ,
                           out string aP2_EmpresaParametroValor )
		{
			this.AV8EmpresaId = aP0_EmpresaId;
			this.AV9EmpresaParametroCodigo = aP1_EmpresaParametroCodigo;
			// Cleared before every run, so a call that finds no row returns "" and not an earlier
			// call's value.
			this.AV10EmpresaParametroValor = "" ;
			// initialize has to come first because it creates pr_default, which executePrivate
			// uses.
			initialize();
			executePrivate();
			aP2_EmpresaParametroValor=this.AV10EmpresaParametroValor;
		}

		private void executePrivate( )
		{
			/* Using cursor P00EP2 */
			pr_default.execute(0, new Object[] {AV8EmpresaId, AV9EmpresaParametroCodigo});
			// When no row matches, the status is 101 on the first check, the body never runs, and
			// the output stays "".
			while ( (pr_default.getStatus(0) != 101) )
			{
				A6EmpresaParametroValor = P00EP2_A6EmpresaParametroValor[0] ;
				AV10EmpresaParametroValor = A6EmpresaParametroValor ;
				/* Exit For each command. Update data (if necessary), close cursors & exit. */
				if (true) break;
			}
			pr_default.close(0);
			cleanup();
		}

		public void cleanup( )
		{
			CloseOpenCursors();
			// The constructor sets IsMain to false, so the connections are left open for the
			// caller's context.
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
			A6EmpresaParametroValor = "";
			P00EP2_A6EmpresaParametroValor = new string[] {""} ;
			pr_default = new GeneXus.Data.NTier.DataStoreProvider(context, new prcgetempresaparm__default(),
				new Object[][] {
					new Object[] {
					P00EP2_A6EmpresaParametroValor
					}
				}
			);
			/* GeneXus formulas. */
			context.Gx_err = 0 ;
		}

	}

	public class prcgetempresaparm__default : GeneXus.Data.NTier.DataStoreHelperBase, GeneXus.Data.NTier.IDataStoreHelper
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
				 Object[] prmP00EP2 ;
				 prmP00EP2 = new Object[] {
				 new Object[] {"@AV8EmpresaId",SqlDbType.Decimal,18,0} ,
				 new Object[] {"@AV9EmpresaParametroCodigo",SqlDbType.VarChar,40,0}
				 } ;
				 def = new CursorDef[] {
					new CursorDef("P00EP2", "SELECT TOP 1 [EmpresaParametroValor] FROM [EmpresaParametro] WITH (NOLOCK) WHERE [EmpresaId] = @AV8EmpresaId and [EmpresaParametroCodigo] = @AV9EmpresaParametroCodigo ORDER BY [EmpresaId], [EmpresaParametroCodigo] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00EP2,1, 0 ,false,true )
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
						// parms[0] and parms[1] are the company number and the code, in the order
						// executePrivate built them.
						stmt.SetParameter(1, (long)parms[0]);
						stmt.SetParameter(2, (string)parms[1]);
						return;
			}
		}

	}

}
