/*
 * Declares the COM contract that KNmResce implements for connection setup, login and its custom
 * operations; the AS_ members and Dispose are not part of it.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmResceBD
{
    [ComVisible (true)]
    [Guid("88CC14EE-C1BB-41AC-84A8-95146DF04C88")]
    public interface IKNmResce
    {

        void Set_Appserver(string server, string service);

        /// <summary>
        /// A return of 1 means the login or its connection failed, with the reason in p_txtError.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);
        
        DateTime BuscarFechaServidor();
        
        void ActualizarSalidas(string pStCodProg);
        
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        
        int GenerarRMT(object pDataIN);
        
        void AsignaEmpresa(object pDataIN);
        
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
