/*
 * Example command-line client: it points KBiHvint at the server and port in the first two
 * arguments, logs in with the next two, then prints the server date and the provider names.
 */
using System;
using KBiHvintBD;

namespace KactusClient
{
    public class Program
    {
        public static int Main(string[] args)
        {
            KBiHvint servidor = new KBiHvint();
            servidor.Set_Appserver(args[0], args[1]);
            Object vDataOut;
            String vError;
            // A result of 1 means the login failed, and vError holds the message. The program
            // prints it and exits with code 1.
            if (servidor.ProgramLogin(new Object[] { args[2], args[3] }, out vDataOut, out vError) == 1)
            {
                Console.WriteLine(vError);
                return 1;
            }
            Console.WriteLine("Fecha del servidor: " + servidor.BuscarFechaServidor());
            Console.WriteLine("Proveedores: " + servidor.AS_GetProviderNames());
            servidor.Dispose();
            return 0;
        }
    }
}
