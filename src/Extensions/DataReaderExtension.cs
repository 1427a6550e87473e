/*
 * Extension methods for IDataReader rows. Select maps each row lazily through a caller-supplied
 * function and can close the reader afterwards. Get reads one named column, converts it to T and
 * maps DBNull to default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions
{
    public static class DataReaderExtension
    {

        public static IEnumerable<T> Select<T>(this IDataReader dataReader, Func<IDataReader, T> castFunction, bool closeReader = true)
        {
            try
            {
                while (dataReader.Read())
                {
                    yield return castFunction.Invoke(dataReader);
                }
            }
            finally
            {
                // This finally runs when enumeration ends or when the enumerator is disposed, as
                // on a foreach break. If enumeration never starts, the body never runs and the
                // reader is not closed.
                if (closeReader)
                {
                    dataReader.Close();
                }
            }
        }

        /// <summary>
        /// For T = int?, a column value of 12L is converted to int through the underlying type and
        /// then cast to int?. A DBNull column gives null, or 0 for a plain int. The column is read
        /// twice by name. The invariant culture is used unless a provider is given.
        /// </summary>
        public static T Get<T>(this IDataReader dataReader, string name, IFormatProvider provider = null) => Convert.IsDBNull(dataReader[name]) ? default : (T)Convert.ChangeType(dataReader[name], Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), provider ?? CultureInfo.InvariantCulture);

    }
}
