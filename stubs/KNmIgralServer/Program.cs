// Plain stand-in for the KNmIgral application server of Kactus (a whole host program that can't be had here).
// It hosts IKNmIgralWCF on net.tcp://localhost:{port}/KNmIgralBD and answers from its arguments only,
// so that KNmIgral's calls can run; it has none of the real server's business logic.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KNmIgralBD.ServiceReference;

namespace KNmIgralServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKNmIgralWCF
    {
        private static readonly Dictionary<String, Object> paquetes = new Dictionary<String, Object>();
        private static readonly Dictionary<String, Object> parametros = new Dictionary<String, Object>();
        private bool sesionIniciada;

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IKNmIgralWCF), new NetTcpBinding(), "net.tcp://localhost:" + puerto + "/KNmIgralBD");
            host.Open();
            return host;
        }

        public static void Main(String[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("KNmIgralServer en el puerto " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Llamada(String operacion)
        {
            Console.WriteLine(operacion);
            if (!sesionIniciada)
                throw new FaultException("Sesión no iniciada");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin");
            pDataOUT = null;
            pStError = "";
            if (pDataIN == null || pDataIN.Length == 0 || String.IsNullOrEmpty(pDataIN[0] as String))
            {
                pStError = "Usuario requerido";
                return 1;
            }
            sesionIniciada = true;
            pDataOUT = new object[] { pDataIN[0] };
            return 0;
        }

        public Object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            Llamada("AS_ApplyUpdates " + ProviderName);
            lock (paquetes)
                paquetes[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref Object OwnerData)
        {
            Llamada("AS_GetRecords " + ProviderName);
            lock (paquetes)
            {
                if (!paquetes.ContainsKey(ProviderName))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
                RecsOut = 1;
                return paquetes[ProviderName];
            }
        }

        public Object AS_DataRequest(string ProviderName, object[] Data)
        {
            Llamada("AS_DataRequest " + ProviderName);
            return Data.Length;
        }

        public Object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames");
            lock (paquetes)
                return String.Join(",", paquetes.Keys);
        }

        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            Llamada("AS_GetParams " + ProviderName);
            lock (parametros)
                return parametros[ProviderName];
        }

        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            Llamada("AS_RowRequest " + ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            Llamada("AS_Execute " + ProviderName);
            lock (parametros)
                parametros[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic");
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo");
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa " + String.Join(",", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL");
            return Eco(pDataIN, out pDataOUT, out pStError);
        }

        public int procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Llamada("procesar");
            return Eco(pDataIn, out pDataOut, out pStError);
        }

        public int progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Llamada("progreso");
            return Eco(pDataIn, out pDataOut, out pStError);
        }

        private int Eco(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
