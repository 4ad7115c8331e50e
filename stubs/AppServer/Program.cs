// Stand-in for the Kactus application server: a plain service behind the contract IKNmResceWCF, whose answers are made from what each call sends.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KNmResceBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KactusServer : IKNmResceWCF
    {
        // the providers' data, as a database shared by every session
        static readonly ConcurrentDictionary<string, object> datos = new ConcurrentDictionary<string, object>();
        string usuario;
        string empresa = "";
        readonly List<string> salidas = new List<string>();

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "localhost:8523", args.Length > 1 ? args[1] : "KNmResce");
            Console.WriteLine("Kactus stand-in listening");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Start(string server, string service)
        {
            ServiceHost host = new ServiceHost(typeof(KactusServer));
            host.AddServiceEndpoint(typeof(IKNmResceWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://" + server + "/" + service);
            host.Open();
            return host;
        }

        void Sesion(string llamada)
        {
            if (usuario == null)
                throw new FaultException(llamada + ": la sesión no ha iniciado");
        }

        static string Texto(object valor)
        {
            return valor is byte[] ? Encoding.UTF8.GetString((byte[])valor) : Convert.ToString(valor);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pDataOUT = new object[0];
            pStError = "";
            if (user == "")
            {
                pStError = "ProgramLogin: falta el usuario";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion("Generic");
            pDataOUT = new object[] { usuario, empresa, string.Join(",", salidas) }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Sesion("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Sesion("ActualizarSalidas");
            salidas.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion("BuscarPathProgramaArreglo");
            pDataOUT = pArrPrograma.Select(p => (object)(empresa + "\\" + p + ".exe " + pStParams + " " + pStTipUsua + " " + pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion("GenerarRMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion("AsignaEmpresa");
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion("EjecutarSQL");
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Sesion("AS_ApplyUpdates");
            datos[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Sesion("AS_GetRecords");
            object dato;
            datos.TryGetValue(ProviderName, out dato);
            RecsOut = Count;
            return Texto(dato) + ";" + CommandText + ";" + string.Join(",", Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Sesion("AS_DataRequest");
            return ProviderName + ":" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Sesion("AS_GetProviderNames");
            return string.Join(",", datos.Keys.OrderBy(k => k));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Sesion("AS_GetParams");
            return ProviderName + ":" + Texto(OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Sesion("AS_RowRequest");
            return ProviderName + ":" + Texto(Row) + ":" + RequestType;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Sesion("AS_Execute");
            Params = ProviderName + ":" + CommandText + ":" + Texto(Params);
        }
    }
}
