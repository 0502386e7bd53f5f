// Stand-in for the Kactus application server: hosts IKBiHvintWCF on net.tcp so that KBiHvint has a server to talk to.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KBiHvintBD.ServiceReference;

namespace KactusServer
{
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KactusService : IKBiHvintWCF
    {
        private static Dictionary<string, object> datos = new Dictionary<string, object>();
        private static Dictionary<string, string> comandos = new Dictionary<string, string>();

        private String usuario;
        private String empresa;

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KactusService));
            host.AddServiceEndpoint(typeof(IKBiHvintWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/IKBiHvintWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("KactusServer escuchando en net.tcp://localhost:" + args[0] + "/IKBiHvintWCF");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        private void VerificarSesion()
        {
            if (this.usuario == null)
            {
                throw new FaultException("La sesion no ha iniciado, ingrese con ProgramLogin");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (String.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = new object[0];
                pStError = "Usuario no valido";
                return 1;
            }
            this.usuario = (string)pDataIN[0];
            pDataOUT = new object[] { this.usuario };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.VerificarSesion();
            this.empresa = (string)pDataIN[0];
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.VerificarSesion();
            lock (datos)
            {
                datos[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.VerificarSesion();
            object vPaquete;
            lock (datos)
            {
                datos.TryGetValue(ProviderName, out vPaquete);
            }
            RecsOut = vPaquete == null ? 0 : 1;
            return vPaquete;
        }

        public object AS_GetProviderNames()
        {
            this.VerificarSesion();
            lock (datos)
            {
                return String.Join(",", datos.Keys);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.VerificarSesion();
            lock (comandos)
            {
                comandos[ProviderName] = CommandText;
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.VerificarSesion();
            string vComando;
            lock (comandos)
            {
                comandos.TryGetValue(ProviderName, out vComando);
            }
            return vComando;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.VerificarSesion();
            return String.Join(",", Data);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.VerificarSesion();
            return Row;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.VerificarSesion();
            string vSentencia = pDataIN[0] as string;
            if (String.IsNullOrEmpty(vSentencia))
            {
                pDataOUT = new object[0];
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pDataOUT = new object[] { vSentencia, this.usuario, this.empresa };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.VerificarSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.VerificarSesion();
            return pDataIN.Length;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.VerificarSesion();
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = pArrPrograma[i] + ".exe " + pStParams;
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.VerificarSesion();
            Console.WriteLine("Salida del programa " + pStCodProg + " del usuario " + this.usuario);
        }
    }
}
