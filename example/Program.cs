/*
 * Runs a one-shot client against a KNmIgral server, taking the port, user and password from
 * args[0] to args[2] and printing each result. It exits with 0 on success and with 1 on a refused
 * login or a COMException; fewer than three arguments throw IndexOutOfRangeException, which is not
 * caught here.
 */
using System;
using System.Runtime.InteropServices;
using KNmIgralBD;

namespace Example
{
    // What a Delphi client of Kactus does with KNmIgralBD.KNmIgral: connect, log in, store and read a packet, ask the date.
    public class Program
    {
        public static int Main(String[] args)
        {
            KNmIgral igral = new KNmIgral();
            try
            {
                igral.Set_Appserver("localhost:" + args[0], "KNmIgralBD");
                Object dataOut;
                String txtError;
                // A result of 1 is taken as a refused login, with the reason in txtError; any
                // other value goes on.
                int login = igral.ProgramLogin(new Object[] { args[1], args[2] }, out dataOut, out txtError);
                Console.WriteLine("ProgramLogin: " + login);
                if (login == 1)
                {
                    Console.WriteLine(txtError);
                    return 1;
                }

                byte[] paquete = { 1, 2, 3, 4 };
                int errorCount, recsOut;
                Object ownerData = null, parametros = DBNull.Value;
                // The update and the read use the same provider name, so the read can return the
                // packet just sent.
                igral.AS_ApplyUpdates("dspEmpleados", paquete, 0, out errorCount, ref ownerData);
                Console.WriteLine("AS_ApplyUpdates: " + BitConverter.ToString(paquete) + ", errores " + errorCount);
                Object leido = igral.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, null, ref parametros, ref ownerData);
                // A reply that is not a byte array makes this cast throw InvalidCastException,
                // which the COMException handler does not catch.
                Console.WriteLine("AS_GetRecords: " + BitConverter.ToString((byte[])leido));
                Console.WriteLine("BuscarFechaServidor: " + igral.BuscarFechaServidor().ToString("yyyy-MM-dd HH:mm:ss"));
                igral.Dispose();
                return 0;
            }
            catch (COMException exp)
            {
                Console.WriteLine(exp.Message);
                return 1;
            }
        }
    }
}
