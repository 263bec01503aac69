/*
 * Seeds the ASSA_ABLOY_EVENT table with a fixed catalogue of event codes and their text
 * descriptions when the existing entries cannot be loaded. InsertDefaultAssaAbloyEvents first asks
 * AssaAbloyEventDB.Load for the current entries, and only when that returns false does it seed the
 * table. Seeding resolves one device kind ID and then makes a long, ordered run of
 * InsertAssaAbloyEvent calls over the same connection, with every entry sharing that ID. Runs of
 * codes that share one description are generated by loops instead of written out. An exception
 * ends the run, is logged and makes the result false, and the final log line reports whether
 * entries were inserted, were already there or failed.
 */
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace BIG.Database
{
	public partial class UpdateDB
	{
		/// <summary>
		/// Returns true unless an exception escapes the body. A true result does not by itself mean
		/// rows were written, because the method also returns true when Load succeeds and nothing
		/// is inserted. Connection is taken by ref and passed on the same way to the device kind
		/// lookup and to every insert, so all the work uses the caller's connection variable.
		/// </summary>
		private bool InsertDefaultAssaAbloyEvents( ref SqlConnection Connection)
		{
			// Starts true and is set false only in the catch block. It therefore records that no
			// exception was thrown, not that each individual insert stored a row.
			bool result = true;
			// Becomes true only after the very last insert call has returned. An exception part
			// way through leaves it false, and together with result it picks which of the three
			// closing log messages is written.
			bool inserted = false;
			// One try block covers the load, the device kind lookup and every insert, so a single
			// exception stops all the remaining inserts. Rows written by earlier calls in the run
			// are not removed or rolled back by this method.
			try
			{
				// The logger is optional throughout: the null-conditional call skips logging when
				// _logger is null and has no effect on the result. The class and method names
				// passed with each message are read through reflection at run time.
				_logger?.LogInfo("Inserting default entries in ASSA_ABLOY_EVENT table", GetType().Name, MethodBase.GetCurrentMethod().Name);

				// The loaded list is never read in this method; only the boolean returned by Load
				// matters.
				List<AssaAbloyEventDB> listLoad;
				// A true return skips the whole seeding block and leads to the "already in DB"
				// message at the end. A false return is the only path into the inserts below.
				if (!AssaAbloyEventDB.Load(_logger, _bigQuery, out listLoad))
				{
					// -1 is the fallback device kind ID. It is written with every event when no
					// default device kind is found, and the inserts still run in that case.
					int defaultDK = -1;
					BIGDeviceKindDB deviceKind;
					// Looks up the default device kind for the "Boolean" data point type and the
					// AssaAbloy gateway kind over the same connection. When this returns false,
					// the out value is not read and defaultDK stays -1. When it returns true, that
					// kind's ID is used for every entry below.
					if (_bigQuery.GetDeviceKindDefaultByDPTAndGatewayKind(ref Connection, "Boolean", GatewayKind.AssaAbloy, out deviceKind))
					{
						// Only the ID is kept from the looked-up device kind, and it is shared by
						// all the entries, so each seeded event points at the same device kind.
						defaultDK = deviceKind.ID;
					}
					// Each call passes the numeric code, its description and defaultDK, and the
					// calls run strictly in the written order, which is not numeric order. This
					// first group holds the door, card-accepted, alert, voltage and some BLE and
					// error codes, and it is inserted ahead of the main ascending run. None of
					// these codes is inserted again further down, because the later run steps over
					// each of them.
					InsertAssaAbloyEvent(ref Connection, 0x00000390, "The door is opened", defaultDK);
					// The codes 0x390 to 0x393 alternate between two texts: 0x390 and 0x392 store
					// "opened", and 0x391 and 0x393 store "closed". One description can therefore
					// belong to several codes, so looking up a code by its text is not one-to-one.
					InsertAssaAbloyEvent(ref Connection, 0x00000392, "The door is opened", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000391, "The door is closed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000393, "The door is closed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000395, "The door is opened from the inside", defaultDK);
					// Only 0x40, 0x43, 0x45 and 0x49 of the 0x40 block are inserted here. Their
					// neighbours 0x41, 0x44, 0x46 to 0x48 and 0x4A to 0x4C come later, in the main
					// run.
					InsertAssaAbloyEvent(ref Connection, 0x00000043, "Guest Card accepted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000045, "Guest accepted in common room", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000049, "Guest accepted in entrance door", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000040, "Staff card accepted", defaultDK);
					// 0x394 finishes the door group here. The main run later resumes that block at
					// 0x396.
					InsertAssaAbloyEvent(ref Connection, 0x00000394, "The door is left open too long", defaultDK);
					// The alerts 0x130 to 0x133 and the code 0x1B0 are inserted here. In the main
					// run the 0x1A0 block then continues at 0x1B1, so 0x1B0 is not repeated there.
					InsertAssaAbloyEvent(ref Connection, 0x00000130, "Alert, Battery level low", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000131, "Alert, Battery level critically low", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000132, "Alert, IR battery level low", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000133, "Alert, IR battery critical low", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001B0, "Low Battery(safe)", defaultDK);
					// 0x505 and 0x506 are the only codes of the 0x500 block in this group. The
					// protocol group further down runs 0x500 to 0x504 and then continues at 0x507.
					InsertAssaAbloyEvent(ref Connection, 0x00000505, "Error in received data", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000506, "Error, Transmission failed", defaultDK);
					// The codes 0x7D2 to 0x7D4 for the BLE module are placed early. Near the end,
					// the run inserts 0x7D0 and 0x7D1 and then jumps straight to 0x7D5.
					InsertAssaAbloyEvent(ref Connection, 0x000007D2, "Dormant mode sent to the BLE module", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007D3, "Admin mode sent to the BLE module", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007D4, "New parameters sent to BLE module", defaultDK);
					// 0x140 and 0x142 are inserted here. The rest of that block, from 0x143
					// upward, follows the "not inserted correctly" codes in the main run.
					InsertAssaAbloyEvent(ref Connection, 0x00000140, "Error, No access to this room", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000142, "Error, Card has expired", defaultDK);
					// The voltage codes form two series. In each, every step adds 1 to the code
					// and 0.2 volts to the text. The first series runs from 0x420 to 0x42F and
					// covers 6.0 to 9.0 volts: 16 codes, and 6.0 + 15 × 0.2 = 9.0.
					InsertAssaAbloyEvent(ref Connection, 0x00000420, "Battery level below 6.0 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000421, "Battery level below 6.2 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000422, "Battery level below 6.4 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000423, "Battery level below 6.6 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000424, "Battery level below 6.8 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000425, "Battery level below 7.0 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000426, "Battery level below 7.2 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000427, "Battery level below 7.4 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000428, "Battery level below 7.6 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000429, "Battery level below 7.8 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000042A, "Battery level below 8.0 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000042B, "Battery level below 8.2 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000042C, "Battery level below 8.4 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000042D, "Battery level below 8.6 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000042E, "Battery level below 8.8 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000042F, "Battery level below 9.0 volts", defaultDK);
					// The second series restarts at 3.0 volts instead of going on past 9.0. It
					// runs from 0x430 to 0x439 and covers 3.0 to 4.8 volts: 10 codes, and 3.0 + 9
					// × 0.2 = 4.8. The later loop starts at 0x440, just after this series ends.
					InsertAssaAbloyEvent(ref Connection, 0x00000430, "Battery level below 3.0 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000431, "Battery level below 3.2 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000432, "Battery level below 3.4 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000433, "Battery level below 3.6 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000434, "Battery level below 3.8 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000435, "Battery level below 4.0 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000436, "Battery level below 4.2 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000437, "Battery level below 4.4 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000438, "Battery level below 4.6 volts", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000439, "Battery level below 4.8 volts", defaultDK);
					// The main run starts here at 0x10 and mostly ascends from this point. Several
					// codes share one text. For example, 0x10, 0x11 and 0x1C all store "Guest card
					// overridden", so a description alone does not identify a code.
					InsertAssaAbloyEvent(ref Connection, 0x00000010, "Error, Guest card overridden", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000011, "Error, Guest card overridden", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000012, "Error, Card not valid yet", defaultDK);
					// "Wrong PIN" is also stored under 0x19 a few lines below. Likewise, "Door
					// unit dead bolted" covers 0x21 to 0x23, and the "Privacy status" text covers
					// 0x26 and 0x27.
					InsertAssaAbloyEvent(ref Connection, 0x00000013, "Error, Wrong PIN", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000014, "Error, Counter value too low", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000015, "Error, Not valid due to anti pass-back", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000016, "Error, Not valid at this time", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000017, "Error, Card cancelled", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000018, "Error, Card usergroup blocked", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000019, "Error, Wrong PIN", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000001A, "Error, Command not valid for this lock", defaultDK);
					// This repeats the "Card has expired" text already given to 0x142 in the first
					// group, under a different code.
					InsertAssaAbloyEvent(ref Connection, 0x0000001B, "Error, Card has expired", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000001C, "Error, Guest card overridden", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000020, "Error, Card only valid during opening time", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000021, "Error, Door unit dead bolted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000022, "Error, Door unit dead bolted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000023, "Error, Door unit dead bolted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000024, "Error, Not valid due to door not closed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000025, "Error, Not valid due to open status", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000026, "Error, Not valid due to Privacy status", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000027, "Error, Not valid due to Privacy status", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000028, "Error, Not valid due to Passage Revoked", defaultDK);
					// Emergency open activated and deactivated take the adjacent codes 0x29 and
					// 0x2A. The run then goes from 0x2B straight to 0x30.
					InsertAssaAbloyEvent(ref Connection, 0x00000029, "Emergency open is activated", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000002A, "Emergency open is deactivated", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000002B, "Error, Not valid due to DND status", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000030, "Error, Not valid due to Stand Open status", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000031, "Error, Wrong version in door unit", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000032, "Error, Wrong mask version in door unit", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000033, "Error, Internal", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000034, "Error, Internal", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000035, "Error, Access denied due to battery alarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000036, "Error, Alarm is not set", defaultDK);
					// 0x41 fills one of the slots that the first group left open in the 0x40
					// block.
					InsertAssaAbloyEvent(ref Connection, 0x00000041, "Stand Open set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000044, "Guest Suite Card accepted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000046, "Future Arrival Card accepted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000047, "Power Down Card accepted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000048, "One Time Card accepted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000004A, "N-Time Card accepted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000004B, "Opening with a network camera", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000004C, "Power open", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000050, "Latest Guest card checked out", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000051, "Block user group(s)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000052, "Card(s) has been cancelled", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000053, "A readout has been done", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000054, "Privacy set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000055, "Initiation started", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000056, "Initiation completed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000057, "Calendar exchanged", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000058, "Privacy cleared", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000059, "Stand Open cleared", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000005A, "Some user groups were blocked", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000005B, "Some user groups were unblocked", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000005C, "Parameters read", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000005D, "Setting of time started", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000005E, "Setting of time completed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000005F, "Download of program started", defaultDK);
					// The loop covers 0x60 to 0x6F, which is 16 codes. Because the upper bound is
					// exclusive, 0x70 is left for the explicit "Subproduct" entry that follows.
					for (int cardType = 0x00000060; cardType < 0x00000070; cardType++)
					{
						// The number in the text is cardType - 0x5F, so 0x60 produces "Card type
						// 1" and 0x6F produces "Card type 16". The string is built fresh on each
						// iteration.
						InsertAssaAbloyEvent(ref Connection, cardType, $"Report, Card type {cardType - 0x5F}", defaultDK);
					}
					InsertAssaAbloyEvent(ref Connection, 0x00000070, "Subproduct set to Senercomm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000071, "Passage is revoked", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000072, "Passage is not revoked", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000073, "Added a card to the local-card list", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000074, "Removed a card from the local-card list", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000075, "Added a card to temporary blocking list", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000076, "Removed a card from temporary blocking list", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000077, "The blocking schedule was set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000078, "Added a card image to the loyalty-card list", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000079, "Removed a card from the loyalty-card list", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000007A, "Added a card UID to the loyalty-card list", defaultDK);
					// 0x80 and 0x81 are the last explicit entries before the second card-type
					// loop, which starts at 0x90.
					InsertAssaAbloyEvent(ref Connection, 0x00000080, "Server tries to retrieve events", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000081, "Ping from the server", defaultDK);
					// The loop covers 0x90 to 0xFF, which is 112 codes, and its exclusive bound of
					// 0x100 means it never reaches the explicit 0x100 entry below.
					for (int cardType = 0x00000090; cardType < 0x00000100; cardType++)
					{
						// Here the number is cardType - 0x7F. 0x90 gives 0x11, so "Card type 17",
						// and 0xFF gives 0x80, so "Card type 128". The numbering therefore carries
						// on from the 16 produced by the first loop.
						InsertAssaAbloyEvent(ref Connection, cardType, $"Report, Card type {cardType - 0x7F}", defaultDK);
					}
					// The 0x100 block opens with "Wrong programming on card", which is shared by
					// 0x100, 0x101 and 0x103. 0x102 in between has its own text.
					InsertAssaAbloyEvent(ref Connection, 0x00000100, "Error, Wrong programming on card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000101, "Error, Wrong programming on card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000102, "Error, Card can't be used in a door unit.", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000103, "Error, Wrong programming on card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000104, "Error, Wrong serialnumber on card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000105, "Error, Wrong system number on card", defaultDK);
					// "Unknown magnetic card" is stored under 0x106, 0x107, 0x108 and 0x10D.
					InsertAssaAbloyEvent(ref Connection, 0x00000106, "Error, Unknown magnetic card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000107, "Error, Unknown magnetic card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000108, "Error, Unknown magnetic card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000109, "Error, Unknown card type", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000010A, "Error, Card not programmed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000010B, "Error, PIN 1 missing in Common data", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000010C, "Error, PIN 2 missing in Common data", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000010D, "Error, Unknown magnetic card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000010E, "Error, Operator card can't be used in a door unit", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000010F, "Error, License card can't be used in a door unit", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000110, "Error, Wrong product", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000111, "Error, Unknown mode", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000112, "Error, Cannot set mode in this product", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000113, "Error, Cannot set mode in this product", defaultDK);
					// The eight codes 0x120 to 0x127 all carry the same "not inserted correctly"
					// text. The same text is given again to 0x4A5 much later.
					InsertAssaAbloyEvent(ref Connection, 0x00000120, "Error, Card was not inserted correctly", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000121, "Error, Card was not inserted correctly", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000122, "Error, Card was not inserted correctly", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000123, "Error, Card was not inserted correctly", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000124, "Error, Card was not inserted correctly", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000125, "Error, Card was not inserted correctly", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000126, "Error, Card was not inserted correctly", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000127, "Error, Card was not inserted correctly", defaultDK);
					// 0x143 continues the block that the first group began with 0x140 and 0x142.
					InsertAssaAbloyEvent(ref Connection, 0x00000143, "Error, Card can only access Common rooms", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000144, "Error, Wrong gender", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000145, "Error, Access at this time not allowed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000146, "Error, The card's UID not found in loyalty list", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000147, "Error, Card is blocked due to anti-passback", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000150, "Error, Wrong System-ID", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000160, "User Group(s) blocked", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000161, "User Group(s) unblocked", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000170, "Error, Card is cancelled", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000171, "Error, User group is blocked", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000172, "Error, Card is blocked due to wrong PIN", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000180, "Error, Keypad entry", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000181, "Error, Keypad programming sequence", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000182, "Error, Keypad entry interrupted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000183, "Error, Illegal keypad parameter", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000190, "Error, Local PIN list full", defaultDK);
					// The "(safe)" entries run from 0x1A0 to 0x1D6 in the written order. 0x1B0 in
					// that range was already inserted in the first group.
					InsertAssaAbloyEvent(ref Connection, 0x000001A0, "Locked (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001A1, "Unlocked (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001A2, "Service Opened (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001A3, "Decoded (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001A4, "Logon (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001A5, "Logoff (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001B1, "Mechanically Opened (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001B2, "Tamper Activated (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001B3, "Clear Memory (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001B4, "'SEr' in display (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001B5, "Service has been performed (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001C0, "Incorrect Guest Code (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001C1, "Five Incorrect Codes (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001C2, "Service Open Error (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001C3, "Incorrect Service Code (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001C4, "Service Countdown (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001C5, "Time-out (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001C6, "Door Time-out (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001C7, "'_ _ _ _' in display (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001D0, "Service Code Changed (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001D1, "Old Date/Time (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001D2, "New Date/Time (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001D3, "Configuration Changed (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001D4, "Cold Start (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001D5, "Auto relock feature activated (safe)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001D6, "Auto relock failed because of timeout (safe)", defaultDK);
					// The three minibar door events take 0x1E0 to 0x1E2. They are followed by the
					// startup events at 0x1F0.
					InsertAssaAbloyEvent(ref Connection, 0x000001E0, "The minibar door is opened", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001E1, "The minibar door is closed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001E2, "The minibar door is left open too long", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001F0, "Startup", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001F1, "Configuration changed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000001F2, "Bootloader started", defaultDK);
					// The communication errors take 0x200 to 0x204. Each description text is
					// passed exactly as it is written here.
					InsertAssaAbloyEvent(ref Connection, 0x00000200, "Error, Communication parity", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000201, "Error, Communication framing", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000202, "Error, Communication recieve timeout", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000203, "Error, Communication transmit timeout", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000204, "Error, Communication auhtority", defaultDK);
					// The battery events take 0x210 to 0x219. The lock, IR and backup batteries
					// each have their own codes.
					InsertAssaAbloyEvent(ref Connection, 0x00000210, "Battery exchanged", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000211, "Battery alarm in lock", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000212, "Battery status in lock changed to Access Denied", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000213, "IR battery - alarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000214, "IR battery - status changed to Access Denied", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000215, "Backup battery - low", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000216, "Backup battery - critical low", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000217, "IR battery - exchanged", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000218, "Backup battery - exchanged", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000219, "Main battery critical low", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000220, "Performed selftest, OK", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000230, "Error, Performed selftest, failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000231, "Door unit fails to reach RS485 GW, resetting I2C t", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000232, "Door unit fails to reach RS485 GW, resetting LCU t", defaultDK);
					// The door unit reset and startup events take 0x240 to 0x244. The System-ID
					// and key exchange events follow at 0x250.
					InsertAssaAbloyEvent(ref Connection, 0x00000240, "Door unit reset, nothing changed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000241, "Door unit started", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000242, "Factory reset performed on door unit", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000243, "Door unit reset by watchdog", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000244, "Door event list cleared", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000250, "System-ID exchanged", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000251, "Authentication key exchanged", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000260, "Error, Trying to exchange System-ID", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000261, "Error, Trying to exchange System-ID", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000262, "Error changing System-ID, Control Unit fail", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000263, "Error changing System-ID, no power to LDC", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000270, "Error, Unknown external test", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000271, "Error, Requested product not initiated", defaultDK);
					// "Set emergency open" at 0x280 is paired with "Clear emergency open" at
					// 0x301, so the opposite events here do not take adjacent codes.
					InsertAssaAbloyEvent(ref Connection, 0x00000280, "Set emergency open", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000290, "Power-Open opening", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002A0, "Mechanical key used", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002A1, "Mechanical key closing", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002A2, "Mechanical key opening, battery mode", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002A3, "Mechanical key closing, battery mode", defaultDK);
					// "Local PIN opening" appears under 0x2B0, 0x320, 0x321 and 0x330. "Local PIN
					// stored" appears under 0x341, 0x351, 0x371 and 0x372.
					InsertAssaAbloyEvent(ref Connection, 0x000002B0, "Local PIN opening", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002C0, "Passage start time, Stand Open set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002C1, "Passage open", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002D0, "Exit Button opening", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002D1, "Exit Wallox opening, Stand Open set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002E0, "Error, No exit button allowed at this time", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002E1, "Error, Exit-Wallox not allowed at this time", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000002F0, "Error, Counter on card cannot be repaired", defaultDK);
					// The 0x300 block records various "cleared", "expired" and "closing" outcomes.
					// These are the counterparts to the set and open events in the 0x2C0 and 0x2D0
					// blocks.
					InsertAssaAbloyEvent(ref Connection, 0x00000300, "Passage time expired, Stand Open cleared", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000301, "Clear emergency open", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000302, "Stand Open time expired, Stand Open cleared", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000303, "Open time expired, closing", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000304, "Passage revoked, closing", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000305, "Exit Wallox closed, Stand Open cleared", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000306, "LDC finally locked", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000307, "Free", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000308, "Stand Open cleared due to alarm set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000309, "Passage mode cleared due to alarm set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000030A, "LDC locked before setting of alarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000310, "Passage start time but revoked, S.O. set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000311, "Passage Revoke time expired", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000312, "Passage expired but revoked, S.O. cleared", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000320, "Local PIN opening", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000321, "Local PIN opening", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000322, "Emergency-unlock opening", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000323, "Emergency-unlock code generated", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000330, "Local PIN opening", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000340, "Local PIN time expired, PIN erased", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000341, "Local PIN stored", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000350, "Local PIN time expired, PIN erased", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000351, "Local PIN stored", defaultDK);
					// The cancel list events take 0x360 and 0x361. They sit between two of the
					// Local PIN groups.
					InsertAssaAbloyEvent(ref Connection, 0x00000360, "Cancel list full, oldest card erased", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000361, "Cancel list cleanup", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000370, "Local PIN time expired, PIN erased", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000371, "Local PIN stored", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000372, "Local PIN stored", defaultDK);
					// The bolt, MUR and DND events take 0x380 to 0x386. The run then skips to
					// 0x396, because 0x390 to 0x395 were inserted in the first group.
					InsertAssaAbloyEvent(ref Connection, 0x00000380, "Dead Bolt thrown", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000381, "Dead Bolt released", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000382, "MUR (Make Up Room) active", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000383, "MUR (Make Up Room) passive", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000384, "DND (Do Not Disturb) active", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000385, "DND (Do Not Disturb) passive", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000386, "Dead Bolt status updated", defaultDK);
					// 0x396 continues the door block right after the first group's 0x390 to 0x395,
					// and the block goes on up to 0x39C.
					InsertAssaAbloyEvent(ref Connection, 0x00000396, "The door is forced open", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000397, "The reader has been removed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000398, "The reader has been mounted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000399, "Tamper alarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000039A, "The battery cover has been mounted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000039B, "Knob in locked position", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000039C, "Knob in unlocked position", defaultDK);
					// The main board events take 0x3B0 to 0x3B7, one code for each state listed.
					InsertAssaAbloyEvent(ref Connection, 0x000003B0, "Allure main board unknown event", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000003B1, "Allure main board started", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000003B2, "Allure main board reset I2C", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000003B3, "Allure main board external power lost", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000003B4, "Allure main board external power restored", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000003B5, "Allure main board retry to stand open", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000003B6, "Allure main board retry to lock", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000003B7, "Allure main board retry failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000003C0, "Privacy time expired, Privacy cleared", defaultDK);
					// Daylight saving and holiday changes fill 0x400 to 0x415. The run then passes
					// over 0x420 to 0x439, which the first group already inserted.
					InsertAssaAbloyEvent(ref Connection, 0x00000400, "Time changed to Daylight Saving time", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000401, "Time changed from Daylight Saving time", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000410, "Door unit changed to Holiday 1", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000411, "Door unit changed to Holiday 2", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000412, "Door unit changed to Holiday 3", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000413, "Door unit changed to Holiday 4", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000414, "Door unit changed to Holiday 5", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000415, "Door unit changed to normal weekday", defaultDK);
					// The loop starts at 0x440, right after the last voltage code, 0x439. With an
					// exclusive bound of 0x45F, the final code written is 0x45E, so this is 31
					// codes with one text. The next explicit entry is 0x460.
					for (int errorCode = 0x00000440; errorCode < 0x0000045F; errorCode++)
					{
						InsertAssaAbloyEvent(ref Connection, errorCode, $"Error, Parameter out of range", defaultDK);
					}
					// The explicit block from 0x460 to 0x470 mixes card reading, command validity
					// and status errors. Many of these codes share a text, such as "Card reading"
					// for 0x463 to 0x467.
					InsertAssaAbloyEvent(ref Connection, 0x00000460, "Error, Wrong programming on card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000461, "Error, Unknown command", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000462, "Error, Command must be encrypted", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000463, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000464, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000465, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000466, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000467, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000468, "Error, Command only valid in LDC with alarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000469, "Error, Command only valid in LDC with alarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000046A, "Error, Command only valid in LDC", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000046B, "Error, Command only valid in LDC", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000046C, "Error, Command only valid in Wallox E", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000046D, "Error, Command only valid in Wallox E", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000046E, "Error, Command only valid in LDC", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000046F, "Error, Command only valid in LDC with alarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000470, "Error, Status data corrupt", defaultDK);
					// This loop writes 16 codes, 0x480 to 0x48F, all as "Card writing". Its bound,
					// 0x490, is exactly where the next loop begins.
					for (int errorCode = 0x00000480; errorCode < 0x00000490; errorCode++)
					{
						InsertAssaAbloyEvent(ref Connection, errorCode, $"Error, Card writing", defaultDK);
					}
					// This loop writes 9 codes, 0x490 to 0x498, as "Card reading". Its exclusive
					// bound leaves 0x499 for the explicit "reading/writing" entry.
					for (int errorCode = 0x00000490; errorCode < 0x00000499; errorCode++)
					{
						InsertAssaAbloyEvent(ref Connection, errorCode, $"Error, Card reading", defaultDK);
					}
					InsertAssaAbloyEvent(ref Connection, 0x00000499, "Error, Card reading/writing", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000049A, "Error, Card reading/writing", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000049B, "Error, Card start up", defaultDK);
					// This loop writes 6 codes, 0x49C to 0x4A1. Its bound of 0x4A2 hands that code
					// to the explicit "No data found on Card" entry that follows.
					for (int errorCode = 0x0000049C; errorCode < 0x000004A2; errorCode++)
					{
						InsertAssaAbloyEvent(ref Connection, errorCode, $"Error, Card reading", defaultDK);
					}
					InsertAssaAbloyEvent(ref Connection, 0x000004A2, "Error, Card reading. No data found on Card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004A3, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004A4, "Error, Card reading. No data found on Card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004A5, "Error, Card was not inserted correctly", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004B0, "Error, Card writing", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004C0, "Error, Command only valid in LDC with alarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004C1, "Error, Command only valid in LDC", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004C2, "Error, Command only valid in LDC", defaultDK);
					// The codes 0x4D0 to 0x4D8 record parameters being reset to their defaults and
					// key modes being enabled or disabled.
					InsertAssaAbloyEvent(ref Connection, 0x000004D0, "Battery warning level reset to default", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004D1, "Battery critical level reset to default", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004D2, "Battery exchange level reset to default", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004D3, "Tick adjust reset to default", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004D4, "Room no reset to default", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004D5, "AES key mode enabled", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004D6, "Legacy key mode enabled", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004D7, "AES key mode disabled", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004D8, "Legacy key mode disabled", defaultDK);
					// The 0x4E0 block is mostly "Card reading" texts. "Memory Card" texts are
					// stored under 0x4E6 to 0x4E8 and 0x4EA.
					InsertAssaAbloyEvent(ref Connection, 0x000004E0, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004E1, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004E2, "Error, MovingLog is corrupt", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004E3, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004E4, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004E5, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004E6, "Error, Memory Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004E7, "Error, Memory Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004E8, "Error, Memory Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004E9, "Error, Not a Timelox Memory Card", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004EA, "Error, Memory Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004EB, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004EC, "Error, Card reading", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004ED, "Error, Card technology rejected due to current sys", defaultDK);
					// The loyalty card events take 0x4F0 to 0x4F3.
					InsertAssaAbloyEvent(ref Connection, 0x000004F0, "A loyalty card was encoded", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004F1, "A loyalty card was not encoded (obsolete)", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004F2, "Loyalty card clean-up", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000004F3, "Error, a loyalty card was not encoded", defaultDK);
					// The protocol group covers 0x500 to 0x504 and then resumes at 0x507. It steps
					// over 0x505 and 0x506 because the first group already inserted them.
					InsertAssaAbloyEvent(ref Connection, 0x00000500, "Error, Wrong protocol version", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000501, "Error, Wrong protocol version", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000502, "Error, Wrong protocol version", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000503, "Error, Decryption failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000504, "Error, Decryption failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000507, "Error, Wrong protocol version", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000508, "Error in received BCC", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000509, "Error, Data link layer failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000050A, "Error, Data link LRC", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000050B, "Error, Transport layer source address", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000050C, "Error, Transport layer destination address", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000050D, "Error, Application layer CRC", defaultDK);
					// The run from 0x510 to 0x519 holds lock, room number and alarm errors, one
					// text per code.
					InsertAssaAbloyEvent(ref Connection, 0x00000510, "Error, can't unlock CU", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000511, "Error, can't set room no. No com. with CU", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000512, "Error, can't set room no. No power to LDC", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000513, "Error, can't lock CU", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000514, "Error, can't release alarmbypass", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000515, "Error, can't release prealarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000516, "Error, can't activate prealarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000517, "Error, can't set alarm", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000518, "Error, can't check alarm status", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000519, "Error, can't unset alarm", defaultDK);
					// Here xml is only the code counter. The loop writes 8 codes, 0x520 to 0x527,
					// and then 0x528 and 0x529 follow as explicit entries with a retry note added.
					for (int xml = 0x00000520; xml < 0x00000528; xml++)
					{
						InsertAssaAbloyEvent(ref Connection, xml, "Error, can't unlock CU", defaultDK);
					}
					InsertAssaAbloyEvent(ref Connection, 0x00000528, "Error, can't unlock CU. Retry in 1 min", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000529, "Error, can't unlock CU. Retry in 1 min", defaultDK);
					// The explicit lock errors from 0x530 to 0x534 alternate between retry notes
					// and a plain text. The loop below then writes the plain text again for later
					// codes.
					InsertAssaAbloyEvent(ref Connection, 0x00000530, "Error, can't lock CU. Retry in 1 sec", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000531, "Error, can't lock CU", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000532, "Error, can't lock CU. Retry in 1 min", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000533, "Error, can't lock CU. Retry in 1 min", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000534, "Error, can't lock CU. Retry in 1 sec", defaultDK);
					// The loop writes 7 codes, 0x535 to 0x53B. The next explicit entry is 0x540.
					for (int xml = 0x00000535; xml < 0x0000053C; xml++)
					{
						InsertAssaAbloyEvent(ref Connection, xml, "Error, can't lock CU", defaultDK);
					}
					InsertAssaAbloyEvent(ref Connection, 0x00000540, "Error, can't lock due to Emergency stand open", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000541, "Error, can't lock due to Exit stand open", defaultDK);
					// The alarm set, unset and denial events take 0x550 to 0x563, two blocks of
					// adjacent codes.
					InsertAssaAbloyEvent(ref Connection, 0x00000550, "Intruder alarm has been unset", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000551, "Intruder alarm has been set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000552, "Command for unsetting alarm has been given", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000560, "Access denied due to alarm is set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000561, "Unable to unlock due to alarm is set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000562, "Unable to unlock due to alarm is set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000563, "Unable to set passage mode due to alarm is set", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000570, "The door was opened by a network camera", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000580, "TLTrans header corrupt", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000581, "Transmit buffer overflow", defaultDK);
					// The reader module events take 0x590 to 0x594.
					InsertAssaAbloyEvent(ref Connection, 0x00000590, "Integration reader module initialized", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000591, "Integration reader module firmware upgrade success", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000592, "Error, Integration reader communication failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000593, "Credentials sent to the Integration reader module", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000594, "New parameters sent to Integration reader module", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000600, "Alert, Prealarm set off", defaultDK);
					// "Reserved" is written as an ordinary description for 0x630, 0x640, 0x650 and
					// 0x660, the same way as every other entry.
					InsertAssaAbloyEvent(ref Connection, 0x00000630, "Reserved", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000640, "Reserved", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000648, "Card authentication failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000649, "Card authentication failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000064A, "Card authentication failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000650, "Reserved", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000660, "Reserved", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000670, "Local code invalid", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000671, "Emergency-unlock code invalid", defaultDK);
					// The gateway, pairing, authentication and frequency events take 0x680 to
					// 0x68E, each with its own text.
					InsertAssaAbloyEvent(ref Connection, 0x00000680, "Panel Gateway connected successfully", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000681, "LCX/Panel radio pairing successful", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000682, "LCX/Panel radio pairing failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000683, "API Gateway authentication finished", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000684, "Error, API Gateway authentication failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000685, "LCX authenticate finished", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000686, "Error, LCX authentication failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000687, "Error, Panel Gateway communication failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000688, "Error, LCX communication failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x00000689, "LCU-initiated. LCX/Panel radio pairing failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000068A, "Panel radio -> LCU heartbeat not received", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000068B, "US Frequency was set for Panel radio", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000068C, "EU Frequency was set for Panel radio", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000068D, "US Frequency was set for LCX", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x0000068E, "EU Frequency was set for LCX", defaultDK);
					// The loop writes 15 codes, 0x7A0 to 0x7AE, as "Error, Internal". Its
					// exclusive bound leaves 0x7AF for "Power restored".
					for (int xml = 0x000007A0; xml < 0x000007AF; xml++)
					{
						InsertAssaAbloyEvent(ref Connection, xml, $"Error, Internal", defaultDK);
					}
					InsertAssaAbloyEvent(ref Connection, 0x000007AF, "Power restored", defaultDK);
					// 0x7B0, 0x7B3 and 0x7B4 reuse the "Internal" text. 0x7B1 has its own battery
					// text between them.
					InsertAssaAbloyEvent(ref Connection, 0x000007B0, "Error, Internal", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007B1, "Error during battery measurement", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007B3, "Error, Internal", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007B4, "Error, Internal", defaultDK);
					// The loop visits the 17 values from 0x7B7 to 0x7C7.
					for (int xml = 0x000007B7; xml < 0x000007C8; xml++)
					{
						// The continue jumps past 0x7C2, so that code gets no entry from this loop
						// and 16 rows are written.
						if (xml == 0x000007C2)
							continue;
						InsertAssaAbloyEvent(ref Connection, xml, $"Error, Internal", defaultDK);
					}
					// This inserts 0x7D0 and 0x7D1, then continues at 0x7D5, because 0x7D2 to
					// 0x7D4 were inserted in the first group.
					InsertAssaAbloyEvent(ref Connection, 0x000007D0, "Room number sent to the BLE module", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007D1, "SEOS data sent to the BLE module", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007D5, "BLE module firmware upgrade success", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007D6, "Error, BLE communication failed", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007D7, "Phone did not acknowledge status", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007D8, "Status not delivered, connection already terminate", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007D9, "LCU Status received outside time window", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007DA, "Phone did not acknowledge status", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007DB, "Advertising mode sent to the BLE module", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007DC, "Advertising mode parameters sent to the BLE module", defaultDK);
					// 0x7E0, 0x7F0 and 0x7FF are single entries spaced apart rather than forming a
					// range.
					InsertAssaAbloyEvent(ref Connection, 0x000007E0, "Missing event", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007F0, "Error, Internal", defaultDK);
					InsertAssaAbloyEvent(ref Connection, 0x000007FF, "Error, Internal", defaultDK);
					// 0x800 is the highest code in the catalogue and the last insert. Once it
					// returns, the method marks the seeding as finished.
					InsertAssaAbloyEvent(ref Connection, 0x00000800, "Thermostat cooling - temperature rising", defaultDK);
					// This is reached only when every call above returned without throwing. A
					// failure at any earlier point leaves inserted false.
					inserted = true;
				}
			}
			catch (Exception ex)
			{
				// The exception is logged with the class and method names and is not rethrown. A
				// caller therefore sees only a false return, with no exception.
				_logger?.LogException(ex, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
				// This is the only place result turns false. A failure in Load, in the device kind
				// lookup or in any insert therefore ends up here.
				result = false;
			}
			// There are three outcomes. If inserted and result are both true, the full catalogue
			// was written. If result is true but inserted is false, Load returned true and no rows
			// were written. If result is false, an exception occurred, possibly after some rows
			// were already written.
			if (inserted && result)
			{
				// This is logged only when the last insert was reached without any exception in
				// the whole run.
				_logger?.LogInfo("Default entries inserted correctly", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
			else if (result)
			{
				// Reaching this line means no exception occurred but inserted stayed false. That
				// only happens when Load returned true and the seeding block was skipped.
				_logger?.LogInfo("Default entries were already in DB", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
			else
			{
				// This covers every exception, including one thrown part way through the inserts.
				// In that case the table may hold part of the catalogue.
				_logger?.LogError("Something went wrong during insertion", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
			// The caller receives true both after seeding and when the entries were already
			// loaded, and false only after an exception.
			return result;
		}
	}
}
