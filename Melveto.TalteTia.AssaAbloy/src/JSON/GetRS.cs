/*
 * Maps the items returned by alarm queries and renders each one as a single line of text.
 * AlarmType pairs an alarm type key with its readable name. Alarm is one entry of an alarm list,
 * giving its id, its type key and when it was updated. AlarmDetail holds the full record of one
 * alarm, including its source and completion state. The three classes are independent:
 * Alarm.AlarmType is plain text and nothing here resolves it against AlarmType.Name. Every time
 * value is kept as the text received, so no date parsing or time zone conversion takes place.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Melveto.TalteTia.AssaAbloy.JSON
{
    /*******
    * Sample ALARM TYPES RESPONSE:
        
	{"items":[{"id":"flmstate","name":"Flutter state"},{"id":"icmstate","name":"Icmp state"},{"id":"ivstate","name":"Inverted state"},{"id":"actManDelInput","name":"Active manipulation"},{"id":"attacked","name":"Attacked"},{"id":"attackedEvts","name":"Attacked with events"},{"id":"attackedLocked","name":"Attacked when locked"},{"id":"attackedOpened","name":"Attacked when opened"},{"id":"bmFast","name":"Battery overload fast"},{"id":"bmSlow","name":"Battery overload slow"},{"id":"condStatus1","name":"Full alarm"},{"id":"condStatus2","name":"Active"},{"id":"condStatus5","name":"Alarm area not closed notify"},{"id":"cu1Serial","name":"CU1 serial error"},{"id":"lowBattery","name":"Low battery"},{"id":"parity","name":"Parity error"},{"id":"readarea","name":"Read area"},{"id":"t15u1","name":"15 seconds no answer from U1"},{"id":"t255u1","name":"255 seconds no answer from U1"},{"id":"t34u0","name":"34 seconds no answer from U0"},{"id":"tgmsec","name":"Intrusion"},{"id":"u1Ldisconnect","name":"U1 lock disconnected"},{"id":"u1Lread","name":"U1 lock in close range"},{"id":"u1NoReplyFromLock","name":"Lock not answering"},{"id":"u1RCP","name":"U1 unit removal"},{"id":"u1Serial","name":"U1 serial error"},{"id":"u0RCP","name":"U0 unit removal"},{"id":"u0Serial","name":"U0 serial error"},{"id":"unknown","name":"Unknown"}]}
    *
    *   ALARM RESPONSE
        {"pagingId":"2147483647","items":[{"id":"16336","alarmType":"condStatus2","updateTime":"2017-09-13T15:44:18Z"},{"id":"16368","alarmType":"flmstate","updateTime":"2017-09-05T15:16:55Z"},{"id":"16360","alarmType":"Error","updateTime":"2017-09-05T15:16:55Z"},{"id":"16352","alarmType":"Error","updateTime":"2017-09-05T15:16:55Z"},{"id":"16344","alarmType":"Error","updateTime":"2017-09-05T15:16:55Z"},{"id":"16328","alarmType":"Error","updateTime":"2017-09-05T15:16:55Z"},{"id":"16312","alarmType":"condStatus1","updateTime":"2017-08-31T12:53:14Z"},{"id":"16320","alarmType":"condStatus2","updateTime":"2017-08-30T17:22:44Z"},{"id":"16296","alarmType":"condStatus1","updateTime":"2017-08-23T10:59:08Z"},{"id":"16304","alarmType":"condStatus2","updateTime":"2017-08-23T09:35:53Z"},{"id":"16288","alarmType":"condStatus2","updateTime":"2017-08-23T09:30:43Z"},{"id":"16280","alarmType":"condStatus2","updateTime":"2017-08-23T09:26:13Z"},{"id":"16272","alarmType":"condStatus2","updateTime":"2017-08-23T09:12:12Z"},{"id":"16264","alarmType":"condStatus2","updateTime":"2017-08-23T09:07:48Z"},{"id":"16256","alarmType":"condStatus2","updateTime":"2017-08-23T09:03:37Z"},{"id":"16248","alarmType":"condStatus2","updateTime":"2017-08-23T09:02:23Z"},{"id":"16240","alarmType":"condStatus2","updateTime":"2017-08-23T08:39:13Z"},{"id":"16232","alarmType":"condStatus2","updateTime":"2017-08-23T08:37:24Z"},{"id":"16216","alarmType":"condStatus2","updateTime":"2017-08-23T08:33:06Z"},{"id":"16224","alarmType":"condStatus2","updateTime":"2017-08-23T07:58:53Z"},{"id":"16208","alarmType":"termidx","updateTime":"2017-08-23T07:57:12Z"},{"id":"16200","alarmType":"termidx","updateTime":"2017-08-23T07:57:12Z"},{"id":"16192","alarmType":"bidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16184","alarmType":"bidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16176","alarmType":"iidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16168","alarmType":"iidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16160","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16152","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16144","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16136","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16128","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16120","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16112","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16104","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16096","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16088","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16080","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16072","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16064","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16056","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16048","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16040","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16032","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16024","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16016","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16008","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"16000","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"15992","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"15984","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"15976","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"15968","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"15960","alarmType":"uidx","updateTime":"2017-08-23T07:57:11Z"},{"id":"15952","alarmType":"onidx","updateTime":"2017-08-23T07:57:10Z"},{"id":"15944","alarmType":"onidx","updateTime":"2017-08-23T07:57:10Z"},{"id":"15936","alarmType":"onidx","updateTime":"2017-08-23T07:57:10Z"},{"id":"15928","alarmType":"onidx","updateTime":"2017-08-23T07:57:10Z"},{"id":"15920","alarmType":"onidx","updateTime":"2017-08-23T07:57:10Z"},{"id":"15912","alarmType":"onidx","updateTime":"2017-08-23T07:57:10Z"}]}
    *
    * 
    *******/
    // AlarmType, esempio di gestione di messaggio di risposta di una qualunque API che risponde con un elenco di elementi
    // La struttura della risposta può essere completata con gli elementi effettivamente presenti nelle risposte
    public class AlarmType
    {
        /// <summary>
        /// Short key such as flmstate, used in the type list sample.
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Joins id and name with a colon, so the item with id flmstate and name Flutter state
        /// prints as flmstate: Flutter state. A null part prints as empty text, because string
        /// concatenation treats null as empty.
        /// </summary>
        public override string ToString()
        {
            return ID + ": " + Name;
        }
    }

    /// <summary>
    /// One element of an alarm list. The sample list wraps these in an items array beside a
    /// pagingId string, which this class does not hold.
    /// </summary>
    public class Alarm
    {
        [JsonProperty("id")]
        public string ID { get; set; }
        /// <summary>
        /// Type key exactly as sent. The sample list also carries values such as Error, uidx and
        /// termidx that are absent from the type list sample, so no lookup can be assumed to
        /// succeed.
        /// </summary>
        [JsonProperty("alarmType")]
        public string AlarmType { get; set; }
        /// <summary>
        /// Kept as the raw ISO 8601 text from the response; parsing it into a DateTime is up to the
        /// caller.
        /// </summary>
        [JsonProperty("updateTime")]
        public string UpdateTime { get; set; }
        /// <summary>
        /// The element with id 16336 and alarmType condStatus2 prints as 16336: condStatus2,
        /// followed by its update time in parentheses, exactly as received.
        /// </summary>
        public override string ToString()
        {
            return ID + ": " + AlarmType + " (" + UpdateTime + ")";
        }
    }

    // la risposta trovata nei log delle chiamate potrebbe non essere completa
    public class AlarmDetail
    {
        /// <summary>
        /// Detail record for one alarm. Card and Door name what raised it, and the completion
        /// fields are meaningful alongside Completed being true.
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; }
        [JsonProperty("alarmType")]
        public string AlarmType { get; set; }
        [JsonProperty("alarmText")]
        public string AlarmText { get; set; }
        [JsonProperty("alarmTime")]
        public string AlarmTime { get; set; }
        [JsonProperty("card")]
        public string Card { get; set; }
        [JsonProperty("cardHolder")]
        public string CardHolder { get; set; }
        [JsonProperty("door")]
        public string Door { get; set; }
        /// <summary>
        /// A missing completed key leaves this false, so ToString then reports the alarm as not
        /// completed.
        /// </summary>
        [JsonProperty("completed")]
        public bool Completed { get; set; }
        [JsonProperty("completionTime")]
        public string CompletionTime { get; set; }
        [JsonProperty("completionUser")]
        public string CompletionUser { get; set; }
        /// <summary>
        /// Builds one sentence from the parts present. The source comes from Card when set,
        /// otherwise from Door. The tail reports either who completed the alarm and when, or that
        /// it is not completed.
        /// </summary>
        public override string ToString()
        {
            // Both start empty so the sentence still builds when neither Card nor Door is set;
            // even is always reassigned below.
            string even = "", who = "";
            // Card takes precedence when both Card and Door are set. A null CardHolder leaves the
            // text ending in owned by followed by nothing, since concatenating null yields empty
            // text.
            if (Card != null)
                who = "Card " + Card + ", owned by " + CardHolder;
            else if (Door != null)
                who = "Door " + Door;
            // Only the Completed flag decides this branch. CompletionUser and CompletionTime are
            // printed even when null, which gives completed by  at  with blanks.
            if (Completed)
                even = "completed by " + CompletionUser + " at " + CompletionTime;
            else
                even = "not completed";

            // Example: ID 7, AlarmText Low battery, AlarmType lowBattery, AlarmTime T, Door 9,
            // Card null and Completed false yield 7: Low battery (Type lowBattery) occurred on T,
            // generated by Door 9, not completed.
            return ID + ": " + AlarmText + " (Type " + AlarmType + ") occurred on " + AlarmTime + ", generated by " + who + ", " + even;
        }
    }


}
