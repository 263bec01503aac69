/*
 * Loads media records into BIGMediaDB objects and imports media from a semicolon-separated text
 * file. Lookups by where clause and by ID build a SELECT on MEDIA and pass it to GetMediaByQuery,
 * which turns each row into an object via MediaData and logs failures instead of throwing.
 * ImportMedia creates and saves one BIGMediaDB per usable IPTel line, then adds a tree node for it
 * and, when that succeeds, its SIP addresses.
 */
using BIG.Database.Classes;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Returns BIGMediaDB  object parametrized by query
        /// </summary>
        /// <param name="Query">Complete query</param>
        /// <param name="Media"> Out BIGMediaDB  object</param>
        /// <returns>True if any media was found</returns>
        public bool GetMediaByQuery(string Query, out List<BIGMediaDB> Media)
        {
            bool ret = false;
            SqlConnection dbConn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader Reader = null;

            // Setup stays outside the try; only opening, executing and reading are guarded.
            dbConn.ConnectionString = _connectionString;


            cmd = new SqlCommand();

            cmd.Connection = dbConn;

            cmd.CommandType = System.Data.CommandType.Text;

            // Assigned before the try so callers always get a list, never null, even after a
            // failure.
            Media = new List<BIGMediaDB>();

            try
            {

                dbConn.Open();

                cmd.CommandText = Query;


                Reader = cmd.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        // Each row becomes a BIGMediaDB built by MediaData from the current reader
                        // position.
                        Media.Add(MediaData(ref Reader));
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }

                Reader.Close();
                dbConn.Close();

            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetMediaByQuery QUERY='" + Query + "', exception: ", Ex.Message);

                // Any media added before the failure stay in the out list.
                ret = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (dbConn != null && dbConn.State != System.Data.ConnectionState.Closed)
                    dbConn.Close();
            }

            return ret;

        }

        /// <summary>
        /// Returns BIGMediaDB object parametrized by where clause
        /// </summary>
        /// <param name="Where">Where clause</param>
        /// <param name="Media">Out BIGMediaDB object</param>
        /// <returns>True if any media was found</returns>
        public bool GetMediaByWhereClause(string Where, out List<BIGMediaDB> Media)
        {
            // A null or empty Where returns all media. The left join to MEDIA_RELATIONS lets Where
            // test relation columns, and distinct collapses the repeats a media with several
            // relations would produce.
            if (Where != null && Where.Length > 0)

                return GetMediaByQuery("SELECT distinct media.* FROM MEDIA LEFT join MEDIA_RELATIONS ON MEDIA_RELATIONS.ID_MEDIA = MEDIA.ID WHERE " + Where + ";", out Media);
            else
                return GetMediaByQuery("SELECT distinct media.* FROM MEDIA  LEFT join MEDIA_RELATIONS ON MEDIA_RELATIONS.ID_MEDIA = MEDIA.ID ;", out Media);
        }

        /// <summary>
        /// Returns BIGMediaDB object parametrized by ID
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="Media">Out BIGMediaDB object</param>
        /// <returns>True if the media was found</returns>
        public bool GetMediaByID(int ID, out BIGMediaDB Media)
        {
            Media = null;
            List<BIGMediaDB> m;
            // The boolean result is ignored; the list is never null, so its Count alone decides
            // the outcome, and an error also leaves Media null.
            this.GetMediaByQuery("SELECT distinct media.* FROM MEDIA WHERE id = " + ID.ToString() + ";", out m);
            if (m.Count > 0)
            {
                Media = m[0];
            }
            return Media != null;
        }

        /// <summary>
        /// Imports the media passed as csv file
        /// </summary>
        /// <param name="MediaKind">MediaKind kind</param>
        /// <param name="PathCsv">Path to the CSV file</param>
        /// <param name="InstanceGUID">InstanceGUID</param>
        /// <returns>True if imported, false if error</returns>
        public bool ImportMedia(MediaKind MediaKind, string PathCsv, string InstanceGUID)
        {
            bool ret = true;

            try
            {
                // The whole file is read at once; a missing or unreadable file throws, is logged
                // and makes the method return false.
                var lines = System.IO.File.ReadAllLines(PathCsv).OfType<string>().ToList();

                for (int i = 0; i < lines.Count; i++)
                {
                    // Example: "201;Reception;extra" gives Property_1 "201", Description
                    // "Reception(201)" and Property_2 "extra"; lines with fewer than two fields
                    // are skipped.
                    string[] line = lines[i].Split(';');
                    if (line.Length >= 2)

                    {
                        BIGMediaDB Media = new BIGMediaDB(ref _bigLogger, _connectionString, true);

                        // Only IPTel is handled; for any other kind every line is read but nothing
                        // is created, and the method still returns true.
                        if (MediaKind == MediaKind.IPTel)
                        {
                            Media.Description = line[1].Trim() + "(" + line[0].Trim() + ")";
                            Media.Property_1 = line[0].Trim();
                            if (line.Length > 2) Media.Property_2 = line[2].Trim();
                            Media.Property_3 = "FALSE";
                            Media.Property_4 = "FALSE";
                            Media.Property_5 = InstanceGUID;
                            Media.Kind = MediaKind;

                            // Saved before the tree node is created so Media.ID can be passed to
                            // CreateTreeNode.
                            Media.SaveChanges("Importer");

                            //Add TreeNode with leaf mode
                            BIGTreeNodeDB aTreeNode;
                            // SIP addresses are generated only when the tree node was created.
                            if (CreateTreeNode(null, -1, Media.Description, Media.ID, false, out aTreeNode, InstanceGUID, ""))
                            {
                                //Add SIPAddresses
                                GenerateAddressesSIP(aTreeNode, Media);
                            }

                        }

                    }
                }
            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "ImportMedia MediaKind='" + MediaKind.ToString() + "', PathCsv='" + PathCsv + "',InstanceGUID = '" + InstanceGUID + "', exception: ", Ex.Message);
                // An exception stops the import part way; media saved for earlier lines stay in
                // the database.
                ret = false;
            }
            return ret;
        }
    }
}
