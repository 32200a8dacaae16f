/*
 * Keeps the fields of one mail message and writes them to the MailMensaje table as a new row. Save
 * builds a DataStoreProvider over SdtMailMensaje__default, whose only cursor, number 0, is a
 * twelve-parameter INSERT. Save passes the property values in an array whose order setParameters
 * relies on, with position i going to SQL parameter i+1. After the insert, Save closes the cursor
 * and marks MailMensaje as updated in the "Default" data store's SmartCacheProvider.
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
	/// MailMensaje business component. Save inserts the message in the context's transaction; the
	/// caller commits.
	/// </summary>
	public class SdtMailMensaje
	{
		/// <summary>
		/// Supplied by the caller and used both for the provider and for finding the "Default" data
		/// store, so the insert goes through that context's data stores.
		/// </summary>
		private GeneXus.Application.IGxContext context ;
		private GeneXus.Data.NTier.IDataStoreProvider pr_default ;

		public SdtMailMensaje( GeneXus.Application.IGxContext context )
		{
			this.context = context;
		}

		/// <summary>
		/// Save inserts both numbers exactly as set, with no lookup, so the caller has to fill them
		/// in; an unset one is inserted as 0.
		/// </summary>
		public long gxTpr_Empresaid { get; set; }
		public long gxTpr_Mailmensajeid { get; set; }
		/// <summary>
		/// The strings start as "", so an unset text field is bound as an empty string rather than
		/// as null.
		/// </summary>
		public string gxTpr_Mailmensajefrom { get; set; } = "";
		public string gxTpr_Mailmensajeto { get; set; } = "";
		public string gxTpr_Mailmensajesubject { get; set; } = "";
		public string gxTpr_Mailmensajebodyhtml { get; set; } = "";
		/// <summary>
		/// Left unset, both dates keep default(DateTime), which is DateTime.MinValue, and are
		/// inserted as that.
		/// </summary>
		public DateTime gxTpr_Mailmensajefechahoraenvio { get; set; }
		public DateTime gxTpr_Mailmensajefechahorarecepcion { get; set; }
		public string gxTpr_Mailmensajeentradasalida { get; set; } = "";
		public short gxTpr_Mailmensajeprocesado { get; set; }
		public string gxTpr_Mailmensajeuniqueid { get; set; } = "";
		public string gxTpr_Mailmensajeerror { get; set; } = "";

		public void Save( )
		{
			// The buffers array holds one empty entry for cursor 0, since an INSERT returns no
			// columns to read into.
			pr_default = new GeneXus.Data.NTier.DataStoreProvider(context, new SdtMailMensaje__default(),
				new Object[][] {
					new Object[] {
					}
				}
			);
			/* Using cursor BC00MM2 */
			pr_default.execute(0, new Object[] {gxTpr_Empresaid, gxTpr_Mailmensajeid, gxTpr_Mailmensajefrom, gxTpr_Mailmensajeto, gxTpr_Mailmensajesubject, gxTpr_Mailmensajebodyhtml, gxTpr_Mailmensajefechahoraenvio, gxTpr_Mailmensajefechahorarecepcion, gxTpr_Mailmensajeentradasalida, gxTpr_Mailmensajeprocesado, gxTpr_Mailmensajeuniqueid, gxTpr_Mailmensajeerror});
			pr_default.close(0);
			// This runs only if execute returned without throwing, so the table is marked updated
			// only after the row was written.
			context.GetDataStore("Default").SmartCacheProvider.SetUpdated("MailMensaje") ;
		}

	}

	public class SdtMailMensaje__default : GeneXus.Data.NTier.DataStoreHelperBase, GeneXus.Data.NTier.IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
				new UpdateCursor(def[0])
			};
		}

		/// <summary>
		/// Static, so the definition is built on the first getCursors call and then shared by every
		/// instance of this helper.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			 {
				 Object[] prmBC00MM2 ;
				 // The entries are listed in binding order: entry k describes the parameter that
				 // setParameters binds with index k+1.
				 prmBC00MM2 = new Object[] {
				 new Object[] {"@EmpresaId",SqlDbType.Decimal,18,0} ,
				 new Object[] {"@MailMensajeId",SqlDbType.Decimal,18,0} ,
				 new Object[] {"@MailMensajeFrom",SqlDbType.VarChar,100,0} ,
				 new Object[] {"@MailMensajeTo",SqlDbType.VarChar,100,0} ,
				 new Object[] {"@MailMensajeSubject",SqlDbType.VarChar,200,0} ,
				 new Object[] {"@MailMensajeBodyHtml",SqlDbType.VarChar,2000,0} ,
				 new Object[] {"@MailMensajeFechaHoraEnvio",SqlDbType.DateTime,8,5} ,
				 new Object[] {"@MailMensajeFechaHoraRecepcion",SqlDbType.DateTime,8,5} ,
				 new Object[] {"@MailMensajeEntradaSalida",SqlDbType.Char,1,0} ,
				 new Object[] {"@MailMensajeProcesado",SqlDbType.SmallInt,1,0} ,
				 new Object[] {"@MailMensajeUniqueId",SqlDbType.VarChar,100,0} ,
				 new Object[] {"@MailMensajeError",SqlDbType.VarChar,2000,0}
				 } ;
				 def = new CursorDef[] {
					new CursorDef("BC00MM2", "INSERT INTO [MailMensaje]([EmpresaId], [MailMensajeId], [MailMensajeFrom], [MailMensajeTo], [MailMensajeSubject], [MailMensajeBodyHtml], [MailMensajeFechaHoraEnvio], [MailMensajeFechaHoraRecepcion], [MailMensajeEntradaSalida], [MailMensajeProcesado], [MailMensajeUniqueId], [MailMensajeError]) VALUES(@EmpresaId, @MailMensajeId, @MailMensajeFrom, @MailMensajeTo, @MailMensajeSubject, @MailMensajeBodyHtml, @MailMensajeFechaHoraEnvio, @MailMensajeFechaHoraRecepcion, @MailMensajeEntradaSalida, @MailMensajeProcesado, @MailMensajeUniqueId, @MailMensajeError)", GxErrorMask.GX_NOMASK,prmBC00MM2)
				 };
			 }
		}

		/// <summary>
		/// Empty because the only cursor is an INSERT and yields no rows.
		/// </summary>
		public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
		{
		}

		public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
		{
			switch ( cursor )
			{
					case 0 :
						// Each cast unboxes the value Save put at that position, so the element
						// types must match exactly; for example, a boxed int at parms[0] would
						// throw InvalidCastException on the (long) cast.
						stmt.SetParameter(1, (long)parms[0]);
						stmt.SetParameter(2, (long)parms[1]);
						stmt.SetParameter(3, (string)parms[2]);
						stmt.SetParameter(4, (string)parms[3]);
						stmt.SetParameter(5, (string)parms[4]);
						stmt.SetParameter(6, (string)parms[5]);
						stmt.SetParameter(7, (DateTime)parms[6]);
						stmt.SetParameter(8, (DateTime)parms[7]);
						stmt.SetParameter(9, (string)parms[8]);
						stmt.SetParameter(10, (short)parms[9]);
						stmt.SetParameter(11, (string)parms[10]);
						stmt.SetParameter(12, (string)parms[11]);
						return;
			}
		}

	}

}
