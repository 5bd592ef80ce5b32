/*
 * Exposes a WCF session service to COM callers. Each public method forwards its arguments to the
 * channel held in com, adapting COM-style values such as DBNull and untyped objects to the
 * object[] parameters the contract expects, and turns failures into COMException. Set_Appserver
 * must run first to build the channel, and ProgramLogin then records its input; InicializaServer
 * replays both. Several methods answer a CommunicationException by rebuilding the channel, logging
 * in again and repeating the call once, while the others only report the error. Dispose closes or
 * aborts the channel.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.ServiceModel.Channels;

using KactusDiscovery;       

namespace RemoteAppClient
{
    /// <summary>
    /// AutoDual generates a class interface so COM clients can bind to the public members early or
    /// late; the Guid and ProgId give the identity COM uses to create the class, so changing them
    /// changes what clients must ask for.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("016605FF-7C91-4E8B-BE3B-06F993AD9828")]
    [ComVisible(true)]
    [ProgId("KNmLiqqeBD.KNmLiqqe")]
    public class ComAppServerClient : IComAppServer, Midas.IAppServer , IDisposable
    {
        /// <summary>
        /// Text appended to the exception type name when a timeout or connection error is reported;
        /// it tells the user the inactivity limit was exceeded and to log in again.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Channel proxy for the service contract; it stays null until Set_Appserver runs, so a
        /// service method called earlier fails with a NullReferenceException that the general catch
        /// turns into a COMException.
        /// </summary>
        private ServiceReference.IAppServerService com;

        public ComAppServerClient()
        {
           
        }

        /// <summary>
        /// Reconnects after a lost session by building a fresh channel from the stored
        /// Set_Appserver values and replaying the stored login input, so both must have been set
        /// earlier. A login result of 1 is raised as a COMException carrying the service error
        /// text. A connection failure during the replay makes ProgramLogin return 0, so no
        /// exception is raised here.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Stores the two values so InicializaServer can rebuild the channel later, then replaces
        /// com with the Channel of a new ServiceWrapper.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB) 
        {
            g_valueA = valueA;
            g_valueB = valueB;

            this.com = new ServiceWrapper<ServiceReference.IAppServerService>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Last input given to ProgramLogin, replayed by InicializaServer.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Outputs of a replayed login; g_Txterror becomes the COMException text when the replay
        /// returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Values last passed to Set_Appserver, kept for reconnection.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        /// <summary>
        /// Forwards the update request; a null result is returned as DBNull.Value, so COM callers
        /// receive a variant rather than a null reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object objResult;
            try
            {
                objResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objResult == null)
                    return DBNull.Value;
                else
                    return objResult;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException and is caught first, so
                // faults reported by the service keep their own message and never trigger a
                // reconnect.
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // The session was lost: reconnect, log in again and repeat the call once. An
                // exception from this second attempt leaves the method as it is, without being
                // wrapped in a COMException.
                InicializaServer();
                objResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objResult == null)
                    return DBNull.Value;
                else
                    return objResult;
            }
            catch (TimeoutException e)
            {
                // Type name and Message are joined without a space, e.g. System.TimeoutException
                // followed directly by the message text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                // Any other failure keeps its type name in the text, so the COM caller can tell
                // what kind of error occurred.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments before the call: a null CommandText becomes an empty string
        /// and Params is turned into the object[] the contract needs. Unlike most methods here, a
        /// timeout also triggers a reconnect and one retry.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
           
            if(CommandText  == null)
                CommandText = "";

            // A DBNull Params becomes an empty string, which the next step wraps, giving { "" }.
            if(Params is DBNull)
                Params = "";

            object[] objParams;
            // An object[] is sent as is; any other value is wrapped as a single element, e.g.
            // Params = 5 gives { 5 }.
            if (Params is object[] && !(Params is DBNull))
            {
                objParams = (object[])Params;
            }
            else
            {
                objParams = new object[1];
                objParams[0] = Params;
            }

            try
            {
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                // Params is set to an empty string after the call, so whatever the service wrote
                // into objParams is not handed back to the caller; the retry paths do the same.
                Params = "";
                return objResult;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return objResult;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return objResult;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object[]. The cast runs before the try, so any other type
        /// raises InvalidCastException directly instead of a COMException. DBNull is sent as { ""
        /// }.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] objData;
            if (!(Data is DBNull))
            {
                objData = (object[])Data;
            }
            else
            {
                objData = new object[1];
                objData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, objData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, objData);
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

        /// <summary>
        /// Plain forward with the shared handling: faults keep their message, a lost connection
        /// reconnects and retries once, and timeouts and other errors carry the exception type
        /// name.
        /// </summary>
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
            catch (CommunicationException e)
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

        /// <summary>
        /// Same pattern as AS_GetProviderNames; OwnerData is passed by reference, so the value the
        /// service returns reaches the caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
               
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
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
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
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

        /// <summary>
        /// No reconnect here: a communication failure is reported at once with its own message
        /// rather than the type name.
        /// </summary>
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

        /// <summary>
        /// Records the input in g_data_in before calling, so InicializaServer can replay exactly
        /// this login. p_data_in must be an object[]; any other type ends in a COMException from
        /// the general catch.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] pDataOut;
                int result = com.ProgramLogin((object[])p_data_in, out pDataOut, out p_txtError);
                p_data_out = pDataOut;
                return result;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Connection problems and timeouts do not throw: the caller gets 0 as the result,
                // the boxed integer 0 as output and the error text in p_txtError.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as { "" }; anything else is cast to object[] outside the try. There
        /// is no reconnect: communication errors and timeouts both report the type name with
        /// Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] DataIn;
            if (pDataIN is DBNull)
            {
                DataIn = new object[1];
                DataIn[0] = "";
            }
            else
            {
                DataIn = (object[])pDataIN;
            }

            try
            {
                object[] DataOut;
                int result = com.Generic(DataIn, out DataOut);
                pDataOUT = DataOut;
                return result;                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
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

        /// <summary>
        /// From here on the error text puts two spaces between the type name and the message. Of
        /// the methods below, only EjecutarSQL and Progreso reconnect.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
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

        /// <summary>
        /// The contract's typed object[] output is assigned to the untyped out parameter that COM
        /// expects.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataOUT2;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUT2);
                pDataOUT = pDataOUT2;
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

        /// <summary>
        /// pDataIN is cast inside the try, so a non-array input is reported as a COMException
        /// naming InvalidCastException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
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
                com.AsignaEmpresa((object[])pDataIN);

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

        /// <summary>
        /// A lost connection reconnects, logs in again and repeats the query once; timeouts are
        /// only reported.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataOUT2;
                int result = com.EjecutarSQL((object[])pDataIN, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                object[] pDataOUT2;
                int result = com.EjecutarSQL((object[])pDataIN, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return result;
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

        /// <summary>
        /// No reconnect; both connection errors and timeouts are reported with Message.
        /// </summary>
        public int ExecRemoteFunction(string FunctionName, object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataOut2;
                int result = com.ExecRemoteFunction(FunctionName, (object[])pDataIn, out pDataOut2, out pStError);
                pDataOut = pDataOut2;
                return result; 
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

        /// <summary>
        /// Both a lost connection and a timeout reconnect and retry once, as in AS_GetRecords.
        /// </summary>
        public int Progreso(object pDataIn , out object pDataOut, out string pStError)
        {
            try
            {                
                object[] pDataOut2;
                int result = com.Progreso((object[])pDataIn , out  pDataOut2 , out pStError);
                pDataOut = pDataOut2;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                object[] pDataOut2;
                int result = com.Progreso((object[])pDataIn, out pDataOut2, out pStError);
                pDataOut = pDataOut2;
                return result;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                object[] pDataOut2;
                int result = com.Progreso((object[])pDataIn, out pDataOut2, out pStError);
                pDataOut = pDataOut2;
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Close on a faulted WCF channel throws, so a faulted channel is aborted instead, while
        /// any other state is closed normally. Nothing happens if Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }
            }
        }

    }  

}
