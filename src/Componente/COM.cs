/*
 * Exposes a remote WCF service to COM clients as a registered class, forwarding each call through
 * a channel proxy and turning failures into a COMException. Set_Appserver must run first to build
 * the channel, and ProgramLogin should follow, because both store what InicializaServer needs to
 * rebuild the channel and log in again. Several methods answer a CommunicationException by calling
 * InicializaServer and retrying the call once, while others only report it. Variant arguments
 * arrive as object and are cast or wrapped into object[] before forwarding, with DBNull usually
 * replaced by an array holding one empty string.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmResceBD
{
    /// <summary>
    /// AutoDual lets COM clients bind both early and late to every public member of the class, and
    /// the ProgId is the name they use to create it.
    /// </summary>
    [Guid("BDB01096-E356-4878-BB94-D68EF57166E3"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmResceBD.KNmResce")]
    public class KNmResce : IKNmResce, IDisposable, Midas.IAppServer
    {
        /// <summary>
        /// Text appended to the exception type name when a call times out or, in the later methods,
        /// loses its connection.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel proxy built by Set_Appserver; until then it is null, so a call such as
        /// AS_ApplyUpdates fails with a NullReferenceException that surfaces as a COMException
        /// whose text starts with System.NullReferenceException.
        /// </summary>
        ServiceReference.IKNmResceWCF com;
        public KNmResce()
        { }
        /// <summary>
        /// The last login arguments, kept by ProgramLogin so InicializaServer can replay them;
        /// g_data_out and g_Txterror only receive that replay's outputs.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Connection settings kept by Set_Appserver so InicializaServer can build the channel
        /// again.
        /// </summary>
        string g_server;
        string g_service;
        /// <summary>
        /// Reconnects after a communication failure: builds a fresh channel from the stored
        /// settings, then logs in again with the stored arguments. ProgramLogin turns communication
        /// and timeout failures into status 1, so a second failure while reconnecting reaches the
        /// caller here as a COMException carrying the login error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_service);
            int status = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);

            if (status == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

		public void Set_Appserver(string server, string service)
		{
            // Both settings are stored before the channel is built, so a later InicializaServer
            // can repeat this exact step.
            g_server = server;
            g_service = service;
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmResceWCF>(server, service).Channel;
		}

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region IAppServer Members

        /// <summary>
        /// Forwards an update batch; a null result becomes DBNull.Value so the COM caller receives
        /// a database null instead of an empty reference. Only a CommunicationException is retried,
        /// while a timeout is reported with the inactivity text.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if(result == null)
                    return DBNull.Value;

                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so it is caught first: a
                // fault raised by the service is reported with its own text and never triggers a
                // reconnect.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The retry runs inside the catch clause, so if it fails again that exception
                // leaves the method as it is, without the COMException wrapping of the clauses
                // below.
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                    return DBNull.Value;

                return result;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Forwards a record fetch after normalizing the COM arguments. Unlike the other methods, a
        /// timeout is also answered with a reconnect and one retry.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            // DBNull is replaced before wrapping, so Params of DBNull is sent as { "" } and a
            // scalar such as 5 as { 5 }, while an existing array is sent unchanged.
            if (Params is DBNull)
                Params = "";

            object[] v_ar_Params;

            if(Params is object[])
                v_ar_Params = (object[])Params;
            else
            {
                v_ar_Params = new object[] { Params };
            }

            try
            {
                object result =  com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref v_ar_Params, ref OwnerData);
                // Params is reset to an empty string after each successful call, so parameter
                // values changed by the service are not handed back to the caller.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref v_ar_Params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref v_ar_Params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] v_ar_Data;

            // The cast runs outside the try, so Data that is neither DBNull nor an object[] raises
            // an InvalidCastException rather than a COMException; null passes the cast and is
            // forwarded as null.
            if (!(Data is DBNull))
                v_ar_Data = (object[])Data;
            else
            {
                v_ar_Data = new object[] { "" };
            }


            try
            {
                return com.AS_DataRequest(ProviderName, v_ar_Data);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, v_ar_Data);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// AS_GetProviderNames, AS_GetParams and AS_RowRequest share one pattern: forward the call,
        /// and on a CommunicationException reconnect and repeat it once with the same arguments.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// AS_Execute does not reconnect: a communication failure is reported with the exception's
        /// own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// A faulted WCF channel throws if closed, so it is aborted instead; otherwise Close ends
        /// the session normally. The proxy is cast to IClientChannel because the service interface
        /// alone has no lifetime members.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                System.ServiceModel.IClientChannel channel = (System.ServiceModel.IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
        #endregion

        #region IKNmResce Members

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Arguments are stored before the cast, so InicializaServer replays them even when
                // this call fails.
                g_data_in = p_data_in;
                object[] data_in = (object[])p_data_in;
                object[] data_out;
                int status = com.ProgramLogin(data_in, out data_out, out p_txtError);

                p_data_out = data_out;

                return status;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication and timeout failures are reported through the return value, not
                // thrown: status 1, the message in p_txtError and a boxed 0 as output.
                // InicializaServer relies on this status to detect a failed re-login.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        #endregion

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] v_ar_DataIN;
            // DBNull becomes { "" }; any other value must already be an object[], and this cast
            // runs before the try, so a wrong type is not wrapped as a COMException.
            if (pDataIN is DBNull)
            {
                v_ar_DataIN = new object[] { "" };
            }
            else
            {
                v_ar_DataIN = (object[])pDataIN;
            }

            try
            {
                object[] v_ar_data;
                int status = com.Generic(v_ar_DataIN, out v_ar_data);
                pDataOUT = v_ar_data;
                return status;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Generic and the methods after it, except EjecutarSQL, do not reconnect;
                // communication failures and timeouts both report the exception type name with the
                // inactivity text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // From here the type name and the message are joined by two spaces.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // Casts in these methods sit inside the try, so a wrong argument type becomes a
                // COMException whose text starts with System.InvalidCastException.
                object[] v_ar_Programa = (object[])pArrPrograma;
                object[] v_ar_data;
                com.BuscarPathProgramaArreglo(v_ar_Programa, pStParams, pStTipUsua, pStCodUsua, out v_ar_data);
                pDataOUT = v_ar_data;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] v_ar_data = (object[])pDataIN;
                return com.GenerarRMT(v_ar_data);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] v_ar_data = (object[])pDataIN;
                com.AsignaEmpresa(v_ar_data);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] v_ar_DataOUT;
            int encabezado;
            try
            {
                object[] v_ar_DataIN = (object[])pDataIN;
                encabezado = com.EjecutarSQL(v_ar_DataIN, out v_ar_DataOUT, out pStError);
                pDataOUT = v_ar_DataOUT;
                return encabezado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The only method after ProgramLogin that reconnects and retries once on a
                // communication failure.
                InicializaServer();
                // The array is cast again because the variable declared in the try block is not in
                // scope inside the catch clause.
                object[] v_ar_DataIN = (object[])pDataIN;
                encabezado = com.EjecutarSQL(v_ar_DataIN, out v_ar_DataOUT, out pStError);
                pDataOUT = v_ar_DataOUT;
                return encabezado;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }




    }
}
