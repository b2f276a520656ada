/*
 * Exposes a COM class that forwards each IKEdObest and IAppServer call to a WCF channel of the
 * IKEdObestWCF contract. It converts COM variants to object[] where the contract needs arrays and
 * reports most failures as COMException. Set_Appserver stores the host and port and creates the
 * channel, and ProgramLogin stores the login data. Together these let InicializaServer rebuild the
 * channel and log in again. Six of the seven AS_ methods do that on a CommunicationException and
 * retry once, while AS_Execute and the IKEdObest methods report the failure without retrying.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using System.ServiceModel;
using KEdObestBD.ServiceReference;

namespace KEdObestBD
{
     [Guid("25EE6D61-1577-462A-A4B5-271B46EF8B3A"), ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KEdObestBD.KEdObest")]
    public class KEdObest : IKEdObest, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// The client channel. It stays null until Set_Appserver runs, so a forwarding call made
        /// earlier fails with a NullReferenceException, which the catch-all blocks report as a
        /// COMException.
        /// </summary>
        IKEdObestWCF com;
        /// <summary>
        /// The last login data given to ProgramLogin, kept so InicializaServer can replay the same
        /// login on a rebuilt channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// These receive the output and error text of the replayed login in InicializaServer, and
        /// g_Txterror becomes the COMException text when that login fails.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// The endpoint from the last Set_Appserver call, reused whenever the channel is rebuilt.
        /// </summary>
        string g_host, g_port;

        /// <summary>
        /// Inactivity text shown to COM callers after the exception type name, for timeouts and, in
        /// the IKEdObest methods other than ProgramLogin, for communication failures.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region Constructores

        public KEdObest()
        {

        }

        #endregion

        #region IAppServer

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {


            try
            {
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is returned as DBNull.Value, so the COM caller gets a Null variant
                // rather than an empty one.
                if (ret == null) return DBNull.Value;
                return ret;

            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so it must be caught first.
                // A fault sent by the service is then reported with its message and does not
                // trigger the reconnect below.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel and logs in again before one retry. This needs
                // Set_Appserver and ProgramLogin to have run earlier, so the stored endpoint and
                // login data exist.
                InicializaServer();
                // The retry runs inside the catch block, so an exception it throws leaves the
                // method unwrapped instead of passing through the catches below.
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (ret == null) return DBNull.Value;
                return ret;
            }
            catch (TimeoutException e)
            {
                // The text is the exception's type name, two spaces, then the inactivity text, and
                // no retry is made for timeouts.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {

                // Any other exception, such as InvalidCastException, is reported as its type name
                // followed directly by its message.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {


            // A null command text is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }

            // A DBNull Params becomes an empty string, which the branch below then wraps as a
            // one-element array.
            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] pParams;

            // The contract needs object[], so an array passes as is and any other value is
            // wrapped. For example, Params = 5 is sent as { 5 } and DBNull is sent as { "" }.
            if (Params is object[] && !(Params is System.DBNull))
            {
                pParams = (object[])Params;
            }
            else
            {
                pParams = new object[1];
                pParams[0] = Params;
            }


            try
            {
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                // Params is reset to an empty string for the COM caller, so whatever the service
                // returned in pParams is not passed back.
                Params = "";

                return ret;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";

                return ret;
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {


            object[] pData;

            // A non-DBNull Data must already be an array. Any other type throws
            // InvalidCastException here, before the try, so it reaches the caller unwrapped, while
            // DBNull is sent as { "" }.
            if (!(Data is System.DBNull))
            {
                pData = (object[])Data;
            }
            else
            {
                pData = new object[1];
                pData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, pData);


            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pData);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {

            try
            {
                // OwnerData travels both ways: the value the service returns replaces the caller's
                // through the ref parameter.
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {


            try
            {
                // Row is passed as is, without the array conversion applied to Params and Data.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Unlike the other AS_ methods, a broken channel is not rebuilt here, and the
                // failure is reported with its own message.
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }



        #endregion

       



        #region Metodos

        /// <summary>
        /// Rebuilds the channel with the stored endpoint values and logs in again with the stored
        /// login data. A failed login, meaning any nonzero return, is reported with the login's
        /// error text.
        /// </summary>
        private void InicializaServer()
        {
            
            Set_Appserver(g_host, g_port);
            // The -1 that a timed-out login returns counts as a failure here too. Other login
            // errors already arrive from ProgramLogin as a COMException.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Must be called before any other member. It aborts the previous channel, if any, and
        /// replaces it.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // Uses Abort rather than Close, because Close on a faulted channel throws, and the old
            // channel may be the broken one that InicializaServer is replacing.
            if (com != null) ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IKEdObestWCF>(host, port).Channel;

        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
           
        }



        #endregion

        #region Liberacion de Recursos

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel is aborted because Close on it would throw; otherwise Close
                // ends the session normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else ((IClientChannel)com).Close();
            }
        }



        #endregion

        #region Nuevos

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {


            try
            {

                // Stored before the cast and the call, so even a failed login replaces the data
                // that InicializaServer will replay.
                g_data_in = p_data_in;

                // The data must be an object[]. Anything else throws InvalidCastException, which
                // the last catch reports with its message only.
                object[] arraydatain = (object[])p_data_in;
                object[] arraydataout;
                int ret = com.ProgramLogin(arraydatain, out arraydataout, out p_txtError);

                p_data_out = arraydataout;

                return ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // The channel is not rebuilt here. Because InicializaServer calls this method, a
                // communication failure during a reconnect surfaces as this COMException.
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                // A timeout returns -1 with the message in p_txtError, so callers and
                // InicializaServer see a failed login, as with any nonzero return.
                p_data_out = 0;
                p_txtError = e.Message;
                return -1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }


        public int Generic(object pDataIN, out object pDataOUT)
        {

            object[] md_pDataIN;


            // DBNull input is sent as { "" }. Any other value must be an object[], and a different
            // type throws InvalidCastException here, outside the try, so it is not wrapped.
            if (pDataIN is System.DBNull)
            {
                md_pDataIN = new object[1];
                md_pDataIN[0] = "";
            }
            else
            {
                md_pDataIN = (object[])pDataIN;
            }

            try
            {

                object[] arraydataout;
                int ret = com.Generic(md_pDataIN, out arraydataout);

                pDataOUT = arraydataout;

                return ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // A communication failure gets the same inactivity text as a timeout, and no
                // reconnect is attempted.
                throw new COMException(e.GetType().FullName + Message);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);

            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }



        public DateTime BuscarFechaServidor()
        {
            try
            {

                // The methods from here on share one failure format: a fault gives its message
                // only, communication and timeout errors give the type name plus the inactivity
                // text, and anything else gives the type name plus its message, separated by two
                // spaces.
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {

                 com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma,
                                    string pStParams,
                                    string pStTipUsua,
                                    string pStCodUsua, out object pDataOUT)
        {
            try
            {


                // The cast sits inside the try, so a non-array pArrPrograma is reported as a
                // COMException naming InvalidCastException.
                object[] AppPrograma = (object[])pArrPrograma;
                object[] arraydataout;

           
                com.BuscarPathProgramaArreglo(AppPrograma, pStParams, pStTipUsua, pStCodUsua, out arraydataout);

                // pDataOUT is assigned only after the call returns, and every failure path throws
                // instead.
                pDataOUT = arraydataout;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {

                // The input must be an object[], as in AsignaEmpresa and EjecutarSQL, and the
                // service's integer result is returned unchanged.
                object[] pDataINArray = (object[])pDataIN;
           
                return com.GenerarRMT(pDataINArray);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

         public void AsignaEmpresa(object pDataIN)
        {
            try
            {

                object[] pDataINArray = (object[])pDataIN;
              com.AsignaEmpresa(pDataINArray);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {

                object[] pDataINArray = (object[])pDataIN;
                object[] pDataOUTArray;

                // pStError comes straight from the service and is set only when the call returns.
                // On any exception this method throws rather than returning an error code, unlike
                // the timeout case in ProgramLogin.
                int ret = com.EjecutarSQL(pDataINArray, out pDataOUTArray, out pStError);

                pDataOUT = pDataOUTArray;

                return ret;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        #endregion
    }
}
