using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using AppServer;
using RemoteAppClient;
using Xunit;

namespace RemoteAppClient.Tests
{
    // The stand-in app server on a port of its own, and a client connected to it as the Delphi caller does.
    sealed class Session : IDisposable
    {
        /// <summary>
        /// Interlocked.Increment gives each Session a distinct port, the first being 18731, so
        /// tests running in parallel never share a host.
        /// </summary>
        static int lastPort = 18730;
        /// <summary>
        /// This is the host:port form that Set_Appserver takes. Url adds the scheme and the service
        /// name.
        /// </summary>
        readonly string address = "localhost:" + Interlocked.Increment(ref lastPort);
        ServiceHost host;
        public readonly ComAppServerClient Client = new ComAppServerClient();

        public Session(string user = "maria")
        {
            // The host is opened before the client is pointed at it, and Url must name the same
            // service as the Set_Appserver call below.
            host = AppServerService.Open(Url);
            Client.Set_Appserver(address, "KNmLiqqe");
            object dataOut;
            string error;
            // A null user skips the login, which LoginTests rely on.
            if (user != null)
                Assert.Equal(0, Client.ProgramLogin(new object[] { user }, out dataOut, out error));
        }

        string Url { get { return "net.tcp://" + address + "/KNmLiqqe"; } }

        // the server loses every session
        public void Restart()
        {
            // Abort drops open sessions without waiting. The reopened host gives new per-session
            // instances, whose login flag is false, while the static packets survive.
            host.Abort();
            host = AppServerService.Open(Url);
        }

        public object Apply(string provider, string packet)
        {
            object ownerData = null;
            int errors;
            object result = Client.AS_ApplyUpdates(provider, Encoding.UTF8.GetBytes(packet), -1, out errors, ref ownerData);
            Assert.Equal(0, errors);
            return result;
        }

        public object GetRecords(string provider, string commandText, ref object param)
        {
            object ownerData = null;
            int recsOut;
            object records = Client.AS_GetRecords(provider, -1, out recsOut, 0, commandText, ref param, ref ownerData);
            Assert.Equal(1, recsOut);
            return Encoding.UTF8.GetString((byte[])records);
        }

        public void Dispose()
        {
            Client.Dispose();
            host.Abort();
        }
    }

    public class LoginTests : IDisposable
    {
        readonly Session s = new Session(null);
        object dataOut;
        string error;

        public void Dispose() { s.Dispose(); }

        [Fact]
        public void Set_Appserver_connects_to_the_server()
        {
            // The only sign of a connection before login is the server's own refusal text arriving
            // as a COMException.
            Assert.Equal("No se ha iniciado sesion en el servidor", Assert.Throws<COMException>(() => s.Client.ActualizarSalidas("PROG01")).Message);
        }

