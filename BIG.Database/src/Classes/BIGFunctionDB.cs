/*
 * Holds one function record (a name, a category and five descriptions whose numeric suffixes map,
 * in the Description property, to the codes it, de, en, es and fr) together with a snapshot of
 * each value. UpdatePreviousValues copies the current values into the snapshot.
 * GetSaveChangesTraceNotes later compares the two sets and reports each changed field through the
 * base class helper, so the snapshot must be taken after loading for the trace to list only real
 * edits. The Description property reads and writes one of the five description fields, picked by
 * UserLanguage, and every string setter passes its value through Conversion.DelphiValueToString.
 */
namespace BIG.Database.Classes
{
    using BIG.Static;
    using System;
    using System.Runtime.InteropServices;
    using BIG.Shared.Classes;

    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated for COM, so COM clients reach
    /// these members only through the implemented IBIGFunctionDB interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGFunctionDB : BIGAbstractClassDB, global::BIG.Database.Classes.IBIGFunctionDB
    {
        /// <summary>
        /// Current values, edited through the properties below; the string fields start as empty
        /// strings rather than null, so the comparisons and ToLower-free reads below never meet
        /// null unless a setter stores one.
        /// </summary>
        private string name = "";
        private string description1040 = "";
        private string description1031 = "";
        private string description1033 = "";
        private string description1034 = "";
        private string description1036 = "";
        private global::BIG.Static.Enum.FunctionsCategory category;
        /// <summary>
        /// Snapshot values, written only by UpdatePreviousValues and read only by
        /// GetSaveChangesTraceNotes to detect which fields changed.
        /// </summary>
        private string previous_name = "";
        private string previous_description1040 = "";
        private string previous_description1031 = "";
        private string previous_description1033 = "";
        private string previous_description1034 = "";
        private string previous_description1036 = "";
        private global::BIG.Static.Enum.FunctionsCategory previous_category;
        /// <summary>
        /// Chooses which description field Description reads and writes; matching is by
        /// case-insensitive substring, so "it", "IT" and "it-IT" all select the 1040 field.
        /// </summary>
        private string userLanguage = "it";

        // Methods
        public BIGFunctionDB(ref global::BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            return true;
        }

        /// <summary>
        /// Builds the change note field by field, in a fixed order; if nothing differs from the
        /// snapshot the result is an empty string. For example, with only the name changed from "A"
        /// to "B", the helper is called once with "NAME", "A" and "B".
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string str = "";
            if (this.previous_name != this.name)
            {
                this.AddDifferenceToTraceNote("NAME", this.previous_name, this.name, ref str);
            }
            if (this.previous_description1040 != this.description1040)
            {
                // The 1040 field is reported under the bare label DESCRIPTION, while the other
                // languages carry their numeric suffix.
                this.AddDifferenceToTraceNote("DESCRIPTION", this.previous_description1040, this.description1040, ref str);
            }
            if (this.previous_description1031 != this.description1031)
            {
                this.AddDifferenceToTraceNote("DESCRIPTION_1031", this.previous_description1031, this.description1031, ref str);
            }
            if (this.previous_description1033 != this.description1033)
            {
                this.AddDifferenceToTraceNote("DESCRIPTION_1033", this.previous_description1033, this.description1033, ref str);
            }
            if (this.previous_description1034 != this.description1034)
            {
                this.AddDifferenceToTraceNote("DESCRIPTION_1034", this.previous_description1034, this.description1034, ref str);
            }
            if (this.previous_description1036 != this.description1036)
            {
                this.AddDifferenceToTraceNote("DESCRIPTION_1036", this.previous_description1036, this.description1036, ref str);
            }
            if (this.previous_category != this.category)
            {
                // Category is compared by enum value, so any change of member is reported even
                // when both sides share a display text.
                this.AddDifferenceToTraceNote("CATEGORY", this.previous_category, this.category, ref str);
            }
            return str;
        }

