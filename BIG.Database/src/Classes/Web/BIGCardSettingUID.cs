namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Wrapper per la sezione delle tessere associate alle impostazioni
    /// </summary>
    public class BIGCardSettingUID
    {
        /// <summary>
        /// UID della tessera
        /// </summary>
        public string UID { get; set; }
    }
}
