namespace WCS {
    internal partial class MultiLang {
        
        internal static string _573 {
            get {
                return ResourceManager.GetString("_573", resourceCulture);
            }
        }
        
        internal static string _574 {
            get {
                return ResourceManager.GetString("_574", resourceCulture);
            }
        }
        
        internal static string _575 {
            get {
                return ResourceManager.GetString("_575", resourceCulture);
            }
        }
        
        internal static string _576 {
            get {
                return ResourceManager.GetString("_576", resourceCulture);
            }
        }
        
        internal static string _577 {
            get {
                return ResourceManager.GetString("_577", resourceCulture);
            }
        }
        
        internal static string _578 {
            get {
                return ResourceManager.GetString("_578", resourceCulture);
            }
        }
        
        internal static string _579 {
            get {
                return ResourceManager.GetString("_579", resourceCulture);
            }
        }
        
        internal static string _58 {
            get {
                return ResourceManager.GetString("_58", resourceCulture);
            }
        }
        
        internal static string _580 {
            get {
                return ResourceManager.GetString("_580", resourceCulture);
            }
        }
        
        internal static string _581 {
            get {
                return ResourceManager.GetString("_581", resourceCulture);
            }
        }
        
        internal static string _582 {
            get {
                return ResourceManager.GetString("_582", resourceCulture);
            }
        }
        
        internal static string _583 {
            get {
                return ResourceManager.GetString("_583", resourceCulture);
            }
        }
        
        internal static string _584 {
            get {
                return ResourceManager.GetString("_584", resourceCulture);
            }
        }
        
        internal static string _585 {
            get {
                return ResourceManager.GetString("_585", resourceCulture);
            }
        }
        
        internal static string _586 {
            get {
                return ResourceManager.GetString("_586", resourceCulture);
            }
        }
        
        internal static string _587 {
            get {
                return ResourceManager.GetString("_587", resourceCulture);
            }
        }
        
        internal static string _588 {
            get {
                return ResourceManager.GetString("_588", resourceCulture);
            }
        }
        
        internal static string _589 {
            get {
                return ResourceManager.GetString("_589", resourceCulture);
            }
        }
        
        internal static string _59 {
            get {
                return ResourceManager.GetString("_59", resourceCulture);
            }
        }
        
        internal static string _590 {
            get {
                return ResourceManager.GetString("_590", resourceCulture);
            }
        }
        
        internal static string _591 {
            get {
                return ResourceManager.GetString("_591", resourceCulture);
            }
        }
        
        internal static string _592 {
            get {
                return ResourceManager.GetString("_592", resourceCulture);
            }
        }
        
        internal static string _593 {
            get {
                return ResourceManager.GetString("_593", resourceCulture);
            }
        }
        
        internal static string _594 {
            get {
                return ResourceManager.GetString("_594", resourceCulture);
            }
        }
        
        internal static string _595 {
            get {
                return ResourceManager.GetString("_595", resourceCulture);
            }
        }
        
        internal static string _596 {
            get {
                return ResourceManager.GetString("_596", resourceCulture);
            }
        }
        
        internal static string _597 {
            get {
                return ResourceManager.GetString("_597", resourceCulture);
            }
        }
        
        internal static string _598 {
            get {
                return ResourceManager.GetString("_598", resourceCulture);
            }
        }
        
        internal static string _599 {
            get {
                return ResourceManager.GetString("_599", resourceCulture);
            }
        }
        
        internal static string _6 {
            get {
                return ResourceManager.GetString("_6", resourceCulture);
            }
        }
        
        internal static string _60 {
            get {
                return ResourceManager.GetString("_60", resourceCulture);
            }
        }
        
        internal static string _600 {
            get {
                return ResourceManager.GetString("_600", resourceCulture);
            }
        }
        
        internal static string _601 {
            get {
                return ResourceManager.GetString("_601", resourceCulture);
            }
        }
        
        internal static string _602 {
            get {
                return ResourceManager.GetString("_602", resourceCulture);
            }
        }
        
        internal static string _603 {
            get {
                return ResourceManager.GetString("_603", resourceCulture);
            }
        }
        
        internal static string _604 {
            get {
                return ResourceManager.GetString("_604", resourceCulture);
            }
        }
        
        internal static string _605 {
            get {
                return ResourceManager.GetString("_605", resourceCulture);
            }
        }
        
