using System ;
using GeneXus.Application ;
using GeneXus.Utils ;

namespace GeneXus.Programs
{
	/// <summary>
	/// Appends one line, with the time, the program name and the text, to debug.txt in the
	/// working directory.
	/// </summary>
	public class prcdebugfile : GeneXus.Procedure.GXProcedure
	{
		private string AV8Pgmname ;
		private string AV9Texto ;

		public prcdebugfile( GeneXus.Application.IGxContext context )
		{
			this.context = context;
			IsMain = false ;
		}

		public void execute( string aP0_Pgmname ,
                           string aP1_Texto )
		{
			this.AV8Pgmname = aP0_Pgmname;
			this.AV9Texto = aP1_Texto;
			initialize();
			executePrivate();
		}

		private void executePrivate( )
		{
			System.IO.File.AppendAllText( "debug.txt", DateTime.Now.ToString( "s") + " " + StringUtil.Trim( AV8Pgmname) + ": " + AV9Texto + StringUtil.NewLine( ));
			cleanup();
		}

		public void cleanup( )
		{
			exitApplication();
		}

		public override void initialize( )
		{
			/* GeneXus formulas. */
			context.Gx_err = 0 ;
		}

	}

}
