/*
 * Records one tag's code, its card state and the rooms it may open. Rooms are added one at a time
 * with duplicates skipped, then read back by index, where an index out of range yields an empty
 * string instead of an exception.
 */
using System;

// Classes.
using System.Collections.Generic;

// BIG
using BIG.Static.Enum;

namespace Melveto.Classes
{
    public class TagAccesses
    {
        private string _tagCode;
        private CardState tagState;

        /// <summary>
        /// Keeps room numbers in the order they were first added.
        /// </summary>
        private List<string> roomAccesses;

        public string TagCode
        {
            get
            {
                return _tagCode;
            }
            set
            {
                _tagCode = value;
            }
        }

        public CardState TagState
        {
            get
            {
                return tagState;
            }
            set
            {
                tagState = value;
            }
        }

        public void AddRoomAccess(string RoomNumber)
        {
            // Contains compares strings exactly and case-sensitively, so adding "101" twice stores
            // it once.
            if (!roomAccesses.Contains(RoomNumber))
            {
                roomAccesses.Add(RoomNumber);
            }
        }

        public int NumberOfRoomAccesses
        {
            get
            {
                return roomAccesses.Count;
            }
        }

        public string GetRoomNumber( int RoomAccessIndex)
        {
            // With two rooms stored, indexes 0 and 1 return them, while 2 or -1 return "".
            if( RoomAccessIndex >=0 && RoomAccessIndex < roomAccesses.Count )
            {
                return roomAccesses[RoomAccessIndex].ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Starts with an empty code, the Invalid state and no rooms, so NumberOfRoomAccesses is 0.
        /// </summary>
        public TagAccesses()
        {
            _tagCode = "";
            tagState = CardState.Invalid;
            roomAccesses = new List<string>();
        }
    }
}
