/*
 * Holds one action button of a push notification: an id, a label text and an icon, each starting
 * as an empty string rather than null, with ToString rendering all three as id=…, text=…, icon=….
 */
namespace BIG.Static.Models
{
    public class PushRequestButtons
    {
        public string id { get { return _id; } set { _id = value; } }
        public string text { get { return _text; } set { _text = value; } }
        public string icon { get { return _icon; } set { _icon = value; } }

        public override string ToString()
        {
            return "id=" + id + ", text=" + text +", icon="+icon;
        }

        //--------------------------------- Attributes ------------------------
        private string _id = "";             // Key Identifier button
        private string _text = "";           // Button Text
        private string _icon = "";           // Icon
        //---------------------------------------------------------------------
    }
}