        internal static string _606 {
            get {
                return ResourceManager.GetString("_606", resourceCulture);
            }
        }
        
        internal static string _607 {
            get {
                return ResourceManager.GetString("_607", resourceCulture);
            }
        }
        
        internal static string _608 {
            get {
                return ResourceManager.GetString("_608", resourceCulture);
            }
        }
        
        internal static string _609 {
            get {
                return ResourceManager.GetString("_609", resourceCulture);
            }
        }
        
        internal static string _61 {
            get {
                return ResourceManager.GetString("_61", resourceCulture);
            }
        }
        
        internal static string _610 {
            get {
                return ResourceManager.GetString("_610", resourceCulture);
            }
        }
        
        internal static string _611 {
            get {
                return ResourceManager.GetString("_611", resourceCulture);
            }
        }
        
        internal static string _612 {
            get {
                return ResourceManager.GetString("_612", resourceCulture);
            }
        }
        
        internal static string _613 {
            get {
                return ResourceManager.GetString("_613", resourceCulture);
            }
        }
        
        internal static string _614 {
            get {
                return ResourceManager.GetString("_614", resourceCulture);
            }
        }
        
        internal static string _615 {
            get {
                return ResourceManager.GetString("_615", resourceCulture);
            }
        }
        
        internal static string _616 {
            get {
                return ResourceManager.GetString("_616", resourceCulture);
            }
        }
        
        internal static string _617 {
            get {
                return ResourceManager.GetString("_617", resourceCulture);
            }
        }
        
        internal static string _618 {
            get {
                return ResourceManager.GetString("_618", resourceCulture);
            }
        }
        
        internal static string _619 {
            get {
                return ResourceManager.GetString("_619", resourceCulture);
            }
        }
        
        internal static string _62 {
            get {
                return ResourceManager.GetString("_62", resourceCulture);
            }
        }
        
        internal static string _620 {
            get {
                return ResourceManager.GetString("_620", resourceCulture);
            }
        }
        
        internal static string _621 {
            get {
                return ResourceManager.GetString("_621", resourceCulture);
            }
        }
        
        internal static string _622 {
            get {
                return ResourceManager.GetString("_622", resourceCulture);
            }
        }
        
        internal static string _623 {
            get {
                return ResourceManager.GetString("_623", resourceCulture);
            }
        }
        
        internal static string _624 {
            get {
                return ResourceManager.GetString("_624", resourceCulture);
            }
        }
        
        internal static string _625 {
            get {
                return ResourceManager.GetString("_625", resourceCulture);
            }
        }
        
        internal static string _626 {
            get {
                return ResourceManager.GetString("_626", resourceCulture);
            }
        }
        
        internal static string _627 {
            get {
                return ResourceManager.GetString("_627", resourceCulture);
            }
        }
        
        internal static string _628 {
            get {
                return ResourceManager.GetString("_628", resourceCulture);
            }
        }
        
        internal static string _629 {
            get {
                return ResourceManager.GetString("_629", resourceCulture);
            }
        }
        
        internal static string _63 {
            get {
                return ResourceManager.GetString("_63", resourceCulture);
            }
        }
        
        internal static string _630 {
            get {
                return ResourceManager.GetString("_630", resourceCulture);
            }
        }
        
        internal static string _631 {
            get {
                return ResourceManager.GetString("_631", resourceCulture);
            }
        }
        
        internal static string _632 {
            get {
                return ResourceManager.GetString("_632", resourceCulture);
            }
        }
        
        internal static string _633 {
            get {
                return ResourceManager.GetString("_633", resourceCulture);
            }
        }
        
        internal static string _634 {
            get {
                return ResourceManager.GetString("_634", resourceCulture);
            }
        }
        
        internal static string _635 {
            get {
                return ResourceManager.GetString("_635", resourceCulture);
            }
        }
        
        internal static string _636 {
            get {
                return ResourceManager.GetString("_636", resourceCulture);
            }
        }
        
        internal static string _637 {
            get {
                return ResourceManager.GetString("_637", resourceCulture);
            }
        }
        
        internal static string _638 {
            get {
                return ResourceManager.GetString("_638", resourceCulture);
            }
        }
        
        internal static string _639 {
            get {
                return ResourceManager.GetString("_639", resourceCulture);
            }
        }
        
