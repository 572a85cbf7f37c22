/*
 * Declares the COM-visible contract that KNmIgral implements. Callers pass untyped Object values,
 * which the implementation casts to object arrays before forwarding each call to a remote service.
 * Set_Appserver has to be called before any other member, because it creates the channel that
 * every other member uses.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmIgralBD
{
    [Guid("10B4BCFF-7E3D-4B54-82D0-F76750ADC782")]
    [ComVisible(true)]
    public interface IKNmIgral
    {
        void Set_Appserver(String valueA, String valueB);
        int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
        int procesar(Object pDataIn, out Object pDataOut, out String pStError);
        int progreso(Object pDataIn, out Object pDataOut, out String pStError);
    }
}
