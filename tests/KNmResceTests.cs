using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmResceBD;
using Xunit;

namespace Tests
{
    // Each test runs against the stand-in Kactus server, hosted in-process.
    public class KNmResceTests : IDisposable
    {
        const string Server = "localhost:8524";
        ServiceHost host = AppServer.KactusServer.Start(Server, "KNmResce");
        object data;
        string error;
        int count;
        object owner = "dueño";

        public void Dispose()
        {
            host.Close();
        }

        static KNmResce Connect()
        {
            KNmResce component = new KNmResce();
            component.Set_Appserver(Server, "KNmResce");
            return component;
        }

        KNmResce Login()
        {
            KNmResce component = Connect();
            Assert.Equal(0, component.ProgramLogin(new object[] { "ana" }, out data, out error));
            return component;
        }

        /// <summary>
        /// Closing and reopening on the same address leaves components made earlier holding
        /// sessions that the new host does not know.
        /// </summary>
        void Restart()
        {
            host.Close();
            host = AppServer.KactusServer.Start(Server, "KNmResce");
        }

        [Fact]
        public void Set_Appserver_and_ProgramLogin_open_a_session()
        {
            KNmResce component = Connect();
            Assert.Equal(0, component.ProgramLogin(new object[] { "ana" }, out data, out error));
            Assert.Equal(new object[] { "ana" }, data);
            Assert.Equal(1, component.ProgramLogin(new object[] { "" }, out data, out error));
            Assert.Contains("usuario", error);
            Restart();
            // After a restart, a login on the same component answers 1 instead of opening a new
            // session.
            Assert.Equal(1, component.ProgramLogin(new object[] { "ana" }, out data, out error));
        }

        [Fact]
        public void Generic_returns_the_session_and_the_items()
        {
            Assert.Equal(2, Login().Generic(new object[] { "a", 7 }, out data));
            // Login set only the user, so the company and the outputs are empty strings ahead of
            // the two items, and the return is the item count.
            Assert.Equal(new object[] { "ana", "", "", "a", 7 }, data);
        }

        [Fact]
        public void AsignaEmpresa_and_ActualizarSalidas_are_kept_by_the_session()
        {
            KNmResce component = Login();
            component.AsignaEmpresa(new object[] { "EMP01" });
            component.ActualizarSalidas("NM01");
            component.ActualizarSalidas("NM02");
            component.Generic(new object[0], out data);
            Assert.Equal(new object[] { "ana", "EMP01", "NM01,NM02" }, data);
        }