        internal static string _64 {
            get {
                return ResourceManager.GetString("_64", resourceCulture);
            }
        }
        
        internal static string _640 {
            get {
                return ResourceManager.GetString("_640", resourceCulture);
            }
        }
        
        internal static string _641 {
            get {
                return ResourceManager.GetString("_641", resourceCulture);
            }
        }
        
        internal static string _642 {
            get {
                return ResourceManager.GetString("_642", resourceCulture);
            }
        }
        
        internal static string _643 {
            get {
                return ResourceManager.GetString("_643", resourceCulture);
            }
        }
        
        internal static string _644 {
            get {
                return ResourceManager.GetString("_644", resourceCulture);
            }
        }
        
        internal static string _645 {
            get {
                return ResourceManager.GetString("_645", resourceCulture);
            }
        }
        
        internal static string _646 {
            get {
                return ResourceManager.GetString("_646", resourceCulture);
            }
        }
        
        internal static string _647 {
            get {
                return ResourceManager.GetString("_647", resourceCulture);
            }
        }
        
        internal static string _648 {
            get {
                return ResourceManager.GetString("_648", resourceCulture);
            }
        }
        
        internal static string _649 {
            get {
                return ResourceManager.GetString("_649", resourceCulture);
            }
        }
        
        internal static string _65 {
            get {
                return ResourceManager.GetString("_65", resourceCulture);
            }
        }
        
        internal static string _650 {
            get {
                return ResourceManager.GetString("_650", resourceCulture);
            }
        }
        
        internal static string _651 {
            get {
                return ResourceManager.GetString("_651", resourceCulture);
            }
        }
        
        internal static string _652 {
            get {
                return ResourceManager.GetString("_652", resourceCulture);
            }
        }
        
        internal static string _653 {
            get {
                return ResourceManager.GetString("_653", resourceCulture);
            }
        }
        
        internal static string _654 {
            get {
                return ResourceManager.GetString("_654", resourceCulture);
            }
        }
        
        internal static string _655 {
            get {
                return ResourceManager.GetString("_655", resourceCulture);
            }
        }
        
        internal static string _656 {
            get {
                return ResourceManager.GetString("_656", resourceCulture);
            }
        }
        
        internal static string _657 {
            get {
                return ResourceManager.GetString("_657", resourceCulture);
            }
        }
        
        internal static string _658 {
            get {
                return ResourceManager.GetString("_658", resourceCulture);
            }
        }
        
        internal static string _659 {
            get {
                return ResourceManager.GetString("_659", resourceCulture);
            }
        }
        
        internal static string _66 {
            get {
                return ResourceManager.GetString("_66", resourceCulture);
            }
        }
        
        internal static string _660 {
            get {
                return ResourceManager.GetString("_660", resourceCulture);
            }
        }
        
        internal static string _661 {
            get {
                return ResourceManager.GetString("_661", resourceCulture);
            }
        }
        
        internal static string _662 {
            get {
                return ResourceManager.GetString("_662", resourceCulture);
            }
        }
        
        internal static string _663 {
            get {
                return ResourceManager.GetString("_663", resourceCulture);
            }
        }
        
        internal static string _664 {
            get {
                return ResourceManager.GetString("_664", resourceCulture);
            }
        }
        
        internal static string _665 {
            get {
                return ResourceManager.GetString("_665", resourceCulture);
            }
        }
        
        internal static string _666 {
            get {
                return ResourceManager.GetString("_666", resourceCulture);
            }
        }
        
        internal static string _667 {
            get {
                return ResourceManager.GetString("_667", resourceCulture);
            }
        }
        
        internal static string _668 {
            get {
                return ResourceManager.GetString("_668", resourceCulture);
            }
        }
        
        internal static string _669 {
            get {
                return ResourceManager.GetString("_669", resourceCulture);
            }
        }
        
        internal static string _67 {
            get {
                return ResourceManager.GetString("_67", resourceCulture);
            }
        }
        
        internal static string _670 {
            get {
                return ResourceManager.GetString("_670", resourceCulture);
            }
        }
        
        internal static string _671 {
            get {
                return ResourceManager.GetString("_671", resourceCulture);
            }
        }
        
        internal static string _672 {
            get {
                return ResourceManager.GetString("_672", resourceCulture);
            }
        }
        
        internal static string _673 {
            get {
                return ResourceManager.GetString("_673", resourceCulture);
            }
        }
        
