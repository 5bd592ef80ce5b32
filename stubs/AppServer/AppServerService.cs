// Stand-in for the Kactus app server: hosts RemoteAppClient's own WCF contract with no business rules,
// every answer computed from what the call sent, so that ComAppServerClient can run here.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using RemoteAppClient.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        // each provider's data packet, shared by all sessions
        static readonly ConcurrentDictionary<string, object> packets = new ConcurrentDictionary<string, object>();

        bool loggedIn;

        public static ServiceHost Open(string address)
        {
            var host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            var host = Open(args[0]);
            Console.WriteLine("Kactus app server stand-in listening at " + args[0]);
            Console.In.ReadToEnd();
            host.Close();
        }

        void CheckSession()
        {
            if (!loggedIn)
                throw new FaultException("No se ha iniciado sesion en el servidor");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario no valido: el usuario esta vacio";
                return 1;
            }
            loggedIn = true;
            pDataOUT = pDataIN;
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            CheckSession();
            packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            CheckSession();
            object packet;
            packets.TryGetValue(ProviderName, out packet);
            RecsOut = packet == null ? 0 : 1;
            return packet;
        }

        public object AS_GetProviderNames()
        {
            CheckSession();
            return string.Join(",", packets.Where(p => p.Value != null).Select(p => p.Key));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            CheckSession();
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            CheckSession();
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CheckSession();
            return Data.Length;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            CheckSession();
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckSession();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckSession();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckSession();
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckSession();
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckSession();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckSession();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Echo(pDataIN, out pDataOUT, out pStError);
        }

        public int ExecRemoteFunction(string FunctionName, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo(pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo(pDataIn, out pDataOut, out pStError);
        }

        int Echo(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            CheckSession();
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }
    }
}
