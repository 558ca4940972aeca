// Stand-in for the game's two servers, one program: the Photon server on TCP at PHOTON_SERVER and the account web
// server on HTTP at BACKEND_URL, both on this machine.
using System;
using System.Net;
using System.Threading;

string photon = Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "127.0.0.1:5055";
string backend = Environment.GetEnvironmentVariable("BACKEND_URL") ?? "http://127.0.0.1:8080";
new PhotonServer(IPEndPoint.Parse(photon)).Start();
new WebServer(backend).Start();
Console.WriteLine("Photon server on " + photon + ", account web server on " + backend);
Thread.Sleep(Timeout.Infinite);
