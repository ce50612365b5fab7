// Part of the stand-in portal (stubs/Server): the program. It runs the portal until stopped:
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--data FILE]
using StandInPortal.Portal;

PortalHost.Build(args).Run();
