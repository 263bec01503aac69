namespace WCS {
    internal partial class MultiLang {
        
        internal static string _842 {
            get {
                return ResourceManager.GetString("_842", resourceCulture);
            }
        }

        internal static string _843 {
            get {
                return ResourceManager.GetString("_843", resourceCulture);
            }
        }

        internal static string _844 {
            get {
                return ResourceManager.GetString("_844", resourceCulture);
            }
        }

        internal static string _845 {
            get {
                return ResourceManager.GetString("_845", resourceCulture);
            }
        }

        internal static string _846 {
            get {
                return ResourceManager.GetString("_846", resourceCulture);
            }
        }

        internal static string _847 {
            get {
                return ResourceManager.GetString("_847", resourceCulture);
            }
        }

        internal static string _848 {
            get {
                return ResourceManager.GetString("_848", resourceCulture);
            }
        }

        internal static string _849 {
            get {
                return ResourceManager.GetString("_849", resourceCulture);
            }
        }

        internal static string _85 {
            get {
                return ResourceManager.GetString("_85", resourceCulture);
            }
        }

        internal static string _850 {
            get {
                return ResourceManager.GetString("_850", resourceCulture);
            }
        }

        internal static string _851 {
            get {
                return ResourceManager.GetString("_851", resourceCulture);
            }
        }

        internal static string _852 {
            get {
                return ResourceManager.GetString("_852", resourceCulture);
            }
        }

        internal static string _853 {
            get {
                return ResourceManager.GetString("_853", resourceCulture);
            }
        }

        internal static string _854 {
            get {
                return ResourceManager.GetString("_854", resourceCulture);
            }
        }

        internal static string _855 {
            get {
                return ResourceManager.GetString("_855", resourceCulture);
            }
        }

        internal static string _856 {
            get {
                return ResourceManager.GetString("_856", resourceCulture);
            }
        }

        internal static string _857 {
            get {
                return ResourceManager.GetString("_857", resourceCulture);
            }
        }

        internal static string _858 {
            get {
                return ResourceManager.GetString("_858", resourceCulture);
            }
        }

        internal static string _859 {
            get {
                return ResourceManager.GetString("_859", resourceCulture);
            }
        }

        internal static string _86 {
            get {
                return ResourceManager.GetString("_86", resourceCulture);
            }
        }

        internal static string _860 {
            get {
                return ResourceManager.GetString("_860", resourceCulture);
            }
        }

        internal static string _861 {
            get {
                return ResourceManager.GetString("_861", resourceCulture);
            }
        }

        internal static string _862 {
            get {
                return ResourceManager.GetString("_862", resourceCulture);
            }
        }

        internal static string _863 {
            get {
                return ResourceManager.GetString("_863", resourceCulture);
            }
        }

        internal static string _864 {
            get {
                return ResourceManager.GetString("_864", resourceCulture);
            }
        }

        internal static string _865 {
            get {
                return ResourceManager.GetString("_865", resourceCulture);
            }
        }

        internal static string _866 {
            get {
                return ResourceManager.GetString("_866", resourceCulture);
            }
        }

        internal static string _867 {
            get {
                return ResourceManager.GetString("_867", resourceCulture);
            }
        }

        internal static string _868 {
            get {
                return ResourceManager.GetString("_868", resourceCulture);
            }
        }

        internal static string _869 {
            get {
                return ResourceManager.GetString("_869", resourceCulture);
            }
        }

        internal static string _87 {
            get {
                return ResourceManager.GetString("_87", resourceCulture);
            }
        }

        internal static string _870 {
            get {
                return ResourceManager.GetString("_870", resourceCulture);
            }
        }

        internal static string _871 {
            get {
                return ResourceManager.GetString("_871", resourceCulture);
            }
        }

        internal static string _872 {
            get {
                return ResourceManager.GetString("_872", resourceCulture);
            }
        }

        internal static string _873 {
            get {
                return ResourceManager.GetString("_873", resourceCulture);
            }
        }

        internal static string _874 {
            get {
                return ResourceManager.GetString("_874", resourceCulture);
            }
        }

        internal static string _875 {
            get {
                return ResourceManager.GetString("_875", resourceCulture);
            }
        }

        internal static string _876 {
            get {
                return ResourceManager.GetString("_876", resourceCulture);
            }
        }

        internal static string _877 {
            get {
                return ResourceManager.GetString("_877", resourceCulture);
            }
        }

        internal static string _878 {
            get {
                return ResourceManager.GetString("_878", resourceCulture);
            }
        }

        internal static string _879 {
            get {
                return ResourceManager.GetString("_879", resourceCulture);
            }
        }

        internal static string _88 {
            get {
                return ResourceManager.GetString("_88", resourceCulture);
            }
        }

        internal static string _880 {
            get {
                return ResourceManager.GetString("_880", resourceCulture);
            }
        }

        internal static string _881 {
            get {
                return ResourceManager.GetString("_881", resourceCulture);
            }
        }

        internal static string _882 {
            get {
                return ResourceManager.GetString("_882", resourceCulture);
            }
        }

        internal static string _883 {
            get {
                return ResourceManager.GetString("_883", resourceCulture);
            }
        }

        internal static string _884 {
            get {
                return ResourceManager.GetString("_884", resourceCulture);
            }
        }

        internal static string _885 {
            get {
                return ResourceManager.GetString("_885", resourceCulture);
            }
        }

        internal static string _886 {
            get {
                return ResourceManager.GetString("_886", resourceCulture);
            }
        }

        internal static string _887 {
            get {
                return ResourceManager.GetString("_887", resourceCulture);
            }
        }

        internal static string _888 {
            get {
                return ResourceManager.GetString("_888", resourceCulture);
            }
        }

        internal static string _889 {
            get {
                return ResourceManager.GetString("_889", resourceCulture);
            }
        }

        internal static string _89 {
            get {
                return ResourceManager.GetString("_89", resourceCulture);
            }
        }

        internal static string _890 {
            get {
                return ResourceManager.GetString("_890", resourceCulture);
            }
        }

        internal static string _891 {
            get {
                return ResourceManager.GetString("_891", resourceCulture);
            }
        }

        internal static string _892 {
            get {
                return ResourceManager.GetString("_892", resourceCulture);
            }
        }

        internal static string _893 {
            get {
                return ResourceManager.GetString("_893", resourceCulture);
            }
        }

        internal static string _894 {
            get {
                return ResourceManager.GetString("_894", resourceCulture);
            }
        }

        internal static string _895 {
            get {
                return ResourceManager.GetString("_895", resourceCulture);
            }
        }

        internal static string _896 {
            get {
                return ResourceManager.GetString("_896", resourceCulture);
            }
        }

        internal static string _897 {
            get {
                return ResourceManager.GetString("_897", resourceCulture);
            }
        }

        internal static string _898 {
            get {
                return ResourceManager.GetString("_898", resourceCulture);
            }
        }

        internal static string _899 {
            get {
                return ResourceManager.GetString("_899", resourceCulture);
            }
        }

        internal static string _9 {
            get {
                return ResourceManager.GetString("_9", resourceCulture);
            }
        }

        internal static string _90 {
            get {
                return ResourceManager.GetString("_90", resourceCulture);
            }
        }

        internal static string _900 {
            get {
                return ResourceManager.GetString("_900", resourceCulture);
            }
        }

        internal static string _901 {
            get {
                return ResourceManager.GetString("_901", resourceCulture);
            }
        }

        internal static string _902 {
            get {
                return ResourceManager.GetString("_902", resourceCulture);
            }
        }

        internal static string _903 {
            get {
                return ResourceManager.GetString("_903", resourceCulture);
            }
        }

        internal static string _904 {
            get {
                return ResourceManager.GetString("_904", resourceCulture);
            }
        }

        internal static string _905 {
            get {
                return ResourceManager.GetString("_905", resourceCulture);
            }
        }

        internal static string _906 {
            get {
                return ResourceManager.GetString("_906", resourceCulture);
            }
        }

        internal static string _907 {
            get {
                return ResourceManager.GetString("_907", resourceCulture);
            }
        }

        internal static string _908 {
            get {
                return ResourceManager.GetString("_908", resourceCulture);
            }
        }

        internal static string _909 {
            get {
                return ResourceManager.GetString("_909", resourceCulture);
            }
        }

        internal static string _91 {
            get {
                return ResourceManager.GetString("_91", resourceCulture);
            }
        }

        internal static string _910 {
            get {
                return ResourceManager.GetString("_910", resourceCulture);
            }
        }

        internal static string _911 {
            get {
                return ResourceManager.GetString("_911", resourceCulture);
            }
        }

        internal static string _912 {
            get {
                return ResourceManager.GetString("_912", resourceCulture);
            }
        }

        internal static string _913 {
            get {
                return ResourceManager.GetString("_913", resourceCulture);
            }
        }

        internal static string _914 {
            get {
                return ResourceManager.GetString("_914", resourceCulture);
            }
        }

        internal static string _915 {
            get {
                return ResourceManager.GetString("_915", resourceCulture);
            }
        }

        internal static string _916 {
            get {
                return ResourceManager.GetString("_916", resourceCulture);
            }
        }

        internal static string _917 {
            get {
                return ResourceManager.GetString("_917", resourceCulture);
            }
        }

        internal static string _918 {
            get {
                return ResourceManager.GetString("_918", resourceCulture);
            }
        }

        internal static string _919 {
            get {
                return ResourceManager.GetString("_919", resourceCulture);
            }
        }

        internal static string _92 {
            get {
                return ResourceManager.GetString("_92", resourceCulture);
            }
        }

        internal static string _920 {
            get {
                return ResourceManager.GetString("_920", resourceCulture);
            }
        }

        internal static string _921 {
            get {
                return ResourceManager.GetString("_921", resourceCulture);
            }
        }

        internal static string _922 {
            get {
                return ResourceManager.GetString("_922", resourceCulture);
            }
        }

        internal static string _923 {
            get {
                return ResourceManager.GetString("_923", resourceCulture);
            }
        }

        internal static string _924 {
            get {
                return ResourceManager.GetString("_924", resourceCulture);
            }
        }

        internal static string _925 {
            get {
                return ResourceManager.GetString("_925", resourceCulture);
            }
        }

        internal static string _926 {
            get {
                return ResourceManager.GetString("_926", resourceCulture);
            }
        }

        internal static string _927 {
            get {
                return ResourceManager.GetString("_927", resourceCulture);
            }
        }

        internal static string _928 {
            get {
                return ResourceManager.GetString("_928", resourceCulture);
            }
        }

        internal static string _929 {
            get {
                return ResourceManager.GetString("_929", resourceCulture);
            }
        }

        internal static string _93 {
            get {
                return ResourceManager.GetString("_93", resourceCulture);
            }
        }

        internal static string _930 {
            get {
                return ResourceManager.GetString("_930", resourceCulture);
            }
        }

        internal static string _931 {
            get {
                return ResourceManager.GetString("_931", resourceCulture);
            }
        }

        internal static string _932 {
            get {
                return ResourceManager.GetString("_932", resourceCulture);
            }
        }

        internal static string _933 {
            get {
                return ResourceManager.GetString("_933", resourceCulture);
            }
        }

        internal static string _934 {
            get {
                return ResourceManager.GetString("_934", resourceCulture);
            }
        }

        internal static string _935 {
            get {
                return ResourceManager.GetString("_935", resourceCulture);
            }
        }

        internal static string _936 {
            get {
                return ResourceManager.GetString("_936", resourceCulture);
            }
        }

        internal static string _937 {
            get {
                return ResourceManager.GetString("_937", resourceCulture);
            }
        }

        internal static string _938 {
            get {
                return ResourceManager.GetString("_938", resourceCulture);
            }
        }

        internal static string _939 {
            get {
                return ResourceManager.GetString("_939", resourceCulture);
            }
        }

        internal static string _94 {
            get {
                return ResourceManager.GetString("_94", resourceCulture);
            }
        }

        internal static string _940 {
            get {
                return ResourceManager.GetString("_940", resourceCulture);
            }
        }

        internal static string _941 {
            get {
                return ResourceManager.GetString("_941", resourceCulture);
            }
        }

        internal static string _942 {
            get {
                return ResourceManager.GetString("_942", resourceCulture);
            }
        }

        internal static string _943 {
            get {
                return ResourceManager.GetString("_943", resourceCulture);
            }
        }

        internal static string _944 {
            get {
                return ResourceManager.GetString("_944", resourceCulture);
            }
        }

        internal static string _945 {
            get {
                return ResourceManager.GetString("_945", resourceCulture);
            }
        }

        internal static string _946 {
            get {
                return ResourceManager.GetString("_946", resourceCulture);
            }
        }

        internal static string _947 {
            get {
                return ResourceManager.GetString("_947", resourceCulture);
            }
        }

        internal static string _948 {
            get {
                return ResourceManager.GetString("_948", resourceCulture);
            }
        }

        internal static string _949 {
            get {
                return ResourceManager.GetString("_949", resourceCulture);
            }
        }

        internal static string _95 {
            get {
                return ResourceManager.GetString("_95", resourceCulture);
            }
        }

        internal static string _950 {
            get {
                return ResourceManager.GetString("_950", resourceCulture);
            }
        }

        internal static string _951 {
            get {
                return ResourceManager.GetString("_951", resourceCulture);
            }
        }

        internal static string _952 {
            get {
                return ResourceManager.GetString("_952", resourceCulture);
            }
        }

        internal static string _953 {
            get {
                return ResourceManager.GetString("_953", resourceCulture);
            }
        }

        internal static string _954 {
            get {
                return ResourceManager.GetString("_954", resourceCulture);
            }
        }

        internal static string _955 {
            get {
                return ResourceManager.GetString("_955", resourceCulture);
            }
        }

        internal static string _956 {
            get {
                return ResourceManager.GetString("_956", resourceCulture);
            }
        }

        internal static string _957 {
            get {
                return ResourceManager.GetString("_957", resourceCulture);
            }
        }

        internal static string _958 {
            get {
                return ResourceManager.GetString("_958", resourceCulture);
            }
        }

        internal static string _959 {
            get {
                return ResourceManager.GetString("_959", resourceCulture);
            }
        }

        internal static string _96 {
            get {
                return ResourceManager.GetString("_96", resourceCulture);
            }
        }

        internal static string _960 {
            get {
                return ResourceManager.GetString("_960", resourceCulture);
            }
        }

        internal static string _961 {
            get {
                return ResourceManager.GetString("_961", resourceCulture);
            }
        }

        internal static string _962 {
            get {
                return ResourceManager.GetString("_962", resourceCulture);
            }
        }

        internal static string _963 {
            get {
                return ResourceManager.GetString("_963", resourceCulture);
            }
        }

        internal static string _964 {
            get {
                return ResourceManager.GetString("_964", resourceCulture);
            }
        }

        internal static string _965 {
            get {
                return ResourceManager.GetString("_965", resourceCulture);
            }
        }

        internal static string _966 {
            get {
                return ResourceManager.GetString("_966", resourceCulture);
            }
        }

        internal static string _967 {
            get {
                return ResourceManager.GetString("_967", resourceCulture);
            }
        }

        internal static string _968 {
            get {
                return ResourceManager.GetString("_968", resourceCulture);
            }
        }

        internal static string _969 {
            get {
                return ResourceManager.GetString("_969", resourceCulture);
            }
        }

        internal static string _97 {
            get {
                return ResourceManager.GetString("_97", resourceCulture);
            }
        }

        internal static string _970 {
            get {
                return ResourceManager.GetString("_970", resourceCulture);
            }
        }

        internal static string _971 {
            get {
                return ResourceManager.GetString("_971", resourceCulture);
            }
        }

        internal static string _972 {
            get {
                return ResourceManager.GetString("_972", resourceCulture);
            }
        }

        internal static string _973 {
            get {
                return ResourceManager.GetString("_973", resourceCulture);
            }
        }

        internal static string _974 {
            get {
                return ResourceManager.GetString("_974", resourceCulture);
            }
        }

        internal static string _975 {
            get {
                return ResourceManager.GetString("_975", resourceCulture);
            }
        }

        internal static string _976 {
            get {
                return ResourceManager.GetString("_976", resourceCulture);
            }
        }

        internal static string _977 {
            get {
                return ResourceManager.GetString("_977", resourceCulture);
            }
        }

        internal static string _978 {
            get {
                return ResourceManager.GetString("_978", resourceCulture);
            }
        }

        internal static string _979 {
            get {
                return ResourceManager.GetString("_979", resourceCulture);
            }
        }

        internal static string _98 {
            get {
                return ResourceManager.GetString("_98", resourceCulture);
            }
        }

        internal static string _980 {
            get {
                return ResourceManager.GetString("_980", resourceCulture);
            }
        }

        internal static string _981 {
            get {
                return ResourceManager.GetString("_981", resourceCulture);
            }
        }

        internal static string _982 {
            get {
                return ResourceManager.GetString("_982", resourceCulture);
            }
        }

        internal static string _983 {
            get {
                return ResourceManager.GetString("_983", resourceCulture);
            }
        }

        internal static string _984 {
            get {
                return ResourceManager.GetString("_984", resourceCulture);
            }
        }

        internal static string _985 {
            get {
                return ResourceManager.GetString("_985", resourceCulture);
            }
        }

        internal static string _986 {
            get {
                return ResourceManager.GetString("_986", resourceCulture);
            }
        }

        internal static string _987 {
            get {
                return ResourceManager.GetString("_987", resourceCulture);
            }
        }

        internal static string _988 {
            get {
                return ResourceManager.GetString("_988", resourceCulture);
            }
        }

        internal static string _989 {
            get {
                return ResourceManager.GetString("_989", resourceCulture);
            }
        }

        internal static string _99 {
            get {
                return ResourceManager.GetString("_99", resourceCulture);
            }
        }

        internal static string _990 {
            get {
                return ResourceManager.GetString("_990", resourceCulture);
            }
        }

        internal static string _991 {
            get {
                return ResourceManager.GetString("_991", resourceCulture);
            }
        }

        internal static string _992 {
            get {
                return ResourceManager.GetString("_992", resourceCulture);
            }
        }

        internal static string _993 {
            get {
                return ResourceManager.GetString("_993", resourceCulture);
            }
        }

        internal static string _994 {
            get {
                return ResourceManager.GetString("_994", resourceCulture);
            }
        }

        internal static string _995 {
            get {
                return ResourceManager.GetString("_995", resourceCulture);
            }
        }

        internal static string _996 {
            get {
                return ResourceManager.GetString("_996", resourceCulture);
            }
        }

        internal static string _997 {
            get {
                return ResourceManager.GetString("_997", resourceCulture);
            }
        }

        internal static string _998 {
            get {
                return ResourceManager.GetString("_998", resourceCulture);
            }
        }

        internal static string _999 {
            get {
                return ResourceManager.GetString("_999", resourceCulture);
            }
        }
    }
}
