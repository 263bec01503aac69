/*
 * Holds a table of strings as a header list and a list of row lists, plus an error message that
 * decides success. Callers add headers and rows, then read cells by row and column index; reads
 * past the end return null instead of throwing. Success is true only while ErrorMessage is null,
 * so setting it to any string, even an empty one, marks failure.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BIG.Static.Enum;
using BIG.Static;
using System.Net.NetworkInformation;
using System.Resources;



namespace BIG.Database.Classes.Web
{
    public class BIGGenericQueryResult
    {
        private List<String> _Headers;
        private List<List<String>> _Rows;

        private String _ErrorMessage;

        public List<String> Headers
        {
            get
            {
                return _Headers;
            }
        }
        public List<List<String>> Rows
        {
            get
            {
                return _Rows;
            }
        }
        public String ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }

            set
            {
                _ErrorMessage = value;
            }
        }

        public BIGGenericQueryResult()
        {
            _Headers = new List<String>();
            _Rows = new List<List<String>>();
        }

        public String GetHeader(int index)
        {
            if (_Headers == null)
                return null;

            if (_Headers.Count <= index)
                return null;

            return _Headers[index];
        }
        /// <summary>
        /// Returns false only if List.Add throws. The header is appended at the end, so its index
        /// equals the GetColsCount value from before the call.
        /// </summary>
        public bool AddHeader(String header)
        {
            try
            {
                _Headers.Add(header);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public int GetColsCount()
        {
            if (_Headers == null)
                return -1;

            return _Headers.Count;
        }

        /// <summary>
        /// Rows need not match the header count: for a row with two cells, col 2 or higher returns
        /// null. A null row entry also returns null.
        /// </summary>
        public String GetRowCellValue(int row, int col)
        {
            if (_Rows == null)
                return null;

            if (_Rows.Count <= row)
                return null;

            if (_Rows[row] == null)
                return null;

            if (_Rows[row].Count <= col)
                return null;

            return _Rows[row][col];
        }

        /// <summary>
        /// Stores the caller's list itself, so later changes to that list show up in Rows.
        /// </summary>
        public bool AddRow(List<String> values)
        {
            try
            {
                _Rows.Add(values);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public int GetRowsCount()
        {
            if (_Rows == null)
                return -1;

            return _Rows.Count;
        }

        public bool Success()
        {
            if (_ErrorMessage == null)
                return true;
            else
                return false;
        }
        public String GetErrorMessage()
        {
            return _ErrorMessage;
        }
    }
}