        internal static string _674 {
            get {
                return ResourceManager.GetString("_674", resourceCulture);
            }
        }
        
        internal static string _675 {
            get {
                return ResourceManager.GetString("_675", resourceCulture);
            }
        }
        
        internal static string _676 {
            get {
                return ResourceManager.GetString("_676", resourceCulture);
            }
        }
        
        internal static string _677 {
            get {
                return ResourceManager.GetString("_677", resourceCulture);
            }
        }
        
        internal static string _678 {
            get {
                return ResourceManager.GetString("_678", resourceCulture);
            }
        }
        
        internal static string _679 {
            get {
                return ResourceManager.GetString("_679", resourceCulture);
            }
        }
        
        internal static string _68 {
            get {
                return ResourceManager.GetString("_68", resourceCulture);
            }
        }
        
        internal static string _680 {
            get {
                return ResourceManager.GetString("_680", resourceCulture);
            }
        }
        
        internal static string _681 {
            get {
                return ResourceManager.GetString("_681", resourceCulture);
            }
        }
        
        internal static string _682 {
            get {
                return ResourceManager.GetString("_682", resourceCulture);
            }
        }
        
        internal static string _683 {
            get {
                return ResourceManager.GetString("_683", resourceCulture);
            }
        }
        
        internal static string _684 {
            get {
                return ResourceManager.GetString("_684", resourceCulture);
            }
        }
        
        internal static string _685 {
            get {
                return ResourceManager.GetString("_685", resourceCulture);
            }
        }
        
        internal static string _686 {
            get {
                return ResourceManager.GetString("_686", resourceCulture);
            }
        }
        
        internal static string _687 {
            get {
                return ResourceManager.GetString("_687", resourceCulture);
            }
        }
        
        internal static string _688 {
            get {
                return ResourceManager.GetString("_688", resourceCulture);
            }
        }
        
        internal static string _689 {
            get {
                return ResourceManager.GetString("_689", resourceCulture);
            }
        }
        
        internal static string _69 {
            get {
                return ResourceManager.GetString("_69", resourceCulture);
            }
        }
        
        internal static string _690 {
            get {
                return ResourceManager.GetString("_690", resourceCulture);
            }
        }
        
        internal static string _691 {
            get {
                return ResourceManager.GetString("_691", resourceCulture);
            }
        }
        
        internal static string _692 {
            get {
                return ResourceManager.GetString("_692", resourceCulture);
            }
        }
        
        internal static string _693 {
            get {
                return ResourceManager.GetString("_693", resourceCulture);
            }
        }
        
        internal static string _694 {
            get {
                return ResourceManager.GetString("_694", resourceCulture);
            }
        }
        
        internal static string _695 {
            get {
                return ResourceManager.GetString("_695", resourceCulture);
            }
        }
        
        internal static string _696 {
            get {
                return ResourceManager.GetString("_696", resourceCulture);
            }
        }
        
        internal static string _697 {
            get {
                return ResourceManager.GetString("_697", resourceCulture);
            }
        }
        
        internal static string _698 {
            get {
                return ResourceManager.GetString("_698", resourceCulture);
            }
        }
        
        internal static string _699 {
            get {
                return ResourceManager.GetString("_699", resourceCulture);
            }
        }
        
        internal static string _7 {
            get {
                return ResourceManager.GetString("_7", resourceCulture);
            }
        }
        
        internal static string _70 {
            get {
                return ResourceManager.GetString("_70", resourceCulture);
            }
        }
        
        internal static string _700 {
            get {
                return ResourceManager.GetString("_700", resourceCulture);
            }
        }
        
        internal static string _701 {
            get {
                return ResourceManager.GetString("_701", resourceCulture);
            }
        }
        
        internal static string _702 {
            get {
                return ResourceManager.GetString("_702", resourceCulture);
            }
        }
        
        internal static string _703 {
            get {
                return ResourceManager.GetString("_703", resourceCulture);
            }
        }
        
        internal static string _704 {
            get {
                return ResourceManager.GetString("_704", resourceCulture);
            }
        }
        
        internal static string _705 {
            get {
                return ResourceManager.GetString("_705", resourceCulture);
            }
        }
        
        internal static string _706 {
            get {
                return ResourceManager.GetString("_706", resourceCulture);
            }
        }
        
