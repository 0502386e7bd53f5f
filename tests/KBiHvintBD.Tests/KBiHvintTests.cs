/*
 * xUnit tests that run KBiHvint against KactusService hosted in-process over loopback net.tcp.
 * Each test instance finds a free port, opens the host there and points the client at it, and
 * Dispose tears the host down. The helpers log in and restart the host on the same port. This lets
 * tests check how the client copes with lost sessions and a closed server, and that service faults
 * reach the caller as COMException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBiHvintBD;
using Xunit;

namespace KBiHvintBD.Tests
{
    public class KBiHvintTests : IDisposable
    {
        private int puerto;
        private ServiceHost host;
        private KBiHvint servidor = new KBiHvint();

        public KBiHvintTests()
        {
            // Port 0 makes the OS choose a free port. The port is read back and the listener is
            // stopped at once so that the host can bind to it.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            this.puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            this.host = KactusServer.KactusService.Abrir(this.puerto);
            this.servidor.Set_Appserver("localhost", this.puerto.ToString());
        }

        public void Dispose()
        {
            // Abort drops the host immediately without waiting for sessions, and several tests
            // have already closed it by this point.
            this.host.Abort();
        }

        /// <summary>
        /// KactusService reads only the first element, the user. The fixed "clave" is just passed
        /// along.
        /// </summary>
        private int Ingresar(string usuario, out Object vDataOut, out String vError)
        {
            return this.servidor.ProgramLogin(new Object[] { usuario, "clave" }, out vDataOut, out vError);
        }

        private void Ingresar(string usuario)
        {
            Object vDataOut;
            String vError;
            Assert.Equal(0, this.Ingresar(usuario, out vDataOut, out vError));
        }

        /// <summary>
        /// Reopening on the same port ends every session, so the new service instance has no
        /// usuario. The static datos and comandos dictionaries survive because only the instances
        /// go away.
        /// </summary>
        private void Reiniciar()
        {
            this.host.Close();
            this.host = KactusServer.KactusService.Abrir(this.puerto);
        }

        [Fact]
        public void ProgramLogin_DevuelveUsuarioOError()
        {
            Object vDataOut;
            String vError;
            Assert.Equal(0, this.Ingresar("ana", out vDataOut, out vError));
            Assert.Equal(new Object[] { "ana" }, (Object[])vDataOut);
            Assert.Equal(1, this.Ingresar("", out vDataOut, out vError));
            Assert.Equal("Usuario no valido", vError);
            // With the host closed, login is expected to report failure with 1 rather than throw.
            this.host.Close();
            Assert.Equal(1, this.Ingresar("ana", out vDataOut, out vError));
        }

        [Fact]
        public void DatosDelProveedor_IdaYVuelta()
        {
            this.Ingresar("ana");
            byte[] vPaquete = { 1, 2, 3 };
            Object vOwner = null;
            int vErrores;
            // The service returns null, which the test expects to arrive as DBNull.Value.
            Assert.Equal(DBNull.Value, this.servidor.AS_ApplyUpdates("clientes", vPaquete, 0, out vErrores, ref vOwner));
            Object vParams = DBNull.Value;
            int vRecs;
            // vParams goes in as DBNull.Value and is expected back as "", although KactusService
            // never assigns Params.
            Assert.Equal(vPaquete, this.servidor.AS_GetRecords("clientes", -1, out vRecs, 0, null, ref vParams, ref vOwner));
            // RecsOut is 1 because a package was just stored under "clientes".
            Assert.Equal(1, vRecs);
            Assert.Equal("", vParams);
            // datos is static and shared by every test, so other provider names may appear in the
            // list. The test only checks membership.
            Assert.Contains("clientes", ((string)this.servidor.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void OtrasLlamadasDelProveedor()
        {
            this.Ingresar("ana");
            Object vParams = "p1";
            Object vOwner = null;
            this.servidor.AS_Execute("ordenes", "delete from ordenes", ref vParams, ref vOwner);
            // AS_GetParams returns the last command that AS_Execute stored for the same provider.
            Assert.Equal("delete from ordenes", this.servidor.AS_GetParams("ordenes", ref vOwner));
            Assert.Equal("a,b", this.servidor.AS_DataRequest("ordenes", new Object[] { "a", "b" }));
            // DBNull.Value as Data is expected to end up as an empty string from the service's
            // comma join.
            Assert.Equal("", this.servidor.AS_DataRequest("ordenes", DBNull.Value));
            Assert.Equal("fila", this.servidor.AS_RowRequest("ordenes", "fila", 0, ref vOwner));
        }

        [Fact]
        public void EjecutarSQL_ConLaEmpresaAsignada()
        {
            this.Ingresar("ana");
            this.servidor.AsignaEmpresa(new Object[] { "E01" });
            Object vDataOut;
            String vError;
            Assert.Equal(0, this.servidor.EjecutarSQL(new Object[] { "select 1" }, out vDataOut, out vError));
            // The service echoes the statement, the session user and the company set by
            // AsignaEmpresa.
            Assert.Equal(new Object[] { "select 1", "ana", "E01" }, (Object[])vDataOut);
        }

        [Fact]
        public void Generic_ConListaYConDBNull()
        {
            this.Ingresar("ana");
            Object vDataOut;
            Assert.Equal(2, this.servidor.Generic(new Object[] { "x", "y" }, out vDataOut));
            Assert.Equal(new Object[] { "x", "y" }, (Object[])vDataOut);
            // DBNull.Value is expected to reach the service as a one-element array holding "", so
            // the returned length is 1.
            Assert.Equal(1, this.servidor.Generic(DBNull.Value, out vDataOut));
            Assert.Equal(new Object[] { "" }, (Object[])vDataOut);
        }

        [Fact]
        public void FechaRutasRMTySalidas()
        {
            this.Ingresar("ana");
            // Server and test share the machine clock, so a one-minute window either side is
            // enough.
            Assert.InRange(this.servidor.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Object vRutas;
            this.servidor.BuscarPathProgramaArreglo(new Object[] { "nomina", "personal" }, "-a", "A", "ana", out vRutas);
            // Each program name gets ".exe " plus the parameters, for example "nomina" becomes
            // "nomina.exe -a".
            Assert.Equal(new Object[] { "nomina.exe -a", "personal.exe -a" }, (Object[])vRutas);
            Assert.Equal(3, this.servidor.GenerarRMT(new Object[] { "r1", "r2", "r3" }));
            // Nothing is asserted here; the call only has to complete without an exception.
            this.servidor.ActualizarSalidas("nomina");
        }

        [Fact]
        public void Reconecta_YIngresaDeNuevo()
        {
            this.Ingresar("ana");
            // After the restart, VerificarSesion would fault a session with no user. The calls
            // below pass only if the client logs in again as "ana" by itself.
            this.Reiniciar();
            Object vParams = "filtro";
            Object vOwner = null;
            int vRecs;
            // "sinDatos" was never stored, so RecsOut is 0.
            this.servidor.AS_GetRecords("sinDatos", -1, out vRecs, 0, "", ref vParams, ref vOwner);
            Assert.Equal(0, vRecs);
            Assert.Equal("", vParams);
            this.Reiniciar();
            Object vDataOut;
            String vError;
            Assert.Equal(0, this.servidor.EjecutarSQL(new Object[] { "select 1" }, out vDataOut, out vError));
            Assert.Equal("ana", ((Object[])vDataOut)[1]);
        }

        [Fact]
        public void Errores_LleganComoCOMException()
        {
            Object vDataOut;
            String vError;
            // With no login, the service's FaultException is expected as a COMException whose
            // message contains the fault text.
            Assert.Contains("La sesion no ha iniciado", Assert.Throws<COMException>(() => this.servidor.Generic(new Object[] { "x" }, out vDataOut)).Message);
            Assert.Equal(1, this.Ingresar("", out vDataOut, out vError));
            this.Reiniciar();
            // The last login used an empty user, so logging in again after the restart is expected
            // to fail, and its error becomes the exception message.
            Assert.Equal("Usuario no valido", Assert.Throws<COMException>(() => this.servidor.EjecutarSQL(new Object[] { "select 1" }, out vDataOut, out vError)).Message);
            this.host.Close();
            // The host stays closed, so the expected message ends with the inactivity text.
            // EndsWith allows for text in front of it.
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", Assert.Throws<COMException>(() => this.servidor.Generic(new Object[] { "x" }, out vDataOut)).Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            this.Ingresar("ana");
            this.servidor.Dispose();
            Object vDataOut;
            // After Dispose, any call is expected to fail with COMException.
            Assert.Throws<COMException>(() => this.servidor.Generic(new Object[] { "x" }, out vDataOut));
        }
    }
}
