#pragma warning disable 1591

namespace WCS {
    
    internal partial class MultiLang {

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10511&quot;, resourceCulture);.
        /// </summary>
        internal static string _10511 {
            // Every property in this class follows one pattern. It is a static getter with no
            // backing field that passes a fixed key and the shared resourceCulture to
            // ResourceManager.GetString. Nothing is cached here, so each read repeats the lookup.
            // If resourceCulture changes between two reads, the second read sees the new value. A
            // caller that keeps the returned string keeps the text of the culture that was in
            // effect when it read it.
            get {
                // The key literal must match the resource entry name exactly. It also spells the
                // property name, but the compiler checks neither link. A mistyped key still builds
                // and only shows up at run time, when this getter is read. Whatever GetString
                // returns is handed back as is, with no fallback text and no check added here.
                return ResourceManager.GetString("_10511", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10512&quot;, resourceCulture);.
        /// </summary>
        internal static string _10512 {
            // Members are ordered by comparing their names as text, character by character, not by
            // numeric value. A new entry added by hand belongs where that rule puts it, so the
            // list stays easy to search.
            get {
                // Changing only this literal keeps every caller compiling but makes it read a
                // different entry. Renaming only the property breaks callers at compile time and
                // leaves the lookup unchanged.
                return ResourceManager.GetString("_10512", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10513&quot;, resourceCulture);.
        /// </summary>
        internal static string _10513 {
            get {
                return ResourceManager.GetString("_10513", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10514&quot;, resourceCulture);.
        /// </summary>
        internal static string _10514 {
            get {
                return ResourceManager.GetString("_10514", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10515&quot;, resourceCulture);.
        /// </summary>
        internal static string _10515 {
            get {
                return ResourceManager.GetString("_10515", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10516&quot;, resourceCulture);.
        /// </summary>
        internal static string _10516 {
            get {
                return ResourceManager.GetString("_10516", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10517&quot;, resourceCulture);.
        /// </summary>
        internal static string _10517 {
            get {
                return ResourceManager.GetString("_10517", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10518&quot;, resourceCulture);.
        /// </summary>
        internal static string _10518 {
            get {
                return ResourceManager.GetString("_10518", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10519&quot;, resourceCulture);.
        /// </summary>
        internal static string _10519 {
            get {
                return ResourceManager.GetString("_10519", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1052&quot;, resourceCulture);.
        /// </summary>
        internal static string _1052 {
            // This name sits between _10519 and _10520 because of text ordering. Against _10519,
            // the first four characters "_105" match and then '2' sorts after '1'. Against _10520,
            // "_1052" is a prefix, and a prefix sorts before any longer name that starts with it.
            get {
                // Only the key text decides which entry is read. The position of the member in the
                // list has no effect on the lookup.
                return ResourceManager.GetString("_1052", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10520&quot;, resourceCulture);.
        /// </summary>
        internal static string _10520 {
            get {
                return ResourceManager.GetString("_10520", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10521&quot;, resourceCulture);.
        /// </summary>
        internal static string _10521 {
            get {
                return ResourceManager.GetString("_10521", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10522&quot;, resourceCulture);.
        /// </summary>
        internal static string _10522 {
            get {
                return ResourceManager.GetString("_10522", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10523&quot;, resourceCulture);.
        /// </summary>
        internal static string _10523 {
            get {
                return ResourceManager.GetString("_10523", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10524&quot;, resourceCulture);.
        /// </summary>
        internal static string _10524 {
            get {
                return ResourceManager.GetString("_10524", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10525&quot;, resourceCulture);.
        /// </summary>
        internal static string _10525 {
            get {
                return ResourceManager.GetString("_10525", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10526&quot;, resourceCulture);.
        /// </summary>
        internal static string _10526 {
            get {
                return ResourceManager.GetString("_10526", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10527&quot;, resourceCulture);.
        /// </summary>
        internal static string _10527 {
            get {
                return ResourceManager.GetString("_10527", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10528&quot;, resourceCulture);.
        /// </summary>
        internal static string _10528 {
            get {
                return ResourceManager.GetString("_10528", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10529&quot;, resourceCulture);.
        /// </summary>
        internal static string _10529 {
            get {
                return ResourceManager.GetString("_10529", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1053&quot;, resourceCulture);.
        /// </summary>
        internal static string _1053 {
            // As with _1052, this four-digit name follows every _1052x name and comes before
            // _10530, because a prefix sorts ahead of its longer forms.
            get {
                return ResourceManager.GetString("_1053", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10530&quot;, resourceCulture);.
        /// </summary>
        internal static string _10530 {
            get {
                return ResourceManager.GetString("_10530", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10531&quot;, resourceCulture);.
        /// </summary>
        internal static string _10531 {
            get {
                return ResourceManager.GetString("_10531", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10532&quot;, resourceCulture);.
        /// </summary>
        internal static string _10532 {
            get {
                return ResourceManager.GetString("_10532", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10533&quot;, resourceCulture);.
        /// </summary>
        internal static string _10533 {
            get {
                return ResourceManager.GetString("_10533", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10534&quot;, resourceCulture);.
        /// </summary>
        internal static string _10534 {
            get {
                return ResourceManager.GetString("_10534", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10535&quot;, resourceCulture);.
        /// </summary>
        internal static string _10535 {
            get {
                return ResourceManager.GetString("_10535", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10536&quot;, resourceCulture);.
        /// </summary>
        internal static string _10536 {
            get {
                return ResourceManager.GetString("_10536", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10537&quot;, resourceCulture);.
        /// </summary>
        internal static string _10537 {
            get {
                return ResourceManager.GetString("_10537", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10538&quot;, resourceCulture);.
        /// </summary>
        internal static string _10538 {
            get {
                return ResourceManager.GetString("_10538", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10539&quot;, resourceCulture);.
        /// </summary>
        internal static string _10539 {
            get {
                return ResourceManager.GetString("_10539", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1054&quot;, resourceCulture);.
        /// </summary>
        internal static string _1054 {
            get {
                return ResourceManager.GetString("_1054", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10540&quot;, resourceCulture);.
        /// </summary>
        internal static string _10540 {
            get {
                return ResourceManager.GetString("_10540", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10541&quot;, resourceCulture);.
        /// </summary>
        internal static string _10541 {
            get {
                return ResourceManager.GetString("_10541", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10542&quot;, resourceCulture);.
        /// </summary>
        internal static string _10542 {
            get {
                return ResourceManager.GetString("_10542", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10543&quot;, resourceCulture);.
        /// </summary>
        internal static string _10543 {
            get {
                return ResourceManager.GetString("_10543", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10544&quot;, resourceCulture);.
        /// </summary>
        internal static string _10544 {
            get {
                return ResourceManager.GetString("_10544", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10545&quot;, resourceCulture);.
        /// </summary>
        internal static string _10545 {
            get {
                return ResourceManager.GetString("_10545", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10546&quot;, resourceCulture);.
        /// </summary>
        internal static string _10546 {
            get {
                return ResourceManager.GetString("_10546", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10547&quot;, resourceCulture);.
        /// </summary>
        internal static string _10547 {
            get {
                return ResourceManager.GetString("_10547", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10548&quot;, resourceCulture);.
        /// </summary>
        internal static string _10548 {
            get {
                return ResourceManager.GetString("_10548", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10549&quot;, resourceCulture);.
        /// </summary>
        internal static string _10549 {
            get {
                return ResourceManager.GetString("_10549", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1055&quot;, resourceCulture);.
        /// </summary>
        internal static string _1055 {
            get {
                return ResourceManager.GetString("_1055", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10550&quot;, resourceCulture);.
        /// </summary>
        internal static string _10550 {
            get {
                return ResourceManager.GetString("_10550", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10551&quot;, resourceCulture);.
        /// </summary>
        internal static string _10551 {
            get {
                return ResourceManager.GetString("_10551", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10552&quot;, resourceCulture);.
        /// </summary>
        internal static string _10552 {
            get {
                return ResourceManager.GetString("_10552", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10553&quot;, resourceCulture);.
        /// </summary>
        internal static string _10553 {
            get {
                return ResourceManager.GetString("_10553", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10554&quot;, resourceCulture);.
        /// </summary>
        internal static string _10554 {
            get {
                return ResourceManager.GetString("_10554", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10555&quot;, resourceCulture);.
        /// </summary>
        internal static string _10555 {
            get {
                return ResourceManager.GetString("_10555", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10556&quot;, resourceCulture);.
        /// </summary>
        internal static string _10556 {
            get {
                return ResourceManager.GetString("_10556", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10557&quot;, resourceCulture);.
        /// </summary>
        internal static string _10557 {
            get {
                return ResourceManager.GetString("_10557", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10558&quot;, resourceCulture);.
        /// </summary>
        internal static string _10558 {
            get {
                return ResourceManager.GetString("_10558", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10559&quot;, resourceCulture);.
        /// </summary>
        internal static string _10559 {
            get {
                return ResourceManager.GetString("_10559", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1056&quot;, resourceCulture);.
        /// </summary>
        internal static string _1056 {
            get {
                return ResourceManager.GetString("_1056", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10560&quot;, resourceCulture);.
        /// </summary>
        internal static string _10560 {
            get {
                return ResourceManager.GetString("_10560", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10561&quot;, resourceCulture);.
        /// </summary>
        internal static string _10561 {
            get {
                return ResourceManager.GetString("_10561", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10562&quot;, resourceCulture);.
        /// </summary>
        internal static string _10562 {
            get {
                return ResourceManager.GetString("_10562", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10563&quot;, resourceCulture);.
        /// </summary>
        internal static string _10563 {
            get {
                return ResourceManager.GetString("_10563", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10564&quot;, resourceCulture);.
        /// </summary>
        internal static string _10564 {
            get {
                return ResourceManager.GetString("_10564", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10565&quot;, resourceCulture);.
        /// </summary>
        internal static string _10565 {
            get {
                return ResourceManager.GetString("_10565", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10566&quot;, resourceCulture);.
        /// </summary>
        internal static string _10566 {
            get {
                return ResourceManager.GetString("_10566", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10567&quot;, resourceCulture);.
        /// </summary>
        internal static string _10567 {
            get {
                return ResourceManager.GetString("_10567", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10568&quot;, resourceCulture);.
        /// </summary>
        internal static string _10568 {
            get {
                return ResourceManager.GetString("_10568", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10569&quot;, resourceCulture);.
        /// </summary>
        internal static string _10569 {
            get {
                return ResourceManager.GetString("_10569", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1057&quot;, resourceCulture);.
        /// </summary>
        internal static string _1057 {
            get {
                return ResourceManager.GetString("_1057", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10570&quot;, resourceCulture);.
        /// </summary>
        internal static string _10570 {
            get {
                return ResourceManager.GetString("_10570", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10571&quot;, resourceCulture);.
        /// </summary>
        internal static string _10571 {
            get {
                return ResourceManager.GetString("_10571", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10572&quot;, resourceCulture);.
        /// </summary>
        internal static string _10572 {
            get {
                return ResourceManager.GetString("_10572", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10573&quot;, resourceCulture);.
        /// </summary>
        internal static string _10573 {
            get {
                return ResourceManager.GetString("_10573", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10574&quot;, resourceCulture);.
        /// </summary>
        internal static string _10574 {
            get {
                return ResourceManager.GetString("_10574", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10575&quot;, resourceCulture);.
        /// </summary>
        internal static string _10575 {
            get {
                return ResourceManager.GetString("_10575", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10576&quot;, resourceCulture);.
        /// </summary>
        internal static string _10576 {
            get {
                return ResourceManager.GetString("_10576", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10577&quot;, resourceCulture);.
        /// </summary>
        internal static string _10577 {
            get {
                return ResourceManager.GetString("_10577", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10578&quot;, resourceCulture);.
        /// </summary>
        internal static string _10578 {
            get {
                return ResourceManager.GetString("_10578", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10579&quot;, resourceCulture);.
        /// </summary>
        internal static string _10579 {
            get {
                return ResourceManager.GetString("_10579", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1058&quot;, resourceCulture);.
        /// </summary>
        internal static string _1058 {
            get {
                return ResourceManager.GetString("_1058", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10580&quot;, resourceCulture);.
        /// </summary>
        internal static string _10580 {
            get {
                return ResourceManager.GetString("_10580", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10581&quot;, resourceCulture);.
        /// </summary>
        internal static string _10581 {
            get {
                return ResourceManager.GetString("_10581", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10582&quot;, resourceCulture);.
        /// </summary>
        internal static string _10582 {
            get {
                return ResourceManager.GetString("_10582", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10583&quot;, resourceCulture);.
        /// </summary>
        internal static string _10583 {
            get {
                return ResourceManager.GetString("_10583", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10584&quot;, resourceCulture);.
        /// </summary>
        internal static string _10584 {
            get {
                return ResourceManager.GetString("_10584", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10585&quot;, resourceCulture);.
        /// </summary>
        internal static string _10585 {
            get {
                return ResourceManager.GetString("_10585", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10586&quot;, resourceCulture);.
        /// </summary>
        internal static string _10586 {
            get {
                return ResourceManager.GetString("_10586", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10587&quot;, resourceCulture);.
        /// </summary>
        internal static string _10587 {
            get {
                return ResourceManager.GetString("_10587", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10588&quot;, resourceCulture);.
        /// </summary>
        internal static string _10588 {
            get {
                return ResourceManager.GetString("_10588", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10589&quot;, resourceCulture);.
        /// </summary>
        internal static string _10589 {
            get {
                return ResourceManager.GetString("_10589", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1059&quot;, resourceCulture);.
        /// </summary>
        internal static string _1059 {
            get {
                return ResourceManager.GetString("_1059", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10590&quot;, resourceCulture);.
        /// </summary>
        internal static string _10590 {
            get {
                return ResourceManager.GetString("_10590", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10591&quot;, resourceCulture);.
        /// </summary>
        internal static string _10591 {
            get {
                return ResourceManager.GetString("_10591", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10592&quot;, resourceCulture);.
        /// </summary>
        internal static string _10592 {
            get {
                return ResourceManager.GetString("_10592", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10593&quot;, resourceCulture);.
        /// </summary>
        internal static string _10593 {
            get {
                return ResourceManager.GetString("_10593", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10594&quot;, resourceCulture);.
        /// </summary>
        internal static string _10594 {
            get {
                return ResourceManager.GetString("_10594", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10595&quot;, resourceCulture);.
        /// </summary>
        internal static string _10595 {
            get {
                return ResourceManager.GetString("_10595", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10596&quot;, resourceCulture);.
        /// </summary>
        internal static string _10596 {
            get {
                return ResourceManager.GetString("_10596", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10597&quot;, resourceCulture);.
        /// </summary>
        internal static string _10597 {
            get {
                return ResourceManager.GetString("_10597", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10598&quot;, resourceCulture);.
        /// </summary>
        internal static string _10598 {
            get {
                return ResourceManager.GetString("_10598", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10599&quot;, resourceCulture);.
        /// </summary>
        internal static string _10599 {
            get {
                return ResourceManager.GetString("_10599", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_106&quot;, resourceCulture);.
        /// </summary>
        internal static string _106 {
            // This three-digit name comes after _10599. Comparing "_1059" with "_106", the fourth
            // character '5' sorts before '6', so every name starting with _105 comes first. _106
            // is then a prefix of _1060 and _10600 and so sorts ahead of both.
            get {
                // Short keys such as this one are looked up the same way as five-digit keys. The
                // length of the name does not affect the lookup.
                return ResourceManager.GetString("_106", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1060&quot;, resourceCulture);.
        /// </summary>
        internal static string _1060 {
            // _1060 is placed after _106 and before _10600, again because a name sorts before the
            // longer names it is a prefix of.
            get {
                return ResourceManager.GetString("_1060", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10600&quot;, resourceCulture);.
        /// </summary>
        internal static string _10600 {
            get {
                return ResourceManager.GetString("_10600", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10601&quot;, resourceCulture);.
        /// </summary>
        internal static string _10601 {
            get {
                return ResourceManager.GetString("_10601", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10602&quot;, resourceCulture);.
        /// </summary>
        internal static string _10602 {
            get {
                return ResourceManager.GetString("_10602", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10603&quot;, resourceCulture);.
        /// </summary>
        internal static string _10603 {
            get {
                return ResourceManager.GetString("_10603", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10604&quot;, resourceCulture);.
        /// </summary>
        internal static string _10604 {
            get {
                return ResourceManager.GetString("_10604", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10605&quot;, resourceCulture);.
        /// </summary>
        internal static string _10605 {
            get {
                return ResourceManager.GetString("_10605", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10606&quot;, resourceCulture);.
        /// </summary>
        internal static string _10606 {
            get {
                return ResourceManager.GetString("_10606", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10607&quot;, resourceCulture);.
        /// </summary>
        internal static string _10607 {
            get {
                return ResourceManager.GetString("_10607", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10608&quot;, resourceCulture);.
        /// </summary>
        internal static string _10608 {
            get {
                return ResourceManager.GetString("_10608", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10609&quot;, resourceCulture);.
        /// </summary>
        internal static string _10609 {
            get {
                return ResourceManager.GetString("_10609", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1061&quot;, resourceCulture);.
        /// </summary>
        internal static string _1061 {
            get {
                return ResourceManager.GetString("_1061", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10610&quot;, resourceCulture);.
        /// </summary>
        internal static string _10610 {
            get {
                return ResourceManager.GetString("_10610", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10611&quot;, resourceCulture);.
        /// </summary>
        internal static string _10611 {
            get {
                return ResourceManager.GetString("_10611", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10612&quot;, resourceCulture);.
        /// </summary>
        internal static string _10612 {
            get {
                return ResourceManager.GetString("_10612", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10613&quot;, resourceCulture);.
        /// </summary>
        internal static string _10613 {
            get {
                return ResourceManager.GetString("_10613", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10614&quot;, resourceCulture);.
        /// </summary>
        internal static string _10614 {
            get {
                return ResourceManager.GetString("_10614", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10615&quot;, resourceCulture);.
        /// </summary>
        internal static string _10615 {
            get {
                return ResourceManager.GetString("_10615", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10616&quot;, resourceCulture);.
        /// </summary>
        internal static string _10616 {
            get {
                return ResourceManager.GetString("_10616", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10617&quot;, resourceCulture);.
        /// </summary>
        internal static string _10617 {
            get {
                return ResourceManager.GetString("_10617", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10618&quot;, resourceCulture);.
        /// </summary>
        internal static string _10618 {
            get {
                return ResourceManager.GetString("_10618", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10619&quot;, resourceCulture);.
        /// </summary>
        internal static string _10619 {
            get {
                return ResourceManager.GetString("_10619", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1062&quot;, resourceCulture);.
        /// </summary>
        internal static string _1062 {
            get {
                return ResourceManager.GetString("_1062", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10620&quot;, resourceCulture);.
        /// </summary>
        internal static string _10620 {
            get {
                return ResourceManager.GetString("_10620", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10621&quot;, resourceCulture);.
        /// </summary>
        internal static string _10621 {
            get {
                return ResourceManager.GetString("_10621", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10622&quot;, resourceCulture);.
        /// </summary>
        internal static string _10622 {
            get {
                return ResourceManager.GetString("_10622", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10623&quot;, resourceCulture);.
        /// </summary>
        internal static string _10623 {
            get {
                return ResourceManager.GetString("_10623", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10624&quot;, resourceCulture);.
        /// </summary>
        internal static string _10624 {
            get {
                return ResourceManager.GetString("_10624", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10625&quot;, resourceCulture);.
        /// </summary>
        internal static string _10625 {
            get {
                return ResourceManager.GetString("_10625", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10626&quot;, resourceCulture);.
        /// </summary>
        internal static string _10626 {
            get {
                return ResourceManager.GetString("_10626", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10627&quot;, resourceCulture);.
        /// </summary>
        internal static string _10627 {
            get {
                return ResourceManager.GetString("_10627", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_10628&quot;, resourceCulture);.
        /// </summary>
        internal static string _10628 {
            get {
                return ResourceManager.GetString("_10628", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1063&quot;, resourceCulture);.
        /// </summary>
        internal static string _1063 {
            // _1063 follows _10628. The two names share "_106", and at the fifth character '2'
            // sorts before '3'. The names after this one step through _1064 to _1069 in plain
            // order, since no longer names share their prefixes here.
            get {
                // Like every other getter, this one returns the looked-up value unchanged. A
                // caller that needs non-null text has to handle that itself.
                return ResourceManager.GetString("_1063", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1064&quot;, resourceCulture);.
        /// </summary>
        internal static string _1064 {
            get {
                return ResourceManager.GetString("_1064", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1065&quot;, resourceCulture);.
        /// </summary>
        internal static string _1065 {
            get {
                return ResourceManager.GetString("_1065", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1066&quot;, resourceCulture);.
        /// </summary>
        internal static string _1066 {
            get {
                return ResourceManager.GetString("_1066", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1067&quot;, resourceCulture);.
        /// </summary>
        internal static string _1067 {
            get {
                return ResourceManager.GetString("_1067", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1068&quot;, resourceCulture);.
        /// </summary>
        internal static string _1068 {
            get {
                return ResourceManager.GetString("_1068", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1069&quot;, resourceCulture);.
        /// </summary>
        internal static string _1069 {
            get {
                return ResourceManager.GetString("_1069", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_107&quot;, resourceCulture);.
        /// </summary>
        internal static string _107 {
            // _107 follows _1069 and precedes _1070. At the fourth character '6' sorts before '7',
            // and _107 is a prefix of _1070.
            get {
                return ResourceManager.GetString("_107", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1070&quot;, resourceCulture);.
        /// </summary>
        internal static string _1070 {
            // From here on, four-digit names interleave with the three-digit ones in the same way:
            // _107, then _1070 to _1079, then _108.
            get {
                return ResourceManager.GetString("_1070", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1071&quot;, resourceCulture);.
        /// </summary>
        internal static string _1071 {
            get {
                return ResourceManager.GetString("_1071", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1072&quot;, resourceCulture);.
        /// </summary>
        internal static string _1072 {
            get {
                return ResourceManager.GetString("_1072", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1073&quot;, resourceCulture);.
        /// </summary>
        internal static string _1073 {
            get {
                return ResourceManager.GetString("_1073", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1074&quot;, resourceCulture);.
        /// </summary>
        internal static string _1074 {
            get {
                return ResourceManager.GetString("_1074", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1075&quot;, resourceCulture);.
        /// </summary>
        internal static string _1075 {
            get {
                return ResourceManager.GetString("_1075", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1076&quot;, resourceCulture);.
        /// </summary>
        internal static string _1076 {
            get {
                return ResourceManager.GetString("_1076", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1077&quot;, resourceCulture);.
        /// </summary>
        internal static string _1077 {
            get {
                return ResourceManager.GetString("_1077", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1078&quot;, resourceCulture);.
        /// </summary>
        internal static string _1078 {
            get {
                return ResourceManager.GetString("_1078", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1079&quot;, resourceCulture);.
        /// </summary>
        internal static string _1079 {
            get {
                return ResourceManager.GetString("_1079", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_108&quot;, resourceCulture);.
        /// </summary>
        internal static string _108 {
            get {
                return ResourceManager.GetString("_108", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1080&quot;, resourceCulture);.
        /// </summary>
        internal static string _1080 {
            get {
                return ResourceManager.GetString("_1080", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1081&quot;, resourceCulture);.
        /// </summary>
        internal static string _1081 {
            get {
                return ResourceManager.GetString("_1081", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1082&quot;, resourceCulture);.
        /// </summary>
        internal static string _1082 {
            get {
                return ResourceManager.GetString("_1082", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1083&quot;, resourceCulture);.
        /// </summary>
        internal static string _1083 {
            get {
                return ResourceManager.GetString("_1083", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1084&quot;, resourceCulture);.
        /// </summary>
        internal static string _1084 {
            get {
                return ResourceManager.GetString("_1084", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1085&quot;, resourceCulture);.
        /// </summary>
        internal static string _1085 {
            get {
                return ResourceManager.GetString("_1085", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1086&quot;, resourceCulture);.
        /// </summary>
        internal static string _1086 {
            get {
                return ResourceManager.GetString("_1086", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1087&quot;, resourceCulture);.
        /// </summary>
        internal static string _1087 {
            get {
                return ResourceManager.GetString("_1087", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1088&quot;, resourceCulture);.
        /// </summary>
        internal static string _1088 {
            get {
                return ResourceManager.GetString("_1088", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1089&quot;, resourceCulture);.
        /// </summary>
        internal static string _1089 {
            get {
                return ResourceManager.GetString("_1089", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_109&quot;, resourceCulture);.
        /// </summary>
        internal static string _109 {
            get {
                return ResourceManager.GetString("_109", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1090&quot;, resourceCulture);.
        /// </summary>
        internal static string _1090 {
            get {
                return ResourceManager.GetString("_1090", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1091&quot;, resourceCulture);.
        /// </summary>
        internal static string _1091 {
            get {
                return ResourceManager.GetString("_1091", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1092&quot;, resourceCulture);.
        /// </summary>
        internal static string _1092 {
            get {
                return ResourceManager.GetString("_1092", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1093&quot;, resourceCulture);.
        /// </summary>
        internal static string _1093 {
            get {
                return ResourceManager.GetString("_1093", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1094&quot;, resourceCulture);.
        /// </summary>
        internal static string _1094 {
            get {
                return ResourceManager.GetString("_1094", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1095&quot;, resourceCulture);.
        /// </summary>
        internal static string _1095 {
            get {
                return ResourceManager.GetString("_1095", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1096&quot;, resourceCulture);.
        /// </summary>
        internal static string _1096 {
            get {
                return ResourceManager.GetString("_1096", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1097&quot;, resourceCulture);.
        /// </summary>
        internal static string _1097 {
            get {
                return ResourceManager.GetString("_1097", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1098&quot;, resourceCulture);.
        /// </summary>
        internal static string _1098 {
            get {
                return ResourceManager.GetString("_1098", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1099&quot;, resourceCulture);.
        /// </summary>
        internal static string _1099 {
            get {
                return ResourceManager.GetString("_1099", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_11&quot;, resourceCulture);.
        /// </summary>
        internal static string _11 {
            // _11 follows _1099. Comparing "_10" with "_11", the third character '0' sorts before
            // '1', so every name starting with _10 comes first, whatever its length or numeric
            // value.
            get {
                // A two-digit key is an ordinary entry name. It has no special meaning to the
                // lookup.
                return ResourceManager.GetString("_11", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_110&quot;, resourceCulture);.
        /// </summary>
        internal static string _110 {
            // _110 follows _11 because _11 is its prefix. It precedes _1100 for the same reason.
            get {
                return ResourceManager.GetString("_110", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1100&quot;, resourceCulture);.
        /// </summary>
        internal static string _1100 {
            get {
                return ResourceManager.GetString("_1100", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1101&quot;, resourceCulture);.
        /// </summary>
        internal static string _1101 {
            get {
                return ResourceManager.GetString("_1101", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1102&quot;, resourceCulture);.
        /// </summary>
        internal static string _1102 {
            get {
                return ResourceManager.GetString("_1102", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1103&quot;, resourceCulture);.
        /// </summary>
        internal static string _1103 {
            get {
                return ResourceManager.GetString("_1103", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1104&quot;, resourceCulture);.
        /// </summary>
        internal static string _1104 {
            get {
                return ResourceManager.GetString("_1104", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1105&quot;, resourceCulture);.
        /// </summary>
        internal static string _1105 {
            get {
                return ResourceManager.GetString("_1105", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1106&quot;, resourceCulture);.
        /// </summary>
        internal static string _1106 {
            get {
                return ResourceManager.GetString("_1106", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1107&quot;, resourceCulture);.
        /// </summary>
        internal static string _1107 {
            get {
                return ResourceManager.GetString("_1107", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1108&quot;, resourceCulture);.
        /// </summary>
        internal static string _1108 {
            get {
                return ResourceManager.GetString("_1108", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1109&quot;, resourceCulture);.
        /// </summary>
        internal static string _1109 {
            get {
                return ResourceManager.GetString("_1109", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_111&quot;, resourceCulture);.
        /// </summary>
        internal static string _111 {
            get {
                return ResourceManager.GetString("_111", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1110&quot;, resourceCulture);.
        /// </summary>
        internal static string _1110 {
            get {
                return ResourceManager.GetString("_1110", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1111&quot;, resourceCulture);.
        /// </summary>
        internal static string _1111 {
            get {
                return ResourceManager.GetString("_1111", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1112&quot;, resourceCulture);.
        /// </summary>
        internal static string _1112 {
            get {
                return ResourceManager.GetString("_1112", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1113&quot;, resourceCulture);.
        /// </summary>
        internal static string _1113 {
            get {
                return ResourceManager.GetString("_1113", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1114&quot;, resourceCulture);.
        /// </summary>
        internal static string _1114 {
            get {
                return ResourceManager.GetString("_1114", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1115&quot;, resourceCulture);.
        /// </summary>
        internal static string _1115 {
            get {
                return ResourceManager.GetString("_1115", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1116&quot;, resourceCulture);.
        /// </summary>
        internal static string _1116 {
            get {
                return ResourceManager.GetString("_1116", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1117&quot;, resourceCulture);.
        /// </summary>
        internal static string _1117 {
            get {
                return ResourceManager.GetString("_1117", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1118&quot;, resourceCulture);.
        /// </summary>
        internal static string _1118 {
            get {
                return ResourceManager.GetString("_1118", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1119&quot;, resourceCulture);.
        /// </summary>
        internal static string _1119 {
            get {
                return ResourceManager.GetString("_1119", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_112&quot;, resourceCulture);.
        /// </summary>
        internal static string _112 {
            get {
                return ResourceManager.GetString("_112", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1120&quot;, resourceCulture);.
        /// </summary>
        internal static string _1120 {
            get {
                return ResourceManager.GetString("_1120", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1121&quot;, resourceCulture);.
        /// </summary>
        internal static string _1121 {
            get {
                return ResourceManager.GetString("_1121", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1122&quot;, resourceCulture);.
        /// </summary>
        internal static string _1122 {
            get {
                return ResourceManager.GetString("_1122", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1123&quot;, resourceCulture);.
        /// </summary>
        internal static string _1123 {
            get {
                return ResourceManager.GetString("_1123", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1124&quot;, resourceCulture);.
        /// </summary>
        internal static string _1124 {
            get {
                return ResourceManager.GetString("_1124", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1125&quot;, resourceCulture);.
        /// </summary>
        internal static string _1125 {
            get {
                return ResourceManager.GetString("_1125", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1126&quot;, resourceCulture);.
        /// </summary>
        internal static string _1126 {
            get {
                return ResourceManager.GetString("_1126", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1127&quot;, resourceCulture);.
        /// </summary>
        internal static string _1127 {
            get {
                return ResourceManager.GetString("_1127", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1128&quot;, resourceCulture);.
        /// </summary>
        internal static string _1128 {
            get {
                return ResourceManager.GetString("_1128", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1129&quot;, resourceCulture);.
        /// </summary>
        internal static string _1129 {
            get {
                return ResourceManager.GetString("_1129", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_113&quot;, resourceCulture);.
        /// </summary>
        internal static string _113 {
            get {
                return ResourceManager.GetString("_113", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1130&quot;, resourceCulture);.
        /// </summary>
        internal static string _1130 {
            get {
                return ResourceManager.GetString("_1130", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1131&quot;, resourceCulture);.
        /// </summary>
        internal static string _1131 {
            get {
                return ResourceManager.GetString("_1131", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1132&quot;, resourceCulture);.
        /// </summary>
        internal static string _1132 {
            get {
                return ResourceManager.GetString("_1132", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1133&quot;, resourceCulture);.
        /// </summary>
        internal static string _1133 {
            get {
                return ResourceManager.GetString("_1133", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1134&quot;, resourceCulture);.
        /// </summary>
        internal static string _1134 {
            get {
                return ResourceManager.GetString("_1134", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1135&quot;, resourceCulture);.
        /// </summary>
        internal static string _1135 {
            get {
                return ResourceManager.GetString("_1135", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1136&quot;, resourceCulture);.
        /// </summary>
        internal static string _1136 {
            get {
                return ResourceManager.GetString("_1136", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1137&quot;, resourceCulture);.
        /// </summary>
        internal static string _1137 {
            get {
                return ResourceManager.GetString("_1137", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1138&quot;, resourceCulture);.
        /// </summary>
        internal static string _1138 {
            get {
                return ResourceManager.GetString("_1138", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1139&quot;, resourceCulture);.
        /// </summary>
        internal static string _1139 {
            get {
                return ResourceManager.GetString("_1139", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_114&quot;, resourceCulture);.
        /// </summary>
        internal static string _114 {
            get {
                return ResourceManager.GetString("_114", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1140&quot;, resourceCulture);.
        /// </summary>
        internal static string _1140 {
            get {
                return ResourceManager.GetString("_1140", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1141&quot;, resourceCulture);.
        /// </summary>
        internal static string _1141 {
            get {
                return ResourceManager.GetString("_1141", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1142&quot;, resourceCulture);.
        /// </summary>
        internal static string _1142 {
            get {
                return ResourceManager.GetString("_1142", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1143&quot;, resourceCulture);.
        /// </summary>
        internal static string _1143 {
            get {
                return ResourceManager.GetString("_1143", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1144&quot;, resourceCulture);.
        /// </summary>
        internal static string _1144 {
            get {
                return ResourceManager.GetString("_1144", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1145&quot;, resourceCulture);.
        /// </summary>
        internal static string _1145 {
            get {
                return ResourceManager.GetString("_1145", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1146&quot;, resourceCulture);.
        /// </summary>
        internal static string _1146 {
            get {
                return ResourceManager.GetString("_1146", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1147&quot;, resourceCulture);.
        /// </summary>
        internal static string _1147 {
            get {
                return ResourceManager.GetString("_1147", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1148&quot;, resourceCulture);.
        /// </summary>
        internal static string _1148 {
            get {
                return ResourceManager.GetString("_1148", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1149&quot;, resourceCulture);.
        /// </summary>
        internal static string _1149 {
            get {
                return ResourceManager.GetString("_1149", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_115&quot;, resourceCulture);.
        /// </summary>
        internal static string _115 {
            get {
                return ResourceManager.GetString("_115", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1150&quot;, resourceCulture);.
        /// </summary>
        internal static string _1150 {
            get {
                return ResourceManager.GetString("_1150", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1151&quot;, resourceCulture);.
        /// </summary>
        internal static string _1151 {
            get {
                return ResourceManager.GetString("_1151", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1152&quot;, resourceCulture);.
        /// </summary>
        internal static string _1152 {
            get {
                return ResourceManager.GetString("_1152", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1153&quot;, resourceCulture);.
        /// </summary>
        internal static string _1153 {
            get {
                return ResourceManager.GetString("_1153", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1154&quot;, resourceCulture);.
        /// </summary>
        internal static string _1154 {
            get {
                return ResourceManager.GetString("_1154", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1155&quot;, resourceCulture);.
        /// </summary>
        internal static string _1155 {
            get {
                return ResourceManager.GetString("_1155", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1156&quot;, resourceCulture);.
        /// </summary>
        internal static string _1156 {
            get {
                return ResourceManager.GetString("_1156", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1157&quot;, resourceCulture);.
        /// </summary>
        internal static string _1157 {
            get {
                return ResourceManager.GetString("_1157", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1158&quot;, resourceCulture);.
        /// </summary>
        internal static string _1158 {
            get {
                return ResourceManager.GetString("_1158", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1159&quot;, resourceCulture);.
        /// </summary>
        internal static string _1159 {
            get {
                return ResourceManager.GetString("_1159", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_116&quot;, resourceCulture);.
        /// </summary>
        internal static string _116 {
            get {
                return ResourceManager.GetString("_116", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1160&quot;, resourceCulture);.
        /// </summary>
        internal static string _1160 {
            get {
                return ResourceManager.GetString("_1160", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1161&quot;, resourceCulture);.
        /// </summary>
        internal static string _1161 {
            get {
                return ResourceManager.GetString("_1161", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1162&quot;, resourceCulture);.
        /// </summary>
        internal static string _1162 {
            get {
                return ResourceManager.GetString("_1162", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1163&quot;, resourceCulture);.
        /// </summary>
        internal static string _1163 {
            get {
                return ResourceManager.GetString("_1163", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1164&quot;, resourceCulture);.
        /// </summary>
        internal static string _1164 {
            get {
                return ResourceManager.GetString("_1164", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1165&quot;, resourceCulture);.
        /// </summary>
        internal static string _1165 {
            get {
                return ResourceManager.GetString("_1165", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1166&quot;, resourceCulture);.
        /// </summary>
        internal static string _1166 {
            get {
                return ResourceManager.GetString("_1166", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1167&quot;, resourceCulture);.
        /// </summary>
        internal static string _1167 {
            get {
                return ResourceManager.GetString("_1167", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1168&quot;, resourceCulture);.
        /// </summary>
        internal static string _1168 {
            get {
                return ResourceManager.GetString("_1168", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1169&quot;, resourceCulture);.
        /// </summary>
        internal static string _1169 {
            get {
                return ResourceManager.GetString("_1169", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_117&quot;, resourceCulture);.
        /// </summary>
        internal static string _117 {
            get {
                return ResourceManager.GetString("_117", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1170&quot;, resourceCulture);.
        /// </summary>
        internal static string _1170 {
            get {
                return ResourceManager.GetString("_1170", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1171&quot;, resourceCulture);.
        /// </summary>
        internal static string _1171 {
            get {
                return ResourceManager.GetString("_1171", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1172&quot;, resourceCulture);.
        /// </summary>
        internal static string _1172 {
            get {
                return ResourceManager.GetString("_1172", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1173&quot;, resourceCulture);.
        /// </summary>
        internal static string _1173 {
            get {
                return ResourceManager.GetString("_1173", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1174&quot;, resourceCulture);.
        /// </summary>
        internal static string _1174 {
            get {
                return ResourceManager.GetString("_1174", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1175&quot;, resourceCulture);.
        /// </summary>
        internal static string _1175 {
            get {
                return ResourceManager.GetString("_1175", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1176&quot;, resourceCulture);.
        /// </summary>
        internal static string _1176 {
            get {
                return ResourceManager.GetString("_1176", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1177&quot;, resourceCulture);.
        /// </summary>
        internal static string _1177 {
            get {
                return ResourceManager.GetString("_1177", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1178&quot;, resourceCulture);.
        /// </summary>
        internal static string _1178 {
            get {
                return ResourceManager.GetString("_1178", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1179&quot;, resourceCulture);.
        /// </summary>
        internal static string _1179 {
            get {
                return ResourceManager.GetString("_1179", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_118&quot;, resourceCulture);.
        /// </summary>
        internal static string _118 {
            get {
                return ResourceManager.GetString("_118", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1180&quot;, resourceCulture);.
        /// </summary>
        internal static string _1180 {
            get {
                return ResourceManager.GetString("_1180", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1181&quot;, resourceCulture);.
        /// </summary>
        internal static string _1181 {
            get {
                return ResourceManager.GetString("_1181", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1182&quot;, resourceCulture);.
        /// </summary>
        internal static string _1182 {
            get {
                return ResourceManager.GetString("_1182", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1183&quot;, resourceCulture);.
        /// </summary>
        internal static string _1183 {
            get {
                return ResourceManager.GetString("_1183", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1184&quot;, resourceCulture);.
        /// </summary>
        internal static string _1184 {
            get {
                return ResourceManager.GetString("_1184", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1185&quot;, resourceCulture);.
        /// </summary>
        internal static string _1185 {
            get {
                return ResourceManager.GetString("_1185", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1186&quot;, resourceCulture);.
        /// </summary>
        internal static string _1186 {
            get {
                return ResourceManager.GetString("_1186", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1187&quot;, resourceCulture);.
        /// </summary>
        internal static string _1187 {
            get {
                return ResourceManager.GetString("_1187", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1188&quot;, resourceCulture);.
        /// </summary>
        internal static string _1188 {
            get {
                return ResourceManager.GetString("_1188", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1189&quot;, resourceCulture);.
        /// </summary>
        internal static string _1189 {
            get {
                return ResourceManager.GetString("_1189", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_119&quot;, resourceCulture);.
        /// </summary>
        internal static string _119 {
            get {
                return ResourceManager.GetString("_119", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1190&quot;, resourceCulture);.
        /// </summary>
        internal static string _1190 {
            get {
                return ResourceManager.GetString("_1190", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1191&quot;, resourceCulture);.
        /// </summary>
        internal static string _1191 {
            get {
                return ResourceManager.GetString("_1191", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1192&quot;, resourceCulture);.
        /// </summary>
        internal static string _1192 {
            get {
                return ResourceManager.GetString("_1192", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1193&quot;, resourceCulture);.
        /// </summary>
        internal static string _1193 {
            get {
                return ResourceManager.GetString("_1193", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1194&quot;, resourceCulture);.
        /// </summary>
        internal static string _1194 {
            get {
                return ResourceManager.GetString("_1194", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1195&quot;, resourceCulture);.
        /// </summary>
        internal static string _1195 {
            get {
                return ResourceManager.GetString("_1195", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1196&quot;, resourceCulture);.
        /// </summary>
        internal static string _1196 {
            get {
                return ResourceManager.GetString("_1196", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1197&quot;, resourceCulture);.
        /// </summary>
        internal static string _1197 {
            get {
                return ResourceManager.GetString("_1197", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1198&quot;, resourceCulture);.
        /// </summary>
        internal static string _1198 {
            get {
                return ResourceManager.GetString("_1198", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1199&quot;, resourceCulture);.
        /// </summary>
        internal static string _1199 {
            get {
                return ResourceManager.GetString("_1199", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_12&quot;, resourceCulture);.
        /// </summary>
        internal static string _12 {
            // _12 follows _1199 for the same reason _11 follows _1099: the third character '1'
            // sorts before '2'.
            get {
                return ResourceManager.GetString("_12", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_120&quot;, resourceCulture);.
        /// </summary>
        internal static string _120 {
            // _120 follows _12 as a longer name with the same prefix, and the four-digit _1200
            // names follow it.
            get {
                return ResourceManager.GetString("_120", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1200&quot;, resourceCulture);.
        /// </summary>
        internal static string _1200 {
            get {
                return ResourceManager.GetString("_1200", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1201&quot;, resourceCulture);.
        /// </summary>
        internal static string _1201 {
            get {
                return ResourceManager.GetString("_1201", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizes the string like ResourceManager.GetString(&quot;_1202&quot;, resourceCulture);.
        /// </summary>
        internal static string _1202 {
            // Member names must be unique across every part of the partial MultiLang class, or the
            // build fails. Two different properties may still pass the same key literal, and that
            // would compile without any warning.
            get {
                // Reading this property has no effect beyond the lookup, so repeated reads return
                // the entry for whatever resourceCulture holds at each call.
                return ResourceManager.GetString("_1202", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
