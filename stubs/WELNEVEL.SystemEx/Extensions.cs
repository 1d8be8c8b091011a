// Stands in for the maker's utility library: only the members that the project calls.
namespace WELNEVEL.SystemEx
{
	using System;
	using System.IO;
	using System.Linq.Expressions;
	using System.Text;

	public static class Extensions
	{
		/// <summary>
		/// Throws ArgumentNullException, named after the member the expression reads, when value is null
		/// </summary>
		public static void ThrowIfNull<T>(this T value, Expression<Func<T>> expression)
		{
			if (value == null)
				throw new ArgumentNullException(((MemberExpression)expression.Body).Member.Name);
		}

		/// <summary>
		/// Writes the text in the encoding that Encoding.Default reads back
		/// </summary>
		public static void WriteToFile(this string text, string fileName)
		{
			File.WriteAllText(fileName, text, Encoding.Default);
		}

		public static byte[] ReadAllBytes(this Stream stream)
		{
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}
	}
}
