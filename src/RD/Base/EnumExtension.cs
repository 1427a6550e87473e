using System;
using System.Collections.Generic;
using System.Linq;

namespace PELSANIA.RALSAVEL.RD.Base
{
    /// <summary>
    /// Rozszerzenia typów wyliczeniowych.
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// Atrybuty typu <typeparamref name="T"/> nadane polu tej wartości wyliczenia.
        /// </summary>
        /// <typeparam name="T">Typ atrybutu.</typeparam>
        /// <param name="value">Wartość wyliczenia.</param>
        /// <param name="inherit">Czy szukać także atrybutów dziedziczonych.</param>
        /// <returns>Atrybuty pola; pusta lista, gdy wartość nie ma własnego pola.</returns>
        public static IEnumerable<T> GetAttributes<T>(this Enum value, bool inherit) where T : Attribute
        {
            var pole = value.GetType().GetField(value.ToString());
            return pole == null ? Enumerable.Empty<T>() : pole.GetCustomAttributes(typeof(T), inherit).Cast<T>();
        }
    }
}