        [Fact]
        public void ProgramLogin_logs_in()
        {
            Assert.Equal(0, s.Client.ProgramLogin(new object[] { "maria", "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { "maria", "clave" }, (object[])dataOut);
            s.Client.ActualizarSalidas("PROG01");
        }

        [Fact]
        public void A_refused_login_returns_1_with_the_servers_text()
        {
            Assert.Equal(1, s.Client.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Usuario no valido: el usuario esta vacio", error);
        }

        [Fact]
        public void A_fault_reaches_the_caller_as_COMException_with_its_text()
        {
            // The three calls have different shapes: a MIDAS call with ref arguments, an int call
            // with an out argument, and a DateTime call. Each is expected to surface the same
            // fault text.
            object param = "", ownerData = null;
            int recsOut;
            Action[] calls =
            {
                () => s.Client.AS_GetRecords("Clients", -1, out recsOut, 0, "", ref param, ref ownerData),
                () => s.Client.Generic(new object[] { "x" }, out dataOut),
                () => s.Client.BuscarFechaServidor(),
            };
            foreach (var call in calls)
                Assert.Equal("No se ha iniciado sesion en el servidor", Assert.Throws<COMException>(call).Message);
        }
    }

    public class ComAppServerClientTests : IDisposable
    {
        readonly Session s = new Session();
        object dataOut, ownerData = "owner", param = "";
        string error;

        public void Dispose() { s.Dispose(); }

        [Fact]
        public void AS_GetRecords_mends_null_CommandText_and_DBNull_Params()
        {
            s.Apply("Orders", "order rows");
            param = DBNull.Value;
            Assert.Equal("order rows", s.GetRecords("Orders", null, ref param));
            Assert.Equal("", param);
        }

        [Fact]
        public void AS_ApplyUpdates_keeps_the_packet_and_answers_DBNull_for_null()
        {
            Assert.Same(DBNull.Value, s.Apply("Invoices", "invoice rows"));
            param = new object[] { "2026" };
            Assert.Equal("invoice rows", s.GetRecords("Invoices", "SELECT", ref param));
            Assert.Equal("", param);
            // on Mono a call on a lost session times out, and a timeout may come after the server applied the delta: it is not sent again
            s.Restart();
            // After the restart the lost session makes this call time out. The test expects the
            // timeout message rather than a silent second apply.
            Assert.Contains("tiempo de inactividad", Assert.Throws<COMException>(() => s.Apply("Invoices", "invoice rows again")).Message);
        }

        [Fact]
        public void AS_GetProviderNames_lists_the_providers_with_a_packet()
        {
            s.Apply("Suppliers", "supplier rows");
            // Contains is used because packets are shared by all hosts in the process, so other
            // tests' providers appear in the list too.
            Assert.Contains("Suppliers", ((string)s.Client.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AS_GetParams_answers_with_the_providers_params()
        {
            Assert.Equal("owner", s.Client.AS_GetParams("Clients", ref ownerData));
        }

        [Fact]
        public void AS_RowRequest_sends_the_row()
        {
            Assert.Equal(new byte[] { 7 }, s.Client.AS_RowRequest("Clients", new byte[] { 7 }, 0, ref ownerData));
        }

        [Fact]
        public void AS_DataRequest_sends_DBNull_as_one_empty_item()
        {
            Assert.Equal(3, s.Client.AS_DataRequest("Clients", new object[] { "a", "b", "c" }));
            Assert.Equal(1, s.Client.AS_DataRequest("Clients", DBNull.Value));
        }

        [Fact]
        public void AS_Execute_sends_the_command()
        {
            s.Client.AS_Execute("Clients", "DELETE FROM CLIENTS", ref param, ref ownerData);
            Assert.Equal("DELETE FROM CLIENTS", ownerData);
        }

        [Fact]
        public void Generic_sends_DBNull_as_one_empty_item()
        {
            Assert.Equal(2, s.Client.Generic(new object[] { "x", 1 }, out dataOut));
            Assert.Equal(new object[] { "x", 1 }, (object[])dataOut);
            Assert.Equal(1, s.Client.Generic(DBNull.Value, out dataOut));
            // The one item sent for DBNull is an empty string.
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_answers_the_servers_date()
        {
            // A one-minute window on either side is allowed because the test and the server read
            // the same clock.
            Assert.InRange(s.Client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_reaches_the_server()
        {
            s.Client.ActualizarSalidas("PROG01");
        }

        [Fact]
        public void BuscarPathProgramaArreglo_sends_the_programs()
        {
            s.Client.BuscarPathProgramaArreglo(new object[] { "PROG01" }, "", "U", "maria", out dataOut);
            Assert.Equal(new object[] { "PROG01" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_sends_its_data()
        {
            Assert.Equal(3, s.Client.GenerarRMT(new object[] { "r", "m", "t" }));
        }

        [Fact]
        public void AsignaEmpresa_reaches_the_server()
        {
            s.Client.AsignaEmpresa(new object[] { "EMP01" });
        }

        [Fact]
        public void EjecutarSQL_sends_its_data()
        {
            Assert.Equal(0, s.Client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
            // a timeout may come after the server ran the statement: it is not run again
            s.Restart();
            // The timeout is expected to surface as a COMException whose text contains the
            // server's inactivity wording.
            Assert.Contains("tiempo de inactividad", Assert.Throws<COMException>(() => s.Client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error)).Message);
        }

        [Fact]
        public void ExecRemoteFunction_sends_its_data()
        {
            Assert.Equal(0, s.Client.ExecRemoteFunction("Total", new object[] { 2, 3 }, out dataOut, out error));
            Assert.Equal(new object[] { 2, 3 }, (object[])dataOut);
        }

        [Fact]
        public void Progreso_sends_its_data()
        {
            Assert.Equal(0, s.Client.Progreso(new object[] { 50 }, out dataOut, out error));
            Assert.Equal(new object[] { 50 }, (object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void A_lost_session_is_opened_again_with_the_last_login()
        {
            s.Apply("Stock", "stock rows");
            // After the restart the server has no session. The client is expected to log in again
            // as "maria" and retry, and the packet is still there because packets is static.
            s.Restart();
            Assert.Equal("stock rows", s.GetRecords("Stock", "", ref param));
        }

        [Fact]
        public void A_refused_login_again_throws_COMException_with_the_servers_text()
        {
            // The refused empty user becomes the last login, so the automatic re-login after the
            // restart replays it. The server's refusal text is then expected as the exception
            // message.
            s.Client.ProgramLogin(new object[] { "" }, out dataOut, out error);
            s.Restart();
            var e = Assert.Throws<COMException>(() => s.GetRecords("Stock", "", ref param));
            Assert.Equal("Usuario no valido: el usuario esta vacio", e.Message);
        }

        [Fact]
        public void Dispose_closes_the_connection()
        {
            s.Client.Dispose();
            // A call after Dispose is expected to surface the ObjectDisposedException inside a
            // COMException's message.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => s.Client.BuscarFechaServidor()).Message);
        }
    }
}
