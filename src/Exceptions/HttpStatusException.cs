using System;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Web;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Exceptions
{
#pragma warning disable 1591
#pragma warning disable SYSLIB0051
    [Serializable]
    public sealed class HttpStatusException : Exception
    {
        /// <summary>
        /// Informacja o statusie błędu, np. 404 Not found
        /// </summary>
        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Opis błędu, np. Hostname '{0}' could not be parsed
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Domyślny konstruktor
        /// </summary>
        public HttpStatusException()
        {
        }

        /// <summary>
        /// Konstruktor z komunikatem
        /// </summary>
        /// <param name="message">Komunikat</param>
        public HttpStatusException(string message) : base(message)
        {
        }

        /// <summary>
        /// Konstruktor z komunikatem i wewnętrznym wyjątkiem
        /// </summary>
        /// <param name="message">Komunikat</param>
        /// <param name="innerException">Wewnętrzny wyjątek</param>
        public HttpStatusException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Konstruktor z informacją o statusie i opisie błędu
        /// </summary>
        /// <param name="statusCode">Informacja o statusie błędu, np. 404 Not found</param>
        /// <param name="description">Opis błędu, np. Hostname '{0}' could not be parsed</param>
        public HttpStatusException(HttpStatusCode statusCode, string description) :
            base((statusCode != 0 ? $"{statusCode} {HttpWorkerRequest.GetStatusDescription((int)statusCode)} " : "") + description)
        {
            this.StatusCode = statusCode;
            this.Description = description;
        }

        /// <summary>
        /// Konstruktor z informacją o statusie i wyjątkiem
        /// </summary>
        /// <param name="statusCode">Informacja o statusie błędu, np. 404 Not found</param>
        /// <param name="exception">Wyjątek</param>
        public HttpStatusException(HttpStatusCode statusCode, Exception exception) :
            base((statusCode != 0 ? $"{statusCode} {HttpWorkerRequest.GetStatusDescription((int)statusCode)} " : "") + exception?.Message, exception?.InnerException)
        {
            if (exception == null)
                throw new ArgumentNullException(nameof(exception));

            this.Source = exception.Source;
            this.HelpLink = exception.HelpLink;
            this.HResult = exception.HResult;

            this.StatusCode = statusCode;
            this.Description = exception.Message;
        }

        private HttpStatusException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            StatusCode = (HttpStatusCode)info.GetValue(nameof(HttpStatusException.StatusCode), typeof(HttpStatusCode));
            Description = (string)info.GetValue(nameof(HttpStatusException.Description), typeof(string));
        }

        /// <summary>
        /// Serializacja wyjątku
        /// </summary>
        /// <param name="info">Informacje do serializacji</param>
        /// <param name="context">Kontekst strumienia</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(HttpStatusException.StatusCode), StatusCode);
            info.AddValue(nameof(HttpStatusException.Description), Description);
        }

        public sealed override string ToString()
        {
            return
                $"{base.ToString()}\nStatus={StatusCode.ToString()},Opis={Description}";
        }
    }
#pragma warning restore SYSLIB0051
#pragma warning restore 1591
}