        /// <summary>
        /// Sets the base class trace identifiers (area, section, categories and fj) that tag the
        /// records this class writes.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = global::BIG.Static.Enum.BlackBox.Area.FunctionsEditor;
            this.traceSection = global::BIG.Static.Enum.BlackBox.Section.FunctionsSection;
            this.traceCategory = global::BIG.Static.Enum.BlackBox.Category.None;
            this.traceSubCategory = global::BIG.Static.Enum.BlackBox.SubCategory.None;
            this.fj = "FUNCTIONS";
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool flag =  true;
            ExceptionMessage = "";
            return flag;
        }

        /// <summary>
        /// Call this after loading or after a successful save; otherwise the next trace note
        /// compares against the initial empty strings and default category and reports every
        /// populated field as changed.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_name = this.name;
            this.previous_description1040 = this.description1040;
            this.previous_description1031 = this.description1031;
            this.previous_description1033 = this.description1033;
            this.previous_description1034 = this.description1034;
            this.previous_description1036 = this.description1036;
            this.previous_category = this.category;
        }

        // Properties
        public global::BIG.Static.Enum.FunctionsCategory Category
        {
            get
            {
                return this.category;
            }
            set
            {
                this.category = value;
            }
        }

        /// <summary>
        /// The language checks run in the order it, en, es, fr, de, and the first substring match
        /// wins; "en-US" lowercases to "en-us" and selects the 1033 field.
        /// </summary>
        public string Description
        {
            get
            {
                string text1 = "";
                if (this.userLanguage.ToLower().Contains("it"))
                {
                    text1 = this.description1040;
                }
                else if (this.userLanguage.ToLower().Contains("en"))
                {
                    text1 = this.description1033;
                }
                else if (this.userLanguage.ToLower().Contains("es"))
                {
                    text1 = this.description1034;
                }
                else if (this.userLanguage.ToLower().Contains("fr"))
                {
                    text1 = this.description1036;
                }
                else if (this.userLanguage.ToLower().Contains("de"))
                {
                    text1 = this.description1031;
                }
                // The fallback chain 1040, 1033, 1034, 1036, 1031 runs both when the chosen field
                // is empty and when no language code matched. For example, with UserLanguage "fr",
                // the 1036 and 1040 fields empty and the 1033 field set to "Sum", the getter
                // returns "Sum". It returns "" only when all five fields are empty.
                if (text1 == "")
                {
                    text1 = this.description1040;
                }
                if (text1 == "")
                {
                    text1 = this.description1033;
                }
                if (text1 == "")
                {
                    text1 = this.description1034;
                }
                if (text1 == "")
                {
                    text1 = this.description1036;
                }
                if (text1 == "")
                {
                    text1 = this.description1031;
                }
                return text1;
            }
            // The setter writes only the field of the matched language, and with no match (for
            // example "pt") no field changes. Because the getter falls back, reading right after
            // setting "" can return another language's text.
            set
            {
                if (this.userLanguage.ToLower().Contains("it"))
                {
                    this.description1040 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (this.userLanguage.ToLower().Contains("en"))
                {
                    this.description1033 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (this.userLanguage.ToLower().Contains("es"))
                {
                    this.description1034 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (this.userLanguage.ToLower().Contains("fr"))
                {
                    this.description1036 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
                else if (this.userLanguage.ToLower().Contains("de"))
                {
                    this.description1031 = global::BIG.Static.Conversion.DelphiValueToString(value);
                }
            }
        }

        /// <summary>
        /// The five suffixed properties access their fields directly, with no UserLanguage
        /// selection and no fallback.
        /// </summary>
        public string Description1031
        {
            get
            {
                return this.description1031;
            }
            set
            {
                this.description1031 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string Description1033
        {
            get
            {
                return this.description1033;
            }
            set
            {
                this.description1033 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string Description1034
        {
            get
            {
                return this.description1034;
            }
            set
            {
                this.description1034 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string Description1036
        {
            get
            {
                return this.description1036;
            }
            set
            {
                this.description1036 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string Description1040
        {
            get
            {
                return this.description1040;
            }
            set
            {
                this.description1040 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Changing this redirects later Description reads and writes to another field; it does not
        /// alter the stored descriptions.
        /// </summary>
        public string UserLanguage
        {
            get
            {
                return this.userLanguage;
            }
            set
            {
                this.userLanguage = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }
    }
 
 

}
