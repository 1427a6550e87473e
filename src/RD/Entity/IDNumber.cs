using System;
using System.Linq;

namespace PELSANIA.RALSAVEL.RD.Entity
{
    /// <summary>
    /// Wspólna podstawa numerów identyfikacyjnych (NIP, PESEL, REGON, IBAN).
    /// Numer jest przechowywany w postaci prostej (bez spacji, myślników i kropek, wielkimi literami),
    /// a dwa obiekty są równe, gdy mają ten sam numer.
    /// </summary>
    /// <typeparam name="T">Typ numeru.</typeparam>
    public abstract class IDNumber<T> : IEquatable<T> where T : IDNumber<T>
    {
        private string basePlain = string.Empty;

        /// <summary>
        /// Numer w postaci prostej. Przypisany tekst jest oczyszczany z separatorów; null daje pusty numer.
        /// </summary>
        public string BasePlain
        {
            get => basePlain;
            set => basePlain = Normalize(value ?? string.Empty);
        }

        /// <summary>
        /// Czy numer ma poprawną długość i cyfrę kontrolną.
        /// </summary>
        public abstract bool Valid { get; }

        /// <summary>
        /// Konstruktor pustego numeru.
        /// </summary>
        protected IDNumber()
        {
        }

        /// <summary>
        /// Konstruktor numeru podanego tekstem, np. tak jak wpisał go użytkownik.
        /// </summary>
        /// <param name="number">Numer; może być null.</param>
        protected IDNumber(string number) => BasePlain = number;

        /// <summary>
        /// Konstruktor kopiujący.
        /// </summary>
        /// <param name="number">Numer kopiowany; może być null.</param>
        protected IDNumber(T number) => BasePlain = number?.BasePlain;

        /// <summary>
        /// Sprowadza tekst do postaci prostej.
        /// </summary>
        /// <param name="number">Tekst numeru.</param>
        /// <returns>Numer bez separatorów, wielkimi literami.</returns>
        protected virtual string Normalize(string number) =>
            new string(number.Where(c => !char.IsWhiteSpace(c) && c != '-' && c != '.').ToArray()).ToUpperInvariant();

        /// <summary>
        /// Postać numeru, po której obiekty są porównywane.
        /// </summary>
        protected virtual string Key => BasePlain;

        /// <summary>
        /// Sprawdza, czy tekst składa się z samych cyfr i ma jedną z podanych długości.
        /// </summary>
        protected static bool IsDigits(string text, params int[] lengths) =>
            lengths.Contains(text.Length) && text.All(c => c >= '0' && c <= '9');

        /// <summary>
        /// Suma cyfr pomnożonych przez odpowiadające im wagi.
        /// </summary>
        protected static int WeightedSum(string digits, params int[] weights) =>
            weights.Select((waga, i) => waga * (digits[i] - '0')).Sum();

        /// <inheritdoc/>
        public bool Equals(T other) => !(other is null) && Key == other.Key;

        /// <inheritdoc/>
        public override bool Equals(object obj) => Equals(obj as T);

        /// <inheritdoc/>
        public override int GetHashCode() => Key.GetHashCode();

        /// <summary>
        /// Porównuje numery.
        /// </summary>
        public static bool operator ==(IDNumber<T> left, IDNumber<T> right) => left is null ? right is null : left.Equals(right as T);

        /// <summary>
        /// Porównuje numery.
        /// </summary>
        public static bool operator !=(IDNumber<T> left, IDNumber<T> right) => !(left == right);

        /// <inheritdoc/>
        public override string ToString() => BasePlain;
    }
}
