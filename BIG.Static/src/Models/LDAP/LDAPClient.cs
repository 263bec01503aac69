/*
 * Wraps one LDAP connection from System.DirectoryServices.Protocols and exposes directory
 * operations as methods that return true or false instead of throwing. Connect must run first,
 * because it creates and binds the shared connection field. Search, AddUser, ChangeUserUid,
 * DeleteUser, ValidateUser and ValidateUserByBind all send their requests through that field, and
 * Disconnect disposes it. Caller-supplied values are escaped before they are spliced into text:
 * with filter rules in Search, and with DN rules in the methods that build distinguished names.
 * Every exception, including a request the server rejects, is caught and reported only as a false
 * result.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace BIG.Static.Models.LDAP
{
    public class LDAPClient
    {
        /// <summary>
        /// Created by Connect and null before that. Calling any other method first throws inside
        /// that method's try and gives false; this holds for Disconnect too.
        /// </summary>
        private LdapConnection connection;

        /// <summary>
        /// Replaces each character that is special inside a search filter value with a backslash
        /// and its two-digit hex code, so input cannot add wildcards or extra clauses. For example,
        /// a*b(c) becomes a\2ab\28c\29. Null becomes an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append(@"\5c"); break;
                    case '*': sb.Append(@"\2a"); break;
                    case '(': sb.Append(@"\28"); break;
                    case ')': sb.Append(@"\29"); break;
                    case '\0': sb.Append(@"\00"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Escapes a value for use as one RDN value of a distinguished name. The separators , + " \
        /// &lt; &gt; ; = always get a backslash prefix, # gets one only as the first character, and
        /// a space gets one only at the start or end. NUL becomes \00. For example, ' Smith, J'
        /// becomes '\ Smith\, J'. Null becomes an empty string.
        /// </summary>
        private static string EscapeDnValue(string value)
        {
            if (value == null)
                return "";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == ',' || c == '+' || c == '"' || c == '\\' || c == '<' || c == '>' || c == ';' || c == '=' ||
                    (c == '#' && i == 0) || (c == ' ' && (i == 0 || i == value.Length - 1)))
                    sb.Append('\\').Append(c);
                else if (c == '\0')
                    sb.Append(@"\00");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates a new connection to url, selects Basic authentication and the protocol version
        /// (3 unless given), then binds with username and password. The connection object does not
        /// contact the server; the bind is the step that does. An unreachable host and rejected
        /// credentials therefore both end in the catch and give false.
        /// </summary>
        public bool Connect(string url, string username, string password, string domain, int protocolVersion = 3)
        {
            bool ret = true;
            try
            {
                LdapDirectoryIdentifier identifier = new LdapDirectoryIdentifier(url);
                this.connection = new LdapConnection(identifier);
                this.connection.AuthType = AuthType.Basic;
                this.connection.SessionOptions.ProtocolVersion = protocolVersion;
                NetworkCredential nCred = new NetworkCredential(username, password);
                this.connection.Bind(nCred);
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }

        public bool Disconnect()
        {
            bool ret = true;
            try
            {
                this.connection.Dispose();
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Runs a subtree search under baseDn for entries whose cn equals uid. Each entry becomes a
        /// dictionary holding its distinguished name under the key "DN" plus every returned
        /// attribute. The result is true only when at least one entry came back; zero matches and
        /// errors both give false. searchedItems is never null, but it can hold the entries read
        /// before an error.
        /// </summary>
        public bool Search(string baseDn, string uid, out List<Dictionary<string, string>> searchedItems)
        {
            bool ret = false;
            searchedItems = new List<Dictionary<string, string>>();
            try
            {
                // The match is on cn even though the parameter is called uid. Escaping keeps a *
                // in the input from turning this equality test into a wildcard search.
                string filter = "cn=" + EscapeFilterValue(uid);
                SearchRequest request = new SearchRequest(baseDn, filter, SearchScope.Subtree);
                SearchResponse response = (SearchResponse)this.connection.SendRequest(request);

                foreach (SearchResultEntry responseEntry in response.Entries)
                {
                    var curDict = new Dictionary<string, string>();
                    // Set before the attributes, so an attribute literally named DN would
                    // overwrite this value.
                    curDict["DN"] = responseEntry.DistinguishedName;

                    foreach (var keyAttribute in responseEntry.Attributes.AttributeNames)
                    {
                        // All values of a multi-valued attribute are read as strings and joined
                        // with commas, e.g. values x and y are stored as "x,y".
                        curDict[keyAttribute as string] = string.Join(",", responseEntry.Attributes[keyAttribute as string].GetValues(typeof(string)));
                    }
                    searchedItems.Add(curDict);
                    ret = true;
                }
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Creates an entry at user.DN with objectClass user, built from the model. Both
        /// SamAccountName and cn join first and last name with no separator: first name A and last
        /// name B give AB. The card number is stored in registeredAddress. Any rejection by the
        /// server, such as an existing DN, comes back as false.
        /// </summary>
        public bool AddUser(LDAPUserModel user)
        {
            bool ret = true;
            try
            {
                SHA1Managed sha = new SHA1Managed();

                string dn = user.DN;
                DirectoryAttribute[] attributes = new DirectoryAttribute[]
                {
                    new DirectoryAttribute("SamAccountName", user.Firstname+user.Lastname), // per Active Directory
                    new DirectoryAttribute("name", user.Firstname),
                    new DirectoryAttribute("givenName", user.Firstname),
                    new DirectoryAttribute("sn", user.Lastname), // SurName
                    new DirectoryAttribute("cn", user.Firstname+user.Lastname),
                    new DirectoryAttribute("mail", user.Mail),
                    new DirectoryAttribute("registeredAddress", user.Cardnumber),
                    new DirectoryAttribute("objectClass", "user")
                };
                AddRequest request = new AddRequest(dn, attributes);
                this.connection.SendRequest(request);
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Renames an entry under ou=People in two requests. A ModifyDN first moves uid=oldUid to
        /// the new RDN in the same parent, then a Modify replaces the uid attribute on the renamed
        /// entry. The order matters: the second request addresses dnNew, which exists only after
        /// the rename. If the rename fails, the update is never sent. If only the update fails, the
        /// entry stays renamed and false is returned.
        /// </summary>
        public bool ChangeUserUid(string oldUid, string newUid)
        {
            bool ret = true;
            try
            {
                string dnOld = string.Format("uid={0},ou=People,dc=company,dc=example", EscapeDnValue(oldUid));
                string dnNew = string.Format("uid={0},ou=People,dc=company,dc=example", EscapeDnValue(newUid));

                // Update name
                DirectoryRequest request = new ModifyDNRequest(dnOld, "ou=People,dc=company,dc=example", "uid=" + EscapeDnValue(newUid));
                this.connection.SendRequest(request);

                // Update attribute uid
                request = new ModifyRequest(dnNew, DirectoryAttributeOperation.Replace, "uid", new string[] { newUid });
                this.connection.SendRequest(request);
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }

        public bool DeleteUser(string dn)
        {
            bool ret = true;
            try
            {
                DeleteRequest request = new DeleteRequest(dn);
                this.connection.SendRequest(request);
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Checks a password without binding as the user. It hashes the UTF-8 password with SHA-1,
        /// Base64-encodes the hash, prefixes {SHA}, and asks the server to compare that value with
        /// userPassword on uid=username under ou=users.
        /// </summary>
        public bool ValidateUser(string username, string password)
        {
            bool ret = true;
            try
            {
                SHA1Managed sha = new SHA1Managed();
                string hash = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));

                CompareRequest request = new CompareRequest(
                    string.Format("uid={0},ou=users,dc=example,dc=com", EscapeDnValue(username)), // dn
                    "userPassword", // attribute name
                    "{SHA}" + hash); // assertion value
                CompareResponse response = (CompareResponse)this.connection.SendRequest(request);
                // A CompareFalse result arrives as a normal response and gives false here. A
                // missing entry or other server error throws instead and gives false through the
                // catch.
                ret = response.ResultCode == ResultCode.CompareTrue;
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Checks credentials on a separate, temporary connection to the same host as the shared
        /// one, so the shared connection's bound identity is left unchanged. A successful bind
        /// means the credentials were accepted. The temporary connection is disposed whether or not
        /// the bind succeeded. Connect must have run first, because the host name is read from the
        /// shared connection.
        /// </summary>
        public bool ValidateUserByBind(string username, string password)
        {
            bool ret = true;
            try
            {
                NetworkCredential nCred = new NetworkCredential(username, password);
                LdapConnection myConnection = new LdapConnection(new LdapDirectoryIdentifier(this.connection.SessionOptions.HostName), nCred);
                try
                {
                    myConnection.Bind();
                }
                catch (Exception e)
                {
                    ret = false;
                }
                myConnection.Dispose();
            }
            catch (Exception e)
            {
                ret = false;
            }

            return ret;
        }
    }
}