        internal static string _707 {
            get {
                return ResourceManager.GetString("_707", resourceCulture);
            }
        }
        
        internal static string _708 {
            get {
                return ResourceManager.GetString("_708", resourceCulture);
            }
        }
        
        internal static string _709 {
            get {
                return ResourceManager.GetString("_709", resourceCulture);
            }
        }
        
        internal static string _71 {
            get {
                return ResourceManager.GetString("_71", resourceCulture);
            }
        }
        
        internal static string _710 {
            get {
                return ResourceManager.GetString("_710", resourceCulture);
            }
        }
        
        internal static string _711 {
            get {
                return ResourceManager.GetString("_711", resourceCulture);
            }
        }
        
        internal static string _712 {
            get {
                return ResourceManager.GetString("_712", resourceCulture);
            }
        }
        
        internal static string _713 {
            get {
                return ResourceManager.GetString("_713", resourceCulture);
            }
        }
        
        internal static string _714 {
            get {
                return ResourceManager.GetString("_714", resourceCulture);
            }
        }
        
        internal static string _715 {
            get {
                return ResourceManager.GetString("_715", resourceCulture);
            }
        }
        
        internal static string _716 {
            get {
                return ResourceManager.GetString("_716", resourceCulture);
            }
        }
        
        internal static string _717 {
            get {
                return ResourceManager.GetString("_717", resourceCulture);
            }
        }
        
        internal static string _718 {
            get {
                return ResourceManager.GetString("_718", resourceCulture);
            }
        }
        
        internal static string _719 {
            get {
                return ResourceManager.GetString("_719", resourceCulture);
            }
        }
        
        internal static string _72 {
            get {
                return ResourceManager.GetString("_72", resourceCulture);
            }
        }
        
        internal static string _720 {
            get {
                return ResourceManager.GetString("_720", resourceCulture);
            }
        }
        
        internal static string _721 {
            get {
                return ResourceManager.GetString("_721", resourceCulture);
            }
        }
        
        internal static string _722 {
            get {
                return ResourceManager.GetString("_722", resourceCulture);
            }
        }
        
        internal static string _723 {
            get {
                return ResourceManager.GetString("_723", resourceCulture);
            }
        }
        
        internal static string _724 {
            get {
                return ResourceManager.GetString("_724", resourceCulture);
            }
        }
        
        internal static string _725 {
            get {
                return ResourceManager.GetString("_725", resourceCulture);
            }
        }
        
        internal static string _726 {
            get {
                return ResourceManager.GetString("_726", resourceCulture);
            }
        }
        
        internal static string _727 {
            get {
                return ResourceManager.GetString("_727", resourceCulture);
            }
        }
        
        internal static string _728 {
            get {
                return ResourceManager.GetString("_728", resourceCulture);
            }
        }
        
        internal static string _729 {
            get {
                return ResourceManager.GetString("_729", resourceCulture);
            }
        }
        
        internal static string _73 {
            get {
                return ResourceManager.GetString("_73", resourceCulture);
            }
        }
        
        internal static string _730 {
            get {
                return ResourceManager.GetString("_730", resourceCulture);
            }
        }
        
        internal static string _731 {
            get {
                return ResourceManager.GetString("_731", resourceCulture);
            }
        }
        
        internal static string _732 {
            get {
                return ResourceManager.GetString("_732", resourceCulture);
            }
        }
        
        internal static string _733 {
            get {
                return ResourceManager.GetString("_733", resourceCulture);
            }
        }
        
        internal static string _734 {
            get {
                return ResourceManager.GetString("_734", resourceCulture);
            }
        }
        
        internal static string _735 {
            get {
                return ResourceManager.GetString("_735", resourceCulture);
            }
        }
        
        internal static string _736 {
            get {
                return ResourceManager.GetString("_736", resourceCulture);
            }
        }
        
        internal static string _737 {
            get {
                return ResourceManager.GetString("_737", resourceCulture);
            }
        }
        
        internal static string _738 {
            get {
                return ResourceManager.GetString("_738", resourceCulture);
            }
        }
        
        internal static string _739 {
            get {
                return ResourceManager.GetString("_739", resourceCulture);
            }
        }
        
        internal static string _74 {
            get {
                return ResourceManager.GetString("_74", resourceCulture);
            }
        }
        
        internal static string _740 {
            get {
                return ResourceManager.GetString("_740", resourceCulture);
            }
        }
        
