using System;
using System.Linq;

namespace PELSANIA.RALSAVEL.RD.Entity
{
    /// <summary>
    /// Generator danych losowych do wypełniania obiektów danymi testowymi.
    /// </summary>
    public static class Rnd
    {
        /// <summary>
        /// Część daty, która jest losowana.
        /// </summary>
        public enum DatePart
        {
            /// <summary>
            /// Sama data (godzina 00:00).
            /// </summary>
            Date,

            /// <summary>
            /// Data z godziną.
            /// </summary>
            DateTime
        }

        private const string Cyfry = "0123456789";
        private const string Litery = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        private static readonly Random Losowy = new Random();

        /// <summary>
        /// Liczba całkowita z przedziału [min, max].
        /// </summary>
        public static int Integer(int min, int max) => Losowy.Next(min, max + 1);

        /// <summary>
        /// Wartość logiczna.
        /// </summary>
        public static bool Bool() => Losowy.Next(2) == 1;

        /// <summary>
        /// Jedna z wartości wyliczenia <typeparamref name="T"/>.
        /// </summary>
        public static T Enum<T>() where T : struct
        {
            var wartosci = System.Enum.GetValues(typeof(T));
            return (T)wartosci.GetValue(Losowy.Next(wartosci.Length));
        }

        /// <summary>
        /// Data z przedziału [start, end].
        /// </summary>
        /// <param name="part">Czy losowana jest sama data, czy data z godziną.</param>
        /// <param name="start">Początek przedziału.</param>
        /// <param name="end">Koniec przedziału.</param>
        public static DateTime Date(DatePart part = DatePart.Date, DateTime start = default, DateTime end = default)
        {
            var data = start.AddTicks((long)(Losowy.NextDouble() * (end - start).Ticks));
            return part == DatePart.Date ? data.Date : data;
        }

        /// <summary>
        /// Tekst z cyfr o długości z przedziału [min, max].
        /// </summary>
        public static string TextDigit(int min, int max) => Text(Cyfry, Integer(min, max));

        /// <summary>
        /// Tekst z liter o podanej długości.
        /// </summary>
        public static string TextAlpha(int length) => Text(Litery, length);

        /// <summary>
        /// Tekst z liter i cyfr o podanej długości.
        /// </summary>
        public static string TextAlphaDigit(int length) => Text(Litery + Cyfry, length);

        private static string Text(string znaki, int length) => new string(Enumerable.Range(0, length).Select(_ => znaki[Losowy.Next(znaki.Length)]).ToArray());
    }
}
