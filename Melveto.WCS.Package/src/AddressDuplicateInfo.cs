/*
 * Holds a mutable set of options for duplicating addresses: a kind, stored both as an
 * AddressDuplicateKind and as free text, a change value and a parameter for each of the main,
 * middle and sub groups, and a flag for the main group. Every property is a plain get/set over its
 * backing field, with no validation.
 */
using System;
using BIG.Static;

//Device Agent Classes
using BIG.Gateways.Classes;

namespace Melveto.WCS.Package
{
    //Classe che conserverà le opzioni dell base per la duplicazione degli indirizzi.
    public class AddressDuplicateInfo
    {
        /// <summary>
        /// KindString and KindID are stored separately, and nothing in this class keeps them
        /// consistent with each other.
        /// </summary>
        private String _kindString = "";
        /// <summary>
        /// Not initialised here, so it starts at the enum's default (zero) value until a caller
        /// sets it.
        /// </summary>
        private AddressDuplicateKind _kindID;
        /// <summary>
        /// Each group has a change value and a matching parameter, and all six start as empty
        /// strings rather than null.
        /// </summary>
        private String _mainGroupChange = "";
        private String _mainGroupChangeParam = "";
        private String _middleGroupChange = "";
        private String _middleGroupChangeParam = "";
        private String _subGroupChange = "";
        private String _subGroupChangeParam = "";

        /// <summary>
        /// Starts true, so the main group stays enabled unless a caller turns it off.
        /// </summary>
        private bool _enableMainGroup = true;

        public AddressDuplicateKind KindID
        {
            get { return _kindID; }
            set { _kindID = value; }
        }

        public string MainGroupChange
        {
            get { return _mainGroupChange; }
            set { _mainGroupChange = value; }
        }

        public string MainGroupChangeParam
        {
            get { return _mainGroupChangeParam; }
            set { _mainGroupChangeParam = value; }
        }

        public string MiddleGroupChange
        {
            get { return _middleGroupChange; }
            set { _middleGroupChange = value; }
        }

        public string MiddleGroupChangeParam
        {
            get { return _middleGroupChangeParam; }
            set { _middleGroupChangeParam = value; }
        }

        public string SubGroupChange
        {
            get { return _subGroupChange; }
            set { _subGroupChange = value; }
        }

        public string SubGroupChangeParam
        {
            get { return _subGroupChangeParam; }
            set { _subGroupChangeParam = value; }
        }

        public string KindString
        {
            get { return _kindString; }
            set { _kindString = value; }
        }

        public bool EnableMainGroup
        {
            get { return _enableMainGroup; }
            set { _enableMainGroup = value; }
        }
    }
}
