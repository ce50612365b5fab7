using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Phone;
using StandInPortal.Portal;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BaseXamarinApp.Tests
{
    /// <summary>
    /// One run of the app as a user has it: the stand-in portal on a free loopback port with a
    /// fresh copy of data.json, and the app started on the stand-in phone with a fresh data
    /// folder, driven by the commands a user types.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        readonly WebApplication _server;
        readonly string _folder;

        public AppSession()
        {
            _folder = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            var data = Path.Combine(_folder, "data.json");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), data);
            // The portal's configuration is not watched: one test run starts many portals.
            Environment.SetEnvironmentVariable("DOTNET_hostBuilder__reloadConfigOnChange", "false");
            _server = PortalHost.Build(new[] { "--urls", "http://127.0.0.1:0", "--data", data });
            _server.StartAsync().Wait();
            Url = _server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Phone = new PhoneHost(Path.Combine(_folder, "phone"), Url);
            Screen = Phone.Start();
        }

        public string Url { get; }

        public PhoneHost Phone { get; private set; }

        public PortalState Portal => _server.Services.GetRequiredService<PortalState>();

        /// <summary>
        /// The screen after the last command.
        /// </summary>
        public string Screen { get; private set; }

        public string Do(params string[] commands)
        {
            foreach (var command in commands)
                Screen = Phone.Execute(command);
            return Screen;
        }

        /// <summary>
        /// Logs in as the seeded customer and creates the PIN 1234, which ends on the dashboard.
        /// </summary>
        public string SignIn()
        {
            return Do("type txtCustomerName jane@example.com", "type txtPassword Secret1!", "tap LOGIN",
                "type pinOne 1", "type pinTwo 2", "type pinThree 3", "type pinFour 4",
                "type pinCnfOne 1", "type pinCnfTwo 2", "type pinCnfThree 3", "type pinCnfFour 4", "tap OK");
        }

        /// <summary>
        /// Runs the commands while the portal refuses the session's key, as a failed network would.
        /// </summary>
        public string Refused(params string[] commands)
        {
            var keys = Portal.Customer(1001).ApiKeys.ToList();
            Portal.Customer(1001).ApiKeys.Clear();
            Do(commands);
            Portal.Customer(1001).ApiKeys.AddRange(keys);
            return Screen;
        }

        /// <summary>
        /// Closes the app and starts it again on the same phone, as a user reopening it.
        /// </summary>
        public string Restart()
        {
            Phone.App.SendSleep();
            Phone.Stop();
            Phone = new PhoneHost(Path.Combine(_folder, "phone"), Url);
            return Screen = Phone.Start();
        }

        public void Dispose()
        {
            Phone.Stop();
            _server.StopAsync().Wait();
            _server.DisposeAsync().AsTask().Wait();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }
}
