// Stand-in for the GeneXus .NET runtime: the configuration file, the context with its data stores,
// and the procedure base class, with only the members that the program calls.
using System;
using System.Collections.Generic;
using GeneXus.Data;

namespace GeneXus.Configuration
{
	public static class Config
	{
		// Main's "\config:FILE" argument sets it; by default the file next to the program.
		public static string ConfigFileName = System.IO.Path.Combine(AppContext.BaseDirectory, "acontrolescaes.config");
	}
}

namespace GeneXus.Application
{
	public interface IGxContext
	{
		short Gx_err { get; set; }
		LocalUtil localUtil { get; }
		IGxDataStore GetDataStore(string name);
		void SetDefaultTheme(string theme);
		void SetSubmitInitialConfig(IGxContext context);
		void CommitDataStores(string callerName);
		void CloseConnections();
	}

	public class GxContext : IGxContext
	{
		internal readonly Dictionary<string, GxDataStore> DataStores = new Dictionary<string, GxDataStore>();
		public short Gx_err { get; set; }
		public LocalUtil localUtil { get; } = new LocalUtil();

		public IGxDataStore GetDataStore(string name)
		{
			return DataStores.TryGetValue(name, out GxDataStore dataStore) ? dataStore : null;
		}

		// A console program has no theme.
		public void SetDefaultTheme(string theme)
		{
		}

		// A submitted run gets connections of its own to the submitting context's databases.
		public void SetSubmitInitialConfig(IGxContext context)
		{
			foreach (GxDataStore dataStore in ((GxContext)context).DataStores.Values)
				DataStores[dataStore.Name] = new GxDataStore(dataStore.Name, dataStore.Database);
		}

		public void CommitDataStores(string callerName)
		{
			foreach (GxDataStore dataStore in DataStores.Values)
				dataStore.Commit();
		}

		public void CloseConnections()
		{
			foreach (GxDataStore dataStore in DataStores.Values)
				dataStore.Close();
		}
	}

	public class LocalUtil
	{
		// Format 2, the only one called: day, month and year with the given separator.
		public string DToC(DateTime date, int format, string separator)
		{
			return date.Day.ToString("00") + separator + date.Month.ToString("00") + separator + date.Year.ToString("0000");
		}
	}
}

namespace GeneXus.Procedure
{
	public abstract class GXProcedure
	{
		public GeneXus.Application.IGxContext context;
		protected bool IsMain;

		public abstract void initialize();

		// Nothing is left to release: cleanup has committed and closed what the procedure opened.
		protected void exitApplication()
		{
		}
	}
}
