// Plays the part of the Delphi MIDAS client: creates KNmResceBD.KNmResce and calls each job once.
using System;
using KNmResceBD;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Renders a result for the console: DBNull, which the component gives back where the
        /// server answered with null, prints as the word DBNull, an object array as its items in
        /// brackets, and anything else through Convert.ToString.
        /// </summary>
        static string Show(object value)
        {
            if (value is DBNull)
                return "DBNull";
            return value is object[] ? "[" + string.Join(", ", (object[])value) + "]" : Convert.ToString(value);
        }

        /// <summary>
        /// Expects the server as host:port, the service name and the user in args, in that order;
        /// with fewer than three arguments the run ends in an IndexOutOfRangeException.
        /// </summary>
        public static void Main(string[] args)
        {
            KNmResce server = new KNmResce();
            server.Set_Appserver(args[0], args[1]);
            object data;
            string error;
            Console.WriteLine("ProgramLogin: " + server.ProgramLogin(new object[] { args[2] }, out data, out error) + " " + Show(data) + " " + error);
            server.AsignaEmpresa(new object[] { "EMP01" });
            Console.WriteLine("AsignaEmpresa: EMP01");
            server.ActualizarSalidas("NMNOMINA");
            Console.WriteLine("ActualizarSalidas: NMNOMINA");
            Console.WriteLine("Generic: " + server.Generic(new object[] { "consulta", 7 }, out data) + " " + Show(data));
            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            server.BuscarPathProgramaArreglo(new object[] { "NMNOMINA", "NMLIQUID" }, "/p", "A", args[2], out data);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Show(data));
            Console.WriteLine("GenerarRMT: " + server.GenerarRMT(new object[] { "RMT", 2026, 12 }));
            Console.WriteLine("EjecutarSQL: " + server.EjecutarSQL(new object[] { "UPDATE nm_emple SET est = 'A'" }, out data, out error) + " " + Show(data) + " " + error);
            object owner = "dueño", parameters = "p1";
            int count;
            Console.WriteLine("AS_ApplyUpdates: " + Show(server.AS_ApplyUpdates("dspEmpleados", "delta de empleados", 0, out count, ref owner)) + " errores " + count);
            Console.WriteLine("AS_GetRecords: " + server.AS_GetRecords("dspEmpleados", 10, out count, 0, "SELECT * FROM nm_emple", ref parameters, ref owner) + " registros " + count);
            Console.WriteLine("AS_DataRequest: " + server.AS_DataRequest("dspEmpleados", new object[] { "dato" }));
            Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());
            Console.WriteLine("AS_GetParams: " + server.AS_GetParams("dspEmpleados", ref owner));
            Console.WriteLine("AS_RowRequest: " + server.AS_RowRequest("dspEmpleados", "fila", 1, ref owner));
            // AS_GetRecords can hand back another value through its ref parameters, so the
            // argument is set again before AS_Execute, whose answer replaces it and is printed
            // below.
            parameters = "p2";
            server.AS_Execute("dspEmpleados", "DELETE FROM nm_temp", ref parameters, ref owner);
            Console.WriteLine("AS_Execute: " + parameters);
            server.Dispose();
            Console.WriteLine("Dispose: ok");
        }
    }
}
