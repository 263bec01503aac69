using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using BIG.Database;
using BIG.Database.Classes;
using BIG.ETS.Import;
using BIG.Shared.Classes;
using Xunit;

namespace BIG.Tests
{
    // An ETS project export imported as the console's ETSImport form does it (ImportETS56 with the
    // console's logger and BIGQuery), against the SQL Server stand-in. The .knxproj is made here:
    // a ZIP of knx_master.xml, P-0001/project.xml (three-level group addresses) and P-0001/0.xml.
    public class ETSImportTests
    {
        const string Ns = "http://knx.org/xml/project/20";

        const string Master =
            "<KNX xmlns=\"" + Ns + "\"><MasterData><Manufacturers>" +
            "<Manufacturer Id=\"M-0083\" Name=\"MDT technologies\" />" +
            "</Manufacturers></MasterData></KNX>";

        const string ProjectInformation =
            "<KNX xmlns=\"" + Ns + "\"><Project Id=\"P-0001\">" +
            "<ProjectInformation Name=\"Test house\" GroupAddressStyle=\"ThreeLevel\" />" +
            "</Project></KNX>";

        // Main group 1 "Lights", middle group 1/1 "Ground floor", addresses 1/1/1 and 1/1/2
        // (handles 2305 and 2306: main << 11 | middle << 8 | sub).
        const string Installation =
            "<KNX xmlns=\"" + Ns + "\"><Project Id=\"P-0001\"><Installations><Installation Name=\"\">" +
            "<GroupAddresses><GroupRanges>" +
            "<GroupRange Id=\"P-0001-0_GR-1\" Name=\"Lights\" RangeStart=\"2048\" RangeEnd=\"4095\">" +
            "<GroupRange Id=\"P-0001-0_GR-2\" Name=\"Ground floor\" RangeStart=\"2304\" RangeEnd=\"2559\">" +
            "<GroupAddress Id=\"P-0001-0_GA-1\" Address=\"2305\" Name=\"Kitchen light\" DatapointType=\"DPST-1-1\" />" +
            "<GroupAddress Id=\"P-0001-0_GA-2\" Address=\"2306\" Name=\"Kitchen dimmer\" DatapointType=\"DPST-5-1\" />" +
            "</GroupRange></GroupRange>" +
            "</GroupRanges></GroupAddresses>" +
            "</Installation></Installations></Project></KNX>";

        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ETSImportTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        static string MakeProject(string folder)
        {
            string file = Path.Combine(folder, "Test house.knxproj");
            using (FileStream stream = File.Create(file))
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (var entry in new[] { new[] { "knx_master.xml", Master }, new[] { "P-0001/project.xml", ProjectInformation }, new[] { "P-0001/0.xml", Installation } })
                {
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry[0]).Open(), new UTF8Encoding(false)))
                        writer.Write(entry[1]);
                }
            }
            return file;
        }

        static ImportETS56 NewImport(string folder, string instanceGuid, out BIGQuery query)
        {
            Logger logger = new Logger(folder, "ETSImportTests", 0);
            query = new BIGQuery(ref logger, TestDatabase.ConnectionString, false);
            query.LoadKnownDevice(true, false);
            ImportETS56 import = new ImportETS56(logger, query);
            import.FalconGatewayInstanceGuid = instanceGuid;
            import.UserName = "admin";
            import.IsHotelVersion = false;
            import.ProjectPassword = "";
            return import;
        }

        [Fact]
        public void AnETSProjectImportsItsGroupAddresses()
        {
            string folder = NewFolder();
            string instance = Guid.NewGuid().ToString("D");
            ImportETS56 import = NewImport(folder, instance, out BIGQuery query);
            import.FileName = MakeProject(folder);

            Assert.Equal(ETSImportResult.OK, import.Import(out string message));

            Assert.True(query.GetAddressByInstanceGUIDAndAddress("1/1/1", instance, out BIGAddressDB light));
            Assert.Equal("Kitchen light", light.Name);
            Assert.True(query.GetAddressByInstanceGUIDAndAddress("1/1/2", instance, out BIGAddressDB dimmer));
            Assert.Equal("Kitchen dimmer", dimmer.Name);
        }

        [Fact]
        public void AFileThatIsNoETSArchiveIsReportedAsNotOpened()
        {
            string folder = NewFolder();
            ImportETS56 import = NewImport(folder, Guid.NewGuid().ToString("D"), out BIGQuery query);
            import.FileName = Path.Combine(folder, "Broken.knxproj");
            File.WriteAllText(import.FileName, "not a ZIP archive");

            // The console shows its "cannot open the ETS project file" message for this result.
            Assert.Equal(ETSImportResult.FileOpenException, import.Import(out string message));
        }

        [Fact]
        public void TheRestoreAfterAnImportLeavesTheSameAddressOfAnotherGatewayAlone()
        {
            string folder = NewFolder();
            string instance = Guid.NewGuid().ToString("D"), other = Guid.NewGuid().ToString("D");
            NewImport(folder, instance, out BIGQuery query);
            foreach (string gateway in new[] { instance, other })
                ConsoleJobs.Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, REQUIRE_CONFIRMATION, ID_DEVICE_KIND, USER_LOCKED) VALUES ('29/6/201', @p0, 2, 5, 0)", gateway);
            Hashtable backup = new Hashtable { { "29/6/201", "17|0" } };
            Assert.True(query.GetBIGUserByUserName("Administrator", out BIGUserDB user));
            Logger logger = new Logger(folder, "ETSImportTests", 0);

            Assert.True(BIG.ETS.Import.SharedFunctions.RestoreFromBackupAddressData(instance, ref backup, ref user, ref query, ref logger, false, out string error), error);

            Assert.True(query.GetAddressByInstanceGUIDAndAddress("29/6/201", instance, out BIGAddressDB restored));
            Assert.Equal(17, restored.IDDeviceKind);
            Assert.True(query.GetAddressByInstanceGUIDAndAddress("29/6/201", other, out BIGAddressDB kept));
            Assert.Equal(5, kept.IDDeviceKind);
            Assert.Equal(2, kept.RequireConfirmation);
        }

        // A device whose com object's application program is not in its program file still gets loaded, and so
        // does the rest of its line (FromETS4, the ETS4 importer).
        [Fact]
        public void ADeviceWhoseApplicationProgramIsNotFoundLeavesTheRestOfItsLine()
        {
            string folder = NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "M-0083"));
            File.WriteAllText(Path.Combine(folder, "M-0083", "M-0083_A-0001-01-ABCD.xml"), "<KNX xmlns=\"" + Ns + "\"><ManufacturerData /></KNX>");
            string line = "<KNX xmlns=\"" + Ns + "\"><Line Address=\"1\">" +
                "<DeviceInstance Id=\"P-0001-0_DI-1\" Address=\"1\" ProductRefId=\"M-0083_H-1_P-1\"><ComObjectInstanceRefs>" +
                "<ComObjectInstanceRef RefId=\"M-0083_A-0001-01-ABCD_O-1_R-1\" /></ComObjectInstanceRefs></DeviceInstance>" +
                "<DeviceInstance Id=\"P-0001-0_DI-2\" Address=\"2\" ProductRefId=\"M-0083_H-1_P-1\" />" +
                "</Line></KNX>";
            XPathNavigator project = new XPathDocument(new StringReader(line)).CreateNavigator();
            XmlNamespaceManager ns = new XmlNamespaceManager(project.NameTable);
            ns.AddNamespace("ns", Ns);
            XPathNodeIterator lines = project.Select("/ns:KNX/ns:Line", ns);
            Assert.True(lines.MoveNext());
            Hashtable manufacturers = new Hashtable { { "M-0083", "MDT technologies" } }, devices = new Hashtable(), groupAddresses = new Hashtable(), files = new Hashtable(), properties = new Hashtable();
            BIG.Static.BIG.BIGHashTable related = new BIG.Static.BIG.BIGHashTable();

            new FromETS4().LoadDeviceInstanceByLine("1", "1", lines, project, ns, folder, ref manufacturers, ref devices, ref groupAddresses, ref related, ref files, ref properties, out string error);

            Assert.Equal(2, devices.Count);
        }
    }
}
