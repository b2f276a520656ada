// Stand-in for the application server, which can't be had here. It hosts the IKEdObestWCF contract
// under Mono on net.tcp://localhost:PORT/IKEdObestWCF, prints one line per call with what it received,
// and answers each call from what the request carried.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KEdObestBD.ServiceReference;

namespace KEdObestWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class AppServer : IKEdObestWCF
    {
        /// <summary>
        /// Deltas written by AS_ApplyUpdates, by provider, for every session of this server.
        /// </summary>
        static readonly Dictionary<string, object> deltas = new Dictionary<string, object>();

        string user;
        string company;

        static void Main(string[] args)
        {
            string address = "net.tcp://localhost:" + args[0] + "/IKEdObestWCF";
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKEdObestWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Description.Behaviors.Add(new FaultReplies());
            host.Open();
            Console.WriteLine("Listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Prints the call with what it received and refuses it in a session that has not logged in.
        /// </summary>
        void Received(string call, params object[] values)
        {
            Console.WriteLine(call + " " + Text(values));
            if (call != "ProgramLogin" && user == null)
            {
                throw new FaultException("No ha iniciado sesion: " + call + " necesita ProgramLogin");
            }
        }

        static string Text(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is string)
            {
                return "'" + value + "'";
            }
            object[] items = value as object[];
            if (items == null)
            {
                return Convert.ToString(value);
            }
            return "{" + string.Join(", ", Array.ConvertAll(items, Text)) + "}";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Received("ProgramLogin", pDataIN);
            string name = Convert.ToString(pDataIN[0]);
            if (name == "" || Convert.ToString(pDataIN[1]) == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave vacios";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Received("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Received("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Received("ActualizarSalidas", pStCodProg);
            Console.WriteLine("Salida de " + pStCodProg + " por " + user + " en " + company);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Received("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = Array.ConvertAll(pArrPrograma, program => (object)Path.Combine(Directory.GetCurrentDirectory(), Convert.ToString(program)));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Received("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Received("AsignaEmpresa", pDataIN);
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Received("EjecutarSQL", pDataIN);
            string sql = Convert.ToString(pDataIN[0]);
            if (sql == "")
            {
                pDataOUT = new object[0];
                pStError = "No hay texto SQL";
                return 1;
            }
            pDataOUT = new object[] { sql, company };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Received("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (deltas)
            {
                deltas[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Received("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return Text(CommandText) + " " + Text(Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Received("AS_DataRequest", ProviderName, Data);
            return ProviderName + " " + Text(Data);
        }

        public object AS_GetProviderNames()
        {
            Received("AS_GetProviderNames");
            lock (deltas)
            {
                return string.Join(", ", deltas.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Received("AS_GetParams", ProviderName, OwnerData);
            return ProviderName + " " + Text(OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Received("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return ProviderName + " " + Text(new object[] { Row, RequestType, OwnerData });
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Received("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }
    }

    /// <summary>
    /// Builds each fault reply itself with the request's MessageId in RelatesTo, since Mono's own
    /// fault replies lack it and the client would wait them out as a timeout.
    /// </summary>
    class FaultReplies : IServiceBehavior, IErrorHandler
    {
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            MessageFault messageFault = MessageFault.CreateFault(new FaultCode("Receiver"), new FaultReason(error.Message));
            fault = Message.CreateMessage(version, messageFault, "http://www.w3.org/2005/08/addressing/soap/fault");
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(this);
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }
}
