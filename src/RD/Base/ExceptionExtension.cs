using System;
using System.Collections.Generic;

namespace PELSANIA.RALSAVEL.RD.Base
{
    /// <summary>
    /// Rozszerzenia wyjątków.
    /// </summary>
    public static class ExceptionExtension
    {
        /// <summary>
        /// Komunikat wyjątku razem z komunikatami wszystkich wyjątków wewnętrznych, każdy w osobnym wierszu.
        /// </summary>
        /// <param name="exception">Wyjątek.</param>
        /// <returns>Rozwinięty komunikat.</returns>
        public static string MessageExpanded(this Exception exception)
        {
            var komunikaty = new List<string>();
            for (var wyjatek = exception; wyjatek != null; wyjatek = wyjatek.InnerException)
                komunikaty.Add(wyjatek.Message);
            return string.Join(Environment.NewLine, komunikaty);
        }
    }
}
