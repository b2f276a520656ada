// Plays the COM caller: creates KEdObest and uses it through IKEdObest and Midas.IAppServer.
// Usage: dotnet run --project example -- HOST PORT USER PASSWORD
using System;
using KEdObestBD;

KEdObest kedObest = new KEdObest();
IKEdObest server = kedObest;
Midas.IAppServer appServer = kedObest;

server.Set_Appserver(args[0], args[1]);
if (server.ProgramLogin(new object[] { args[2], args[3] }, out object dataOut, out string error) != 0)
{
    Console.WriteLine("Login refused: " + error);
}
else
{
    Console.WriteLine("Server date: " + server.BuscarFechaServidor());
    object ownerData = "example";
    Console.WriteLine("Provider answer: " + appServer.AS_GetParams("Clientes", ref ownerData));
}
kedObest.Dispose();