        internal static string _741 {
            get {
                return ResourceManager.GetString("_741", resourceCulture);
            }
        }
        
        internal static string _742 {
            get {
                return ResourceManager.GetString("_742", resourceCulture);
            }
        }
        
        internal static string _743 {
            get {
                return ResourceManager.GetString("_743", resourceCulture);
            }
        }
        
        internal static string _744 {
            get {
                return ResourceManager.GetString("_744", resourceCulture);
            }
        }
        
        internal static string _745 {
            get {
                return ResourceManager.GetString("_745", resourceCulture);
            }
        }
        
        internal static string _746 {
            get {
                return ResourceManager.GetString("_746", resourceCulture);
            }
        }
        
        internal static string _747 {
            get {
                return ResourceManager.GetString("_747", resourceCulture);
            }
        }
        
        internal static string _748 {
            get {
                return ResourceManager.GetString("_748", resourceCulture);
            }
        }
        
        internal static string _749 {
            get {
                return ResourceManager.GetString("_749", resourceCulture);
            }
        }
        
        internal static string _75 {
            get {
                return ResourceManager.GetString("_75", resourceCulture);
            }
        }
        
        internal static string _750 {
            get {
                return ResourceManager.GetString("_750", resourceCulture);
            }
        }
        
        internal static string _751 {
            get {
                return ResourceManager.GetString("_751", resourceCulture);
            }
        }
        
        internal static string _752 {
            get {
                return ResourceManager.GetString("_752", resourceCulture);
            }
        }
        
        internal static string _753 {
            get {
                return ResourceManager.GetString("_753", resourceCulture);
            }
        }
        
        internal static string _754 {
            get {
                return ResourceManager.GetString("_754", resourceCulture);
            }
        }
        
        internal static string _755 {
            get {
                return ResourceManager.GetString("_755", resourceCulture);
            }
        }
        
        internal static string _756 {
            get {
                return ResourceManager.GetString("_756", resourceCulture);
            }
        }
        
        internal static string _757 {
            get {
                return ResourceManager.GetString("_757", resourceCulture);
            }
        }
        
        internal static string _758 {
            get {
                return ResourceManager.GetString("_758", resourceCulture);
            }
        }
        
        internal static string _759 {
            get {
                return ResourceManager.GetString("_759", resourceCulture);
            }
        }
        
        internal static string _76 {
            get {
                return ResourceManager.GetString("_76", resourceCulture);
            }
        }
        
        internal static string _760 {
            get {
                return ResourceManager.GetString("_760", resourceCulture);
            }
        }
        
        internal static string _761 {
            get {
                return ResourceManager.GetString("_761", resourceCulture);
            }
        }
        
        internal static string _762 {
            get {
                return ResourceManager.GetString("_762", resourceCulture);
            }
        }
        
        internal static string _763 {
            get {
                return ResourceManager.GetString("_763", resourceCulture);
            }
        }
        
        internal static string _764 {
            get {
                return ResourceManager.GetString("_764", resourceCulture);
            }
        }
        
        internal static string _765 {
            get {
                return ResourceManager.GetString("_765", resourceCulture);
            }
        }
        
        internal static string _766 {
            get {
                return ResourceManager.GetString("_766", resourceCulture);
            }
        }
        
        internal static string _767 {
            get {
                return ResourceManager.GetString("_767", resourceCulture);
            }
        }
        
        internal static string _768 {
            get {
                return ResourceManager.GetString("_768", resourceCulture);
            }
        }
        
        internal static string _769 {
            get {
                return ResourceManager.GetString("_769", resourceCulture);
            }
        }
        
        internal static string _77 {
            get {
                return ResourceManager.GetString("_77", resourceCulture);
            }
        }
        
        internal static string _770 {
            get {
                return ResourceManager.GetString("_770", resourceCulture);
            }
        }
        
        internal static string _771 {
            get {
                return ResourceManager.GetString("_771", resourceCulture);
            }
        }
        
        internal static string _772 {
            get {
                return ResourceManager.GetString("_772", resourceCulture);
            }
        }
        
        internal static string _773 {
            get {
                return ResourceManager.GetString("_773", resourceCulture);
            }
        }
        
        internal static string _774 {
            get {
                return ResourceManager.GetString("_774", resourceCulture);
            }
        }
        
