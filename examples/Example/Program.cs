// Does what the Delphi MIDAS client does: Example.exe host:port service user
using System;
using System.Runtime.InteropServices;
using System.Text;
using RemoteAppClient;

class Program
{
    static string Show(object value)
    {
        if (value is object[] items)
            return "{ " + string.Join(", ", Array.ConvertAll(items, Show)) + " }";
        if (value is byte[] bytes)
            return "packet \"" + Encoding.UTF8.GetString(bytes) + "\"";
        return value == null ? "null" : value is DBNull ? "DBNull.Value" : value.ToString();
    }

    static void Main(string[] args)
    {
        using (var client = new ComAppServerClient())
        {
            IComAppServer server = client;
            Midas.IAppServer midas = client;
            object dataOut, ownerData, param;
            // The client is used through both interfaces it implements: IComAppServer for the
            // server's own calls and Midas.IAppServer for the provider calls.
            string error;
            int count;

            // Set_Appserver comes before every other call here. Among the command-line arguments,
            // args[0] is the host:port and args[1] is the service name.
            server.Set_Appserver(args[0], args[1]);
            Console.WriteLine("1 Set_Appserver: " + args[0] + "/" + args[1]);
            try
            {
                server.BuscarFechaServidor();
            }
            catch (COMException e)
            {
                Console.WriteLine("20 fault before login: " + e.Message);
            }
            int login = server.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
            Console.WriteLine("2 ProgramLogin: " + login + " " + Show(dataOut) + " " + error);
            // Returning here still disposes the client through the using block, but it skips the
            // closing line at the end of Main.
            if (login != 0)
                return;

            ownerData = "owner";
            Console.WriteLine("4 AS_ApplyUpdates: " + Show(midas.AS_ApplyUpdates("Clients", Encoding.UTF8.GetBytes("client rows"), -1, out count, ref ownerData)) + ", errors " + count);
            // DBNull Params goes through the client, and the tests expect the client to hand ""
            // back in its place. The same holds for the null CommandText on the next line.
            param = DBNull.Value;
            object records = midas.AS_GetRecords("Clients", -1, out count, 0, null, ref param, ref ownerData);
            Console.WriteLine("3 AS_GetRecords: " + Show(records) + ", records " + count + ", Params \"" + param + "\"");
            Console.WriteLine("5 AS_GetProviderNames: " + Show(midas.AS_GetProviderNames()));
            ownerData = "params of Clients";
            Console.WriteLine("6 AS_GetParams: " + Show(midas.AS_GetParams("Clients", ref ownerData)));
            Console.WriteLine("7 AS_RowRequest: " + Show(midas.AS_RowRequest("Clients", Encoding.UTF8.GetBytes("row 7"), 0, ref ownerData)));
            Console.WriteLine("8 AS_DataRequest: " + Show(midas.AS_DataRequest("Clients", new object[] { "a", "b", "c" })));
            midas.AS_Execute("Clients", "DELETE FROM CLIENTS", ref param, ref ownerData);
            Console.WriteLine("9 AS_Execute: OwnerData " + Show(ownerData));
            // Generic returns the item count (2 here) and echoes the array into dataOut.
            Console.WriteLine("10 Generic: " + server.Generic(new object[] { "x", 1 }, out dataOut) + " " + Show(dataOut));
            Console.WriteLine("11 BuscarFechaServidor: " + server.BuscarFechaServidor());
            server.ActualizarSalidas("PROG01");
            Console.WriteLine("12 ActualizarSalidas: done");
            server.BuscarPathProgramaArreglo(new object[] { "PROG01", "PROG02" }, "", "U", args[2], out dataOut);
            Console.WriteLine("13 BuscarPathProgramaArreglo: " + Show(dataOut));
            Console.WriteLine("14 GenerarRMT: " + server.GenerarRMT(new object[] { "r", "m", "t" }));
            server.AsignaEmpresa(new object[] { "EMP01" });
            Console.WriteLine("15 AsignaEmpresa: done");
            Console.WriteLine("16 EjecutarSQL: " + server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error) + " " + Show(dataOut) + " \"" + error + "\"");
            Console.WriteLine("17 ExecRemoteFunction: " + server.ExecRemoteFunction("Total", new object[] { 2, 3 }, out dataOut, out error) + " " + Show(dataOut) + " \"" + error + "\"");
            Console.WriteLine("18 Progreso: " + server.Progreso(new object[] { 50 }, out dataOut, out error) + " " + Show(dataOut) + " \"" + error + "\"");
        }
        // This line is reached only when the login returned 0, after the using block has disposed
        // the client.
        Console.WriteLine("21 Dispose: connection closed");
    }
}
