// Stand-in for the GeneXus .NET runtime: the utilities that the program calls.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GeneXus.Utils
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ObjectCollectionAttribute : Attribute
	{
		public Type ItemType { get; set; }
	}

	public interface IGxCollection
	{
		int Count { get; }
		void Add(object item, int index);
		object Item(int index);
		void Clear();
	}

	// Items are numbered from 1; Add at index 0 appends.
	public class GxSimpleCollection : IGxCollection
	{
		private readonly List<object> items = new List<object>();
		public int Count => items.Count;

		public void Add(object item, int index)
		{
			if (index == 0)
				items.Add(item);
			else
				items.Insert(index - 1, item);
		}

		public object Item(int index) => items[index - 1];
		public void Clear() => items.Clear();
	}

	public static class StringUtil
	{
		// The number with that many decimals, right-aligned in that length.
		public static string Str(decimal value, int length, int decimals)
		{
			return Math.Round(value, decimals).ToString("F" + decimals, CultureInfo.InvariantCulture).PadLeft(length);
		}

		public static string Trim(string text) => text.Trim();
		public static string NewLine() => Environment.NewLine;
	}

	public static class NumberUtil
	{
		// 0 when the text is not a number.
		public static decimal Val(string text, string decimalPoint)
		{
			return decimal.TryParse(text.Trim().Replace(decimalPoint, "."), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value) ? value : 0;
		}
	}

	public static class DateTimeUtil
	{
		public static DateTime Today(GeneXus.Application.IGxContext context) => DateTime.Today;
	}

	public static class GXUtil
	{
		public static void SaveToEventLog(string source, Exception ex)
		{
			Console.Error.WriteLine(source + ": " + ex);
		}
	}
}
