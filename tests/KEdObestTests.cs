using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using Xunit;

namespace KEdObestBD.Tests
{
    /// <summary>
    /// Each job of KEdObest, called through IKEdObest and Midas.IAppServer as a COM caller does,
    /// against the stand-in server.
    /// </summary>
    [Collection("server")]
    public class KEdObestTests : IDisposable
    {
        readonly StandInServer server;
        /// <summary>
        /// Instances made by Connected and LoggedIn, which Dispose releases after each test; an
        /// instance made with new directly has to be disposed by its test.
        /// </summary>
        readonly List<KEdObest> created = new List<KEdObest>();

        public KEdObestTests(StandInServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// Each one is disposed after its test, as a COM caller releases it, which ends its session.
        /// </summary>
        KEdObest Connected()
        {
            KEdObest kedObest = new KEdObest();
            created.Add(kedObest);
            ((IKEdObest)kedObest).Set_Appserver("localhost", server.Port);
            return kedObest;
        }

        KEdObest LoggedIn()
        {
            KEdObest kedObest = Connected();
            IKEdObest caller = kedObest;
            Assert.Equal(0, caller.ProgramLogin(new object[] { "ana", "clave" }, out object data, out string error));
            Assert.Equal(new object[] { "ana" }, data);
            return kedObest;
        }

        public void Dispose()
        {
            created.ForEach(kedObest => kedObest.Dispose());
        }

        [Fact]
        public void SetAppserverIsNeededBeforeAnyCall()
        {
            // Not made through Connected, so it is not in created and is disposed at the end of
            // this test.
            KEdObest kedObest = new KEdObest();
            IKEdObest caller = kedObest;
            // With no Set_Appserver there is no channel yet, and both interfaces report that as
            // COMException.
            Assert.Throws<COMException>(() => caller.BuscarFechaServidor());
            Assert.Throws<COMException>(() => ((IAppServer)caller).AS_GetProviderNames());

            caller.Set_Appserver("localhost", server.Port);
            Assert.Equal(0, caller.ProgramLogin(new object[] { "ana", "clave" }, out object data, out string error));
            kedObest.Dispose();
        }

        [Fact]
        public void ProgramLoginIsRefusedWithTheServersTextOrFailsOnANonArray()
        {
            IKEdObest caller = Connected();

            Assert.NotEqual(0, caller.ProgramLogin(new object[] { "ana", "" }, out object data, out string error));
            Assert.Equal("Usuario o clave vacios", error);
            // A plain string instead of an array makes ProgramLogin throw COMException rather than
            // return a refusal code.
            Assert.Throws<COMException>(() => caller.ProgramLogin("ana", out data, out error));

            // A login that times out is refused too. A new channel can't open within a zero operation timeout.
            caller = Connected();
            // Reaches the private channel field to set a zero operation timeout, so the login
            // fails on the client side; KEdObest reports that as a nonzero result with error text
            // rather than an exception.
            FieldInfo com = typeof(KEdObest).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance);
            ((IContextChannel)com.GetValue(caller)).OperationTimeout = TimeSpan.Zero;
            Assert.NotEqual(0, caller.ProgramLogin(new object[] { "ana", "clave" }, out data, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void ServerFaultReachesTheCallerWithItsTextAlone()
        {
            IKEdObest caller = Connected();

            COMException e = Assert.Throws<COMException>(() => caller.GenerarRMT(new object[] { "x" }));
            Assert.Equal("No ha iniciado sesion: GenerarRMT necesita ProgramLogin", e.Message);
            e = Assert.Throws<COMException>(() => ((IAppServer)caller).AS_GetProviderNames());
            Assert.Equal("No ha iniciado sesion: AS_GetProviderNames necesita ProgramLogin", e.Message);
        }

        [Fact]
        public void GenericSendsDBNullAsOneEmptyText()
        {
            IKEdObest caller = LoggedIn();
            Assert.Equal(2, caller.Generic(new object[] { "a", 7 }, out object data));
            Assert.Equal(new object[] { "a", 7 }, data);
            Assert.Equal(1, caller.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
        }

        [Fact]
        public void BuscarFechaServidorAsksTheServer()
        {
            IKEdObest caller = LoggedIn();
            DateTime date = caller.BuscarFechaServidor();
            Assert.True(server.Printed("BuscarFechaServidor"));
            Assert.InRange(date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasRecordsTheProgram()
        {
            IKEdObest caller = LoggedIn();
            caller.AsignaEmpresa(new object[] { "EMP7" });
            caller.ActualizarSalidas("NOM001");
            Assert.True(server.Printed("Salida de NOM001 por ana en EMP7"));
        }

        [Fact]
        public void BuscarPathProgramaArregloFindsOnePathPerProgram()
        {
            IKEdObest caller = LoggedIn();
            caller.BuscarPathProgramaArreglo(new object[] { "NOM001", "CON002" }, "", "A", "ana", out object paths);
            object[] found = Assert.IsType<object[]>(paths);
            Assert.Equal(2, found.Length);
            Assert.Equal("CON002", Path.GetFileName((string)found[1]));
        }

        [Fact]
        public void GenerarRMTSendsItsData()
        {
            IKEdObest caller = LoggedIn();
            Assert.Equal(3, caller.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresaSetsTheSessionsCompany()
        {
            IKEdObest caller = LoggedIn();
            caller.AsignaEmpresa(new object[] { "EMP3" });
            caller.EjecutarSQL(new object[] { "SELECT 1" }, out object data, out string error);
            // EjecutarSQL answers {sql, company}, so item 1 shows the company that AsignaEmpresa
            // stored in this session.
            Assert.Equal("EMP3", ((object[])data)[1]);
        }

        [Fact]
        public void EjecutarSQLAnswersOrRefusesWithTheServersText()
        {
            IKEdObest caller = LoggedIn();
            Assert.Equal(0, caller.EjecutarSQL(new object[] { "SELECT 1" }, out object data, out string error));
            Assert.Equal("SELECT 1", ((object[])data)[0]);
            Assert.NotEqual(0, caller.EjecutarSQL(new object[] { "" }, out data, out error));
            Assert.Equal("No hay texto SQL", error);
        }

        [Fact]
        public void AS_GetProviderNamesListsTheUpdatedProviders()
        {
            IAppServer appServer = LoggedIn();
            object owner = "";
            appServer.AS_ApplyUpdates("Nomina", "delta", 0, out int errors, ref owner);
            Assert.Contains("Nomina", (string)appServer.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetRecordsConvertsItsParamsAndClearsThem()
        {
            IAppServer appServer = LoggedIn();
            object owner = "o";
            object parameters = new object[] { 1, "b" };
            Assert.Equal("'SELECT' {1, 'b'}", appServer.AS_GetRecords("Clientes", -1, out int records, 0, "SELECT", ref parameters, ref owner));
            Assert.Equal(2, records);
            // The ref Params comes back as an empty string, not the array that was sent.
            Assert.Equal("", parameters);

            parameters = 5;
            // A single value is sent as a one-item array: 5 becomes {5} and one record.
            Assert.Equal("'SELECT' {5}", appServer.AS_GetRecords("Clientes", -1, out records, 0, "SELECT", ref parameters, ref owner));
            Assert.Equal(1, records);

            parameters = DBNull.Value;
            Assert.Equal("'' {''}", appServer.AS_GetRecords("Clientes", -1, out records, 0, null, ref parameters, ref owner));
            Assert.Equal(1, records);
        }

        [Fact]
        public void AS_ApplyUpdatesReturnsDBNullForANullReply()
        {
            IAppServer appServer = LoggedIn();
            object owner = "";
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("Clientes", "delta", 0, out int errors, ref owner));
            Assert.Equal(0, errors);
        }

        [Fact]
        public void AS_DataRequestSendsDBNullAsOneEmptyTextAndCastsOtherData()
        {
            IAppServer appServer = LoggedIn();
            Assert.Equal("Clientes {'a', 2}", appServer.AS_DataRequest("Clientes", new object[] { "a", 2 }));
            Assert.Equal("Clientes {''}", appServer.AS_DataRequest("Clientes", DBNull.Value));
            // Data other than DBNull is cast to an array, so a plain string throws
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => appServer.AS_DataRequest("Clientes", "a"));
        }

        [Fact]
        public void AS_GetParamsAsksTheProvider()
        {
            IAppServer appServer = LoggedIn();
            object owner = "dueno";
            Assert.Equal("Clientes 'dueno'", appServer.AS_GetParams("Clientes", ref owner));
        }

        [Fact]
        public void AS_RowRequestSendsTheRow()
        {
            IAppServer appServer = LoggedIn();
            object owner = "dueno";
            Assert.Equal("Clientes {'fila', 2, 'dueno'}", appServer.AS_RowRequest("Clientes", "fila", 2, ref owner));
        }

        [Fact]
        public void AS_ExecuteRunsTheCommand()
        {
            IAppServer appServer = LoggedIn();
            object parameters = "p", owner = "o";
            appServer.AS_Execute("Clientes", "BORRAR 12", ref parameters, ref owner);
            // Received prints its arguments as one array, so the four arguments appear in order
            // inside braces.
            Assert.True(server.Printed("AS_Execute {'Clientes', 'BORRAR 12', 'p', 'o'}"));
        }

        [Fact]
        public void AfterARestartAS_ExecuteFailsButTheOtherProviderCallsLogInAgain()
        {
            IAppServer appServer = LoggedIn();
            server.Restart();

            object parameters = "p", owner = "dueno";
            // AS_Execute is not retried after the lost session and fails with COMException.
            Assert.Throws<COMException>(() => appServer.AS_Execute("Clientes", "BORRAR 12", ref parameters, ref owner));
            Assert.Equal("Clientes 'dueno'", appServer.AS_GetParams("Clientes", ref owner));
            // The printed lines were cleared on restart, so this login is the one KEdObest made
            // again with the credentials it kept, before answering AS_GetParams.
            Assert.True(server.Printed("ProgramLogin {'ana', 'clave'}"));
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            KEdObest kedObest = LoggedIn();
            // This instance is disposed again by the test's Dispose, so a second Dispose must not
            // throw for the test to pass.
            kedObest.Dispose();
            Assert.Throws<COMException>(() => ((IKEdObest)kedObest).GenerarRMT(new object[] { "a" }));
        }
    }
}
