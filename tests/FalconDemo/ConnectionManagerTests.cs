using System;
using System.IO;
using System.Linq;
using FalconDemo.ViewModel;
using Knx.Bus.Common.Configuration;
using Xunit;

namespace BIG.Tests
{
    // The Falcon demo's connection manager (018): its view models are plain C#, only the WPF
    // views do not run under Mono.
    public class ConnectionManagerTests
    {
        static readonly string Connections = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FalconDemo", "Connections.xml");

        [Fact]
        public void SavedUsbConnectionIsSelectedAgainWithItsAddress()
        {
            File.Delete(Connections);
            try
            {
                ConnectionManagerViewModel manager = new ConnectionManagerViewModel();
                manager.NewConnectionExecuted();
                manager.IndividualAddress = "1.1.250";
                manager.SaveConnectionExecuted();

                manager = new ConnectionManagerViewModel();
                manager.SelectedConnection = manager.ConnectorParameterList.Single(c => c.Type == ConnectorTypes.Usb);
                Assert.Equal("1.1.250", manager.IndividualAddress);
            }
            finally
            {
                File.Delete(Connections);
            }
        }

        [Fact]
        public void ConnectionChangedToUsbWithNoInterfaceGetsTheNewEntryAddress()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Connections));
            File.WriteAllText(Connections, "<Connections><Connection Name=\"Bus\" DisplayName=\"Bus\" Mac=\"\" Text=\"Tunneling,IPAddress=127.0.0.1,IPPort=3671,UseNat=False\" /></Connections>");
            try
            {
                ConnectionManagerViewModel manager = new ConnectionManagerViewModel();
                manager.SelectedConnection = manager.ConnectorParameterList.Single();
                manager.SelectedConnectorType = ConnectorTypes.Usb;
                Assert.Equal("15.15.255", manager.IndividualAddress);
                manager.SaveConnectionExecuted();

                manager = new ConnectionManagerViewModel();
                manager.SelectedConnection = manager.ConnectorParameterList.Single(c => c.Type == ConnectorTypes.Usb);
                Assert.Equal("15.15.255", manager.IndividualAddress);
            }
            finally
            {
                File.Delete(Connections);
            }
        }
    }
}
