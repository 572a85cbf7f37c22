/*
 * Starts the Servidor host once per test class on a free loopback port, and points each test's
 * KNmIgral at it through Set_Appserver. Most tests log in first, because the server faults on any
 * call before ProgramLogin. The tests check that values make the round trip, that server faults
 * arrive as COMException, that a client recovers after the host restarts, and that Dispose ends
 * the connection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmIgralServer;
using Xunit;

namespace KNmIgralBD.Tests
{
    public class ServidorFixture : IDisposable
    {
        /// <summary>
        /// Set once by the constructor; the session test reopens the host on this same port.
        /// </summary>
        public int Puerto;
        /// <summary>
        /// Not readonly, because the session test replaces it with a new host, so Dispose closes
        /// whichever host is current.
        /// </summary>
        public ServiceHost Host;

        public ServidorFixture()
        {
            // Port 0 lets the system pick a free port, which is read and released so that
            // Servidor.Abrir can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Puerto = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Host = Servidor.Abrir(Puerto);
        }

        public void Dispose()
        {
            Host.Close();
        }
    }

    /// <summary>
    /// xUnit shares one fixture across all tests in this class. Servidor keeps packets in static
    /// dictionaries, so data outlives sessions and tests; each test uses its own provider names to
    /// keep apart.
    /// </summary>
    public class KNmIgralTests : IClassFixture<ServidorFixture>
    {
        private readonly ServidorFixture servidor;

        public KNmIgralTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
        }

        private KNmIgral Crear()
        {
            KNmIgral igral = new KNmIgral();
            igral.Set_Appserver("localhost:" + servidor.Puerto, "KNmIgralBD");
            return igral;
        }

        private KNmIgral Conectar()
        {
            KNmIgral igral = Crear();
            Object dataOut;
            String txtError;
            // Login must return 0, or later calls fault with "Sesión no iniciada".
            Assert.Equal(0, igral.ProgramLogin(new Object[] { "ana", "secreto" }, out dataOut, out txtError));
            return igral;
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaUsuarioVacio()
        {
            KNmIgral igral = Crear();
            Object dataOut;
            String txtError;
            Assert.Equal(0, igral.ProgramLogin(new Object[] { "ana", "secreto" }, out dataOut, out txtError));
            // The server answers with a one-element array holding only the user, so the password
            // is not echoed; dataOut arrives typed as Object and needs a cast.
            Assert.Equal(new Object[] { "ana" }, (Object[])dataOut);
            // An empty user name gives 1 together with an error text, even on an instance that is
            // already logged in.
            Assert.Equal(1, igral.ProgramLogin(new Object[] { "", "secreto" }, out dataOut, out txtError));
            Assert.Equal("Usuario requerido", txtError);
        }

        [Fact]
        public void LlamadasDeDataset()
        {
            KNmIgral igral = Conectar();
            byte[] paquete = { 9, 8, 7 };
            int errorCount, recsOut;
            Object ownerData = null, parametros = new Object[] { "p" };
            // The server returns null here, and the test expects it back as DBNull.Value.
            Assert.Equal(DBNull.Value, igral.AS_ApplyUpdates("dspDataset", paquete, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            // Params goes in as Object holding an object[], while the server's contract takes
            // object[].
            Assert.Equal(paquete, igral.AS_GetRecords("dspDataset", -1, out recsOut, 0, "select", ref parametros, ref ownerData));
            Assert.Equal(1, recsOut);
            Assert.Contains("dspDataset", ((String)igral.AS_GetProviderNames()).Split(','));

            // DBNull.Value as Params must give the same packet as a real array.
            parametros = DBNull.Value;
            Assert.Equal(paquete, igral.AS_GetRecords("dspDataset", -1, out recsOut, 0, null, ref parametros, ref ownerData));

            Object valores = "valor";
            // AS_Execute stores Params under its provider name, and AS_GetParams then returns that
            // value.
            igral.AS_Execute("dspExecute", "update", ref valores, ref ownerData);
            Assert.Equal("valor", igral.AS_GetParams("dspExecute", ref ownerData));
            Assert.Equal(paquete, igral.AS_RowRequest("dspDataset", paquete, 1, ref ownerData));
            // The server returns Data.Length, so the 1 shows that DBNull.Value reaches it as a
            // one-element array.
            Assert.Equal(1, igral.AS_DataRequest("dspDataset", DBNull.Value));
        }

        [Fact]
        public void ErroresDelServidor_LleganComoCOMException()
        {
            KNmIgral igral = Conectar();
            int recsOut;
            Object ownerData = null, parametros = DBNull.Value;
            // The server's FaultException for an unknown provider must surface as COMException
            // with the server's text in it.
            COMException error = Assert.Throws<COMException>(() => igral.AS_GetRecords("dspNoExiste", -1, out recsOut, 0, "", ref parametros, ref ownerData));
            Assert.Contains("Proveedor desconocido", error.Message);

            // A fresh client that has not logged in meets the session check on its first call.
            KNmIgral sinLogin = Crear();
            error = Assert.Throws<COMException>(() => sinLogin.BuscarFechaServidor());
            Assert.Contains("Sesión no iniciada", error.Message);
        }

        [Fact]
        public void LlamadasDeNegocio()
        {
            KNmIgral igral = Conectar();
            Object[] datos = { "a", "b" };
            Object dataOut;
            String stError;
            Assert.Equal(2, igral.Generic(datos, out dataOut));
            Assert.Equal(datos, (Object[])dataOut);
            // DBNull.Value reaches the server as a one-element array holding an empty string,
            // which the echo returns.
            Assert.Equal(1, igral.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new Object[] { "" }, (Object[])dataOut);
            // The server's clock is compared with the local one, within a minute either way.
            Assert.InRange(igral.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            igral.BuscarPathProgramaArreglo(datos, "", "A", "ana", out dataOut);
            Assert.Equal(datos, (Object[])dataOut);
            Assert.Equal(2, igral.GenerarRMT(datos));

            Object[] sql = { "select 1", "jdbc:conexion" };
            // EjecutarSQL, procesar and progreso all echo their input; the count is its length and
            // the error text is empty.
            Assert.Equal(2, igral.EjecutarSQL(sql, out dataOut, out stError));
            Assert.Equal(sql, (Object[])dataOut);
            Assert.Equal("", stError);
            Assert.Equal(2, igral.procesar(datos, out dataOut, out stError));
            Assert.Equal(datos, (Object[])dataOut);
            Assert.Equal(2, igral.progreso(datos, out dataOut, out stError));
            Assert.Equal(datos, (Object[])dataOut);
            // These return nothing, so the test only checks that no exception is thrown.
            igral.ActualizarSalidas("NM001");
            igral.AsignaEmpresa(new Object[] { "01" });
        }

        [Fact]
        public void SesionPerdida_IniciaDeNuevoYRepite()
        {
            KNmIgral igral = Conectar();
            byte[] paquete = { 5, 6 };
            int errorCount, recsOut;
            Object ownerData = null, parametros = DBNull.Value;
            igral.AS_ApplyUpdates("dspSesion", paquete, 0, out errorCount, ref ownerData);

            // The new host serves a new per-session Servidor whose session is not yet open, so the
            // next call can only succeed if KNmIgral logs in again and repeats the call. The
            // packet survives because the dictionary is static.
            servidor.Host.Close();
            servidor.Host = Servidor.Abrir(servidor.Puerto);

            Assert.Equal(paquete, igral.AS_GetRecords("dspSesion", -1, out recsOut, 0, "", ref parametros, ref ownerData));
        }

        [Fact]
        public void Dispose_CierraLaConexion()
        {
            KNmIgral igral = Conectar();
            // After Dispose, any call must fail with COMException.
            igral.Dispose();
            Assert.Throws<COMException>(() => igral.BuscarFechaServidor());
        }
    }
}
