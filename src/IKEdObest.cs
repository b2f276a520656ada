/*
 * Declares the COM interface with a fixed GUID through which COM clients set the application
 * server endpoint, log in and call the server's generic, date, program-path, RMT, company and SQL
 * operations. Array arguments are typed object so COM variants can pass, and KEdObest casts them
 * to object[].
 */
using System;
using System.Runtime.InteropServices;

namespace KEdObestBD
{
    // Ligare temprano
    [ComVisible(true)]
    [Guid("1A1C0B40-A5F6-427B-8BBB-6C0A3D41B32E")]
    public interface IKEdObest
    {
        void Set_Appserver(string host, string port);

        #region Login
        /// <summary>
        /// In KEdObest, any nonzero return, including -1 after a timeout, counts as a failed login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        #endregion

        #region Metodos
        int Generic(object pDataIN, out object pDataOUT);

        
        DateTime BuscarFechaServidor();

        
        void ActualizarSalidas(string pStCodProg);

    
        void BuscarPathProgramaArreglo(object pArrPrograma,
                                      string pStParams,
                                      string pStTipUsua,
                                      string pStCodUsua,
                                      out object pDataOUT);

       
        int GenerarRMT(object pDataIN);

       
        void AsignaEmpresa(object pDataIN);

       
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);



        #endregion
    }
}
