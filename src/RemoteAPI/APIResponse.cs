/*
 * Wraps a result of type TData with its request identifier and any remote exceptions, and
 * serializes the whole to XML under the root Komunikat. Constructors either take the parts
 * directly or copy another response. Exceptions has no setter, so only the three-argument and copy
 * constructors fill it. Errors turns each exception into its message for output, and IsNull flags
 * a response that lacks either its data or its request identifier.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI
{
    [XmlRoot("Komunikat")]
    public class APIResponse<TData> : IAPIResponse, PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces.IRandomizable
    {
        [XmlElement("Dane", IsNullable = false)]
        public TData Data { get; set; }

        [XmlAttribute]
        public string RequestID { get; set; }

        [XmlIgnore]
        public List<IRemoteException> Exceptions { get; }

        [XmlElement("Blady", IsNullable = true)]
        public List<string> Errors => Exceptions?.Select(e => e.ToRestException().Message).ToList();

        [XmlIgnore]
        public bool IsNull => Data == null || RequestID == null;

        [XmlAttribute]
        public string AssemblyVersion { get; set; } = Assembly.GetExecutingAssembly()
            ?.GetName()
            ?.Version
            ?.ToString();

        public APIResponse() { }

        public APIResponse(TData data, string requestID)
        {
            Data = data;
            RequestID = requestID;
        }

        public APIResponse(TData data, string requestID, List<IRemoteException> exceptions)
        {
            Data = data;
            RequestID = requestID;
            Exceptions = exceptions;
        }

        public APIResponse(APIResponse<TData> callerResponse)
        {
            if (callerResponse == null)
                throw new ArgumentNullException(nameof(callerResponse));

            // Copies references, so the new response shares the caller's Data object and
            // Exceptions list.
            Data = callerResponse.Data;
            RequestID = callerResponse.RequestID;
            Exceptions = callerResponse.Exceptions;
        }

        public void FillRandom()
        {
            RequestID = Rnd.TextDigit(18, 18);
        }

        public string ToXmlString()
        {
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UnicodeEncoding(false, false), OmitXmlDeclaration = true };
            // Uses the runtime type rather than APIResponse<TData>, so a derived response is
            // serialized with its own members.
            XmlSerializer xmlSer = new XmlSerializer(GetType());
            XmlSerializerNamespaces xmlNs = new XmlSerializerNamespaces();
            xmlNs.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xmlNs.Add("xsd", "http://www.w3.org/2001/XMLSchema");
            using (StringWriter textWriter = new StringWriter())
            using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
            {
                xmlSer.Serialize(xmlWriter, this, xmlNs);
                return textWriter.ToString();
            }
        }
    }
}
