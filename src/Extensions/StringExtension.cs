using PELSANIA.RALSAVEL.RD.WPVAT.API.Attributes;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions
{
    internal static class StringExtension
    {

        /// <summary>
        /// Konwertuje nazwę enuma z pola <form cref="RestEnumNameAttribute"/> do odpowiedniej wartości enuma.
        /// </summary>
        /// <typeparam name="TAttribute">Typ atrybutu</typeparam>
        /// <typeparam name="TEnum">Typ enum-a</typeparam>
        /// <param name="value"></param>
        /// <param name="/compare"></param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static TEnum? AttributeToEnum<TAttribute, TEnum>(this string value, Func<TAttribute, string, bool> compare)
            where TAttribute : Attribute
            where TEnum : struct => Enum.GetValues(typeof(TEnum))
                                        .Cast<TEnum?>()
                                        .FirstOrDefault(e => typeof(TEnum).GetMember(e.ToString())
                                                                          .SelectMany(m => m.GetCustomAttributes(typeof(TAttribute), false))
                                                                          .Cast<TAttribute>()
                                                                          .Where(a => compare(a, value))
                                                                          .Any());

        /// <summary>
        /// Konwertuje nazwę enuma z pola <form cref="RestEnumNameAttribute"/> do odpowiedniej wartości enuma.
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static TEnum? RestEnumTo<TEnum>(this string value)
            where TEnum : struct => value.AttributeToEnum<RestEnumNameAttribute, TEnum>((a, v) => value.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase));

        /// <summary>
        /// Konwertuje nazwę enuma z pola <form cref="XmlEnumAttribute"/> do odpowiedniej wartości enuma.
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static TEnum? XmlEnumTo<TEnum>(this string value)
            where TEnum : struct => value.AttributeToEnum<XmlEnumAttribute, TEnum>((a, v) => value.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase));

        public static string NullIfEmpty(this string value) => string.IsNullOrEmpty(value) ? null : value;

    }
}