        internal static string _775 {
            get {
                return ResourceManager.GetString("_775", resourceCulture);
            }
        }
        
        internal static string _776 {
            get {
                return ResourceManager.GetString("_776", resourceCulture);
            }
        }
        
        internal static string _777 {
            get {
                return ResourceManager.GetString("_777", resourceCulture);
            }
        }
        
        internal static string _778 {
            get {
                return ResourceManager.GetString("_778", resourceCulture);
            }
        }
        
        internal static string _779 {
            get {
                return ResourceManager.GetString("_779", resourceCulture);
            }
        }
        
        internal static string _78 {
            get {
                return ResourceManager.GetString("_78", resourceCulture);
            }
        }
        
        internal static string _780 {
            get {
                return ResourceManager.GetString("_780", resourceCulture);
            }
        }
        
        internal static string _781 {
            get {
                return ResourceManager.GetString("_781", resourceCulture);
            }
        }
        
        internal static string _782 {
            get {
                return ResourceManager.GetString("_782", resourceCulture);
            }
        }
        
        internal static string _783 {
            get {
                return ResourceManager.GetString("_783", resourceCulture);
            }
        }
        
        internal static string _784 {
            get {
                return ResourceManager.GetString("_784", resourceCulture);
            }
        }
        
        internal static string _785 {
            get {
                return ResourceManager.GetString("_785", resourceCulture);
            }
        }
        
        internal static string _786 {
            get {
                return ResourceManager.GetString("_786", resourceCulture);
            }
        }
        
        internal static string _787 {
            get {
                return ResourceManager.GetString("_787", resourceCulture);
            }
        }
        
        internal static string _788 {
            get {
                return ResourceManager.GetString("_788", resourceCulture);
            }
        }
        
        internal static string _789 {
            get {
                return ResourceManager.GetString("_789", resourceCulture);
            }
        }
        
        internal static string _79 {
            get {
                return ResourceManager.GetString("_79", resourceCulture);
            }
        }
        
        internal static string _790 {
            get {
                return ResourceManager.GetString("_790", resourceCulture);
            }
        }
        
        internal static string _791 {
            get {
                return ResourceManager.GetString("_791", resourceCulture);
            }
        }
        
        internal static string _792 {
            get {
                return ResourceManager.GetString("_792", resourceCulture);
            }
        }
        
        internal static string _793 {
            get {
                return ResourceManager.GetString("_793", resourceCulture);
            }
        }
        
        internal static string _794 {
            get {
                return ResourceManager.GetString("_794", resourceCulture);
            }
        }
        
        internal static string _795 {
            get {
                return ResourceManager.GetString("_795", resourceCulture);
            }
        }
        
        internal static string _796 {
            get {
                return ResourceManager.GetString("_796", resourceCulture);
            }
        }
        
        internal static string _797 {
            get {
                return ResourceManager.GetString("_797", resourceCulture);
            }
        }
        
        internal static string _798 {
            get {
                return ResourceManager.GetString("_798", resourceCulture);
            }
        }
        
        internal static string _799 {
            get {
                return ResourceManager.GetString("_799", resourceCulture);
            }
        }
        
        internal static string _8 {
            get {
                return ResourceManager.GetString("_8", resourceCulture);
            }
        }
        
        internal static string _80 {
            get {
                return ResourceManager.GetString("_80", resourceCulture);
            }
        }
        
        internal static string _800 {
            get {
                return ResourceManager.GetString("_800", resourceCulture);
            }
        }
        
        internal static string _801 {
            get {
                return ResourceManager.GetString("_801", resourceCulture);
            }
        }
        
        internal static string _802 {
            get {
                return ResourceManager.GetString("_802", resourceCulture);
            }
        }
        
        internal static string _803 {
            get {
                return ResourceManager.GetString("_803", resourceCulture);
            }
        }
        
        internal static string _804 {
            get {
                return ResourceManager.GetString("_804", resourceCulture);
            }
        }
        
        internal static string _805 {
            get {
                return ResourceManager.GetString("_805", resourceCulture);
            }
        }
        
        internal static string _806 {
            get {
                return ResourceManager.GetString("_806", resourceCulture);
            }
        }
        
        internal static string _807 {
            get {
                return ResourceManager.GetString("_807", resourceCulture);
            }
        }
        
        internal static string _808 {
            get {
                return ResourceManager.GetString("_808", resourceCulture);
            }
        }
        
