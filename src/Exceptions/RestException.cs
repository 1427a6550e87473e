/*
 * EndPoint raises this exception for an empty reply, for a reply carrying an error object, or for
 * one that lacks its result. It adds no data of its own, so serialization stores only the base
 * exception's fields.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Exceptions
{
#pragma warning disable 1591
#pragma warning disable SYSLIB0051
    [Serializable]
    public sealed class RestException : Exception
    {
        public RestException()
        {
        }

        public RestException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This constructor copies rather than wraps. The new exception takes the given one's
        /// message, inner exception, source, help link and HResult, but not the exception itself,
        /// so its type and stack trace are lost. A null argument passes a null message to the base
        /// and then throws ArgumentNullException.
        /// </summary>
        public RestException(Exception exception) : base(exception?.Message, exception?.InnerException)
        {
            if (exception == null)
                throw new ArgumentNullException(nameof(exception));

            this.Source = exception.Source;
            this.HelpLink = exception.HelpLink;
            this.HResult = exception.HResult;
        }

        public RestException(string message) : base(message)
        {
        }

        private RestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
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
        }

        public sealed override string ToString()
        {
            return $"{base.ToString()}";
        }
    }
#pragma warning restore SYSLIB0051
#pragma warning restore 1591
}