        [Fact]
        public void BuscarFechaServidor_returns_the_server_clock()
        {
            Assert.InRange(Login().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_returns_a_path_a_program()
        {
            KNmResce component = Login();
            component.AsignaEmpresa(new object[] { "EMP01" });
            component.BuscarPathProgramaArreglo(new object[] { "NM01", "NM02" }, "/p", "A", "ana", out data);
            Assert.Equal(new object[] { "EMP01\\NM01.exe /p A ana", "EMP01\\NM02.exe /p A ana" }, data);
        }

        [Fact]
        public void GenerarRMT_and_EjecutarSQL_answer_from_the_items_sent()
        {
            KNmResce component = Login();
            Assert.Equal(3, component.GenerarRMT(new object[] { "RMT", 2026, 12 }));
            Assert.Equal(2, component.EjecutarSQL(new object[] { "SELECT 1", "SELECT 2" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1", "SELECT 2" }, data);
            Assert.Equal("", error);
        }

        [Fact]
        public void AS_ApplyUpdates_stores_what_AS_GetRecords_and_AS_GetProviderNames_return()
        {
            KNmResce component = Login();
            Assert.Equal(DBNull.Value, component.AS_ApplyUpdates("dspA", new byte[] { 65, 66 }, 0, out count, ref owner));
            Assert.Equal(0, count);
            object parameters = new object[] { "p1", 2 };
            // Trace: the stored delta comes back as the text AB, then comes the command, then the
            // items of parameters joined by commas; the count sent, 5, comes back in count.
            Assert.Equal("AB;SELECT;p1,2", component.AS_GetRecords("dspA", 5, out count, 0, "SELECT", ref parameters, ref owner));
            Assert.Equal(5, count);
            // The component hands back an empty string through parameters instead of the array it
            // sent.
            Assert.Equal("", parameters);
            // Only Contains is checked, because the provider store is shared by all sessions and
            // tests, so other names may be listed too.
            Assert.Contains("dspA", ((string)component.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AS_DataRequest_AS_GetParams_AS_RowRequest_and_AS_Execute_answer_from_their_arguments()
        {
            KNmResce component = Login();
            Assert.Equal("dspA:x,1", component.AS_DataRequest("dspA", new object[] { "x", 1 }));
            Assert.Equal("dspA:dueño", component.AS_GetParams("dspA", ref owner));
            Assert.Equal("dspA:fila:2", component.AS_RowRequest("dspA", "fila", 2, ref owner));
            object parameters = "p";
            component.AS_Execute("dspA", "DELETE", ref parameters, ref owner);
            Assert.Equal("dspA:DELETE:p", parameters);
        }

        [Fact]
        public void DBNull_input_is_sent_as_an_empty_item()
        {
            KNmResce component = Login();
            Assert.Equal(1, component.Generic(DBNull.Value, out data));
            Assert.Equal("dspA:", component.AS_DataRequest("dspA", DBNull.Value));
            object parameters = DBNull.Value;
            // dspB was never stored, and the null command and the DBNull parameters each give an
            // empty field, so only the two separators remain.
            Assert.Equal(";;", component.AS_GetRecords("dspB", 1, out count, 0, null, ref parameters, ref owner));
        }

        [Fact]
        public void A_server_fault_becomes_a_COMException_with_its_text()
        {
            COMException ex = Assert.Throws<COMException>(() => Connect().GenerarRMT(new object[] { "RMT" }));
            Assert.Contains("GenerarRMT", ex.Message);
        }

        [Fact]
        public void A_lost_session_is_met_with_a_new_login_and_a_retry()
        {
            KNmResce component = Login();
            Restart();
            object parameters = "p";
            // The restart drops the session, so the component logs in again and repeats the call;
            // only the end is checked, since the stored data for dspC comes first.
            Assert.EndsWith(";SELECT;p", (string)component.AS_GetRecords("dspC", 1, out count, 0, "SELECT", ref parameters, ref owner));
        }

        // Under Mono a dropped connection comes back as a TimeoutException, after which the server may have applied the write
        [Fact]
        public void A_timed_out_write_is_not_sent_again()
        {
            KNmResce updates = Login(), sql = Login();
            Restart();
            // Writes are not retried after a lost session: each one meets the timeout as a
            // COMException naming TimeoutException, and the two components give each write its own
            // lost session.
            Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => updates.AS_ApplyUpdates("dspD", "delta", 0, out count, ref owner)).Message);
            Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error)).Message);
        }

        [Fact]
        public void A_refused_new_login_becomes_a_COMException()
        {
            KNmResce component = Login();
            component.ProgramLogin(new object[] { "" }, out data, out error);
            Restart();
            object parameters = "p";
            COMException ex = Assert.Throws<COMException>(() => component.AS_GetRecords("dspC", 1, out count, 0, "SELECT", ref parameters, ref owner));
            Assert.Equal(error, ex.Message);
        }

        [Fact]
        public void Dispose_closes_the_channel()
        {
            // Dispose on a component that was never pointed at a server must not throw.
            new KNmResce().Dispose();
            KNmResce component = Login();
            component.Dispose();
            // After Dispose the channel is closed, so any call fails with a COMException.
            Assert.Throws<COMException>(() => component.BuscarFechaServidor());
        }
    }
}