        internal static string _809 {
            get {
                return ResourceManager.GetString("_809", resourceCulture);
            }
        }
        
        internal static string _81 {
            get {
                return ResourceManager.GetString("_81", resourceCulture);
            }
        }
        
        internal static string _810 {
            get {
                return ResourceManager.GetString("_810", resourceCulture);
            }
        }
        
        internal static string _811 {
            get {
                return ResourceManager.GetString("_811", resourceCulture);
            }
        }
        
        internal static string _812 {
            get {
                return ResourceManager.GetString("_812", resourceCulture);
            }
        }
        
        internal static string _813 {
            get {
                return ResourceManager.GetString("_813", resourceCulture);
            }
        }
        
        internal static string _814 {
            get {
                return ResourceManager.GetString("_814", resourceCulture);
            }
        }
        
        internal static string _815 {
            get {
                return ResourceManager.GetString("_815", resourceCulture);
            }
        }
        
        internal static string _816 {
            get {
                return ResourceManager.GetString("_816", resourceCulture);
            }
        }
        
        internal static string _817 {
            get {
                return ResourceManager.GetString("_817", resourceCulture);
            }
        }
        
        internal static string _818 {
            get {
                return ResourceManager.GetString("_818", resourceCulture);
            }
        }
        
        internal static string _819 {
            get {
                return ResourceManager.GetString("_819", resourceCulture);
            }
        }
        
        internal static string _82 {
            get {
                return ResourceManager.GetString("_82", resourceCulture);
            }
        }
        
        internal static string _820 {
            get {
                return ResourceManager.GetString("_820", resourceCulture);
            }
        }
        
        internal static string _821 {
            get {
                return ResourceManager.GetString("_821", resourceCulture);
            }
        }
        
        internal static string _822 {
            get {
                return ResourceManager.GetString("_822", resourceCulture);
            }
        }
        
        internal static string _823 {
            get {
                return ResourceManager.GetString("_823", resourceCulture);
            }
        }
        
        internal static string _824 {
            get {
                return ResourceManager.GetString("_824", resourceCulture);
            }
        }
        
        internal static string _825 {
            get {
                return ResourceManager.GetString("_825", resourceCulture);
            }
        }
        
        internal static string _826 {
            get {
                return ResourceManager.GetString("_826", resourceCulture);
            }
        }
        
        internal static string _827 {
            get {
                return ResourceManager.GetString("_827", resourceCulture);
            }
        }
        
        internal static string _828 {
            get {
                return ResourceManager.GetString("_828", resourceCulture);
            }
        }
        
        internal static string _829 {
            get {
                return ResourceManager.GetString("_829", resourceCulture);
            }
        }
        
        internal static string _83 {
            get {
                return ResourceManager.GetString("_83", resourceCulture);
            }
        }
        
        internal static string _830 {
            get {
                return ResourceManager.GetString("_830", resourceCulture);
            }
        }
        
        internal static string _831 {
            get {
                return ResourceManager.GetString("_831", resourceCulture);
            }
        }
        
        internal static string _832 {
            get {
                return ResourceManager.GetString("_832", resourceCulture);
            }
        }
        
        internal static string _833 {
            get {
                return ResourceManager.GetString("_833", resourceCulture);
            }
        }
        
        internal static string _834 {
            get {
                return ResourceManager.GetString("_834", resourceCulture);
            }
        }
        
        internal static string _835 {
            get {
                return ResourceManager.GetString("_835", resourceCulture);
            }
        }
        
        internal static string _836 {
            get {
                return ResourceManager.GetString("_836", resourceCulture);
            }
        }
        
        internal static string _837 {
            get {
                return ResourceManager.GetString("_837", resourceCulture);
            }
        }
        
        internal static string _838 {
            get {
                return ResourceManager.GetString("_838", resourceCulture);
            }
        }
        
        internal static string _839 {
            get {
                return ResourceManager.GetString("_839", resourceCulture);
            }
        }
        
        internal static string _84 {
            get {
                return ResourceManager.GetString("_84", resourceCulture);
            }
        }
        
        internal static string _840 {
            get {
                return ResourceManager.GetString("_840", resourceCulture);
            }
        }
        
        internal static string _841 {
            get {
                return ResourceManager.GetString("_841", resourceCulture);
            }
        }
    }
}
