/*
 * Marks an enum field with the name that RestEnumTo compares, ignoring case, when turning a REST
 * response string into that enum value.
 */
using System;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Attributes
{

    /// <summary>
    /// Wartość atrybutu ustawia ogólnodostępny RestEnum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class RestEnumNameAttribute
        : Attribute
    {

        public string Name { get; }

        public RestEnumNameAttribute(string name)
        {
            Name = name;
        }

    }
}
