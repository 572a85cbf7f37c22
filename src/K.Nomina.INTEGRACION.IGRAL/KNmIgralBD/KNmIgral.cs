/*
 * Exposes a remote WCF service to COM clients. Each public method forwards its arguments over the
 * channel held in com, after converting COM-shaped inputs such as DBNull or a plain Object into
 * the object arrays the contract expects. Service and transport exceptions come back to the caller
 * as a COMException. Set_Appserver must run first because it builds the channel, and ProgramLogin
 * saves its input so that a reconnect can replay the login. For some methods, a lost connection or
 * a timeout makes InicializaServer rebuild the channel from the saved values and log in again, and
 * the call is then repeated once; Dispose closes or aborts the channel.
 */
using System;
using KNmIgralBD.ServiceReference;
using Midas;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmIgralBD
{
    /// <summary>
    /// AutoDual generates a dual class interface, so both early-bound and late-bound COM clients
    /// can reach every public member through this ProgId.
    /// </summary>
    [Guid("2A01DDF9-87B8-48B4-9531-6CDA35DB2B75")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmIgralBD.KNmIgral")]
    public class KNmIgral : IKNmIgral, IAppServer, IDisposable
    {
        /// <summary>
        /// Appended after the exception type name when a lost connection or timeout is reported to
        /// the caller; the text says the inactivity time was exceeded and asks the user to log in
        /// again.
        /// </summary>
        private readonly string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Stays null until Set_Appserver runs. A call made before that fails inside its try block,
        /// and the general catch turns the NullReferenceException into a COMException.
        /// </summary>
        private IKNmIgralWCF com;
        /// <summary>
        /// Input of the last ProgramLogin call, kept so that InicializaServer can log in again with
        /// the same data after it rebuilds the channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Output of the login replayed by InicializaServer; only the error text in g_Txterror is
        /// read afterwards.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Values last passed to Set_Appserver, reused by InicializaServer to build a fresh
        /// channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// COM activation by ProgId goes through this public parameterless constructor, so no
        /// channel exists yet when the object is created.
        /// </summary>
        public KNmIgral()
        {
        }

        /// <summary>
        /// The order matters: the new channel has to exist before ProgramLogin sends the stored
        /// input over it. A login result of 1 becomes a COMException carrying the service's error
        /// text. A login that itself loses the connection returns 0, so no exception is raised
        /// here, and the caller's repeated call then runs on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        #region IAppServer Members

        /// <summary>
        /// A null result is replaced by DBNull.Value, so the COM client receives a Null variant
        /// rather than an Empty one.
        /// </summary>
        public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            // FaultException derives from CommunicationException, so it has to be caught first.
            // Otherwise an error reported by the service would start a reconnect and retry instead
            // of reaching the caller.
            try { 
                var data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return data == null ? DBNull.Value : data;
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException)
            {
                // The repeated call sits outside any try block, so an exception raised by it
                // reaches the COM caller as it is and is not wrapped.
                InicializaServer();
                var data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return data == null ? DBNull.Value : data;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return data == null ? DBNull.Value : data;
            }
            catch (Exception exp)
            {
                // The type name and the message are joined with no separator; for example, an
                // InvalidCastException yields "System.InvalidCastException" followed directly by
                // its message text.
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            // The inputs are normalized before the call. A null CommandText becomes "", a DBNull
            // Params becomes "", and any non-array value is then wrapped in a one-element array.
            // For example, DBNull gives {""}, 7 gives {7}, and an object[] passes through
            // unchanged.
            if (CommandText == null)
                CommandText = "";

            if (Params is DBNull)
                Params = "";

            object[] p_data_in;

            if (Params is object[])
                p_data_in = (object[])Params;
            else
            {
                p_data_in = new object[1];
                p_data_in[0] = Params;
            }

            try
            {
                var data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_data_in, ref OwnerData);
                // Params is reset to "" after the call, so the caller's ref argument never
                // receives whatever the service wrote back into p_data_in.
                Params = "";
                return data;
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_data_in, ref OwnerData);
                Params = "";
                return data;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_data_in, ref OwnerData);
                Params = "";
                return data;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Data must be either DBNull, which becomes {""}, or an object[]. The cast runs before the
        /// try block, so an argument of any other type escapes as an InvalidCastException rather
        /// than a COMException.
        /// </summary>
        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            object[] g_data_pin;
            if (!(Data is DBNull))
                g_data_pin = (object[])Data;
            else
            {
                g_data_pin = new object[1];
                g_data_pin[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, g_data_pin);
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException)
            {
                // Only a lost connection is retried here; a timeout is reported with the
                // inactivity text instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, g_data_pin);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Uses the same policy as AS_DataRequest: a lost connection leads to one reconnect and
        /// retry, while a timeout is reported as an expired session.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Passes OwnerData by ref, so the value the service returns in it replaces the caller's
        /// value.
        /// </summary>
        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// Row is forwarded as it is, with no DBNull or array conversion, unlike Data in
        /// AS_DataRequest.
        /// </summary>
        public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        /// <summary>
        /// This method never retries. A lost connection is reported with the transport's own
        /// message, and a timeout with the inactivity text.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + exp.Message);
            }
        }

        #endregion

        #region IKNmIgral Members

        /// <summary>
        /// Both values are stored before the channel is built so that InicializaServer can rebuild
        /// an equivalent channel later. Each call replaces com with a new channel.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            ServiceWrapper<IKNmIgralWCF> serviceWrapper = new ServiceWrapper<IKNmIgralWCF>(valueA, valueB);
            com = serviceWrapper.Channel;
        }
        #endregion

        #region IKNmIgral Members

        /// <summary>
        /// p_data_in is saved into g_data_in before the cast and the call, so a later reconnect
        /// replays it even if this attempt fails. The service's return code is passed through
        /// unchanged, and InicializaServer treats 1 as a failed login. On a lost connection or a
        /// timeout, this method returns 0, with p_data_out set to the integer 0 and the exception
        /// text in p_txtError.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] g_data_pout;
                var retVal = com.ProgramLogin((object[])p_data_in, out g_data_pout, out p_txtError);
                p_data_out = g_data_pout;
                return retVal;
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException exp)
            {
                p_data_out = 0;
                p_txtError = exp.Message;
                return 0;
            }
            catch (TimeoutException exp)
            {
                p_data_out = 0;
                p_txtError = exp.Message;
                return 0;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.Message);
            }
        }

        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        { }

        /// <summary>
        /// A DBNull input becomes {""}; any other value must be an object[], because the cast runs
        /// before the try block. There is no retry: both a lost connection and a timeout are
        /// reported with the inactivity text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] g_data_pin;

            if (pDataIN is DBNull)
            {
                g_data_pin = new object[1];
                g_data_pin[0] = "";
            }
            else
                g_data_pin = (object[])pDataIN;

            try
            {
                object[] g_data_pout;
                var response = com.Generic(g_data_pin, out g_data_pout);
                pDataOUT = g_data_pout;
                return response;
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// A faulted WCF channel throws if Close is called on it, so Abort is used in that state.
        /// Otherwise Close shuts the channel down gracefully. The cast relies on com being a client
        /// channel proxy.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }

        /// <summary>
        /// From here on, failures are formatted as the type name, two spaces, then the text. For
        /// example, a timeout gives "System.TimeoutException" followed by two spaces and the
        /// inactivity text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Sends the code unchanged and makes no reconnect attempt when the connection is lost.
        /// </summary>
        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. The array the service fills is handed back to the
        /// caller as pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] g_data_pout;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out g_data_pout);
                pDataOUT = g_data_pout;
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// pDataIN must be an object[]. The integer the service returns is passed straight to the
        /// caller.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// pDataIN must be an object[]. There is no result, so only the exceptions show whether the
        /// call failed.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Ejecutar una consulta SQL
        /// </summary>
        /// <param name="pDataIN">
        ///             pDataIN(0) = Object (CadenaSQL)
        ///                         pDataIN(1) = String (ConnectionString JDBC)
        /// </param>
        /// <param name="pDataOUT">
        ///             Object
        /// </param>
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            // A lost connection or a timeout triggers one reconnect and login through
            // InicializaServer. The query is then repeated once with the same pDataIN, and any
            // failure of that repeat is not wrapped.
            try
            {
                object[] g_data_pout;
                int response = com.EjecutarSQL((object[])pDataIN, out g_data_pout, out pStError);
                pDataOUT = g_data_pout;

                return response;
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] g_data_pout;
                int response = com.EjecutarSQL((object[])pDataIN, out g_data_pout, out pStError);
                pDataOUT = g_data_pout;

                return response;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] g_data_pout;
                int response = com.EjecutarSQL((object[])pDataIN, out g_data_pout, out pStError);
                pDataOUT = g_data_pout;

                return response;
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// There is no retry here. A lost connection or a timeout is reported as an expired
        /// session, so the caller has to reconnect before calling again.
        /// </summary>
        public int procesar(Object pDataIn, out Object pDataOut, out String pStError)
        {
            try
            {
                object[] g_data_pout;
                var response = com.procesar((object[])pDataIn, out g_data_pout, out pStError);
                pDataOut = g_data_pout;
                return response;
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }

        /// <summary>
        /// Follows the same policy as procesar: no reconnect, and both transport failures are
        /// reported with the inactivity text.
        /// </summary>
        public int progreso(Object pDataIn, out Object pDataOut, out String pStError)
        {
            try
            {
                object[] g_data_pout;
                int response = com.progreso((object[])pDataIn, out g_data_pout, out pStError);
                pDataOut = g_data_pout;
                return response;
            }
            catch (FaultException exp)
            {
                throw new COMException(exp.Message);
            }
            catch (CommunicationException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + Message);
            }
            catch (Exception exp)
            {
                throw new COMException(exp.GetType().FullName + "  " + exp.Message);
            }
        }
    }
}
